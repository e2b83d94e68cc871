/*
 * Sends one syslog message per call as a UDP datagram to a server given as an IP address string,
 * and can ping the server first. log_message parses the address into a thread-static field.
 * connect then builds a fresh socket and endpoint from that field, the text is formatted with a
 * priority and a UTC timestamp and sent once, and the socket is closed in finally. Failures are
 * not thrown; they are reported through errorMessage. errorMessage is empty on success, and also
 * when the address is missing or cannot be parsed.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Net.NetworkInformation;

namespace QuataTro.Util
{
    public class RSysLogger
    {
        /// <summary>
        /// ThreadStatic gives each calling thread its own socket, address and endpoint, which
        /// log_message fills before connect reads them.
        /// </summary>
        [ThreadStatic]
        private static Socket sending_socket;
        [ThreadStatic]
        private static IPAddress send_to_address;
        [ThreadStatic]
        private static IPEndPoint sending_end_point;
        private static int serverPortNumber;

        private static void connect()
        {
            // 514 is the standard syslog UDP port.
            serverPortNumber = 514; 
            sending_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            sending_end_point = new IPEndPoint(send_to_address, serverPortNumber);
        }

        /// <summary>
        /// Returns true only for a successful ping reply within 500 ms; any exception thrown by
        /// Ping counts as the server being down.
        /// </summary>
        private static bool isRSysLogServerUp(string IPaddress)
        {
            bool ret=false;
            PingReply reply;

            try
            {
                using (Ping ping = new Ping())
                {
                    int timeout = 500;
                    reply = ping.Send(IPaddress, timeout);
                    if (reply.Status == IPStatus.Success)
                    { 
                        ret = true;
                    }
                    ping.Dispose();
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        public static void log_message(string IPaddress, Level messageSeverity, string message, bool pingServer, out string errorMessage)
        {
            // Uses the USER facility for callers that do not pass one.
            log_message(IPaddress, Facility.USER, messageSeverity, message, pingServer,out  errorMessage);
        }

        public static void log_message(string IPaddress, Facility facility, Level messageSeverity, string message, bool pingServer, out string errorMessage)
        {
            try
            {
                // A null, empty or unparsable address skips sending and reports no error. TryParse
                // also stores the parsed address in send_to_address, which connect needs.
                if ((IPaddress == null)||(IPaddress == "")||(!IPAddress.TryParse(IPaddress,out send_to_address)))
                {
                    errorMessage = "";
                    return;
                }

                if (pingServer && !isRSysLogServerUp(IPaddress))
                {
                    errorMessage = "Ping Failed";
                    return;
                }

                try
                {
                    connect();

                    //Construct timestamp based on RFC3164.S4.2.3.2
                    string day = string.Format("{0:MMM dd yyyy HH:mm:ss}", DateTime.UtcNow); 
                    // The priority is facility times 8 plus severity, using the enums' integer
                    // values; for example, facility 1 and severity 3 give <11>. The timestamp
                    // follows it directly, without a space.
                    string priority = "<" + (Convert.ToInt32(facility) * 8 + Convert.ToInt32(messageSeverity)) + ">";
                    string syslog_message = priority + day + " " + Environment.UserDomainName + "\\" +  Environment.UserName + " " + message;
  
                    // converting sring into Byte format
                    byte[] bytes = Encoding.ASCII.GetBytes(syslog_message);
                    // ASCII encoding turns non-ASCII characters into question marks, and UDP gives
                    // no delivery confirmation, so success only means the datagram left.
                    sending_socket.SendTo(bytes, sending_end_point);
                    errorMessage = "";
                }
                catch (SocketException e)
                {
                    errorMessage = e.Message;
                }
                catch (ObjectDisposedException o)
                {
                    errorMessage = o.Message;
                }
                finally
                {
                    // connect creates a new socket on every call, so it is closed whether or not
                    // the send worked.
                    sending_socket.Close();
                }
            }
            catch (Exception e)
            {
                // Catches failures outside the socket handlers, such as those from the ping or the
                // message formatting.
                errorMessage = e.Message;
            }
        }
    }
}
