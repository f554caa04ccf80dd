/*
 * Sends one text body over a websocket to port 2053 on the given IP and returns a task that
 * completes with the first message received. Execute hooks the connection's events, opens the
 * connection and starts a 60-second timeout. When the connection opens, the handler sends the
 * body. A message sets the result and closes the connection, and an error fails the task. If
 * neither has happened when the timeout fires, the task is cancelled and the connection closed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelsaFen.Utilities
{
    public class WebsocketRequest
    {
        /// <summary>
        /// Set by the message and error handlers so that the timeout callback leaves a finished
        /// request alone.
        /// </summary>
        bool IsComplete = false;

        string Ip;
        string Body;

        Websockets.IWebSocketConnection WebsocketConnection;
        TaskCompletionSource<string> TaskCompletionSource;
        CancellationTokenSource CancellationTokenSource;
        String Uri;

        public WebsocketRequest(string ip, string body)
        {
            Ip = ip;
            WebsocketConnection = Websockets.WebSocketFactory.Create();
            Body = body;
            Uri = "ws://" + Ip + ":2053";
        }

        public Task<string> Execute()
        {
            WebsocketConnection.OnOpened += WebsocketConnection_OnOpened;
            WebsocketConnection.OnClosed += WebsocketConnection_OnClosed;
            WebsocketConnection.OnMessage += WebsocketConnection_OnMessage;
            WebsocketConnection.OnLog += WebsocketConnection_OnLog;
            WebsocketConnection.OnError += WebsocketConnection_OnError;
            // Created before Open: the events can come on another thread before Open returns.
            TaskCompletionSource = new TaskCompletionSource<string>();

            WebsocketConnection.Open(Uri);

            // The timer starts only after Open returns, so the 60 seconds are counted from that
            // point.
            CancellationTokenSource = new CancellationTokenSource();

            //cancel the task if we don't get a response after x seconds
            CancellationTokenSource.CancelAfter(60000);
            CancellationTokenSource.Token.Register(() => { OnCancelled(); });

            return TaskCompletionSource.Task;
        }

        void OnCancelled()
        {
            if (!IsComplete)
            {
                try
                {
                    // TrySetCanceled does nothing if a message or an error has already completed
                    // the task.
                    TaskCompletionSource.TrySetCanceled();
                    WebsocketConnection.Close();
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        private void WebsocketConnection_OnLog(string obj)
        {            //Noop
        }

        private void WebsocketConnection_OnOpened()
        {
            WebsocketConnection.Send(Body);
        }

        private void WebsocketConnection_OnClosed()
        {
            //Noop
        }

        private void WebsocketConnection_OnError(string obj)
        {
            // The error text is wrapped in a plain Exception. The connection is not closed here.
            TaskCompletionSource.TrySetException(new Exception(obj));
            IsComplete = true;
        }

        private void WebsocketConnection_OnMessage(string obj)
        {
            // Only the first message counts, because TrySetResult ignores any later ones.
            TaskCompletionSource.TrySetResult(obj);
            WebsocketConnection.Close();
            IsComplete = true;
        }
    }
}
