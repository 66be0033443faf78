using System.Configuration;

namespace ScreenSnapr
{
	/// <summary>
	/// Read from App.config. PrefixType: 0 no prefix, 1 Unix time, 2 FTPPrefix. FTPDir ends with
	/// a slash unless empty; FTPOut is the public address of the FTP folder.
	/// </summary>
	static class AppSettings
	{
		public static int PrefixType = int.Parse(Get("PrefixType"));
		public static string FTPPrefix = Get("FTPPrefix");
		public static int HashLength = int.Parse(Get("HashLength"));
		public static string FTPServer = Get("FTPServer");
		public static int FTPPort = int.Parse(Get("FTPPort"));
		public static string FTPDir = Get("FTPDir");
		public static string FTPOut = Get("FTPOut");
		public static bool ShrinkURL = bool.Parse(Get("ShrinkURL"));
		public static string ServiceURL = Get("ServiceURL");

		static string Get(string key)
		{
			return ConfigurationManager.AppSettings[key];
		}
	}
}
