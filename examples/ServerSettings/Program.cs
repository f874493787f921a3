using System;
using System.Windows.Forms;
using RenroZo;

namespace ServerSettings
{
    /// <summary>
    /// Opens the FTP service's settings database and shows the settings panel on it.
    /// Usage: ServerSettings.exe [path to szftp.bin] (default: szftp.bin in the current directory).
    /// </summary>
    static class Program
    {
        // The password the SyvoNo service opens its database with.
        const string DbPassword = "<db-password>";

        [STAThread]
        static void Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : "szftp.bin";

            Core.DBManager.Instance.InitializeDB(path, DbPassword);
            Core.ServerConfiguration.LoadFromDB();

            Application.EnableVisualStyles();
            Form form = new Form { Text = "Server Settings - " + path, Width = 720, Height = 520 };
            ServerSetting settings = new ServerSetting { Dock = DockStyle.Fill };
            form.Controls.Add(settings);
            settings.LoadSettings(ServerSetting.SettingMode.Users);

            Application.Run(form);
            Core.DBManager.Instance.Close();
        }
    }
}
