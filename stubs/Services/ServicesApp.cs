// Stands in for the cloud side: the identity service (ValidateUser, GetUserDetails, UploadRegistration) and the brand site's privacy-policy pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace BelsaFen.Stubs.Services
{
	public static class ServicesApp
	{
		static readonly object uploadLock = new object();
		static readonly Regex encodedWord = new Regex(@"=\?([^?]+)\?[Bb]\?([A-Za-z0-9+/=]*)\?=");
		static readonly Regex languageCode = new Regex("^[A-Za-z0-9_-]+$");
		static readonly JsonSerializerOptions readOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
		static readonly JsonSerializerOptions replyOptions = new JsonSerializerOptions();
		static readonly JsonSerializerOptions writeOptions = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public class User
		{
			public string UserName { get; set; }
			public string Password { get; set; }
			public List<string> Permissions { get; set; }
		}

		public class Credentials
		{
			public string Username { get; set; }
			public string Password { get; set; }
		}

		/// <summary>
		/// Builds the app on url (host must be 127.0.0.1; port 0 picks a free one, read it from app.Urls),
		/// serving from dataFolder (users.json, pages/, uploads/), and starts it.
		/// </summary>
		public static WebApplication Start(string url, string dataFolder)
		{
			if (new Uri(url).Host != "127.0.0.1")
			{
				throw new ArgumentException("The services stand-in binds 127.0.0.1 only: " + url);
			}
			var data = Path.GetFullPath(dataFolder);
			if (!File.Exists(Path.Combine(data, "users.json")))
			{
				throw new FileNotFoundException("No users.json in the data folder " + data);
			}
			var builder = WebApplication.CreateBuilder();
			builder.WebHost.UseUrls(url);
			builder.Logging.SetMinimumLevel(LogLevel.Warning);
			var app = builder.Build();

			app.MapPost("/api/ValidateUser", async (HttpContext context) =>
			{
				Credentials credentials;
				try
				{
					credentials = await JsonSerializer.DeserializeAsync<Credentials>(context.Request.Body, readOptions);
				}
				catch (JsonException)
				{
					return Results.BadRequest();
				}
				var user = credentials == null ? null : FindUser(data, credentials.Username);
				return Results.Json(user != null && user.Password == credentials.Password, replyOptions);
			});

			app.MapGet("/api/GetUserDetails", (HttpContext context) =>
			{
				var user = FindUser(data, context.Request.Query["username"].ToString());
				if (user == null)
				{
					return Results.Json(new { Status = 0, Permissions = new string[0] }, replyOptions);
				}
				return Results.Json(new { Status = 1, Permissions = user.Permissions ?? new List<string>() }, replyOptions);
			});

			app.MapPost("/api/UploadRegistration", async (HttpContext context) =>
			{
				if (!context.Request.HasFormContentType || !context.Request.ContentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
				{
					return Results.BadRequest();
				}
				IFormCollection form;
				try
				{
					form = await context.Request.ReadFormAsync();
				}
				catch (Exception e) when (e is InvalidDataException || e is IOException)
				{
					return Results.BadRequest();
				}
				var files = form.Files.GetFiles("NIF");
				if (string.IsNullOrEmpty(form["TypeNumber"].ToString()) || files.Count == 0)
				{
					return Results.BadRequest();
				}
				var names = new List<string>();
				foreach (var file in files)
				{
					var name = Path.GetFileName(DecodeEncodedWords(file.FileName));
					if (name.Length == 0 || name == "." || name == ".." || name == "registration.json")
					{
						return Results.BadRequest();
					}
					names.Add(name);
				}
				var fields = form.Keys.ToDictionary(key => key, key => form[key].ToString());
				var folder = NewUploadFolder(Path.Combine(data, "uploads"));
				for (int i = 0; i < files.Count; i++)
				{
					using (var target = File.Create(Path.Combine(folder, names[i])))
					{
						await files[i].CopyToAsync(target);
					}
				}
				await File.WriteAllTextAsync(Path.Combine(folder, "registration.json"), JsonSerializer.Serialize(fields, writeOptions));
				return Results.Json(new { Result = "OK" }, replyOptions);
			});

			app.MapGet("/globalassets/gdpr/data-privacy-policy-{code}.htm", (string code) =>
			{
				// Codes match without case, as on a case-insensitive web server (Auto on a French phone asks "fr"); pages are named "EN", "FR".
				var path = Path.Combine(data, "pages", "data-privacy-policy-" + code.ToUpperInvariant() + ".htm");
				if (!languageCode.IsMatch(code) || !File.Exists(path))
				{
					return Results.NotFound();
				}
				return Results.File(path, "text/html; charset=utf-8");
			});

			app.StartAsync().GetAwaiter().GetResult();
			return app;
		}

		static User FindUser(string data, string userName)
		{
			if (string.IsNullOrEmpty(userName))
			{
				return null;
			}
			var users = JsonSerializer.Deserialize<List<User>>(File.ReadAllText(Path.Combine(data, "users.json")), readOptions);
			return users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Turns RFC 2047 encoded words ("=?UTF-8?B?<base64>?=") back into their text.
		/// </summary>
		static string DecodeEncodedWords(string text)
		{
			return encodedWord.Replace(text, match =>
			{
				try
				{
					return Encoding.GetEncoding(match.Groups[1].Value).GetString(Convert.FromBase64String(match.Groups[2].Value));
				}
				catch (Exception e) when (e is ArgumentException || e is FormatException)
				{
					return match.Value;
				}
			});
		}

		/// <summary>
		/// Creates uploads/<n>/ with n one more than the highest number there.
		/// </summary>
		static string NewUploadFolder(string uploads)
		{
			lock (uploadLock)
			{
				Directory.CreateDirectory(uploads);
				var last = 0;
				foreach (var dir in Directory.GetDirectories(uploads))
				{
					if (int.TryParse(Path.GetFileName(dir), out var n) && n > last)
					{
						last = n;
					}
				}
				var folder = Path.Combine(uploads, (last + 1).ToString());
				Directory.CreateDirectory(folder);
				return folder;
			}
		}
	}
}
