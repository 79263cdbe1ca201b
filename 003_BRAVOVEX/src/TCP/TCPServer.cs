using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace BRAVOVEX.TCP
{
    /// <summary>
    /// Accepts local connections on a single port and keeps only the clients that pass the
    /// handshake in TCPClient.
    /// </summary>
    public class TCPServer
    {
        private TcpListener tcpServer;
        private TcpClient tcpClient;
        private Thread th;
        public TCPClient QCADClient;
        private List<TcpClient> clientList = new List<TcpClient>();//holds all clients
        private ArrayList threadArray = new ArrayList(); //holds all despatcher threads associated with each tcp socket

        public delegate void ChangedEventHandler(object sender, EventArgs e);
        public event ChangedEventHandler Changed;
        public static event EventHandler<ChangedEventHandler> ClientChanged;
        internal void OnClientChanged(ChangedEventHandler client)
        {
            if (ClientChanged != null)
                ClientChanged(this, client);
        }
        
        public TCPServer()
        {
            // The constructor subscribes ClientAdded to Changed, and NewClient also calls
            // ClientAdded directly.
            Changed += new ChangedEventHandler(ClientAdded);
        }
        private static int PORT_NO = 5000; //SealScan default TCP port.
        private static string SERVER_IP = "127.0.0.1";//Local IP.

        public void StartServer()
        {
            // Listening runs on its own thread because AcceptTcpClient blocks.
            th = new Thread(StartListen);
            th.Start();
        }

        /// <summary>
        /// Listening for incomming connections on port number PORT_NO set above.
        /// </summary>
        public void StartListen()
        {
            // The listener binds only to the loopback address, so only programs on the same
            // machine can connect.
            IPAddress ipAddress = IPAddress.Parse(SERVER_IP);
            tcpServer = new TcpListener(ipAddress, PORT_NO);
            try
            {
                tcpServer.Start();
            }
            catch (SocketException ex) when (ex.SocketErrorCode == SocketError.AddressAlreadyInUse)
            {
                ShutdownOnPortConflict();
                return;
            }

            while (true)
            {
                Thread th;
                // Each accepted socket gets its own thread because the handshake in TCPClient
                // blocks while it waits for a reply.
                th = new Thread(NewClient);
                TcpClient acceptedClient;
                try
                {
                    acceptedClient = tcpServer.AcceptTcpClient();
                }
                catch (SocketException) { continue; }
                catch (Exception) { break; }
                // Only a socket accepted in this iteration is started on the new thread.
                th.Start(acceptedClient);
            }
        }

        // The WPF calls stay out of StartListen's body, so the listener also runs where WPF is absent (the tests under Mono).
        private static void ShutdownOnPortConflict()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                System.Windows.MessageBox.Show(
                    "SealScan could not start because port 5000 is already in use.",
                    "SealScan — Port Conflict",
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Warning);

                System.Windows.Application.Current.MainWindow.IsEnabled = false;
                System.Windows.Application.Current.Shutdown();
            });
        }

        public void StopServer()
        {//End the server and all threads currently running (the main thread and each thread created)
            if (tcpServer != null)
            {
                // Sockets are closed before threads are aborted so any blocking read ends.
                foreach (TcpClient client in clientList)
                {
                    client.Client.Close();
                }
                foreach (Thread thread in threadArray)
                {
                    thread.Abort();
                }
                threadArray.Clear();
                th.Abort();
                tcpServer.Stop();
            }
        }

        public void NewClient(object obj)
        {//join the newly connected client as an event
            ClientAdded(this, new TCPClientEventArgs(((TcpClient)obj)));
        }

        public void ClientAdded(object sender, EventArgs e)
        {
            //Create a new clioent object and  add it to the list of clients.
            TcpClient tcpClient = ((TCPClientEventArgs)e).clientSock;
            // The endpoint is read before the handshake, because a client that fails it is closed
            // inside the TCPClient constructor.
            string address = ((IPEndPoint)tcpClient.Client.RemoteEndPoint).Address.ToString();
            string port = ((IPEndPoint)tcpClient.Client.RemoteEndPoint).Port.ToString();

            //Each time a new client is created and added it registers as the QCAD TCPsocket
            TCPClient tcpqcad = new TCPClient(tcpClient);
            if (tcpqcad.ClientisQCAD)
            {
                QCADClient = tcpqcad;
                UpdateClientList(tcpClient, "Add");
                OnClientChanged(new ChangedEventHandler(ClientAdded));
                // This is the per-client accept thread, and it has already finished its work by
                // the time it is recorded here.
                threadArray.Add(Thread.CurrentThread);
                Console.WriteLine("TCPServer : Connected to QCAD on " + address + " on port number " + port);
            }
        }

        /// <summary>
        /// Updates the client list. If the client list exists it will be removed and added back 
        /// as an alive tcp client, else use for new tcp client.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="type">The type.</param>
        private void UpdateClientList(System.Net.Sockets.TcpClient client, string type)
        {
            if (type.Equals("Add"))
            {
                clientList.Add(client);
            }
            else
            {
                foreach (TcpClient tc in clientList)
                {
                    // Clients are matched by reference, so only the socket that is passed is removed.
                    if (tc == client)
                    {
                        clientList.Remove(tc);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Disconnects the client.
        /// </summary>
        /// <param name="remoteIP">The remote IP.</param>
        /// <param name="remotePort">The remote port.</param>
        public void DisconnectClient(string remoteIP, string remotePort)
        {
            TcpClient tempClient = null;
            foreach (TcpClient client in clientList)
            {
                string address = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                string port = ((IPEndPoint)client.Client.RemoteEndPoint).Port.ToString();
                if (address.Equals(remoteIP) && port.Equals(remotePort))
                {
                    tempClient = client;
                    break;
                }
            }
            if (tempClient != null)
            {
                // The client is removed from the list before the index search below, so the search
                // runs over the remaining entries only.
                UpdateClientList(tempClient, "Delete");
                tempClient.Close();
                int count = 0;
                foreach (TcpClient client in clientList)
                {
                    if (client.ToString().Equals(tempClient.ToString()))
                    {
                        break;
                    }
                    else
                    {
                        count++;
                    }
                }
                ((Thread)threadArray[count]).Abort();
                threadArray.RemoveAt(count);
            }
        }
    }
}
