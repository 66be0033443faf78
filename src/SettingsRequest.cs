/*
 * Service endpoint addresses, each AppSettings.ServiceURL with a path appended.
 */
namespace ScreenSnapr
{
	static class SettingsRequest
	{
		public static string ShrinkPath
		{
			get { return AppSettings.ServiceURL + "shrink"; }
		}

		public static string FTPPingPath
		{
			get { return AppSettings.ServiceURL + "ftpping"; }
		}
	}
}
