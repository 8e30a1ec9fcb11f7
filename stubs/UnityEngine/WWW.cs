// Stand-in for the Unity engine (not Unity): WWW makes a real HTTP request, finished when the constructor returns.
// Setting: the environment variable WWW_HOST (host:port) sends every request to that address, path and query kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	public class WWW
	{
		public string text = "";
		public string error;
		byte[] bytes = new byte[0];

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			Uri uri = new Uri(url);
			string host = Environment.GetEnvironmentVariable("WWW_HOST");
			if (!string.IsNullOrEmpty(host))
				uri = new Uri("http://" + host + uri.PathAndQuery);
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
				request.Proxy = null;
				// This ten-second timeout belongs to the stub; Unity's WWW has no timeout setting.
				request.Timeout = 10000;
				if (form != null)
				{
					byte[] body = Encoding.UTF8.GetBytes(string.Join("&", form.fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
					request.Method = "POST";
					request.ContentType = "application/x-www-form-urlencoded";
					using (Stream stream = request.GetRequestStream())
						stream.Write(body, 0, body.Length);
				}
				using (WebResponse response = request.GetResponse())
				using (MemoryStream memory = new MemoryStream())
				{
					response.GetResponseStream().CopyTo(memory);
					bytes = memory.ToArray();
				}
				text = Encoding.UTF8.GetString(bytes);
			}
			catch (WebException e)
			{
				error = e.Message;
			}
		}

		public void LoadImageIntoTexture(Texture2D texture) { texture.ReadPngSize(bytes); }
	}
}
