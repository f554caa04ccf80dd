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
		static readonly JsonSerializerOptions readOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
		static readonly JsonSerializerOptions replyOptions = new JsonSerializerOptions();
		static readonly JsonSerializerOptions writeOptions = new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public class User
		{
			public string UserName { get; set; }
			public string Password { get; set; }
			public List<string> Permissions { get; set; }
		}

		/// <summary>
		/// Builds the app on url (http://127.0.0.1:port; port 0 picks a free one, read it from app.Urls),
		/// serving from dataFolder (users.json, pages/, uploads/), and starts it.
		/// </summary>
		public static WebApplication Start(string url, string dataFolder)
		{
			var data = Path.GetFullPath(dataFolder);
			var builder = WebApplication.CreateBuilder();
			builder.WebHost.UseUrls(url);
			builder.Logging.SetMinimumLevel(LogLevel.Warning);
			var app = builder.Build();

			app.MapPost("/api/ValidateUser", async (HttpContext context) =>
			{
				// The body's "username" and "password" read as a User's UserName and Password.
				var credentials = await JsonSerializer.DeserializeAsync<User>(context.Request.Body, readOptions);
				var user = FindUser(data, credentials.UserName);
				return Results.Json(user != null && user.Password == credentials.Password, replyOptions);
			});

			app.MapGet("/api/GetUserDetails", (HttpContext context) =>
			{
				var user = FindUser(data, context.Request.Query["username"].ToString());
				if (user == null)
				{
					return Results.Json(new { Status = 0, Permissions = new string[0] }, replyOptions);
				}
				return Results.Json(new { Status = 1, Permissions = user.Permissions }, replyOptions);
			});

			app.MapPost("/api/UploadRegistration", async (HttpContext context) =>
			{
				var form = await context.Request.ReadFormAsync();
				var files = form.Files.GetFiles("NIF");
				if (string.IsNullOrEmpty(form["TypeNumber"].ToString()) || files.Count == 0)
				{
					return Results.BadRequest();
				}
				var fields = form.Keys.ToDictionary(key => key, key => form[key].ToString());
				var folder = NewUploadFolder(Path.Combine(data, "uploads"));
				foreach (var file in files)
				{
					using (var target = File.Create(Path.Combine(folder, Path.GetFileName(DecodeEncodedWords(file.FileName)))))
					{
						await file.CopyToAsync(target);
					}
				}
				await File.WriteAllTextAsync(Path.Combine(folder, "registration.json"), JsonSerializer.Serialize(fields, writeOptions));
				return Results.Json(new { Result = "OK" }, replyOptions);
			});

			app.MapGet("/globalassets/gdpr/data-privacy-policy-{code}.htm", (string code) =>
			{
				// Codes match without case, as on a case-insensitive web server (Auto on a French phone asks "fr"); pages are named "EN", "FR".
				var path = Path.Combine(data, "pages", "data-privacy-policy-" + code.ToUpperInvariant() + ".htm");
				if (!File.Exists(path))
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
			var users = JsonSerializer.Deserialize<List<User>>(File.ReadAllText(Path.Combine(data, "users.json")), readOptions);
			return users.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Turns RFC 2047 encoded words ("=?UTF-8?B?<base64>?=") back into their text.
		/// </summary>
		static string DecodeEncodedWords(string text)
		{
			return encodedWord.Replace(text, match => Encoding.GetEncoding(match.Groups[1].Value).GetString(Convert.FromBase64String(match.Groups[2].Value)));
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
