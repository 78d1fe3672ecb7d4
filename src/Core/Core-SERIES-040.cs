/*
 * Two TCP servers decrypt incoming requests, hand the decoded bytes to a handler the caller
 * supplies, and send back its reply. TcpServer keeps many persistent clients. PollClients accepts
 * waiting connections and reports whether any client has unread bytes. ProcessClients then reads
 * each such client's message, which ends in a 0 byte or a 255 disconnect byte, and writes the
 * encrypted reply followed by Terminator. CheckClients prunes dropped or idle clients at most
 * every five seconds. SocketServer serves one "$"-terminated text request per connection. Each
 * server's Start must succeed before its serving methods do anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using Hud;
using App;

#pragma warning disable 1591
namespace Core
{
    /// <summary>
    /// Starts no threads of its own: a caller drives it by calling PollClients and ProcessClients
    /// over and over, and all per-client state lives in the clients list.
    /// </summary>
    public class TcpServer
    {
        #region CTOR
        /// <summary>
        /// Only stores settings, and no socket is opened until Start. A null inactivityTimeout
        /// turns off idle disconnection in CheckClients; any other value is a number of seconds.
        /// </summary>
        public TcpServer(string key, ushort port, MessageHandler handler, double? inactivityTimeout = null)
        {
            encryptionKey = key;
            listenPort = port;

            messageHandler = handler;
            this.inactivityTimeout = inactivityTimeout;

            clients = new List<ClientConnection>();
        }
        #endregion

        #region Public Functions

        public bool Start()
        {
            // IPAddress.Any listens on every local IPv4 interface at listenPort.
            IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, listenPort);

            try
            {
                listener = new TcpListener(endPoint);
                listener.Start();

                return true;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);

                // Clearing listener on failure makes PollClients and ProcessClients report not set
                // up rather than use a listener that never started.
                listener = null;

                return false;
            }
        }

        /// <summary>Polls for client data.</summary>
        /// <returns>Availablity of data from any client.</returns>
        public bool PollClients()
        {
            if (listener == null)
            {
                Log2.ReportNotSetup(null);

                return false;
            }

            // Every queued connection is accepted before any data check, and LastActivity is set
            // to now, which starts the client's idle clock.
            while (listener.Pending())
            {
                TcpClient client;

                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception e)
                {
                    Log2.LogException(e, "AcceptTcpClient");

                    // A failed accept ends the call with false. Connections still queued wait for
                    // the next poll, and the dead-client check is skipped this time.
                    return false;
                }

                clients.Add(new ClientConnection { Client = client, LastActivity = DateTime.Now });
            }

            // Returns true at the first client with unread bytes, so the dead-client check below
            // does not run in that call; under steady traffic, pruning waits until a poll finds no
            // data.
            foreach (var connection in clients)
            {
                if (connection.Client.Available > 0)
                {
                    return true;
                }
            }

            // At a maximum of once every 5 seconds checks for dead clients
            if (DateTime.Now > nextClientCheck)
            {
                // nextClientCheck starts at DateTime.MinValue, so the first poll that finds no
                // data always prunes; a check made 10 seconds into a run allows the next one at 15
                // seconds.
                this.CheckClients();

                nextClientCheck = DateTime.Now.AddSeconds(5);
            }

            return false;
        }

        /// <summary>Checks for client data and handles it if any.</summary>
        /// <param name="hadDecodeError">Whether data from a client could not be decoded.</param>
        /// <returns>Whether all client data was handled without error.</returns>
        public bool ProcessClients(out bool hadDecodeError)
        {
            // The out value is set before the setup check so that it is defined on every return
            // path.
            hadDecodeError = false;

            if (listener == null)
            {
                Log2.ReportNotSetup(null);

                return false;
            }

            hadDecodeError = false;

            bool success = true;

            // Only clients with bytes waiting are read, since HandleClient's NetworkStream.Read
            // blocks until data arrives.
            foreach (var connection in clients)
            {
                if (connection.Client.Available > 0)
                {
                    bool decodeFailed;
                    bool disconnect;

                    // A failed client marks the whole call unsuccessful, but the loop still goes
                    // on to the remaining clients.
                    if (!this.HandleClient(connection, out decodeFailed, out disconnect))
                    {
                        success = false;
                    }

                    if (decodeFailed)
                    {
                        hadDecodeError = true;
                    }

                    if (disconnect)
                    {
                        // Closing and removing the client changes the list being enumerated, so
                        // the method must return at once; clients after it are served on the next
                        // call.
                        connection.Client.Close();

                        clients.Remove(connection);

                        return success;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Reads one message from a client, decrypts it, runs messageHandler and writes back the
        /// encrypted reply. It returns false on a read, decode or send failure, and decodeFailed
        /// marks the decode case. disconnect tells the caller to close and drop the client, either
        /// because the client sent 255 or because the handler asked to close.
        /// </summary>
        private bool HandleClient(ClientConnection connection, out bool decodeFailed, out bool disconnect)
        {
            decodeFailed = false;
            disconnect = false;

            if (connection == null)
            {
                Log2.ReportInternalError(null);

                return false;
            }

            NetworkStream stream = null;

            byte[] received = null;

            // Data arrives in chunks of up to 2048 bytes, which are collected into received.
            byte[] buffer = new byte[2048];

            int count;

            bool failed = false;

            try
            {
                stream = connection.Client.GetStream();

                bool complete = false;

                // Reading stops after a chunk ending in the 0 terminator or the 255 disconnect
                // byte, or when Read returns 0 because the peer closed the stream.
                while (!complete && disconnect == false && (count = connection.Client.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                {
                    // A chunk ending in 0 completes the message and the 0 itself is dropped: a
                    // 5-byte chunk ending in 0 adds 4 bytes, while a lone 0 byte adds nothing.
                    if (count > 0 && buffer[count - 1] == 0)
                    {
                        if (count > 1)
                        {
                            if (received == null)
                            {
                                received = ByteArrayExtensions.Slice(buffer, 0, count - 1);
                            }
                            else
                            {
                                ByteArrayExtensions.AppendRange(ref received, buffer, 0, count - 1);
                            }
                        }

                        complete = true;

                        continue;
                    }

                    // A final 255 means the client is leaving. Any bytes before it are still kept
                    // and handled, but no reply is sent.
                    if (count > 0 && buffer[count - 1] == 255)
                    {
                        Log2.DebugMessage("Client sent disconnection.");

                        if (count > 1)
                        {
                            if (received == null)
                            {
                                received = ByteArrayExtensions.Slice(buffer, 0, count - 1);
                            }
                            else
                            {
                                ByteArrayExtensions.AppendRange(ref received, buffer, 0, count - 1);
                            }
                        }

                        disconnect = true;

                        continue;
                    }

                    // Chunks without a marker are appended and reading continues.
                    if (received == null)
                    {
                        received = ByteArrayExtensions.Slice(buffer, 0, count);

                        continue;
                    }

                    ByteArrayExtensions.AppendRange(ref received, buffer, 0, count);
                }

                // Having no bytes at all is an error unless the client only sent the disconnect
                // byte; in that case nothing is decoded and the call succeeds.
                if (received == null && disconnect == false)
                {
                    Log2.ReportNoData(null);

                    failed = true;
                }

                // Any completed read, even one that yielded nothing, resets the idle clock used by
                // CheckClients; an exception skips this.
                connection.LastActivity = DateTime.Now;
            }
            catch (Exception exception)
            {
                Log2.LogException(exception, "Getting Data");

                failed = true;
            }

            if (failed == false && received != null)
            {
                // A null result from PayloadCodec.DecryptAndInflate is treated as a decode failure
                // in the else branch below.
                byte[] message = PayloadCodec.DecryptAndInflate(encryptionKey, received);

                if (message != null)
                {
                    var closeRequested = false;

                    // With no handler the reply is null and closeRequested stays false, so nothing
                    // is sent and the client stays connected.
                    var reply = messageHandler?.Invoke(message, out closeRequested);

                    // Null or empty replies send nothing, and a client that sent 255 gets no
                    // reply.
                    if (disconnect == false && reply != null && reply.Length > 0)
                    {
                        try
                        {
                            byte[] encoded = PayloadCodec.EncryptAndDeflate(encryptionKey, reply, false);

                            if (encoded != null)
                            {
                                // The four Terminator bytes mark the end of the reply for
                                // TcpRequester.SendRequest. If appending them fails, nothing is
                                // written, but the call still counts as successful.
                                if (ByteArrayExtensions.AppendRange(ref encoded, Terminator, 0, 4))
                                {
                                    stream.Write(encoded, 0, encoded.Length);
                                }
                            }
                            else
                            {
                                failed = true;
                            }
                        }
                        catch (Exception exception)
                        {
                            Log2.LogException(exception, "Sending Result");

                            failed = true;
                        }
                    }

                    // The handler's close request takes effect after the reply is written, so the
                    // client gets its answer before ProcessClients closes it.
                    if (closeRequested)
                    {
                        disconnect = true;
                    }
                }
                else
                {
                    Log2.Error("Could not decode data.");

                    decodeFailed = true;

                    failed = true;
                }
            }

            return !failed;
        }

        /// <summary>Checks that all clients are still connected and are responsive.</summary>
        private void CheckClients()
        {
            // Removes at most one client per call, then calls itself to rescan from index 0, so
            // the loop never goes on with shifted indexes. Each removal adds one level of
            // recursion.
            if (clients.Count == 0)
            {
                return;
            }

            for (int index = 0; index < clients.Count; index++)
            {
                var connection = clients[index];

                // TcpClient.Connected reflects the most recent socket operation, so a dropped peer
                // may only show up here after a read or write has failed.
                if (connection.Client.Connected == false)
                {
                    Log2.DebugMessage("Client " + index + " has disconnected.");

                    clients.RemoveAt(index);

                    this.CheckClients();

                    return;
                }

                if (inactivityTimeout != null)
                {
                    // With a 30-second timeout, a client last active 31 seconds ago gives 31 >= 30
                    // and is closed.
                    var idleSeconds = (DateTime.Now - connection.LastActivity).TotalSeconds;

                    if (idleSeconds >= inactivityTimeout)
                    {
                        Log2.DebugMessage("Disconnecting inactive client " + index + ".");

                        // Errors while closing are ignored so that the client is always removed
                        // from the list.
                        try
                        {
                            if (connection.Client.GetStream() != null)
                            {
                                connection.Client.GetStream().Close();
                            }
                        }
                        catch
                        {
                        }

                        try
                        {
                            connection.Client.Close();
                        }
                        catch
                        {
                        }

                        clients.RemoveAt(index);

                        this.CheckClients();

                        return;
                    }
                }
            }
        }

        /// <summary>Stops the TCP listener.</summary>
        public void Stop()
        {
            // Only the listener is stopped. Setting it to null makes polling report not set up,
            // and Start can be called again to listen anew.
            if (listener != null)
            {
                try
                {
                    listener.Stop();
                }
                catch (Exception)
                {
                }

                listener = null;
            }
        }
        #endregion

        #region Data

        /// <summary>
        /// Key passed to PayloadCodec both to decrypt requests and to encrypt replies.
        /// </summary>
        private string encryptionKey;

        private ushort listenPort;

        private MessageHandler messageHandler;

        private double? inactivityTimeout;

        /// <summary>
        /// Null until Start succeeds and after Stop; every serving method checks it first.
        /// </summary>
        private TcpListener listener;

        /// <summary>
        /// Every accepted client; PollClients adds them, and ProcessClients and CheckClients remove
        /// them.
        /// </summary>
        private List<ClientConnection> clients;

        private DateTime nextClientCheck;

        /// <summary>
        /// Four zero bytes, as a new byte array holds, written after each encrypted reply;
        /// TcpRequester.SendRequest ends its read when a chunk ends in four zeros.
        /// </summary>
        public static readonly byte[] Terminator = new byte[4];
        #endregion

        #region Delegate
        /// <summary>
        /// Receives the decrypted request and returns the reply bytes to send, or null or empty for
        /// none. Setting the out flag to true closes the client after the reply.
        /// </summary>
        public delegate byte[] MessageHandler(byte[] p0, out bool p1);
        #endregion

        #region Client Class
        /// <summary>
        /// Pairs an accepted client with the time of its last read, which CheckClients compares
        /// against inactivityTimeout.
        /// </summary>
        private class ClientConnection
        {
            public TcpClient Client;
            public DateTime LastActivity;
        }
        #endregion
    }

    /// <summary>
    /// Unlike TcpServer, each connection carries exactly one request and is closed after the reply.
    /// The reply bytes are sent exactly as the handler returns them, with no encryption and no
    /// terminator.
    /// </summary>
    public class SocketServer
    {
        #region CTORS

        public SocketServer(string key, ushort port, ReplyHandler handler)
        {
            encryptionKey = key;
            listenPort = port;

            replyHandler = handler;
        }
        #endregion

        #region Public Functions

        public bool Start()
        {
            var address = IPAddress.Any;

            var endPoint = new IPEndPoint(address, listenPort);

            try
            {
                // The socket gets the same options as OneShotRequest clients, including 2-second
                // send and receive timeouts.
                socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                OneShotRequest.ConfigureSocket(socket);

                Log2.Info("Binding to " + endPoint);

                socket.Bind(endPoint);
                // Up to 10 connections can wait in the accept queue while ServeOne handles one.
                socket.Listen(10);

                return true;
            }
            catch (Exception e)
            {
                Log2.LogException(e, null);

                return false;
            }
        }

        /// <summary>Checks for a client, handles any data and sends a reply.</summary>
        /// <returns>Whether the client was served without error.</returns>
        public bool ServeOne()
        {
            if (socket == null)
            {
                Log2.Error("Not setup.");

                return false;
            }

            try
            {
                // Accept blocks until a client connects, so ServeOne waits indefinitely when no
                // client comes.
                Socket client = socket.Accept();
                string text = null;
                byte[] buffer = new byte[1024];
                var done = false;

                // Bytes are read as ASCII and added up until a "$" appears, and anything after the
                // first "$" is dropped: receiving "ab" and then "c$x" gives "abc" to decrypt.
                while (done == false)
                {
                    int count = client.Receive(buffer);

                    if (count > 0)
                    {
                        text += Encoding.ASCII.GetString(buffer, 0, count);

                        var end = text.IndexOf("$");

                        if (end > -1)
                        {
                            text = text.Substring(0, end);

                            // This text form matches what OneShotRequest.SendAndReceive produces
                            // with PayloadCodec.EncryptAndEncode.
                            byte[] message = PayloadCodec.DecryptToBytes(encryptionKey, text);

                            if (message != null)
                            {
                                var reply = replyHandler?.Invoke(message);

                                if (reply != null && reply.Length > 0)
                                {
                                    client.Send(reply);
                                }
                            }
                            else
                            {
                                Log2.Error("Could not decode data.");
                            }

                            // The connection is shut down and closed whether or not decoding
                            // worked, and the call still returns true after a decode failure.
                            client.Shutdown(SocketShutdown.Both);

                            client.Close();

                            done = true;
                        }
                    }
                    else
                    {
                        // Zero bytes means the client closed before sending a "$"-terminated
                        // request; the socket is closed and the call still counts as served.
                        Log2.Warn("No bytes recevied.");

                        client.Close();

                        done = true;
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                // Any socket error, including a receive timeout, returns false, and through Run
                // this ends the serving loop.
                Log2.LogException(exception, null);

                return false;
            }
        }

        /// <summary>Sents up a socket and infinitly polls it for client data and performs updates until and error occurs.</summary>
        /// <param name="key">Encryption key to use.</param>
        /// <param name="port">The port to listen on.</param>
        /// <param name="handler">The function to use to do client updates.</param>
        public static bool Run(string key, ushort port, ReplyHandler handler)
        {
            // Never returns true. It returns false when Start fails or after the first ServeOne
            // failure; otherwise it blocks serving one client per pass of the loop.
            SocketServer server = new SocketServer(key, port, handler);

            if (!server.Start())
            {
                return false;
            }

            while (server.ServeOne())
            {
            }

            return false;
        }
        #endregion

        #region Data

        /// <summary>
        /// Key used by PayloadCodec.DecryptToBytes on every request.
        /// </summary>
        private string encryptionKey;

        private ushort listenPort;

        private ReplyHandler replyHandler;

        /// <summary>
        /// Listening socket; it is null before Start, and ServeOne refuses to run while it is null.
        /// </summary>
        private Socket socket;

        #endregion

        #region Delegate
        /// <summary>
        /// Receives the decrypted request bytes; a non-empty return value is sent to the client
        /// unchanged.
        /// </summary>
        public delegate byte[] ReplyHandler(byte[] p0);
        #endregion
    }
}
