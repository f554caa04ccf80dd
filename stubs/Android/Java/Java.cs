// Stands in for the Java types the Droid files call: Java.Util.Locale, Java.Net sockets, Java.IO.File, Java.Lang.JavaSystem.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Android.Host;

namespace Java.Util
{
	/// <summary>The device's locale: the culture the host started in (a machine without one runs as en-US, Android's default).</summary>
	public sealed class Locale
	{
		readonly CultureInfo culture;

		Locale(CultureInfo culture)
		{
			this.culture = culture;
		}

		public static Locale Default => new Locale(string.IsNullOrEmpty(AndroidHost.DeviceCulture.Name) ? new CultureInfo("en-US") : AndroidHost.DeviceCulture);

		/// <summary>The language code, for example "en".</summary>
		public string Language => culture.TwoLetterISOLanguageName;

		/// <summary>Language and country joined by an underscore, for example "en_US", or the language alone.</summary>
		public override string ToString()
		{
			var parts = culture.Name.Split('-');
			return parts.Length > 1 ? parts[0] + "_" + parts[parts.Length - 1] : parts[0];
		}
	}
}

namespace Java.Net
{
	public abstract class SocketAddress
	{
	}

	/// <summary>A host name or address with a port.</summary>
	public sealed class InetSocketAddress : SocketAddress
	{
		public InetSocketAddress(string host, int port)
		{
			Host = host;
			Port = port;
		}

		internal string Host { get; }
		internal int Port { get; }
	}

	/// <summary>A TCP client socket.</summary>
	public sealed class Socket
	{
		readonly System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);

		/// <summary>Connects within the timeout (milliseconds); fails with an exception otherwise.</summary>
		public async Task ConnectAsync(SocketAddress remoteAddr, int timeout)
		{
			var address = (InetSocketAddress)remoteAddr;
			using (var cancel = new CancellationTokenSource(timeout))
			{
				await socket.ConnectAsync(address.Host, address.Port, cancel.Token);
			}
		}

		/// <summary>Closes the socket and its connection.</summary>
		public void Close()
		{
			socket.Close();
		}
	}
}

namespace Java.IO
{
	public sealed class File
	{
		readonly string path;

		public File(string path)
		{
			this.path = path;
		}

		/// <summary>Deletes the file; false when it is missing or cannot be removed.</summary>
		public bool Delete()
		{
			try
			{
				if (!System.IO.File.Exists(path))
					return false;
				System.IO.File.Delete(path);
				return true;
			}
			catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException)
			{
				return false;
			}
		}
	}
}

namespace Java.Lang
{
	public static class JavaSystem
	{
		/// <summary>Milliseconds since 1970-01-01 UTC.</summary>
		public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}
}
