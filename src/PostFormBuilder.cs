/*
 * Each field becomes its own part, delimited by a boundary made from the current clock ticks in
 * hex. The whole body is encoded as UTF-8 only when GetBytes is called.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ScreenSnapr
{
	/// <summary>
	/// Builds a multipart/form-data body: add the fields, End, then send GetBytes as ContentType.
	/// </summary>
	class PostFormBuilder
	{
		private string boundary = "----" + DateTime.Now.Ticks.ToString("x");
		private StringBuilder body = new StringBuilder();

		public string ContentType
		{
			get { return "multipart/form-data; boundary=" + boundary; }
		}

		public void AddFields(Dictionary<string, string> fields)
		{
			// A field a with value 1 adds the boundary line, a Content-Disposition line naming a,
			// a blank line, then 1, each line ending in CRLF.
			foreach (KeyValuePair<string, string> field in fields)
				body.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n",
					boundary, field.Key, field.Value);
		}

		public void End()
		{
			body.AppendFormat("--{0}--\r\n", boundary);
		}

		public byte[] GetBytes()
		{
			return Encoding.UTF8.GetBytes(body.ToString());
		}
	}
}
