using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using QuataTro.Automation;

namespace QuataTro.Util
{
/// <summary>
/// Port Name Enum
/// </summary>
public enum Port 
	{ 
    /// <summary>
	/// Com1
	/// </summary>
    COM1, 
	/// <summary>
	/// Com2
	/// </summary>
	COM2, 
	/// <summary>
	/// COM3
	/// </summary>
	COM3, 
	/// <summary>
	/// COM4
	/// </summary>
	COM4
	};

/// <summary>
/// Baud Rate Enum
/// </summary>
public enum BaudRate
{
/// <summary>
/// Each member's value is the line speed in bits per second, so Open passes it straight into
/// DCB.BaudRate with a cast.
/// </summary>
BR110 = 110,
BR300= 300,
BR1200 = 1200,
BR2K4 = 2400,
BR4K8 = 4800,
BR9K6 = 9600,
BR19K2 = 19200,
BR38K4 = 38400,
BR56K = 56000,
BR57K6 = 57600,
BR115K2 = 115200,
BR128K = 128000
};
/// <summary>
/// CommPort parity enum
/// </summary>
public enum Parity {No, Odd, Even};
/// <summary>
/// CommPort StopBits
/// </summary>
public enum StopBits {One};

/// <summary>
/// This class implements the serial port interface.
/// </summary>
	public class CommPort 
    {
        /// <summary>
        /// The DCBFlags enum encapsulates the windows DCB flags bits
        /// </summary>
        [Flags]
        public enum DCBFlags : uint
        {
            /// <summary>
            /// If this member is TRUE, binary mode is enabled.
            /// </summary>
            fBinary = 1,
            /// <summary>
            /// If this member is TRUE, parity checking is performed and errors are reported.
            /// </summary>
            fParity = 2,
            /// <summary>
            /// If this member is TRUE, the CTS (clear-to-send) signal is monitored for output flow control.
            /// If this member is TRUE and CTS is turned off, output is suspended until CTS is sent again.
            /// </summary>
            fOutxCtsFlow  = 4,
            /// <summary>
            /// If this member is TRUE, the DSR (data-set-ready) signal is monitored for output flow control.
            /// If this member is TRUE and DSR is turned off, output is suspended until DSR is sent again.
            /// </summary>
            fOutxDsrFlow = 8,
            /// <summary>
            /// If this member is TRUE, transmission continues after the input buffer has come within
            /// XoffLim bytes of being full and the driver has transmitted the XoffChar character to stop
            /// receiving bytes. If this member is FALSE, transmission does not continue until the input buffer is within
            /// XonLim bytes of being empty and the driver has transmitted the XonChar character to resume reception.
            /// </summary>
            fTXContinueOnXoff = 128,
            /// <summary>
            /// Indicates whether the CommPort is using the DSR protocol to determine if the device is ready for use
            /// </summary>
            fDsrSensitivity = 64,
            /// <summary>
            /// The DTR values share one two-bit field, so DISABLE is zero and cannot be tested with
            /// a bitwise check.
            /// </summary>
            fDtrControl_DTR_CONTROL_DISABLE = 0, /// <summary>Disables the DTR line when the device is opened and leaves it disabled.</summary>
            fDtrControl_DTR_CONTROL_ENABLE = 16, /// <summary>Enables the DTR line when the device is opened and leaves it on.</summary>
            fDtrControl_DTR_CONTROL_HANDSHAKE = 32, /// <summary> Activates DTR handshaking.</summary>
            /// <summary>
            /// Determines whether XON/XOFF flow control is used during transmission.
            /// </summary>
            /// <p>
            /// If this member is TRUE, transmission stops when the XOFFchar is received
            /// and starts again when the XONchar is received.
            fOutX = 256, 
            /// <summary>
            /// Determines whether XON/XOFF flow control is used during reception.
            /// </summary>
            /// <p>
            /// If this member is TRUE, the XOFFchar is sent when the input buffer comes within XoffLim
            /// bytes of being full and the XONchar is sent when it comes within XonLim bytes of being empty.
            fInX = 512, 
            /// <summary>
            /// This member indicates if bytes received 
            /// on a port with parity errors are to  be replaced with the character specified by the ErrorChar member.
            /// <p>
            /// If this member is TRUE and the fParity member is TRUE, replacement occurs.
            fErrorChar = 1024,
            /// <summary>
            /// If this member is TRUE, null bytes are discarded. Setting this 
            /// member to TRUE can be useful when it is necessary to 
            /// terminate a synchronous transmission with a null byte 
            /// without having to set the port to binary mode.
            /// <p>
            /// A binary transmission is not affected by this member.
            /// <p>
            /// If this member is TRUE, null bytes are stripped out of the incoming data stream.
            /// Setting this member to TRUE is useful when it is necessary to 
            /// stop a synchronous transmission with a null byte 
            /// without having to set the port to binary mode.
            /// <p>
            /// A binary transmission is not affected by this flag.
            fNull = 2048,
            /// <summary>
            /// This member defines the RTS line behavior.
            /// </summary>
            fRtsControl_RTS_CONTROL_DISABLE = 0, 

            /// <summary>
            /// Activates RST line. That is with this
            /// value set the RTS lines is automatically 
            /// set by windows when the port is open.;
            /// </summary>
            fRtsControl_RTS_CONTROL_ENABLE = 4096, 

            /// <summary>
            /// Enables RTS handshaking. The driver raises the RTS line when the
            /// "type-ahead" (input) buffer is less than one-half full and lowers
            /// the RTS line when the buffer is more than three-quarters full. 
            /// <p>
            /// If handshaking is enabled, it is an error for the application to set
            /// the RTS line with the EscapeCommFunction.
            fRtsControl_RTS_CONTROL_HANDSHAKE = 8192, 

            /// <summary>
            /// Specifies that the RTS line will be high if bytes are available 
            /// for transmission. After all buffered bytes have been sent, the RTS 
            /// line will be low.
            fRtsControl_RTS_CONTROL_TOGGLE = 12288,
            /// <summary>
            /// Indicates if read and write operations are terminated when an error
            /// occurs. If this member is TRUE, the driver terminates all read and write
            /// operations with an error status if an error occurs. The driver will not accept any further
            /// communications operations until the application has acknowledged
            /// the error by calling the ClearCommError function.
            /// </summary>
            fAbortOnError = 16384
        }


        /// <summary>
        /// The DCB structure encapsulates the devices COMM state
        /// see C for details and docs for the struct and descriptions for the fields
        /// </summary>
        public struct DCB
        {
            /// <summary>
            /// Should be set to the size in bytes (24) of the structure
            /// </summary>
            public int DCBlength;
  
            /// <summary>
            /// This struct is passed by ref to GetCommState, SetCommState and BuildCommDCB, so
            /// fields must stay in this order and keep these sizes.
            /// </summary>
            public int BaudRate;
        
            /// <summary>
            /// The flags member is a bitfield
            /// </summary>
            public DCBFlags flags;
            public ushort wReserved;
            public ushort XonLim;
            public ushort XoffLim;
            public byte ByteSize;
            public byte Parity;
            public byte StopBits;
            public char XonChar;
            public char XoffChar;
            public char ErrorChar;
            public char EofChar;
            public char EvtChar;
            public ushort wReserved1;
       }

		/// <summary>
		/// Field order must match the Win32 COMMTIMEOUTS layout because it is passed by ref to
		/// Get/SetCommTimeouts.
		/// </summary>
		private struct COMMTIMEOUTS 
		{
			public int ReadIntervalTimeout;
			public int ReadTotalTimeoutMultiplier;
			public int ReadTotalTimeoutConstant;
			public int WriteTotalTimeoutMultiplier;
			public int WriteTotalTimeoutConstant;
		}

		/// <summary>
		/// Passed to ReadFile and WriteFile, but the handle is not opened with the overlapped flag,
		/// so both calls block.
		/// </summary>
		private struct OVERLAPPED 
		{
			public int Internal;
			public int InternalHigh;
			public int Offset;
			public int OffsetHigh;
			public int hEvent;
		}

        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const int OPEN_EXISTING = 3;
        private const int INVALID_HANDLE_VALUE = -1;
		private const uint PURGE_TXABORT = 0x0001;
		private const uint PURGE_RXABORT = 0x0002;
		private const uint PURGE_TXCLEAR = 0x0004;
		private const uint PURGE_RXCLEAR = 0x0008;

		private Port m_Port;
		private BaudRate m_BaudRate;
		private Parity m_Parity;
		private StopBits m_StopBits;
		private int m_ReadTimeout;
		private byte m_ByteSize;
		private bool m_Opened;
		private int m_hComm;
		private ASCIIEncoding m_ASCIIEncoder = new ASCIIEncoding();


		[DllImport("kernel32.dll")]
		private static extern int CreateFile(
			string  lpFileName,
			uint  dwDesiredAccess,
			int    dwShareMode,
			int     lpSecurityAttributes,	
			int    dwCreationDisposition,
			int    dwFlagsAndAttributes,
			int     hTemplateFile 
			);


		[DllImport("kernel32.dll")]
		private static extern bool GetCommState(int hFile, ref DCB
		   lpDCB);

		[DllImport("kernel32.dll")]
		private static extern bool BuildCommDCB(string lpDef, ref
		   DCB lpDCB);


		[DllImport("kernel32.dll")]
		private static extern bool SetCommState( int hFile, ref DCB
		   lpDCB);

		[DllImport("kernel32.dll")]
		private static extern bool GetCommTimeouts(int hFile, ref
		   COMMTIMEOUTS lpCommTimeouts);

		[DllImport("kernel32.dll")]
		private static extern bool SetCommTimeouts( int hFile, ref
		   COMMTIMEOUTS lpCommTimeouts);

		[DllImport("kernel32.dll")]
		private static extern bool ReadFile( int hFile, byte[] lpBuffer,
		   int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, ref
		   OVERLAPPED lpOverlapped);

		[DllImport("kernel32.dll")]
		private static extern bool WriteFile( int hFile, byte[]
		   lpBuffer, int nNumberOfBytesToWrite, ref int
		   lpNumberOfBytesWritten, ref OVERLAPPED lpOverlapped);

		[DllImport("kernel32.dll")]
		private static extern bool CloseHandle(int hObject);

		[DllImport("kernel32.dll")]
		private static extern uint GetLastError();


		[DllImport("kernel32.dll")]
		private static extern bool PurgeComm( int hObject, uint
		   dwFlags);


		/// <summary>
		/// Defaults are COM1 at 19200 baud, 8 data bits, no parity, one stop bit and a 10000 ms
		/// read timeout.
		/// </summary>
		public CommPort()
		{
			m_Port = Port.COM1;
			m_BaudRate = BaudRate.BR19K2;
			m_Parity = Parity.No;
			m_StopBits = StopBits.One;
			// Open copies this value in milliseconds into both the interval and the total read
			// timeouts.
			m_ReadTimeout = 10000;
			m_ByteSize = 8;
			m_Opened = false;
			// The INVALID_HANDLE_VALUE sentinel is what Close, Purge, Read and Write test to
			// decide whether the port is open.
			m_hComm = INVALID_HANDLE_VALUE;
		}
		public Port Port { get {return m_Port;} set {m_Port = value;} }
		public BaudRate BaudRate { get {return m_BaudRate;} set {m_BaudRate = value;} }
		/// <summary>
		/// Values outside 4 through 8 are rejected here, before Open ever sees them.
		/// </summary>
		public byte ByteSize { get {return m_ByteSize;} set {if (value <  4 || value > 8) throw new QuataTro.Automation.GEException (BelroBex.CommByteSizeWrong);m_ByteSize = value;} }
		public Parity Parity {get {return m_Parity;} set {m_Parity = value;} }
		public StopBits StopBits {get {return m_StopBits;} set {m_StopBits = value;} }
		public int ReadTimeout {get {return m_ReadTimeout;}  set {m_ReadTimeout = value;} }
		public bool Opened {get {return m_Opened;}}
		
		/// <summary>
		/// Settings take effect only when Open runs, so changing a property later has no effect
		/// until the port is closed and reopened.
		/// </summary>
		public void Open()
		{
			DCB dcb = new DCB();
			COMMTIMEOUTS ct = new COMMTIMEOUTS();

			// The enum name, such as "COM1", is used as the device path, and share mode 0 gives
			// this process exclusive access.
			m_hComm = CreateFile(m_Port.ToString(), GENERIC_READ | GENERIC_WRITE, 0, 0, OPEN_EXISTING, 0, 0);

			GetLastError();
			if (m_hComm == INVALID_HANDLE_VALUE)
				throw new GEException(CommonExceptionResources.CanNotOpenSerialPort);
			
            GetCommTimeouts( m_hComm, ref ct);
            // With the multiplier at 0, a Read waits at most ReadTimeout ms overall and also ends
            // after a gap of ReadTimeout ms between bytes; for example, at 10000 a Read returns
            // whatever has arrived after 10 s.
            ct.ReadIntervalTimeout = ReadTimeout;
            ct.ReadTotalTimeoutConstant = ReadTimeout;
            ct.ReadTotalTimeoutMultiplier = 0;
            // Zero write multiplier and zero write constant mean writes have no timeout and block
            // until done.
            ct.WriteTotalTimeoutMultiplier = 0;
            ct.WriteTotalTimeoutConstant = 0;
            SetCommTimeouts( m_hComm, ref ct);

            // The structure is filled from the driver first, so the fields not set below keep the
            // device's current values.
            GetCommState(m_hComm, ref dcb);
            dcb.BaudRate = (int)BaudRate;
            // Assigning replaces every flag the driver returned, which clears any flow control;
            // only binary mode, parity and RTS enable are then set.
            dcb.flags = DCBFlags.fBinary;
			// No is the first member, 0, so any other parity value turns on parity checking.
			if ((int)Parity > 0)
				dcb.flags = dcb.flags | DCBFlags.fParity;

			// RTS is held high while the port is open.
			dcb.flags = dcb.flags | DCBFlags.fRtsControl_RTS_CONTROL_ENABLE;

            // The enum order No, Odd, Even matches the Win32 parity codes 0, 1 and 2.
            dcb.Parity = (byte)Parity;
            dcb.ByteSize = ByteSize;
            // One is 0, which Win32 reads as one stop bit.
            dcb.StopBits = (byte)StopBits;
            
			// If this fails, the handle stays open and m_hComm keeps it, but Opened remains false.
			if (!SetCommState(m_hComm, ref dcb))
				throw new System.ApplicationException("Comm Port Can Not Be Opened");
			m_Opened = true;
		}

		/// <summary>
		/// Safe to call more than once, because the handle is reset to the sentinel after it is
		/// closed.
		/// </summary>
		public void Close()
		{
			if (m_hComm != INVALID_HANDLE_VALUE)
			{
				CloseHandle(m_hComm);
				m_hComm = INVALID_HANDLE_VALUE;
				m_Opened = false;
			}
		}
		
		public void Purge()
		{
			if (m_hComm != INVALID_HANDLE_VALUE)
			{
				// Aborts any pending reads and writes and discards both the input and output
				// buffers.
				PurgeComm(m_hComm, PURGE_TXCLEAR | PURGE_TXABORT | PURGE_RXCLEAR | PURGE_RXABORT);
			}
		}

		/// <summary>
		/// May return fewer bytes than asked for, or none at all, when the read timeout runs out;
		/// the result is trimmed to the count actually read.
		/// </summary>
		public byte[] Read(int NumBytes)
		{
			byte[] InBuff = new byte[NumBytes];
			byte[] ReturnBytes;
			if (m_hComm != INVALID_HANDLE_VALUE)
			{
				OVERLAPPED ovl = new OVERLAPPED();
				int BytesRead = 0;
				ReadFile(m_hComm, InBuff, NumBytes, ref BytesRead, ref
				   ovl);
				// The ReadFile result is not checked, so a failed read shows up as a short or
				// empty array.
				ReturnBytes = new byte[BytesRead];
				Array.Copy(InBuff, ReturnBytes, BytesRead);
			}

			else
				
				throw new System.ApplicationException("Comm Port Not Open");
			
			return ReturnBytes;
		}

		/// <summary>
		/// Returns the number of bytes the driver reports as written, and traces the time the call
		/// took.
		/// </summary>
		public int Write(byte[] WriteBytes)
		{
			if (m_hComm != INVALID_HANDLE_VALUE)
			{
				OVERLAPPED ovl = new OVERLAPPED();
				int BytesWritten = 0;
				double  starttime;
				double endtime;
				string s;
				double wait;
				
				// Time is taken as seconds within the minute plus milliseconds, so a write that
				// crosses a minute boundary gives a negative duration, for example 0.2 - 59.9 =
				// -59.7.
				starttime = TimeSpec.Now.ToLocalDateTime().Second + (TimeSpec.Now.ToLocalDateTime().Millisecond *0.001);
				JalmeDor.WriteLine("Waiting to write port at " + starttime.ToString("F6"));
				// The start time is read again so the measured span covers only the WriteFile call
				// and not the trace above.
				starttime = TimeSpec.Now.ToLocalDateTime().Second + (TimeSpec.Now.ToLocalDateTime().Millisecond *0.001);
				JalmeDor.WriteLine("Start writing port at " + starttime.ToString("F6"));
				WriteFile(m_hComm, WriteBytes, WriteBytes.Length,ref BytesWritten, ref
				   ovl);
				endtime = TimeSpec.Now.ToLocalDateTime().Second + (TimeSpec.Now.ToLocalDateTime().Millisecond *0.001);
				wait = endtime - starttime;
				s = String.Format("{0:G6} secs to write len = {1}", wait, BytesWritten);
				JalmeDor.WriteLine(s);
				return BytesWritten;
			}
			else
				
				throw new System.ApplicationException(
				   "Comm Port Not Open");
		}
		

        /// <summary>
        ///  Useful for debugging - change non-printable chars to printable forms
        /// </summary>
        private string Tracify(string x)
        {
            string retval;
            retval = x.Replace("\r" , "\\r");
            retval = retval.Replace("\n" , "\\n");
            return retval;
        }


        /// <summary>
        /// Useful for one statement per serial port object nstance used for 
        /// debugging.
        /// </summary>
        public int Write(string outText)
        {
            JalmeDor.WriteLine("CommPort.Write('" + Tracify(outText) + "') called");
            // Characters outside ASCII are encoded as '?' before they are sent.
            byte[] b = m_ASCIIEncoder.GetBytes(outText);
            return Write(b);
        }
        /// <summary>
        /// Useful for one statement per serial port object instance used for debugging
        /// </summary>
        /// <param name="outText"></param>
        /// <param name="sleepTime"></param>
        /// <returns></returns>
        public int Write(string outText, int sleepTime)
        {
            // Sleeps after the write has returned, giving the device time to answer before the
            // next read.
            int n = Write(outText);
            Thread.Sleep(sleepTime);
            return n;
        }
        /// <summary>
        /// Useful for one statement per serial port object instance used for debugging
        /// </summary>
        /// <param name="numBytes"></param>
        /// <returns></returns>
        public string ReadString(int numBytes)
        {
            byte[] buf = Read(numBytes);
            string decoded = m_ASCIIEncoder.GetString(buf);
            JalmeDor.WriteLine("CommPort.ReadString(int " + numBytes + ") called with return = '" + 
                Tracify(decoded) + "'");
            return decoded;
        }
        /// <summary>
        /// Useful for one statement per serial port object instance used for debugging
        /// </summary>
        /// <param name="expectedString"></param>
        /// <param name="readString"></param>
        /// <returns></returns>
        public bool ReadString(string expectedString, out string readString)
        {
            // Reads exactly as many bytes as the expected text encodes to, and fails on a mismatch
            // or on a short read.
            int numBytes = m_ASCIIEncoder.GetByteCount(expectedString);
            readString = ReadString(numBytes);
            return (expectedString == readString);
        }

	}
}
