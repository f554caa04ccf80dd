// Stands in for the cloud side's hosting: runs ServicesApp on 127.0.0.1:5100, with the data folder next to this project, until stopped.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Hosting;

namespace BelsaFen.Stubs.Services
{
	public static class Program
	{
		public static void Main()
		{
			var data = Path.Combine(Path.GetDirectoryName(SourceFile()), "data");
			var app = ServicesApp.Start("http://127.0.0.1:5100", data);
			Console.WriteLine("Services listening on " + string.Join(", ", app.Urls) + ", data " + data);
			app.WaitForShutdownAsync().GetAwaiter().GetResult();
		}

		/// <summary>
		/// This file's path at build time, so the data folder is the one next to the project.
		/// </summary>
		static string SourceFile([CallerFilePath] string path = null)
		{
			return path;
		}
	}
}
