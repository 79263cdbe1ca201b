using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Net.Sockets;
using System.Timers;
using System.Threading.Tasks;
using System.Windows;
using System.Threading;
using System.Net;

namespace BRAVOVEX.TCP
{
    /// <summary>
    /// One connection to the CAD program: it sends a handshake, reads replies asynchronously,
    /// rebuilds framed messages and watches the link once a second.
    /// </summary>
    public class TCPClient
    {
        private NetworkStream clientStream;
        private Thread th;
        private TcpClient client;
        private System.Timers.Timer timer = new System.Timers.Timer();//the client monitor - check for socket update or regularity.
        public bool ClientisQCAD = false;
        public event EventHandler<TCPMessageReceived> Message;
        internal void OnMessageReceived(TCPMessageReceived message)
        {
            if (Message != null)
                Message(this, message);
        }
        public TcpClient connectedClient { get => client; set => client = value; }
        private Queue<string> messageBuffer = new Queue<string> { };
        int bytes = 0;
        string messageBuilder = "";
        bool lengthComplete = true;
        bool messageCompleted = true;

        public TCPClient()//Does not get used
        {
        }

        public TCPClient(TcpClient tcpClient)//Called when incoming connection (new socket)
        {
            // StartClient runs before the timer is set up, and StartClient starts the timer;
            // Interval and Elapsed are attached afterwards.
            StartClient(tcpClient);
            timer.Interval = 1000;
            timer.AutoReset = true;
            timer.Elapsed += timer_Elapsed;
        }

        internal void StartClient(TcpClient tcpClient)
        {//create a new TCPClient
            connectedClient = tcpClient;
            clientStream = tcpClient.GetStream();//Get the stream for the client if send, receive operational commands are required.
            StateObject state = new StateObject { workSocket = connectedClient.Client };//Create a state object that allows asychronous socket comms.
                        
            string Data = ""; //inital message to tell whether the socket is QCAD related (checks for response of *4^QCAD)
            NetworkStream stream = connectedClient.GetStream();
            string message = "Who is this";
            Byte[] data = System.Text.Encoding.ASCII.GetBytes(message);
            stream.Write(data, 0, data.Length);
            // Busy-waits on a full CPU core with no timeout, so a peer that never answers holds
            // this thread forever.
            do
            {
                //nothing
            } while (!stream.DataAvailable);
            if (stream.DataAvailable)
            {

                // Only the bytes already arrived are read, so a reply split across packets fails
                // the exact match below.
                Byte[] input = new Byte[connectedClient.Available];
                stream.Read(input, 0, input.Length);
                Data = System.Text.Encoding.ASCII.GetString(input);//response

            }
            else
            {
                Console.WriteLine("No data from QCAD");
            }
            // The reply must equal the handshake string exactly; anything else closes the socket.
            if (Data.Equals("*4^QCAD"))//set the QCAD flag
            {
                ClientisQCAD = true;//True is required for QCAD
                connectedClient.Client.BeginReceive(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, OnReceive, state);//Begin the asychronous read data state from the tcp port
                timer.Start();
                Console.WriteLine("TCPClient : Started Client : QCAD");
            }
            else
            {
                ClientisQCAD = false;
                connectedClient.Close();//"Who is this:" Request wasn't sucessful.. therefore this isn't the client.
            }
        }

        /// <summary>
        /// timer keeps track while client status
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs"/> instance containing the event data.</param>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                Socket socket = connectedClient.Client;
                //If the socket is polled read and there is not data available, the QCAD tcp client has not updated in the 1000ms monitor time.
                bool socketPolledRead = socket.Poll(0, SelectMode.SelectRead);
                bool socketAvailableNULL = (socket.Available == 0);

                if (socketPolledRead && socketAvailableNULL)
                {
                    // The close notice is raised on the UI thread so that handlers can update
                    // controls.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        //closue time! Alert the Main Window that tyhe socket has died.
                        timer.Stop();
                        OnMessageReceived(new TCPMessageReceived("Close"));
                    });
                }
            });
        }

        /// <summary>
        /// Checks for incomming sockets on asychronous thread - this enables server not to hang on IO operations.
        /// </summary>
        /// <param name="s">The tcpSocket</param>
        public void CheckSocketConnection(Socket s)
        {
            Thread th;
            th = new Thread(() => SocketConnected(s));
            th.Start();
        }

        /// <summary>
        /// Checks any TCP sockets for incomming data or connection.
        /// </summary>
        /// <param name="s">The tcpSocket</param>
        /// <returns></returns>
        private bool SocketConnected(Socket s)
        {
            //if poll has passed and socket does't have data available, good reason to suspect the socket is down
            bool socketPolledRead = s.Poll(1000, SelectMode.SelectRead);//milliseonds,data available for reading
            bool socketAvailableNull = (s.Available == 0);//or number of bytes in the buffer

            if (socketPolledRead && socketAvailableNull)//kill it
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Used to send messages to the other applications that are connected with st the tcp level (i.e. Send data to QCAD)
        /// </summary>
        /// <param name="message">Message to be sent</param>
        public void Send(string message)
        {
            Thread th;
            th = new Thread(() => SendThread(message));//message sent on seperate thread.. No IO hanging
            th.Start();
        }

        private void SendThread(string message)
        {
            byte[] outStream = System.Text.Encoding.ASCII.GetBytes(message);
            //Add header to the start of messages
            string outMessage = "*" + outStream.Length.ToString() + message;
            byte[] outStream2 = System.Text.Encoding.ASCII.GetBytes(outMessage);
            connectedClient.Client.Send(outStream2);//Send Message
            Console.WriteLine("TCPSocket : Message sent " + outMessage);
        }

        /// <summary>
        /// asychronous TCP client read data call for the socket. 
        /// Once data is received on the buffer, bytes are read asynchronously, and turned into
        /// string data that is actioned by the application depending on the message
        /// </summary>
        /// <param name="ar">The app result or returned data from the Read(bytes).</param>
        public void OnReceive(IAsyncResult ar)
        {
            string data = string.Empty;
            StateObject so = (StateObject)ar.AsyncState;
            Socket s = so.workSocket;
            if (s.Connected)//if the TCP socket is still connected
            {
                try
                {
                    int b = s.EndReceive(ar);//return the buffer size  
                    if (b > 0) //if the buffer is greater than null (not empty)
                    {
                        // The builder is cleared on each read, so data holds only this chunk;
                        // joining chunks is done by AccumulateMessage.
                        so.sb.Remove(0, so.sb.Length);//clear the total message so far
                        so.sb.Append(Encoding.ASCII.GetString(so.buffer, 0, b)); //Add the buffer characters to the message
                        data = so.sb.ToString();//message received
                        Console.WriteLine("TCPClient : Message Received : " + data);

                        //Gets the length of the message and passes back event if complete.
                        AccumulateMessage(data);//handle the messaging..sometimes it gets chopped up (see comments re Qcad message data structure - 1024 bytes/read..messeage chopping

                        s.BeginReceive(so.buffer, 0, StateObject.BufferSize, SocketFlags.None, OnReceive, so);//Gets next message
                    }
                    else 
                    {
                        //no more data available - QCAD has closed gracefully
                        Console.WriteLine("TCPClient : Client Disconnected");
                    }
                }
                catch(SocketException sex)
                {
                    // 10054 is connection reset; 10004 and 10053 are treated as a local shutdown
                    // and raise no Close message.
                    if(sex.ErrorCode == 10054)//forcible disconnect from the port where the tcp application is listening
                    {
                        string address = ((IPEndPoint)s.RemoteEndPoint).Address.ToString();
                        string port = ((IPEndPoint)s.RemoteEndPoint).Port.ToString();

                        s.Close();
                        s = null;
                        OnMessageReceived(new TCPMessageReceived("Close")); //tell App the socket connection is down...and for the Measurement control to reset the display
                    }

                    else if (sex.ErrorCode != 10004 && sex.ErrorCode != 10053)//10004 interrupted call
                    {//10053 forcible break connection
                        string address = ((IPEndPoint)s.RemoteEndPoint).Address.ToString();
                        string port = ((IPEndPoint)s.RemoteEndPoint).Port.ToString();
                        s.Close();
                        s = null;

                        OnMessageReceived(new TCPMessageReceived("Close")); //tell App the socket connection is down...and for the Measurement control to reset the display
                    }
                }
                catch(Exception ex)
                {
                    ShowError(ex);
                }
            }
        }

        // The WPF call stays out of OnReceive's body, so receiving also runs where WPF is absent (the tests under Mono).
        private static void ShowError(Exception ex)
        {
            MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
        }

        /// <summary>
        /// This function manages the largest message size that can be sent from the QCAD dll. Messages
        /// are  limited to 1024 bytes in size. Complete messages get processed immediately, those that
        /// are chopped up are placed in a queue, to be recompiled and sent when the total message matches the header length.
        /// </summary>
        /// <param name="message">The message received from the server (no header)</param>
        public void AccumulateMessage(string message)//handle incoming data.. accumulate the message until message is complete based on header length.
        {
            // Expected frame: "*<n>^<payload>", where n is the payload byte count. For "*5^HELLO",
            // n is 5 and the payload is 5 bytes, so the message is raised at once.
            messageBuffer.Enqueue(message);

            if (messageCompleted)
            {
                string m = messageBuffer.Dequeue();
                if (m.StartsWith("*"))
                {
                    messageCompleted = false; 
                    // Only the first "^" after the header separates it from the payload.
                    string[] parts = (m).Split(new[] { '^' }, 2);
                    if (parts.Length > 1)
                    {
                        bytes = Convert.ToInt32((parts[0].Substring(1)));//length of expected message
                        string mes = parts[1];
                        m = mes;
                        Byte[] byteMessage = System.Text.Encoding.ASCII.GetBytes(mes);        //length of message
                        if (bytes == byteMessage.Length) //if the lengths match.. then we have obtained the complete messsage
                        {
                            lengthComplete = true;
                            OnMessageReceived(new TCPMessageReceived(mes));//pass back to the socket - return message
                            messageBuilder = "";
                        }
                        else
                        {
                            //due to messages being restricted to 1024 length, this is handling the messages that are a issue..where bytes != byteMessage.length
                            lengthComplete = false;
                        }
                    }
                }

                // A continuation chunk, one without "*", is added to the builder until the total
                // reaches n; going past n drops everything gathered.
                if (!lengthComplete) //if the header != message length, then get next part of the message - paste it together and see the final message
                {
                    messageBuilder += m;
                    Byte[] byteMessage = System.Text.Encoding.ASCII.GetBytes(messageBuilder);

                    if (bytes == byteMessage.Length) //if the lengths match
                    {
                        OnMessageReceived(new TCPMessageReceived(messageBuilder));//we have the complete messsage
                        lengthComplete = true;
                        messageBuilder = "";
                    }
                    else if (byteMessage.Length > bytes)
                    {
                        //discard the message
                        lengthComplete = true;
                        messageBuilder = "";
                    }
                }
               
                messageCompleted = true;
            }
        }     

    }

    /// <summary>
    /// Per-read state for BeginReceive: the socket, a 1024-byte buffer and the text of the current
    /// chunk.
    /// </summary>
    public class StateObject
    {
        public const int BufferSize = 1024;
        public Socket workSocket = null;
        public byte[] buffer = new byte[BufferSize];
        public StringBuilder sb = new StringBuilder();
    }

}
