/*
 * Main window and tray icon. The button, the tray menu and the global Ctrl+Shift+C hotkey all open
 * a new editor on a fresh screen capture. At start, a background request to the service records
 * whether it answered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace ScreenSnapr
{
	class frmMain : Form
	{
		/// <summary>
		/// Whether the web service answered the check made at start.
		/// </summary>
		public static bool HasRemoteConnection;

		internal NotifyIcon icon = new NotifyIcon();
		private SystemHotkey hotkey = new SystemHotkey();
		private TrayNotifications notifications;

		public frmMain()
		{
			Text = "Capture " + Updater.AppVersion;
			ClientSize = new Size(300, 80);

			Button capture = new Button();
			capture.Text = "Capture";
			capture.Dock = DockStyle.Fill;
			capture.Click += delegate { CaptureScreen(); };
			Controls.Add(capture);

			icon.Icon = Icon;
			icon.Text = Text;
			icon.ContextMenu = new ContextMenu(new MenuItem[] {
				new MenuItem("Capture", delegate { CaptureScreen(); }),
				new MenuItem("Exit", delegate { Close(); }) });
			icon.Visible = true;
			notifications = new TrayNotifications(icon);

			hotkey.Pressed += delegate { CaptureScreen(); };
			hotkey.RegisterHotkey(Keys.Control | Keys.Shift | Keys.C);
			FormClosed += delegate { hotkey.Dispose(); icon.Dispose(); };

			Server.DownloadStringAsync(new Uri(AppSettings.ServiceURL), 2000,
				delegate(HttpWebRequest request, HttpWebResponse response, Dictionary<string, string> json, Exception error)
				{
					// Set on a pool thread once the 2 second request ends; any exception,
					// including a timeout or an unparsable reply, leaves it false.
					HasRemoteConnection = error == null;
				});
		}

		/// <summary>
		/// Opens the capture editor with the primary screen as it is now.
		/// </summary>
		public frmHUB CaptureScreen()
		{
			Rectangle screen = Screen.PrimaryScreen.Bounds;
			// Only the primary screen is copied, with its top-left corner at the bitmap's origin.
			Bitmap image = new Bitmap(screen.Width, screen.Height);
			using (Graphics g = Graphics.FromImage(image))
				g.CopyFromScreen(screen.Location, Point.Empty, screen.Size);
			frmHUB hub = new frmHUB(image, notifications);
			hub.Show();
			// The new editor is returned so callers, such as the tests, can drive it.
			return hub;
		}
	}
}
