/*
 * Base for an upload job that reports progress and completion through events; readers treat a null
 * ImagePath as a failure described by Error.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;

namespace ScreenSnapr
{
	abstract class UploadIntent
	{
		public Image Image;
		public string NotificationMessage;
		public string ImagePath;
		public Exception Error;
		protected WebRequest Request;

		public event EventHandler IntentComplete;
		public event ProgressChangedEventHandler ProgressChanged;

		public abstract void Execute();
		protected abstract void StartUpload();

		protected void OnIntentComplete()
		{
			if (IntentComplete != null)
				IntentComplete(this, EventArgs.Empty);
		}

		protected void ProgressCallback(long sent, long total)
		{
			// The percentage is computed in long: 8192 of 20000 gives 819200 / 20000 = 40, and a
			// total of 0 is taken as 1 so it never divides by zero.
			if (ProgressChanged != null)
				ProgressChanged(this, new ProgressChangedEventArgs((int)(100 * sent / Math.Max(total, 1)), null));
		}
	}
}
