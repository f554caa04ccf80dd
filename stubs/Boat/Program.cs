// Stand-in for switching on the boat's MFDs: starts them from a data file and runs until Ctrl+C.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace BelsaFen.Stubs.Boat
{
	static class Program
	{
		static int Main(string[] args)
		{
			var dataFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "boat.json");

			using var boat = Boat.Start(dataFile);
			foreach (var mfd in boat.MFDs)
				Console.WriteLine("MFD \"" + mfd.Name + "\" (" + mfd.Brand + " " + mfd.Model + ") on " + mfd.IP
					+ ": websocket port " + Boat.WebsocketPort + ", TCP port " + Boat.ConnectionPort
					+ ", announcing to " + Boat.MulticastGroup + ":" + Boat.MulticastPort);

			using var stopped = new ManualResetEventSlim();
			using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, context => { context.Cancel = true; stopped.Set(); });
			using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; stopped.Set(); });
			Console.WriteLine("Running; Ctrl+C stops.");
			stopped.Wait();
			return 0;
		}
	}
}
