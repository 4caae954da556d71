/*
 * Sends one request to a map server over a new TCP socket and returns the whole reply as text.
 * Each Send opens the socket through establishConnection, writes a framed message, reads until the
 * server closes its side, and then calls closeConnection, so no socket stays open between calls.
 * IsAlive uses the same open-and-close pair as a reachability probe. The socket lives in m_socket,
 * which the two private helpers set and clear. Host, port and timeouts are read only when a socket
 * is opened, so changing them affects the next call.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;

namespace ESRI.ArcGIS.ADF.Connection.IMS
{
	/// <summary>
	/// TCPConnection
	/// </summary>
	[Serializable]
	public class TCPConnection : IMSServerConnection
	{
		#region Private Constants
		private const int	ESRIMAP_STREAM_STATUS_OK				= 100;
		private const int	ESRIMAP_STREAM_STATUS_ERROR				= 101;
		private const int	ESRIMAP_STREAM_STATUS_EOF				= 102;
		private const int	ESRIMAP_STREAM_STATUS_ERROR_MESSAGE		= 103;
		#endregion
		#region Private Variables
		private string						m_host;
		private int							m_port;
		/// <summary>
		/// This field is not serialized, so a deserialized instance starts with no socket, and Send
		/// opens a new one in any case.
		/// </summary>
		[NonSerialized]
		private Socket						m_socket;
		private string						m_SpatialProperties	= string.Empty;
		/// <summary>
		/// The -1 default is passed straight to the socket, where it means no time-out, as 0 does.
		/// </summary>
		private int							m_recv_timeout		= -1;
		private int							m_send_timeout		= -1;
		#endregion
		#region Constructors
		/// <summary>
		/// TCPConnection Constructor
		/// </summary>
		public TCPConnection()
		{
		}

		/// <summary>
		/// TCPConnection Constructor
		/// </summary>
		/// <param name="host">Host Name</param>
		/// <param name="port">Port</param>
		public TCPConnection(string host, int port)
		{
			m_host = host;
			m_port = port;
		}
		/// <summary>
		/// TCPConnection Destructor
		/// </summary>
		~TCPConnection()
		{
			// Closes a socket that is still open when the object is finalized.
			if (m_socket != null)
			{
				this.closeConnection ();
			}
		}
		#endregion
		#region Properties
		/// <summary>
		/// Host
		/// </summary>
		public string Host
		{
			get {return m_host;}
			set {m_host = value;}
		}
		/// <summary>
		/// Port
		/// </summary>
		public int Port
		{
			get {return m_port;}
			set {m_port = value;}
		}
		/// <summary>
		/// SpatialProperties
		/// </summary>
		public string SpatialProperties
		{
			get {return m_SpatialProperties;}
			set {m_SpatialProperties = value;}
		}
		/// <summary>
		/// ReceiveTimeOut
		/// </summary>
		public int ReceiveTimeOut
		{
			get {return m_recv_timeout;}
			set {m_recv_timeout = value;}
		}
		/// <summary>
		/// SendTimeOut
		/// </summary>
		public int SendTimeOut
		{
			get {return m_send_timeout;}
			set {m_send_timeout = value;}
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Establishes the connection.
		/// </summary>
		private void establishConnection()
		{
			// Shuts down any socket left from an earlier call first, so that socket is not left
			// open when a new one replaces it.
			if (m_socket != null)
			{
				this.closeConnection ();
			}

			try 
			{
				// Connects over IPv4 to the first address that the host name resolves to.
				IPAddress ipAddress = Dns.Resolve (m_host).AddressList[0];
				IPEndPoint endPoint = new IPEndPoint (ipAddress, m_port);

				m_socket			= new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				m_socket.ReceiveTimeout	= m_recv_timeout;
				m_socket.SendTimeout	= m_send_timeout;
				m_socket.Connect (endPoint);
			}
			catch (SocketException ee)
			{
				// When the connect fails, the partly made socket is closed and the field is
				// cleared, so later calls find no socket. The error is then wrapped in
				// TCPConnectionException.
				try
				{
					if (m_socket != null)
					{
						m_socket.Close ();
					}
				}
				catch 
				{
				}
				finally
				{
					m_socket = null;
				} 

				throw new TCPConnectionException (ResourceUtility.GetResourceString("TcpConnectionExceptionOnConnect"), ee);
			}
		}
		/// <summary>
		/// Closes the connection.
		/// </summary>
		private void closeConnection ()
		{
			try
			{
				// Returns at once when no socket exists, which lets IsAlive's catch path call it
				// after a failed connect.
				if (m_socket == null) return;
				
				m_socket.Shutdown (SocketShutdown.Both);
				m_socket.Close ();
				m_socket = null;
			}
			catch (ObjectDisposedException)
			{
			}
			catch (SocketException ee)
			{
				try
				{
					if (m_socket != null)
					{
						m_socket.Close ();
					}
				}
				catch 
				{
				}
				finally
				{
					m_socket = null;
				} 

				throw new TCPConnectionException (ResourceUtility.GetResourceString("TcpConnectionExceptionOnClose"), ee);
			}
		}
		
		#endregion
		#region IServerConnection implementation
		/// <summary>
		/// Singals if the server is alive or not.
		/// </summary>
		/// <returns>bool</returns>
		public override bool IsAlive ()
		{
			// Returns true only if a connection can be opened and closed without error, and it
			// sends no request.
			try
			{
				this.establishConnection ();
				this.closeConnection ();
			}
			catch (Exception)
			{
				this.closeConnection ();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sends the request message to the server.
		/// </summary>
		/// <param name="request">Request Message</param>
		/// <returns>Response Message</returns>
		public override string Send (string request)
		{
			return Send(request, null);
		}

        /// <summary>
        /// Sends the request message to the server.
        /// </summary>
        /// <param name="request">Request Message</param>
        /// <param name="customservice">Custom Service Name</param>
        /// <returns>String</returns>
		public override string Send (string request, string customservice)
		{
			// Connect to the server.
			this.establishConnection ();

			// A failure in the connect call above propagates directly as TCPConnectionException.
			// Errors from here on are collected in exp, so the socket is closed before they are
			// rethrown.
			string response	= null;
			Exception exp	= null;

			try
			{	
				UTF8Encoding	utfEncoder			= new UTF8Encoding ();
				// The controller header names the service and the client version, and it adds the
				// custom service when one is given. For example,
				// ServiceName=world&ClientVersion=4.0 is 35 UTF-8 bytes.
				string			strController		= "ServiceName=" + this.ServiceName + "&ClientVersion=4.0";
				if (customservice != null && customservice != String.Empty)
				strController						+= "&CustomService="+ customservice;
				byte[]			bController			= utfEncoder.GetBytes (strController);
				int				cController			= utfEncoder.GetByteCount (strController);
				// Each length goes on the wire as four big-endian bytes, so HostToNetworkOrder
				// followed by BitConverter yields 00 00 00 23 for 35 on any host. GetByteCount
				// counts encoded bytes, not characters, so non-ASCII text is framed correctly.
				cController							= IPAddress.HostToNetworkOrder (cController);
				byte[]			cbController		= BitConverter.GetBytes (cController);
				m_socket.Send (cbController, cbController.Length, 0);
				m_socket.Send (bController, bController.Length, 0);

				// Writes Client Data Type
				int				clidata				= 1;
				// The client data type is 1 for a plain request and 3 when spatial properties
				// follow the request, and it is sent as a bare four-byte big-endian value.
				if (!string.IsNullOrEmpty (SpatialProperties))
				{
					clidata							= 3;
				}
				clidata								= IPAddress.HostToNetworkOrder (clidata);
				byte[]			clientData			= BitConverter.GetBytes(clidata);
				m_socket.Send (clientData, clientData.Length , 0);

				// Send the Request.
				byte []	requestByte = utfEncoder.GetBytes (request);
				int	len				= utfEncoder.GetByteCount (request);
				len					= IPAddress.HostToNetworkOrder (len);
				byte[] lenByte		= BitConverter.GetBytes (len);
				m_socket.Send (lenByte, lenByte.Length, 0);
				m_socket.Send (requestByte, requestByte.Length, 0);

				// This optional length-prefixed block must come after the request, to match the
				// type 3 written earlier.
				if (!string.IsNullOrEmpty (SpatialProperties))
				{
					byte [] bSProp = utfEncoder.GetBytes (SpatialProperties);
					int len2 = utfEncoder.GetByteCount (SpatialProperties);
					len2 = IPAddress.HostToNetworkOrder (len2);
					byte[] lenByte2 = BitConverter.GetBytes (len2);
					m_socket.Send (lenByte2, lenByte2.Length, 0);
					m_socket.Send (bSProp, bSProp.Length, 0);
				}

				// Read the Response.
				// The reply has no length prefix and is read until the server closes its side.
				// Closing the reader does not close the socket; closeConnection does.
				NetworkStream nstream	= new NetworkStream (m_socket);
				StreamReader recieved	= new StreamReader (nstream, utfEncoder);
				response				= recieved.ReadToEnd ();

				recieved.Close ();
			}
			catch (ObjectDisposedException ee)
			{
				exp = new TCPConnectionException(ResourceUtility.GetResourceString("TcpConnectionExceptionOnSendCloseSocket"), ee);
			}
			catch (ArgumentNullException ee)
			{
				exp = new TCPConnectionException(ResourceUtility.GetResourceString("TcpConnectionExceptionOnSendReceiveBufferNull"), ee);
			}
			catch (ArgumentOutOfRangeException ee)
			{
				// ArgumentOutOfRangeException derives from ArgumentException, so its catch has to
				// stay above that one.
				exp = new TCPConnectionException(ResourceUtility.GetResourceString("TcpConnectionExceptionOnSendReceiveOffsetExceedSizeOfBuffer"), ee);
			}
			catch (ArgumentException ee)
			{
				exp = new TCPConnectionException(ResourceUtility.GetResourceString("TcpConnectionExceptionOnSendSeOffsetExceedSizeOfBuffer"), ee);
			}
			catch (SocketException ee)
			{
				exp = new TCPConnectionException(ResourceUtility.GetResourceString("TcpConnectionExceptionOnSendSocketException"), ee);
			}
			catch (NullReferenceException ee)
			{
				exp = new TCPConnectionException(ResourceUtility.GetResourceString("TcpConnectionExceptionOnSendInvalidConnection"), ee);
			}
			catch (Exception ee)
			{
				// Any other exception is kept as it is and rethrown without wrapping.
				exp = ee;
			}

			// This runs on success and on every caught failure, so the socket is released before a
			// result or an error leaves the method.
			this.closeConnection ();

			if (exp != null)
				throw exp;

			return response;
		}
		#endregion
	}
}
