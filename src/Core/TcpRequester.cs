/*
 * Sends one encrypted, compressed request to a server over TCP, reads back a reply that ends with
 * four zero bytes, and decrypts and inflates it. An instance holds the host, port, key and a
 * single TcpClient. Callers must call Connect before SendRequest, and Disconnect releases the
 * client. The static SendRequest runs that whole sequence for a one-shot exchange. Exceptions are
 * caught and logged, and failures come back as false or null.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Hud;
using App;

namespace Core
{
    public class TcpRequester
    {
        #region CTORS

        public TcpRequester(string host, ushort port, string key)
        {
            serverHost = host;
            serverPort = port;
            encryptionKey = key;
        }
        #endregion

        #region Public Functions

        public bool Connect()
        {
            try
            {
                // Only the first resolved address is tried. An empty address list, a failed lookup
                // or a refused connection all throw into the catch below, which makes Connect
                // return false.
                IPEndPoint endPoint = new IPEndPoint(Dns.GetHostEntry(serverHost).AddressList[0], serverPort);

                client = new TcpClient();

                // Disables Nagle buffering so that small request writes are sent at once.
                client.NoDelay = true;

                Log2.DebugMessage("Connecting...");
                client.Connect(endPoint);
                Log2.DebugMessage("Connected to " + endPoint + ".");

                return true;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);

                // The client is still null if resolution failed before it was created. Otherwise
                // the half-opened client is closed and cleared, so IsConnected and SendRequest
                // treat the instance as not set up.
                if (client != null)
                {
                    client.Close();
                    client = null;
                }

                return false;
            }
        }

        /// <summary>Sends and receives data.</summary>
        /// <param name="data">Data to send in encrypted form.</param>
        /// <returns>Decrypted data that was recevied in return from the server.</returns>
        public byte[] SendRequest(byte[] data)
        {
            // A null client means Connect never succeeded or Disconnect has already run.
            if (client == null)
            {
                Log2.ReportNotSetup(null);

                return null;
            }

            byte[] received = null;

            try
            {
                byte[] encoded = PayloadCodec.EncryptAndDeflate(encryptionKey, data, false);

                if (encoded == null)
                {
                    return null;
                }

                NetworkStream stream = client.GetStream();

                stream.Write(encoded, 0, encoded.Length);
                // The request is followed by a single zero byte, while the reply is expected to
                // end with four.
                stream.WriteByte(0);

                // Timeout is in seconds and ReadTimeout is in milliseconds, so the default 10
                // becomes 10000. A read that times out throws, and the general catch returns null.
                stream.ReadTimeout = (int)(Timeout * 1000);

                var complete = false;

                int count;

                // Reading stops when the terminator is seen or when Read returns 0 because the
                // server closed the stream. In that second case, whatever arrived is still
                // decoded.
                while (complete == false && (count = stream.Read(readBuffer, 0, readBuffer.Length)) > 0)
                {
                    // Fast path for a read whose own last four bytes are zero. For example, a
                    // count of 10 keeps the first 6 bytes, and a count of exactly 4 adds nothing.
                    if (count >= 4 && readBuffer[count - 1] == 0 && readBuffer[count - 2] == 0 && readBuffer[count - 3] == 0 && readBuffer[count - 4] == 0)
                    {
                        if (count > 4)
                        {
                            if (received == null)
                            {
                                received = ByteArrayExtensions.Slice(readBuffer, 0, count - 4);
                            }
                            else
                            {
                                ByteArrayExtensions.AppendRange(ref received, readBuffer, 0, count - 4);
                            }
                        }

                        complete = true;

                        continue;
                    }

                    if (received == null)
                    {
                        received = ByteArrayExtensions.Slice(readBuffer, 0, count);
                    }
                    else
                    {
                        ByteArrayExtensions.AppendRange(ref received, readBuffer, 0, count);
                    }

                    // The four terminating zero bytes can arrive split across two reads.
                    int length = received.Length;
                    if (length >= 4 && received[length - 1] == 0 && received[length - 2] == 0 && received[length - 3] == 0 && received[length - 4] == 0)
                    {
                        received = ByteArrayExtensions.Slice(received, 0, length - 4);

                        complete = true;
                    }
                }

                // This is also reached when the server closes without sending data or sends only
                // the terminator.
                if (received == null || received.Length == 0)
                {
                    Log2.Error("No result recevied.");

                    return null;
                }

                byte[] result = PayloadCodec.DecryptAndInflate(encryptionKey, received);

                if (result == null)
                {
                    return null;
                }

                return result;
            }
            catch (SocketException socketException)
            {
                Log2.LogException(socketException, "SocketException");

                return null;
            }
            catch (Exception exception)
            {
                Log2.LogException(exception, null);

                return null;
            }
        }

        /// <summary>Disconnects from the current server.</summary>
        public void Disconnect()
        {
            if (client != null)
            {
                try
                {
                    // Byte 255 is sent to the server before the stream is closed. Errors from a
                    // broken stream are swallowed so that the client is still closed and cleared.
                    if (client.GetStream() != null)
                    {
                        client.GetStream().WriteByte(255);
                        client.GetStream().Close();
                    }
                }
                catch (Exception)
                {
                }

                try
                {
                    client.Close();
                }
                catch (Exception)
                {
                }

                client = null;

                Log2.DebugMessage("Disconnected.");
            }
        }

        /// <summary>Gets whether there is a current connection.</summary>
        public bool IsConnected()
        {
            if (client == null)
            {
                Log2.ReportNotSetup(null);

                return false;
            }

            return client.Connected;
        }

        /// <summary>
        /// Opens a fresh connection for one request and disconnects after any attempt that
        /// connected. A null timeout keeps the default of 10 seconds, and a failed connect returns
        /// null.
        /// </summary>
        public static byte[] SendRequest(string host, ushort port, string key, byte[] data, double? timeout = null)
        {
            TcpRequester requester = new TcpRequester(host, port, key);

            if (timeout != null)
            {
                requester.Timeout = timeout.Value;
            }

            if (!requester.Connect())
            {
                return null;
            }

            byte[] result = requester.SendRequest(data);

            requester.Disconnect();

            return result;
        }
        #endregion

        #region Data

        private string serverHost;

        /// <summary><para>The time out of a response.</para><para>In seconds.</para></summary>
        public double Timeout = 10;

        /// <summary>
        /// Stored as an int but set only from a ushort, so it always stays within 0–65535.
        /// </summary>
        private int serverPort;

        private string encryptionKey;

        private TcpClient client;

        /// <summary>
        /// This 4096-byte buffer is reused for every read and every call on this instance.
        /// </summary>
        private byte[] readBuffer = new byte[4096];

        #endregion
    }
}
