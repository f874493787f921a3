/*
 * Runs an FTP server component as a Windows service and answers its events against the local file
 * system. The constructor builds the VelvaTra component with its default settings and event
 * handlers, then subscribes to its server-level notifications. OnStart checks the license, opens
 * the settings database, copies the stored configuration onto the component and enables it; a
 * start without a license stops the service instead. Logins are refused until the component
 * reports that logins are allowed. Each file and directory handler except the empty permission
 * handler joins the session root with the client path and checks it with IsWithinRoot before
 * touching disk.
 */
using System;
using System.IO;
using System.Collections.Generic;

using System.ServiceProcess;
using System.ComponentModel;

using VelvaTra;
using Core;
using RenroZo;
using VelraZo;

namespace SyvoNo
{
	public class SyvoNo : ServiceBase
	{
		private const string dbPassword = "<db-password>";

		private const string appName = "Alsatra FTP Server";
		
		/// <summary>
		/// Created lazily by Instance, so the service and its FTP component exist once per process.
		/// </summary>
		private static SyvoNo instance;
		/// <summary>
		/// Assigned only in the licensed branch of OnStart, and AuthenticateUser reads it
		/// afterwards.
		/// </summary>
		private DBManager dbManager;

		private IContainer components;
		private VelvaTra.VelvaTra velvaTra;

		private string serverRoot = "";

		/// <summary>
		/// Starts false, so every login is rejected until the component raises
		/// AllowLoginPropertyChanged with true.
		/// </summary>
		private bool allowLogins = false;
		public static SyvoNo Instance
		{
			get
			{
				// Creates the service on first access and returns that same object on every later
				// access.
				if (instance == null) {
					instance = new SyvoNo();
				}
				return instance;
			}

		}		
		
		private SyvoNo()
		{
			InitializeComponent();

			// These flags tell the service controller which requests the service accepts,
			// including pause, continue and shutdown.
			CanHandlePowerEvent = true;
			CanHandleSessionChangeEvent = true;
			CanPauseAndContinue = true;
			CanShutdown = true;
			CanStop = true;

			InitializeMyComponent();
		}

		private void InitializeMyComponent()
		{
			// velvaTra is created in InitializeComponent, so these handlers must be attached
			// after it.
			velvaTra.FTPServerRC_Server.AllowLoginPropertyChanged += new VelvaTra.AllowLoginPropertyChanged(FTPServerRC_Server_AllowLoginPropertyChanged);
			velvaTra.FTPServerRC_Server.ServerClosed += new VelvaTra.ServerClosed(FTPServerRC_Server_ServerClosed);
		}

		void FTPServerRC_Server_ServerClosed(object sender)
		{
			// Closing the server stops the whole service, which in turn runs OnStop.
			Stop();
		}

		void FTPServerRC_Server_AllowLoginPropertyChanged(object sender, bool allowLogins)
		{
			this.allowLogins = allowLogins;
		}

		protected override void OnStart(string[] args)
		{
			// BaseDirectory is joined without adding a separator, so the license, database and log
			// files are read from the application folder itself.
			string licPath = String.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "lic.bin");
			string dbPath = String.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "szftp.bin");

			string logPath = String.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, "log.txt");


			FenvavelProductKeyValidator.Instance.LicensePath = licPath; 
			FenvavelErrorLogger.Instance.LogFilePath = logPath;
			FenvavelErrorLogger.Instance.Enabled = true;

			// Without a valid license, no database is opened and the FTP component stays disabled,
			// because the service stops at once.
			if(FenvavelProductKeyValidator.Instance.IsLicensed())
			{
				dbManager = DBManager.Instance;

				// An already open database is closed first, so that InitializeDB opens dbPath
				// afresh.
				if (dbManager.IsOpen)
				{
					dbManager.Close();
				}
				dbManager.InitializeDB(dbPath, dbPassword);

				ServerConfiguration.LoadFromDB();

				// This must run after LoadFromDB and before Enable is set. It replaces the
				// defaults from InitializeComponent, such as port 21 and 50 connections, with the
				// stored values.
				ApplyServerConfiguration();

				velvaTra.FTPServerRC_Server.Enable = true;
			}
			else
			{
				Stop();
			}
		}

		/// <summary>
		/// Copies the loaded settings into the FTP server, so LoadFromDB must have run.
		/// </summary>
		private void ApplyServerConfiguration()
		{
			velvaTra.TransferBufferSize = ServerConfiguration.TransferBufferSize;
			velvaTra.MaximumConnections = ServerConfiguration.MaxiumConnections;
			velvaTra.MaximumBadCommand = ServerConfiguration.MaxiumBadCommands;
			velvaTra.CommandIdleTimeOut = ServerConfiguration.CommandIdleTimeout;
			velvaTra.SessionIdleTimeOut = ServerConfiguration.SessionIdleTimeout;
			velvaTra.WelcomeMessage = ServerConfiguration.WelcomeMessage;
			velvaTra.IpAddress = ServerConfiguration.IPAddress;
			velvaTra.Port = ServerConfiguration.Port;
		}

		protected override void OnStop()
		{
			// The component is disabled before logging is turned off, so errors raised while it
			// shuts down can still be logged.
			velvaTra.FTPServerRC_Server.Enable = false;
			
			FenvavelErrorLogger.Instance.Enabled = false;
		}

		#region VelvaTraEvent
		private VelvaTraRootPath [] AuthenticateUser(string userID, string userPW)
		{
			VelvaTraRootPath[] retRoots = null;

			try
			{
				// A failure in the database lookup is logged and turns into a null result, which
				// the caller treats as a rejected login.
				retRoots = dbManager.Users_Autenticate(userID, userPW);
			}
			catch (Exception ex)
			{
				FenvavelErrorLogger.Instance.LogError(String.Format("AuthenticateUser()\r\n{0}",ex.Message));
			}

			return retRoots;
		}

		private static bool IsWithinRoot(string root, string path)
		{
			try
			{
				char[] separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
				// Both paths are made absolute and stripped of trailing separators, so "C:\ftp\"
				// and "C:\ftp" compare as equal.
				string fullRoot = Path.GetFullPath(root).TrimEnd(separators);
				string fullPath = Path.GetFullPath(path).TrimEnd(separators);

				return fullPath.Equals(fullRoot, StringComparison.OrdinalIgnoreCase)
					|| fullPath.StartsWith(fullRoot + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception)
			{
				// Any path that GetFullPath rejects counts as outside the root.
				return false;
			}
		}
		
		#region Authenticate User Event
		private void velvaTra_AuthenticateUser(object sender, AuthenticateUserEventArg e)
		{
			if(allowLogins)
			{
				e.Session.Roots = AuthenticateUser(e.UserID, e.UserPW);
				// A login is accepted only when at least one root came back and the first root has
				// a non-empty path. A null result from a failed lookup is therefore rejected.
				e.Validated = e.Session.Roots != null && e.Session.Roots.Length > 0 && e.Session.Roots[0].path.Length > 0;
			}
			else
			{
				e.Validated = false;
			}
		}
		#endregion

		#region Change Permission Event
		private void velvaTra_ChangePermission(object sender, ChangePermissionEventArg e)
		{}
		#endregion

		#region Create Directory Event
		private void velvaTra_CreateDirectory(object sender, DataAccessEventArg e)
		{
			// The root and client path are joined as plain strings, so the containment check below
			// decides whether the joined result may be used.
			string dirPath = VelvaTraHelper.NormalizePath_quick(String.Format("{0}{1}", e.Root, e.Path));

			// Creation is refused both for paths outside the root and for directories that already
			// exist.
			if (!IsWithinRoot(e.Root, dirPath) || Directory.Exists(dirPath))
			{
				e.Validated = false;

				return;
			}

			Directory.CreateDirectory(dirPath);
		}
		#endregion

		#region Delete Directory Event
		private void velvaTra_DeleteDirectory(object sender, DataAccessEventArg e)
		{
			string dirPath = VelvaTraHelper.NormalizePath_quick(String.Format("{0}{1}", e.Root, e.Path));

			if (IsWithinRoot(e.Root, dirPath) && Directory.Exists(dirPath))
			{
				// Without the recursive flag, Directory.Delete removes only an empty directory.
				Directory.Delete(dirPath);
			}
			else
			{
				e.Validated = false;
			}
		}
		#endregion

		#region Delete File Event
		private void velvaTra_DeleteFile(object sender, DataAccessEventArg e)
		{
			string filePath = VelvaTraHelper.NormalizePath_quick(String.Format("{0}{1}", e.Root, e.Path));

			if(IsWithinRoot(e.Root, filePath) && File.Exists(filePath))
			{
				File.Delete(filePath);
			}
			else
			{
				e.Validated = false;
			}
		}
		#endregion

		#region Directory Exists Event
		private void velvaTra_DirectoryExists(object sender, DataAccessEventArg e)
		{
			// A trailing separator is added before normalizing; IsWithinRoot trims it again before
			// comparing.
			string dirPath = VelvaTraHelper.NormalizePath_quick(String.Format("{0}{1}\\", e.Root, e.Path));
			e.Validated = IsWithinRoot(e.Root, dirPath) && Directory.Exists(dirPath);
		}
		#endregion

		#region File Exists Event
		private void velvaTra_FileExists(object sender, DataAccessEventArg e)
		{
			try {
			string filepath = VelvaTraHelper.NormalizePath_quick(String.Format("{0}{1}", e.Root, e.Path));
			e.Validated =  IsWithinRoot(e.Root, filepath) && File.Exists(filepath);
			}
			catch (Exception ex)
			{
				e.Validated = false;
				FenvavelErrorLogger.Instance.LogError(String.Format("velvaTra_FileExists()\r\n{0}", ex.Message));
			}
		}
		#endregion

		#region GetData Information Event
		private void velvaTra_GetDataInformation(object sender, DataAccessEventArg e)
		{
			try
			{
					string dirPath = VelvaTraHelper.NormalizePath_quick(String.Format("{0}{1}", e.Root, e.Path));
				if (!IsWithinRoot(e.Root, dirPath))
				{
					e.Validated = false;
					return;
				}
				// If the path is not an existing directory, nothing is listed and Validated is
				// left as the caller set it.
				if (Directory.Exists(dirPath))
				{
					string[] folders = Directory.GetDirectories(dirPath);
					string[] files = Directory.GetFiles(dirPath);

					foreach (string folder in folders)
					{
						// Folders are listed before files and are reported with size 0.
						e.Data.Add(new Data(DataType.Folder, (new DirectoryInfo(folder)).Name, Directory.GetCreationTime(folder), 0));
					}

					foreach (string file in files)
					{
						e.Data.Add(new Data(DataType.File, Path.GetFileName(file), File.GetCreationTime(file), (new FileInfo(file)).Length));
					}
					// The event path is replaced with the normalized absolute path of the listed
					// directory.
					e.Path = dirPath;
				}
			}
			catch (Exception ex) { 
				e.Validated = false;
				FenvavelErrorLogger.Instance.LogError(String.Format("velvaTra_FileExists()\r\n{0}", ex.Message));
			}
		}
		#endregion

		#region Get File Event
		private void velvaTra_GetFile(object sender, DataAccessEventArg e)
		{
            try
            {
					string filePath = VelvaTraHelper.NormalizePath_quick(String.Format("{0}{1}", e.Root, e.Path));
				if (!IsWithinRoot(e.Root, filePath))
				{
					e.Validated = false;
					return;
				}
				// If the file is missing, Stream stays unset and Validated is not changed here.
				if (File.Exists(filePath))
				{
					// The opened stream is handed to the component through e.Stream, and this
					// handler does not close it.
					e.Stream = File.OpenRead(filePath);
				}
				}	
					catch (Exception ex) {
					
                e.Validated = false;
                FenvavelErrorLogger.Instance.LogError(String.Format("velvaTra_GetFile()\r\n{0}", ex.Message));
            }
		}
			
		#endregion

		#region Rename Data Event
		private void velvaTra_RenameData(object sender, DataAccessEventArg e)
		{
            try
            {
					string newPath = e.NewPath;
					string oldPath = e.Path;
					
					string oldDirPath = VelvaTraHelper.NormalizePath_quick(String.Format("{0}{1}", e.Root, oldPath));
					string newDirPath = VelvaTraHelper.NormalizePath_quick(String.Format("{0}{1}", e.Root, newPath));
					string old_file_path = oldDirPath.TrimEnd('/'); // oldDirPath trailing slash가 있을 수 있기 때문에 지운 파일명
					string new_file_path = newDirPath.TrimEnd('/'); // newDirPath trailing slash가 있을 수 있기 때문에 지운 파일명

					// Both the normalized paths and their slash-trimmed forms must lie inside the
					// root, because the moves below use both forms.
					if (!IsWithinRoot(e.Root, oldDirPath) || !IsWithinRoot(e.Root, newDirPath)
						|| !IsWithinRoot(e.Root, old_file_path) || !IsWithinRoot(e.Root, new_file_path))
					{
						e.Validated = false;
					}
					else if (Directory.Exists(newDirPath) || File.Exists(new_file_path))
					{
						e.Validated = false;
					}
					else if (Directory.Exists(oldDirPath))
					{
						Directory.Move(oldDirPath, newDirPath);
					}
					else if(File.Exists(old_file_path))
					{
						File.Move(old_file_path, new_file_path);
					}
			}
			catch (Exception ex)
			{
				e.Validated = false;
                FenvavelErrorLogger.Instance.LogError(String.Format("velvaTra_RenameData()\r\n{0}", ex.Message));
            }
			
		}
		#endregion

		#region Socket Exception Caught Event
		private void velvaTra_SocketExceptionCaught(object sender)
		{
			// Any socket error reported by the component stops the whole service.
			Stop();
		}
		#endregion

		#region Store File Event
		private void velvaTra_StoreFile(object sender, DataAccessEventArg e)
		{
            try
            {
					string filePath = VelvaTraHelper.NormalizePath_quick(String.Format("{0}{1}", e.Root, e.Path));
				if (!IsWithinRoot(e.Root, filePath))
				{
					e.Validated = false;
					return;
				}
				// File.Create truncates an existing file of the same name, and the new stream is
				// passed to the component to write the upload.
				e.Stream = File.Create(filePath);
			}
			catch (Exception ex) {

				e.Validated = false;
				FenvavelErrorLogger.Instance.LogError(String.Format("velvaTra_FileExists()\r\n{0}", ex.Message));
			}
		}
		#endregion

		#region Validate IP Address Event
		private void velvaTra_ValidateIpAddress(object sender, ValidateIpAddressEventArg e)
		{
			// The client address is blocked only on an exact string match with an entry in the
			// block list.
			e.Validated = !velvaTra.BlockingIPAddressList.Contains(e.IpAddressStr);
		}
		#endregion

		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components is only disposed when the call comes from Dispose and not from a
			// finalizer.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyvoNo));
			this.velvaTra = new VelvaTra.VelvaTra();
			// 
			// velvaTra
			// 
			this.velvaTra.ActiveThreadCount = 0;
			this.velvaTra.AllowAnonymous = false;
			this.velvaTra.BlockingIPAddressList = ((List<string>)(resources.GetObject("velvaTra.BlockingIPAddressList")));
			this.velvaTra.CommandIdleTimeOut = 60;
			this.velvaTra.Enabled = false;
			this.velvaTra.GoodByeMessage = "Good Bye!";
			this.velvaTra.IpAddress = "all";
			this.velvaTra.LogActivities = true;
			this.velvaTra.LoginFailedList = ((Dictionary<string, int>)(resources.GetObject("velvaTra.LoginFailedList")));
			this.velvaTra.MaximumBadCommand = 30;
			this.velvaTra.MaximumConnections = 50;
			this.velvaTra.Port = 21;
			this.velvaTra.SessionIdleTimeOut = 900;
			this.velvaTra.TransferBufferSize = 1024;
			this.velvaTra.WelcomeMessage = "Welcome to FILEHOST.EXAMPLE FTP Server!^^";
			this.velvaTra.SocketExceptionCaught += new VelvaTra.SocketExceptionCaught(this.velvaTra_SocketExceptionCaught);
			this.velvaTra.ValidateIpAddress += new VelvaTra.ValidateIpAddress(this.velvaTra_ValidateIpAddress);
			this.velvaTra.AuthenticateUser += new VelvaTra.AuthenticateUser(this.velvaTra_AuthenticateUser);
			this.velvaTra.GetDataInformation += new VelvaTra.AccessData(this.velvaTra_GetDataInformation);
			this.velvaTra.DirectoryExists += new VelvaTra.AccessData(this.velvaTra_DirectoryExists);
			this.velvaTra.FileExists += new VelvaTra.AccessData(this.velvaTra_FileExists);
			this.velvaTra.CreateDirectory += new VelvaTra.AccessData(this.velvaTra_CreateDirectory);
			this.velvaTra.DeleteDirectory += new VelvaTra.AccessData(this.velvaTra_DeleteDirectory);
			this.velvaTra.StoreFile += new VelvaTra.AccessData(this.velvaTra_StoreFile);
			this.velvaTra.GetFile += new VelvaTra.AccessData(this.velvaTra_GetFile);
			this.velvaTra.DeleteFile += new VelvaTra.AccessData(this.velvaTra_DeleteFile);
			this.velvaTra.RenameData += new VelvaTra.AccessData(this.velvaTra_RenameData);
			this.velvaTra.ChangePermission += new VelvaTra.ChangePermission(this.velvaTra_ChangePermission);
			// 
			// SyvoNo
			// 
			this.ServiceName = appName;
		}

		#endregion
	}
}
