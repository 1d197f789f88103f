// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm, real requests made in the background through .NET's HttpClient to the server that a setting names, and file reads for file:// addresses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		readonly List<Tuple<string, byte[], string, string>> m_Files = new List<Tuple<string, byte[], string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName, mimeType));
		}

		// Plain fields go url-encoded; with a file the form is sent as multipart, as Unity does.
		internal HttpContent ToContent()
		{
			if (m_Files.Count == 0)
			{
				return new FormUrlEncodedContent(m_Fields);
			}
			var content = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> field in m_Fields)
			{
				content.Add(new StringContent(field.Value, Encoding.UTF8), field.Key);
			}
			foreach (Tuple<string, byte[], string, string> file in m_Files)
			{
				var part = new ByteArrayContent(file.Item2);
				part.Headers.ContentType = new MediaTypeHeaderValue(string.IsNullOrEmpty(file.Item4) ? "application/octet-stream" : file.Item4);
				content.Add(part, file.Item1, string.IsNullOrEmpty(file.Item3) ? file.Item1 : file.Item3);
			}
			return content;
		}
	}

	// The request runs in the background; a coroutine that yields the WWW resumes once it is done
	// (the coroutine runner polls keepWaiting). GET without a form, POST with one.
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		readonly Task<Tuple<byte[], string>> m_Request;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			m_Request = Task.Run(() => Fetch(url, form));
		}

		public override bool keepWaiting
		{
			get { return !m_Request.IsCompleted; }
		}

		// Null while the request runs and after it succeeded.
		public string error
		{
			get { return m_Request.IsCompleted ? m_Request.Result.Item2 : null; }
		}

		public byte[] bytes
		{
			get { return m_Request.IsCompleted ? m_Request.Result.Item1 : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		static async Task<Tuple<byte[], string>> Fetch(string url, WWWForm form)
		{
			try
			{
				if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
				{
					return Tuple.Create(File.ReadAllBytes(FilePath(url)), (string)null);
				}
				url = Server(url);
				HttpContent content = form != null ? form.ToContent() : null;
				using (HttpResponseMessage response = content != null ? await s_Client.PostAsync(url, content) : await s_Client.GetAsync(url))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync();
					string failure = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
					return Tuple.Create(body, failure);
				}
			}
			catch (Exception e)
			{
				Exception inner = e.InnerException ?? e;
				return Tuple.Create(new byte[0], inner.Message);
			}
		}

		// The game's web addresses are fixed in its code: its requests go to the server that the
		// setting GAME_WEB_SERVER names instead (this machine unless set), path and query kept.
		static string Server(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_WEB_SERVER") ?? "http://127.0.0.1:8080";
			return server.TrimEnd('/') + new Uri(url).PathAndQuery;
		}

		// "file:///" + path: the slashes after "file:" are one, a relative path ("/./x") loses its
		// leading slash, and so does a drive letter ("/C:/x").
		static string FilePath(string url)
		{
			string path = Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
			if (path.StartsWith(".") || (path.Length > 1 && path[1] == ':'))
			{
				return path;
			}
			return "/" + path;
		}
	}
}
