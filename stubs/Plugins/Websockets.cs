// Stand-in for the Websockets package (IWebSocketConnection and WebSocketFactory), over System.Net.WebSockets.ClientWebSocket.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Websockets
{
	public interface IWebSocketConnection
	{
		event Action OnOpened;
		event Action OnClosed;
		event Action<string> OnMessage;
		event Action<string> OnLog;
		event Action<string> OnError;

		void Open(string url);
		void Send(string message);
		void Close();
	}

	public static class WebSocketFactory
	{
		public static IWebSocketConnection Create()
		{
			return new ClientWebSocketConnection();
		}
	}

	/// <summary>
	/// Open, Send and Close return at once and may be called from any thread; the work runs in
	/// call order on the thread pool, where the events are raised. A connection ends with exactly
	/// one of OnError (a failure not caused by Close) or OnClosed.
	/// </summary>
	class ClientWebSocketConnection : IWebSocketConnection
	{
		static readonly TimeSpan CloseHandshakeTimeout = TimeSpan.FromSeconds(5);

		readonly ClientWebSocket socket = new ClientWebSocket();
		readonly CancellationTokenSource connectCancel = new CancellationTokenSource();
		readonly CancellationTokenSource receiveCancel = new CancellationTokenSource();
		readonly object gate = new object();
		Task queue = Task.CompletedTask;
		volatile bool closing;
		int ended;

		public event Action OnOpened;
		public event Action OnClosed;
		public event Action<string> OnMessage;
		public event Action<string> OnLog;
		public event Action<string> OnError;

		public void Open(string url)
		{
			Enqueue(() => OpenAsync(url));
		}

		public void Send(string message)
		{
			Enqueue(() => SendAsync(message));
		}

		public void Close()
		{
			closing = true;
			connectCancel.Cancel();
			Enqueue(CloseAsync);
		}

		void Enqueue(Func<Task> work)
		{
			lock (gate)
			{
				queue = queue.ContinueWith(_ => work(), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default).Unwrap();
			}
		}

		async Task OpenAsync(string url)
		{
			OnLog?.Invoke("Connecting to " + url);
			try
			{
				await socket.ConnectAsync(new Uri(url), connectCancel.Token).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				End(e);
				return;
			}
			OnLog?.Invoke("Connected to " + url);
			OnOpened?.Invoke();
			_ = Task.Run(ReceiveLoopAsync);
		}

		async Task SendAsync(string message)
		{
			try
			{
				var bytes = Encoding.UTF8.GetBytes(message);
				await socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				End(e);
				socket.Abort();
			}
		}

		async Task CloseAsync()
		{
			if (socket.State != WebSocketState.Open && socket.State != WebSocketState.CloseReceived)
			{
				return;
			}
			try
			{
				await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				OnLog?.Invoke("Close failed: " + e.Message);
				socket.Abort();
			}
			// The receive loop ends when the server answers the close; this bounds the wait.
			receiveCancel.CancelAfter(CloseHandshakeTimeout);
		}

		async Task ReceiveLoopAsync()
		{
			var buffer = new byte[8192];
			var message = new MemoryStream();
			while (true)
			{
				WebSocketReceiveResult result;
				try
				{
					result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), receiveCancel.Token).ConfigureAwait(false);
				}
				catch (Exception e)
				{
					End(e);
					break;
				}

				if (result.MessageType == WebSocketMessageType.Close)
				{
					OnLog?.Invoke("Close received: " + result.CloseStatus);
					closing = true;
					Enqueue(CloseAsync);
					End(null);
					break;
				}

				message.Write(buffer, 0, result.Count);
				if (!result.EndOfMessage)
				{
					continue;
				}

				var text = Encoding.UTF8.GetString(message.ToArray());
				message.SetLength(0);
				OnMessage?.Invoke(text);
			}
		}

		/// <summary>
		/// Raises the connection's one closing event: OnError for a failure while the connection
		/// is wanted, else OnClosed.
		/// </summary>
		void End(Exception error)
		{
			if (Interlocked.Exchange(ref ended, 1) != 0)
			{
				return;
			}
			if (error != null && !closing)
			{
				OnLog?.Invoke("Error: " + error.Message);
				OnError?.Invoke(error.Message);
			}
			else
			{
				OnLog?.Invoke("Closed");
				OnClosed?.Invoke();
			}
		}
	}
}
