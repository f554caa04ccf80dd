using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BelsaFen
{
	/// <summary>
	/// JSON and multipart requests over one shared HttpClient. A status other than 2xx throws
	/// HttpRequestException.
	/// </summary>
	public static class HTTPManager
	{
		static readonly HttpClient Client = new HttpClient();

		/// <summary>
		/// Appends the query (escaped) to url and reads the JSON reply as T.
		/// </summary>
		public static async Task<T> GET<T>(string url, Dictionary<string, string> query)
		{
			return JsonConvert.DeserializeObject<T>(await ReplyText(Client.GetAsync(WithQuery(url, query))));
		}

		/// <summary>
		/// Posts body as JSON and returns the reply text.
		/// </summary>
		public static async Task<string> Post(string url, Dictionary<string, object> body)
		{
			using (var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"))
			{
				return await ReplyText(Client.PostAsync(url, content));
			}
		}

		/// <summary>
		/// Posts multipart/form-data: one text part per field (null as empty) and one part named
		/// "NIF" per file, its file name RFC 2047 encoded when it is not plain ASCII. Returns the
		/// reply text.
		/// </summary>
		public static async Task<string> Upload(string url, Dictionary<string, string> fields, List<string> filePaths)
		{
			using (var content = new MultipartFormDataContent())
			{
				foreach (var field in fields)
				{
					content.Add(new StringContent(field.Value ?? ""), field.Key);
				}
				foreach (var path in filePaths)
				{
					var file = new ByteArrayContent(File.ReadAllBytes(path));
					file.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
					file.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
					{
						Name = "NIF",
						FileName = RFC2047Encoder.GetBase64String(Path.GetFileName(path))
					};
					content.Add(file);
				}
				return await ReplyText(Client.PostAsync(url, content));
			}
		}

		/// <summary>
		/// The reply's text once the request is answered; a status other than 2xx throws.
		/// </summary>
		static async Task<string> ReplyText(Task<HttpResponseMessage> request)
		{
			using (var response = await request)
			{
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsStringAsync();
			}
		}

		// "?" starts the query unless url already has one, then "&" joins on.
		static string WithQuery(string url, Dictionary<string, string> query)
		{
			if (query == null || query.Count == 0)
			{
				return url;
			}
			var pairs = query.Select(pair => Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value ?? ""));
			return url + (url.Contains("?") ? "&" : "?") + string.Join("&", pairs);
		}
	}
}
