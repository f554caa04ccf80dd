// Stand-in for switching on the boat's MFDs: starts them from boat.json and runs until Ctrl+C.
using System;
using System.IO;
using System.Threading;

namespace BelsaFen.Stubs.Boat
{
	static class Program
	{
		static void Main()
		{
			var boat = Boat.Start(Path.Combine(AppContext.BaseDirectory, "boat.json"));
			foreach (var mfd in boat.MFDs)
				Console.WriteLine("MFD \"" + mfd.Name + "\" (" + mfd.Brand + " " + mfd.Model + ") on " + mfd.IP
					+ ": websocket port " + Boat.WebsocketPort + ", TCP port " + Boat.ConnectionPort
					+ ", announcing to " + Boat.MulticastGroup + ":" + Boat.MulticastPort);

			// Ctrl+C ends the process, which closes the MFDs' sockets.
			Console.WriteLine("Running; Ctrl+C stops.");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
