using System.Net;
using System.Net.Sockets;

namespace LannoRix.CubeMon.Games.CubeEngineBase {
    /// <summary>
    /// Retrieves server information according to the Cube protocol
    /// </summary>
    public class Ping {
        /// <summary>
        /// the server
        /// </summary>
        private IPEndPoint receiver;
        /// <summary>
        /// the server
        /// </summary>
        public IPEndPoint Receiver {
            get { return receiver; }
            set { receiver = value; }
        }

        /// <summary>
        /// constructs a new Ping instance
        /// </summary>
        /// <remarks>
        /// You need to set the Receiver property to your Ping instance before calling Send.
        /// </remarks>
        public Ping() { }
        /// <summary>
        /// constructs a new Ping instance
        /// </summary>
        /// <param name="receiver">the receiving end of the process (the server to fetch information from)</param>
        public Ping(IPEndPoint receiver) {
            Receiver = receiver;
        }

        /// <summary>
        /// fetches information from the server
        /// </summary>
        /// <returns>data, or <tt>null</tt> if the server responded with wrong information</returns>
        /// <exception cref="System.Net.Sockets.SocketException">a connection error occured or the operation timed out</exception>
        [System.Diagnostics.DebuggerStepThrough]
        public byte[] Send() {
            // The request and the reply share this first byte, so the check further down uses
            // buf[0] to match the reply to this query.
            byte[] buf = new byte[] { 1 }; // meaning: retrieve all information (e.g. player names and scores)
            // The socket is closed on return and on any exception.
            using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP)) {
                s.Connect(receiver);
                s.Send(buf);

                // The timeout is set only after Send because it governs only Receive, where expiry
                // throws SocketException rather than returning null.
                s.ReceiveTimeout = 2000; // two seconds timeout
                byte[] data = new byte[256];
                s.Receive(data); // errors will be thrown as exception
                // A reply longer than 256 bytes is cut off, and the unused tail stays zero, which the
                // decoder reads as terminators or zero values.
                return data != null && data.Length >= 1 && data[0] == buf[0] ? data : null; // simple check if this response is indeed for us
            }
        }
    }
}
