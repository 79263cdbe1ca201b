using System;
using BRAVOVEX.TCP;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using System.Net.Sockets;
using System.Windows;

namespace BRAVOVEX
{
    /// <summary>
    /// Carries a title and a message for raising an error report as an event.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(string title, string message)
        {
            Title = title;
            Message = message;
        }

        public string Title { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Raised when the serial number changes; holds the new value.
    /// </summary>
    public class SerialNoEventArgs : EventArgs
    {
        //serial number changed event args
        public SerialNoEventArgs(string serialNo)
        {
            SerialNo = serialNo;
        }

        public string SerialNo { get; set; }
    }

    /// <summary>
    /// Holds one complete framed message from the socket, or the text "Close" when the link is
    /// lost.
    /// </summary>
    public class TCPMessageReceived : EventArgs
    {
        //TCPClient message received event args
        public TCPMessageReceived (string message)
        {
            Message = message;
        }
        public string Message { get; set; }
    }

    public class QCADMessageEventArgs : EventArgs 
    {
        //used for server events
        public QCADMessageEventArgs(string message)
        {
          Message = message;
        }
        public string Message { get; set; }
    }

    /// <summary>
    /// Connection status changed event args.
    /// </summary>
    public class ConnectionStatusChangedEventArgs : EventArgs
    {
        //Used for EZAnything USB connection events
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStatusChangedEventArgs"/> class.
        /// </summary>
        /// <param name="status">New status.</param>
        public ConnectionStatusChangedEventArgs(ConnectionStatuses status)
        {
            Status = status;
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public ConnectionStatuses Status { get; set; }
    }

    /// <summary>
    /// Wraps the accepted socket so the server's ClientAdded handler can take it through a plain
    /// EventArgs parameter.
    /// </summary>
    public class TCPClientEventArgs : EventArgs
    {
        //used for server events
        private TcpClient sock;
        public TcpClient clientSock {
            get
            {
                return sock;
            }
            set
            {
                sock = value;
            }
        }
        public TCPClientEventArgs(TcpClient tcpClient)
        {
            sock = tcpClient;
        }
    }

    /// <summary>
    /// One recorded reading in samples mode, used for real-time drawing and recordings.
    /// </summary>
    public class MeasurementXYEventArgs : EventArgs
    {
        //For samples mode - created while drawing for each reading recorded
        //Gets updated for real time drawing that allows accurate drawing of seal segments
        //Can also be saved in recordings
        public MeasurementXYEventArgs(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public class MeasurementArmEventArgs : EventArgs
    {
        //For samples mode - holds arm coordinates for each measurement recorded
        public MeasurementArmEventArgs(DrawArm arm)
        {
            Arm = arm;
        }

        public DrawArm Arm { get; set; }
    }

    /// <summary>
    /// Base-mode arm pose plus the base line and its angle; the constructor takes the values
    /// positionally in the field order.
    /// </summary>
    public class MeasurementBaseEventArgs : EventArgs
    {
        //for base mode - holds arm coordinates for each measurement recorded
        //arms are lines between the x,y points, creating guidelines for seal measuremnts
        //arms are drawn on the main canvas
        public double OX;
        public double OY;
        public double E1X;
        public double E1Y;
        public double E2X;
        public double E2Y;
        public double E3X;
        public double E3Y;
        public double BaseBeginX;
        public double BaseBeginY;
        public double BaseEndX;
        public double BaseEndY;
        public double BaseAngle;

        public MeasurementBaseEventArgs(double ox, double oy, double e1x, double e1y, double e2x, double e2y, double e3x,
            double e3y, double baseBeginx, double baseBeginy, double baseEndx, double baseEndy, double baseAngle)
        {
            this.OX = ox;
            this.OY = oy;
            this.E1X = e1x;
            this.E1Y = e1y;
            this.E2X = e2x;
            this.E2Y = e2y;
            this.E3X = e3x;
            this.E3Y = e3y;
            this.BaseBeginX = baseBeginx;
            this.BaseBeginY = baseBeginy;
            this.BaseEndX = baseEndx;
            this.BaseEndY = baseEndy;
            this.BaseAngle = baseAngle;
        }
    }

}
