/*
 * Uploads a byte array to an FTP address on a thread-pool thread, streaming it through Server.Send
 * so progress is reported. It then calls completed on that same pool thread with the server's
 * status text, or with a null result and the exception if anything failed.
 */
using System;
using System.Net;
using System.Threading;

namespace ScreenSnapr
{
	static class FTPServer
	{
		public delegate void RequestCompletedEventHandler(FtpWebRequest request, FtpWebResponse response, string result, Exception error);
		public delegate void RequestProgressEventHandler(long sent, long total);

		/// <summary>
		/// Stores the data at the ftp:// address on the thread pool; result is the server's last reply.
		/// </summary>
		public static FtpWebRequest UploadDataAsync(Uri uri, byte[] data, int timeout,
			RequestCompletedEventHandler completed, RequestProgressEventHandler progress)
		{
			FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
			request.Method = WebRequestMethods.Ftp.UploadFile;
			// Timeout is in milliseconds and applies to opening the request stream and to getting
			// the response.
			request.Timeout = timeout;
			ThreadPool.QueueUserWorkItem(delegate
			{
				FtpWebResponse response = null;
				Exception error = null;
				try
				{
					Server.Send(request, data, progress);
					response = (FtpWebResponse)request.GetResponse();
				}
				catch (Exception ex)
				{
					error = ex;
				}
				completed(request, response, response == null ? null : response.StatusDescription, error);
			});
			return request;
		}
	}
}
