/*
 * Acts as the client side of the text protocol that SocketServer serves, and holds the socket
 * options both ends share. SendAndReceive resolves the host, connects, sends the encrypted request
 * as ASCII text ending in "$", and reads one reply with a single Receive. It returns the reply as
 * an ASCII string, or null when anything fails along the way.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Hud;
using App;

#pragma warning disable 1591
namespace Core
{
    /// <summary>Tools for setting up a TCP socket.</summary>
    public static class OneShotRequest
    {
        #region Public Functions

        /// <summary>
        /// Every failure is logged and answered with null, and no exception escapes. The reply must
        /// arrive in one Receive call and be shorter than bufferSize bytes.
        /// </summary>
        public static string SendAndReceive(string host, ushort port, string key, byte[] data, int bufferSize = 1024)
        {
            byte[] buffer = new byte[bufferSize];

            Socket socket = null;

            var connected = false;

            try
            {
                // Only the first address the DNS lookup returns is tried.
                IPAddress address = Dns.GetHostEntry(host).AddressList[0];

                IPEndPoint endPoint = new IPEndPoint(address, port);

                socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                try
                {
                    ConfigureSocket(socket);

                    Log2.DebugMessage("Connecting...");
                    socket.Connect(endPoint);
                    // connected records whether Shutdown may be called in the cleanup at the end,
                    // since shutting down a socket that never connected throws.
                    connected = true;
                    Log2.DebugMessage("Connected to " + socket.RemoteEndPoint + ".");

                    string encoded = PayloadCodec.EncryptAndEncode(key, data, true);

                    if (encoded == null)
                    {
                        return null;
                    }

                    // The "$" ends the request for SocketServer.ServeOne, which cuts the text at
                    // the first "$".
                    byte[] message = Encoding.ASCII.GetBytes(encoded + "$");

                    int sent = socket.Send(message);

                    if (sent != message.Length)
                    {
                        Log2.Error("Sent " + sent + " not " + message.Length + ".");

                        socket.Shutdown(SocketShutdown.Both);

                        socket.Close();

                        return null;
                    }

                    // Only one Receive is made, so a reply split across packets returns only its
                    // first part.
                    int receivedCount = socket.Receive(buffer);

                    if (receivedCount <= 0)
                    {
                        Log2.Error("Recevied " + receivedCount + " bytes.");

                        socket.Shutdown(SocketShutdown.Both);

                        socket.Close();

                        return null;
                    }

                    // A reply that fills the whole buffer may have been cut off, so it is
                    // rejected: with the default 1024, a 1024-byte read fails while 1023 bytes are
                    // accepted.
                    if (receivedCount >= bufferSize)
                    {
                        Log2.Error("Not enough bytes to received full result [" + receivedCount + ", " + bufferSize + "]");

                        socket.Shutdown(SocketShutdown.Both);

                        socket.Close();

                        return null;
                    }

                    var reply = Encoding.ASCII.GetString(buffer, 0, receivedCount);

                    Log2.DebugMessage("Received (" + receivedCount + "): " + reply);

                    socket.Shutdown(SocketShutdown.Both);

                    socket.Close();

                    return reply;
                }
                catch (ArgumentNullException argumentNullException)
                {
                    // Exceptions caught here fall through to the cleanup after the outer try
                    // block.
                    Log2.DebugMessage("ArgumentNullException : " + argumentNullException);
                }
                catch (SocketException socketException)
                {
                    Log2.DebugMessage("SocketException : " + socketException);
                }
                catch (Exception unexpected)
                {
                    Log2.DebugMessage("Unexpected exception : " + unexpected);
                }
            }
            catch (Exception exception)
            {
                Log2.DebugMessage(exception.ToString());
            }

            // Reached only after an exception. It shuts the socket down if the connect succeeded,
            // then closes it.
            if (socket != null)
            {
                if (connected)
                {
                    socket.Shutdown(SocketShutdown.Both);
                }

                socket.Close();
            }

            return null;
        }

        /// <summary>
        /// Applies the options used by SocketServer and SendAndReceive: exclusive address use, a
        /// 10-second linger on close, Nagle disabled, 8192-byte buffers, and 2000 ms send and
        /// receive timeouts, after which blocking calls throw.
        /// </summary>
        public static void ConfigureSocket(Socket socket)
        {
            socket.ExclusiveAddressUse = true;
            socket.LingerState = new LingerOption(true, 10);
            socket.NoDelay = true;
            socket.ReceiveBufferSize = 8192;
            socket.ReceiveTimeout = 2000;
            socket.SendBufferSize = 8192;
            socket.SendTimeout = 2000;
            socket.Ttl = 42;

            // The settings are echoed to the debug log only when Diagnostics2.Fail() returns true.
            if (Diagnostics2.Fail())
            {
                Log2.DebugMessage("Tcp Socket configured:");
                Log2.DebugMessage("  ExclusiveAddressUse " + socket.ExclusiveAddressUse);
                Log2.DebugMessage("  LingerState " + socket.LingerState.Enabled + ", " + socket.LingerState.LingerTime);
                Log2.DebugMessage("  NoDelay " + socket.NoDelay);
                Log2.DebugMessage("  ReceiveBufferSize " + socket.ReceiveBufferSize);
                Log2.DebugMessage("  ReceiveTimeout " + socket.ReceiveTimeout);
                Log2.DebugMessage("  SendBufferSize " + socket.SendBufferSize);
                Log2.DebugMessage("  SendTimeout " + socket.SendTimeout);
                Log2.DebugMessage("  Ttl " + socket.Ttl);
                Log2.DebugMessage("  IsBound " + socket.IsBound);
            }
        }
        #endregion
    }
}
