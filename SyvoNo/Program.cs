using System.ServiceProcess;

namespace SyvoNo
{
	public static class Program
	{
		/// <summary>
		/// Runs the service; start it with mono-service (or the Windows service manager).
		/// </summary>
		public static void Main()
		{
			ServiceBase.Run(SyvoNo.Instance);
		}
	}
}
