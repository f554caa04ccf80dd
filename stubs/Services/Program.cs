// Stands in for the cloud side's hosting: runs ServicesApp until stopped (--urls <url> --data <folder>).
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

namespace BelsaFen.Stubs.Services
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			var url = "http://127.0.0.1:5100";
			var data = Path.Combine(Path.GetDirectoryName(SourceFile()), "data");
			for (int i = 0; i < args.Length; i += 2)
			{
				switch (i + 1 < args.Length ? args[i] : "")
				{
					case "--urls":
						url = args[i + 1];
						break;
					case "--data":
						data = args[i + 1];
						break;
					default:
						Console.Error.WriteLine("usage: Services [--urls http://127.0.0.1:5100] [--data <folder>]");
						Environment.Exit(2);
						break;
				}
			}
			WebApplication app;
			try
			{
				app = ServicesApp.Start(url, data);
			}
			catch (Exception e) when (e is FileNotFoundException || e is ArgumentException)
			{
				Console.Error.WriteLine("Services: " + e.Message);
				Environment.Exit(1);
				return;
			}
			Console.WriteLine("Services listening on " + string.Join(", ", app.Urls) + ", data " + Path.GetFullPath(data));
			app.WaitForShutdownAsync().GetAwaiter().GetResult();
		}

		/// <summary>
		/// This file's path at build time, so the default data folder is the one next to the project.
		/// </summary>
		static string SourceFile([CallerFilePath] string path = null)
		{
			return path;
		}
	}
}
