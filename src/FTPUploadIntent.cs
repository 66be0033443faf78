/*
 * Uploads the current image to the configured FTP server and produces a shareable link. Execute
 * encodes the image into a byte array on the caller's thread, then StartUpload runs on a
 * background thread to build the remote file name and start the asynchronous upload. When the
 * upload finishes, the FTP completion handler sets ImagePath from AppSettings.FTPOut. It then
 * either copies the link to the clipboard and completes the intent, or posts the link to the
 * shortening endpoint, whose HTTP completion handler copies the final link and completes the
 * intent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Threading;
using System.Web;

namespace ScreenSnapr
{
    class FTPUploadIntent : UploadIntent
    {
        /// <summary>
        /// Encoded image data, filled by Execute before the upload thread starts and read by
        /// StartUpload.
        /// </summary>
        byte[] imageBytes;
        string fileName;

        public FTPUploadIntent()
        {
            NotificationMessage = "Your image has been uploaded and is ready to be shared!";
        }

        public override void Execute()
        {
            MemoryStream ms = new MemoryStream();
            this.Image.Save(ms, Helpers.GetImageFormat());

            imageBytes = ms.ToArray();
            ms.Close();

            Thread thread = new Thread(StartUpload);
            // A background thread does not keep the process alive if the application exits during
            // an upload.
            thread.IsBackground = true;

            thread.Start();
        }

        protected override void StartUpload()
        {
            // Starts empty on each upload so prefixes and generated names never accumulate across
            // uploads.
            fileName = string.Empty;

            // PrefixType 1 prefixes the whole seconds since the Unix epoch in UTC, 2 prefixes
            // AppSettings.FTPPrefix, and any other value adds no prefix; for example type 2 with
            // prefix "shot" gives "shot-" followed by the generated name and the image extension.
            switch (AppSettings.PrefixType)
            {
                case 1:
                    int timestamp = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                    fileName += timestamp + "-";
                    break;

                case 2:
                    fileName += AppSettings.FTPPrefix + "-";
                    break;
            }

            fileName += Helpers.GenerateFileName(AppSettings.HashLength) + Helpers.GetImageExtension();

            try
            {
                Request = FTPServer.UploadDataAsync(new Uri(string.Format("ftp://{0}:{1}/{2}{3}",
                    AppSettings.FTPServer,
                    AppSettings.FTPPort,
                    AppSettings.FTPDir,
                    fileName)),
                    imageBytes,
                    10000,
                    new FTPServer.RequestCompletedEventHandler(RequestCompletedHandler),
                    new FTPServer.RequestProgressEventHandler(ProgressCallback));
            }
            catch (Exception ex)
            {
                // A failure while starting the upload completes the intent immediately with the
                // exception stored in Error.
                Error = ex;
                OnIntentComplete();
            }
        }

        void RequestCompletedHandler(FtpWebRequest request, FtpWebResponse response, string result, Exception error)
        {
            Error = error;

            if (Error == null)
            {
                // The public link is FTPOut joined by a slash to the same file name that was
                // uploaded.
                ImagePath = AppSettings.FTPOut + "/" + fileName;

                // handle URL shortening
                if (AppSettings.ShrinkURL)
                {
                    string shrinkUrl = SettingsRequest.ShrinkPath;
                    Dictionary<string, string> fields = new Dictionary<string, string>(){
                        { "url", HttpUtility.UrlEncode(ImagePath) }
                    };

                    PostFormBuilder form = new PostFormBuilder();
                    form.AddFields(fields);

                    form.End();

                    // Passing RequestCompletedHandler as a Server handler selects the HTTP
                    // overload below, which completes the intent once the shortener replies.
                    Server.UploadDataAsync(new Uri(shrinkUrl),
                        form.ContentType,
                        form.GetBytes(),
                        5000,
                        new Server.RequestCompletedEventHandler(RequestCompletedHandler),
                        null);
                }
                else // URL shortening will handle clipboard copy
                {
                    Helpers.CopyToClipboard(ImagePath);
                }

                if (frmMain.HasRemoteConnection)
                {
                    Server.DownloadStringAsync(new Uri(SettingsRequest.FTPPingPath), 2000, null);
                }
            }

            // With shortening on, completion waits for the shortener reply; an upload error
            // completes the intent at once.
            if (!AppSettings.ShrinkURL || error != null)
            {
                OnIntentComplete();
            }
        }

        /// <summary>
        /// Handles the shortener reply: ImagePath is replaced only when the JSON has a name equal
        /// to "snpr" and a message entry; otherwise the FTP link is kept.
        /// </summary>
        void RequestCompletedHandler(HttpWebRequest request, HttpWebResponse response, Dictionary<string, string> json, Exception error)
        {
            Error = error;

            if (Error == null && json != null)
            {
                string name = string.Empty;

                // TryGetValue sets name to null when the key is absent, which the null check below
                // covers.
                json.TryGetValue("name", out name);

                if (name != null && name.Equals("snpr") && json.ContainsKey("message"))
                {
                    this.ImagePath = json["message"];
                }
            }

            // Runs whether or not shortening worked, so the unshortened link stays in ImagePath
            // and on the clipboard after a failure.
            Helpers.CopyToClipboard(ImagePath);
            OnIntentComplete();
        }
    }
}
