// Stand-in for the multi-function displays (MFDs) on a boat network: multicast announcements, the websocket on port 2053 and the TCP connection request on port 6633.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace BelsaFen.Stubs.Boat
{
	/// <summary>One MFD of the boat: the fields of its "Device" object.</summary>
	public sealed class BoatMFD
	{
		public string Name { get; init; }
		public string Brand { get; init; }
		public string Model { get; init; }
		public string SerialNumber { get; init; }
		public string UUID { get; init; }
		public string IP { get; init; }
	}

	/// <summary>
	/// The MFDs of a data file, each announcing itself to 239.2.1.1:2052 every second and answering
	/// on its own 127.0.0.x address: websocket requests on port 2053, the connection request on 6633.
	/// </summary>
	public sealed class Boat : IDisposable
	{
		public const string MulticastGroup = "239.2.1.1";
		public const int MulticastPort = 2052;
		public const int WebsocketPort = 2053;
		public const int ConnectionPort = 6633;

		static readonly string[] DeviceListCategories = { "MFDs", "N2K", "Weather", "Sonars", "Radars", "Wifi" };

		readonly List<Display> displays = new List<Display>();

		public IReadOnlyList<BoatMFD> MFDs => displays.Select(d => d.Info).ToList();

		/// <summary>Loads the data file and starts every MFD in it.</summary>
		public static Boat Start(string dataFile)
		{
			var boat = new Boat();
			foreach (var node in JsonNode.Parse(File.ReadAllText(dataFile))["MFDs"].AsArray())
			{
				var display = Display.FromJson(node.AsObject());
				boat.displays.Add(display);
				display.Start();
			}
			return boat;
		}

		/// <summary>Switches one MFD off: it stops announcing and closes its listeners and connections.</summary>
		public void StopMFD(string name)
		{
			displays.First(d => d.Info.Name == name).Stop();
		}

		public void Dispose()
		{
			foreach (var display in displays)
				display.Stop();
		}

		sealed class Display
		{
			const string WebsocketAcceptGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";

			public BoatMFD Info;
			JsonObject device;
			JsonObject deviceList;
			string nif;

			readonly CancellationTokenSource stop = new CancellationTokenSource();
			readonly ConcurrentDictionary<Socket, bool> connections = new ConcurrentDictionary<Socket, bool>();
			TcpListener websocketListener;
			TcpListener connectionListener;
			Socket announcer;

			// An MFD entry of the data file; its IP is a loopback address 127.0.0.x.
			public static Display FromJson(JsonObject mfd)
			{
				var info = new BoatMFD
				{
					Name = (string)mfd["Name"],
					Brand = (string)mfd["Brand"],
					Model = (string)mfd["Model"],
					SerialNumber = (string)mfd["SerialNumber"],
					UUID = (string)mfd["UUID"],
					IP = (string)mfd["IP"],
				};

				var display = new Display { Info = info, deviceList = mfd["DeviceList"].AsObject() };
				display.device = new JsonObject
				{
					["Name"] = info.Name,
					["Brand"] = info.Brand,
					["Model"] = info.Model,
					["SerialNumber"] = info.SerialNumber,
					["UUID"] = info.UUID,
					["IP"] = info.IP,
				};
				display.nif = display.BuildNif();
				return display;
			}

			// The installation file: the MFD's own fields, then one section per device category with
			// one line per device listing that device's fields.
			string BuildNif()
			{
				var text = new StringBuilder();
				text.Append("[MFD]\n");
				foreach (var field in device)
					text.Append(field.Key).Append('=').Append(field.Value?.ToString()).Append('\n');

				foreach (var category in DeviceListCategories)
				{
					var devices = (JsonArray)deviceList[category];
					text.Append('\n').Append('[').Append(category).Append("]\n");
					text.Append("Count=").Append(devices.Count).Append('\n');
					for (int i = 0; i < devices.Count; i++)
					{
						var fields = devices[i] is JsonObject item
							? item.Select(p => p.Key + ": " + p.Value?.ToString())
							: new[] { devices[i]?.ToJsonString() };
						text.Append("Device").Append(i + 1).Append('=').Append(string.Join("; ", fields)).Append('\n');
					}
				}
				return text.ToString();
			}

			public void Start()
			{
				var address = IPAddress.Parse(Info.IP);
				websocketListener = Listen(address, WebsocketPort);
				connectionListener = Listen(address, ConnectionPort);

				announcer = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
				announcer.Bind(new IPEndPoint(address, 0));
				announcer.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.Loopback.GetAddressBytes());
				announcer.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 1);
				announcer.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastLoopback, true);

				_ = AcceptLoop(websocketListener, ServeWebsocket);
				_ = AcceptLoop(connectionListener, ServeConnectionRequest);
				_ = Announce();
			}

			// Called again by Dispose after StopMFD; each step does nothing the second time.
			public void Stop()
			{
				stop.Cancel();
				websocketListener.Stop();
				connectionListener.Stop();
				announcer.Dispose();
				foreach (var socket in connections.Keys)
					socket.Dispose();
			}

			static TcpListener Listen(IPAddress address, int port)
			{
				var listener = new TcpListener(address, port);
				// SO_REUSEADDR alone (SOL_SOCKET 1, SO_REUSEADDR 2 on Linux), so a new Start binds at
				// once past TIME_WAIT; .NET's ReuseAddress would add SO_REUSEPORT and allow two
				// servers on one port.
				if (OperatingSystem.IsLinux())
					listener.Server.SetRawSocketOption(1, 2, BitConverter.GetBytes(1));
				listener.Start();
				return listener;
			}

			async Task Announce()
			{
				var datagram = Encoding.ASCII.GetBytes(device.ToJsonString());
				var group = new IPEndPoint(IPAddress.Parse(MulticastGroup), MulticastPort);
				string lastError = null;
				using var timer = new PeriodicTimer(TimeSpan.FromSeconds(1));
				try
				{
					do
					{
						try
						{
							await announcer.SendToAsync(datagram, SocketFlags.None, group, stop.Token);
							lastError = null;
						}
						catch (SocketException e) when (!stop.IsCancellationRequested)
						{
							// Reported once until a send works again.
							if (e.Message != lastError)
								Console.Error.WriteLine(Info.Name + ": multicast announcement failed: " + e.Message);
							lastError = e.Message;
						}
					}
					while (await timer.WaitForNextTickAsync(stop.Token));
				}
				catch (Exception e) when (e is OperationCanceledException || e is ObjectDisposedException)
				{
					// Stopped.
				}
			}

			async Task AcceptLoop(TcpListener listener, Func<Socket, CancellationToken, Task> serve)
			{
				while (!stop.IsCancellationRequested)
				{
					Socket socket;
					try
					{
						socket = await listener.AcceptSocketAsync(stop.Token);
					}
					catch (Exception e) when (e is OperationCanceledException || e is ObjectDisposedException || e is SocketException)
					{
						return;
					}

					connections[socket] = true;
					if (stop.IsCancellationRequested)
						socket.Dispose();

					_ = Task.Run(async () =>
					{
						try
						{
							await serve(socket, stop.Token);
						}
						catch (Exception e)
						{
							// The client going away or the MFD stopping ends this connection only; anything else is reported.
							if (!(e is WebSocketException || e is IOException || e is SocketException || e is OperationCanceledException) && !stop.IsCancellationRequested)
								Console.Error.WriteLine(Info.Name + ": connection on port " + ((IPEndPoint)listener.LocalEndpoint).Port + ": " + e.Message);
						}
						finally
						{
							connections.TryRemove(socket, out _);
							socket.Dispose();
						}
					});
				}
			}

			// Connection request: 8 bytes 0x00,0x06,id(2),sequence(4). Reply: 0x00,0x07,id,sequence,
			// 0x00, then the model in 32 NUL-padded ASCII bytes (the zeros are the new array's).
			async Task ServeConnectionRequest(Socket socket, CancellationToken token)
			{
				var request = new byte[8];
				int read = 0;
				while (read < request.Length)
				{
					int n = await socket.ReceiveAsync(request.AsMemory(read), SocketFlags.None, token);
					if (n == 0)
						return;
					read += n;
				}

				var reply = new byte[9 + 32];
				reply[1] = 0x07;
				Array.Copy(request, 2, reply, 2, 6);
				var model = Encoding.ASCII.GetBytes(Info.Model);
				Array.Copy(model, 0, reply, 9, Math.Min(32, model.Length));
				await socket.SendAsync(reply, SocketFlags.None, token);
			}

			async Task ServeWebsocket(Socket socket, CancellationToken token)
			{
				using var stream = new NetworkStream(socket, ownsSocket: false);
				var key = await ReadHandshake(stream, token);
				if (key == null)
					return;

				var accept = Convert.ToBase64String(SHA1.HashData(Encoding.ASCII.GetBytes(key + WebsocketAcceptGuid)));
				await stream.WriteAsync(Encoding.ASCII.GetBytes(
					"HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n"), token);

				using var websocket = WebSocket.CreateFromStream(stream, new WebSocketCreationOptions { IsServer = true, KeepAliveInterval = TimeSpan.Zero });
				var buffer = new byte[4096];
				while (websocket.State == WebSocketState.Open)
				{
					using var message = new MemoryStream();
					WebSocketReceiveResult result;
					do
					{
						result = await websocket.ReceiveAsync(buffer, token);
						message.Write(buffer, 0, result.Count);
					}
					while (!result.EndOfMessage && result.MessageType != WebSocketMessageType.Close);

					if (result.MessageType == WebSocketMessageType.Close)
					{
						await websocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", token);
						return;
					}

					var reply = Answer(Encoding.UTF8.GetString(message.ToArray()));
					if (reply == null)
					{
						await websocket.CloseAsync(WebSocketCloseStatus.InvalidPayloadData, "unknown request", token);
						return;
					}
					await websocket.SendAsync(Encoding.UTF8.GetBytes(reply), WebSocketMessageType.Text, true, token);
				}
			}

			// Reads the HTTP upgrade request up to its blank line; returns its Sec-WebSocket-Key, or
			// null when the client went away first.
			static async Task<string> ReadHandshake(Stream stream, CancellationToken token)
			{
				var header = new List<byte>();
				var one = new byte[1];
				while (!(header.Count >= 4 && header[^4] == '\r' && header[^3] == '\n' && header[^2] == '\r' && header[^1] == '\n'))
				{
					if (await stream.ReadAsync(one, token) == 0)
						return null;
					header.Add(one[0]);
				}

				const string keyHeader = "Sec-WebSocket-Key:";
				return Encoding.ASCII.GetString(header.ToArray()).Split("\r\n")
					.Where(line => line.StartsWith(keyHeader, StringComparison.OrdinalIgnoreCase))
					.Select(line => line.Substring(keyHeader.Length).Trim())
					.FirstOrDefault();
			}

			string Answer(string requestText)
			{
				switch ((string)JsonNode.Parse(requestText)["Request"])
				{
					case "DeviceInfo":
						return new JsonObject { ["Device"] = device.DeepClone() }.ToJsonString();
					case "DeviceList":
						return new JsonObject { ["DeviceList"] = deviceList.DeepClone() }.ToJsonString();
					case "NIF":
						return nif;
					default:
						return null;
				}
			}
		}
	}
}
