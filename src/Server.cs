/*
 * Both requests are built on the caller's thread and finished on a pool thread by Complete.
 * Complete sends any body, reads the reply, and hands the request, response, parsed JSON and any
 * exception to the callback on that pool thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Script.Serialization;

namespace ScreenSnapr
{
	/// <summary>
	/// HTTP requests to the web service, run on the thread pool; the reply is read as a JSON object.
	/// </summary>
	static class Server
	{
		public delegate void RequestCompletedEventHandler(HttpWebRequest request, HttpWebResponse response, Dictionary<string, string> json, Exception error);

		public static HttpWebRequest UploadDataAsync(Uri uri, string contentType, byte[] data, int timeout,
			RequestCompletedEventHandler completed, FTPServer.RequestProgressEventHandler progress)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
			request.Method = "POST";
			request.ContentType = contentType;
			request.Timeout = timeout;
			ThreadPool.QueueUserWorkItem(delegate { Complete(request, data, progress, completed); });
			return request;
		}

		public static HttpWebRequest DownloadStringAsync(Uri uri, int timeout, RequestCompletedEventHandler completed)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
			request.Timeout = timeout;
			// No body and no method are set, so this is a plain GET.
			ThreadPool.QueueUserWorkItem(delegate { Complete(request, null, null, completed); });
			return request;
		}

		/// <summary>
		/// Writes the data in blocks, reporting each to progress, which may be null.
		/// </summary>
		public static void Send(WebRequest request, byte[] data, FTPServer.RequestProgressEventHandler progress)
		{
			// ContentLength must be set before the request stream is opened.
			request.ContentLength = data.Length;
			using (Stream stream = request.GetRequestStream())
				for (int sent = 0; sent < data.Length; )
				{
					// 20000 bytes go out as 8192, 8192 and 3616, reporting 8192, 16384 and 20000
					// of 20000.
					int block = Math.Min(8192, data.Length - sent);
					stream.Write(data, sent, block);
					sent += block;
					if (progress != null)
						progress(sent, data.Length);
				}
		}

		static void Complete(HttpWebRequest request, byte[] data, FTPServer.RequestProgressEventHandler progress, RequestCompletedEventHandler completed)
		{
			HttpWebResponse response = null;
			Dictionary<string, string> json = null;
			Exception error = null;
			// Any failure ends up in error: connecting, an error status raised by GetResponse, or
			// a reply that doesn't deserialize to a string dictionary. In the last case response
			// is set while json stays null.
			try
			{
				if (data != null)
					Send(request, data, progress);
				response = (HttpWebResponse)request.GetResponse();
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
					json = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(reader.ReadToEnd());
			}
			catch (Exception ex)
			{
				error = ex;
			}
			if (completed != null)
				completed(request, response, json, error);
		}
	}
}
