/*
 * Supplies the PNG format and its extension, random lowercase alphanumeric file names, and
 * clipboard copying run on the UI thread.
 */
using System;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;

namespace ScreenSnapr
{
	static class Helpers
	{
		private static Random random = new Random();

		public static ImageFormat GetImageFormat()
		{
			return ImageFormat.Png;
		}

		public static string GetImageExtension()
		{
			// For Png, ToString gives "Png", so the result is ".png".
			return "." + GetImageFormat().ToString().ToLower();
		}

		public static string GenerateFileName(int length)
		{
			const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
			StringBuilder name = new StringBuilder();
			// Random isn't thread-safe, so the shared instance is locked; a length of zero or less
			// gives an empty name.
			lock (random)
				while (name.Length < length)
					name.Append(chars[random.Next(chars.Length)]);
			return name.ToString();
		}

		/// <summary>
		/// The clipboard is set on the UI thread of the main window, whichever thread calls.
		/// </summary>
		public static void CopyToClipboard(string text)
		{
			Application.OpenForms[0].Invoke((MethodInvoker)delegate { Clipboard.SetText(text); });
		}
	}
}
