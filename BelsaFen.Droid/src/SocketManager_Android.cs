/*
 * JoinMulticast listens on a UDP multicast group and passes each non-empty ASCII datagram to a
 * callback until StopListening ends the loop. TCPConnectToMFD connects over TCP to port 6633 on a
 * worker thread, sends an eight-byte request and reads a model name from the reply. JoinMulticast
 * and StopListening share the client, the loop flag and the cancellation source, and StopListening
 * acts only while the flag is set.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Threading;

[assembly: Xamarin.Forms.Dependency(typeof(BelsaFen.Droid.SocketManager_Android))]
namespace BelsaFen.Droid
{
    public class SocketManager_Android : ISocketManager
    {
        private UdpClient udpClient;
        bool ReceivingMulticastResult;
        CancellationTokenSource JoinMulticastCts;

        public async Task JoinMulticast(string ipAddress, short port, Action<string> receivedResult)
        {
            // A new token source for each join; StopListening cancels it to end the wait on the
            // pending receive.
            JoinMulticastCts = new CancellationTokenSource();
            using (udpClient = new UdpClient())
            {
                IPEndPoint ipEp = new IPEndPoint(IPAddress.Any, port);

                // Lets other sockets bind the same port. Binding to any address on that port then
                // receives the group's datagrams once the group is joined.
                udpClient.Client.ExclusiveAddressUse = false;
                udpClient.Client.Bind(ipEp);
                IPAddress ip = IPAddress.Parse(ipAddress);
                udpClient.JoinMulticastGroup(ip);

                udpClient.Client.ReceiveTimeout = 5000;

                ReceivingMulticastResult = true;
                // Loops until StopListening clears the flag.
                while (ReceivingMulticastResult)
                {
                    Task<UdpReceiveResult> receive = udpClient?.ReceiveAsync();
                    try
                    {
                        // The continuation is tied to the token. Once it is cancelled, the await
                        // throws TaskCanceledException and the method returns, which disposes the
                        // client.
                        await receive.ContinueWith((obj) =>
                        {
                            UdpReceiveResult result = obj.Result;

                            byte[] data = result.Buffer;
                            // Bytes are read as ASCII, and empty datagrams are not passed on.
                            string strMsg = Encoding.ASCII.GetString(data);
                            if (strMsg.Length > 0)
                            {
                                receivedResult?.Invoke(strMsg);
                            }
                        }, JoinMulticastCts.Token);
                    }
                    catch (TaskCanceledException)
                    {
                        return;
                    }
                }
            }
        }

        public void StopListening()
        {
            // Calls after the first, or calls made before any join, return at once.
            if (ReceivingMulticastResult == false)
                return;

            // Cancelling ends the wait on the pending ReceiveAsync before closing the client fails it.
            ReceivingMulticastResult = false;
            JoinMulticastCts?.Cancel();
            udpClient?.Close();
            udpClient = null;
        }


        /// <summary>
        /// Runs the blocking connect and exchange on the thread pool so the caller is not blocked.
        /// </summary>
        public async Task<MFD> TCPConnectToMFD(string ip)
        {
            return await Task.Run(() =>
            {
                return TCPConnectTo(ip);
            });
        }

        private MFD TCPConnectTo(string ip)
        {

            // IPAddress.Parse throws on a malformed address before any socket is created.
            IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(ip), 6633);

            // Disposed on every way out, so a failed connect, send or receive also closes it.
            using Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            ConfigureTcpSocket(s);

            IAsyncResult result = s.BeginConnect(endPoint, null, null);

            // Waits at most 5000 ms for the connect; on timeout it shuts the socket and throws a
            // plain Exception.
            bool success = result.AsyncWaitHandle.WaitOne(5000, true);
            if (!success)
            {
                s.Shutdown(SocketShutdown.Both);
                s.Close();
                throw new Exception();
            }
            // Ends the connect, throwing its error when the device refused it.
            s.EndConnect(result);

            // Create sequence
            byte[] rndNumber = new byte[4];
            new Random().NextBytes(rndNumber);
            // The four random bytes become the 32-bit sequence number.
            uint sequence = BitConverter.ToUInt32(rndNumber, 0);

            // Layout is a type byte, a request byte, a two-byte identifier with the high byte
            // first, then the sequence with the high byte first. For identifier 1 and sequence
            // 0x01020304, bytes 2 to 7 are 00 01 01 02 03 04.
            byte[] outgoingBytes = new byte[8];
            byte messageIdentifier = 1;
            outgoingBytes[0] = 0x00;                                                     //  Packet type (is always set ta 0x0000)
            outgoingBytes[1] = 0x06;                                                     //  TCP connection request
            outgoingBytes[2] = (byte)((messageIdentifier >> 8) & 0xFF);                  //  Packet identifier
            outgoingBytes[3] = (byte)(messageIdentifier & 0xFF);                         //  Packet identifier
            outgoingBytes[4] = (byte)((sequence >> 24) & 0xFF);                          //  Packet sequence
            outgoingBytes[5] = (byte)((sequence >> 16) & 0xFF);                          //  Packet sequence
            outgoingBytes[6] = (byte)((sequence >> 8) & 0xFF);                           //  Packet sequence
            outgoingBytes[7] = (byte)(sequence & 0xFF);                                  //  Packet sequence



            int bytesSent = s.Send(outgoingBytes);
            Console.WriteLine("Sent : {0} bytes", bytesSent);

            byte[] response = new byte[1024];
            // Blocks for up to the 5000 ms receive timeout and reads at most 1024 bytes in one
            // call.
            int bytesReceived = s.Receive(response);

            int start = 9;
            char[] modelArray = new char[32 + 1];  // the length of model +1 because the end of the string isn't copied
            modelArray[32] = '\0';  // Set with an end line because when converting the char array to a string it's seen as blank

            // Copies 32 bytes from offset 9. The buffer starts zeroed, so a shorter reply leaves
            // zeros, and the trim below removes them.
            Array.Copy(response, start, modelArray, 0, 32);

            String modelOftheScanner = new String(modelArray);
            modelOftheScanner = modelOftheScanner.Trim('\0');

            Console.WriteLine("Response received : {0}", bytesReceived);

            s.Shutdown(SocketShutdown.Both);
            s.Close();

            // Holds the address as given and the trimmed model.
            MFD mfd = new MFD();
            mfd.IP = ip;
            mfd.Model = modelOftheScanner;
            return mfd;
        }

        private void ConfigureTcpSocket(Socket tcpSocket)
        {
            tcpSocket.ExclusiveAddressUse = true;
            // On close, lingers up to 10 seconds to send queued data.
            tcpSocket.LingerState = new LingerOption(true, 10);
            tcpSocket.NoDelay = true;
            tcpSocket.ReceiveBufferSize = 8192;
            // Blocking receive and send each give up after 5000 ms.
            tcpSocket.ReceiveTimeout = 5000;
            tcpSocket.SendBufferSize = 8192;
            tcpSocket.SendTimeout = 5000;
            tcpSocket.Ttl = 42;
        }
    }
}
