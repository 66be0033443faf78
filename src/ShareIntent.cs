using System;
using System.Diagnostics;

namespace ScreenSnapr
{
	class ShareIntent
	{
		private string linkFormat;
		public string NotificationMessage;

		public ShareIntent(string linkFormat, string notificationMessage)
		{
			this.linkFormat = linkFormat;
			NotificationMessage = notificationMessage;
		}

		public void Execute(string link)
		{
			string url = string.Format(linkFormat, link);
			// Mono cannot shell-execute a URL on Linux; xdg-open hands it to the desktop's client.
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				Process.Start("xdg-open", url);
			else
				Process.Start(url);
		}
	}
}
