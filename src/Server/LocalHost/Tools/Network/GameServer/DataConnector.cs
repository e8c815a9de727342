/*
 * Client side of a request-reply exchange with the game server. The constructor settles the host
 * and port, and TryConnect replaces any earlier socket and waits a bounded time for a new one.
 * SendMessage writes one length-prefixed frame, while GetPackage is polled without blocking and
 * gathers bytes in m_received until a whole frame can be cut off and decoded. CloseSocket resets
 * the socket, m_received and m_peerClosed together, and failures are written to m_trace, which
 * SaveDebug flushes to a file. Methods report success as 1 and failure as 0, with errorCode -1
 * only for socket errors and connect timeouts.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnityEngine;


/// <summary>
/// 與遊戲伺服器的TCP連線。每次連線只處理一個請求：送出一個封包、收到一個封包後關閉。
/// 封包格式(雙向)：4位元組大端序長度 + 內容(Settings.USE_CRYPO 時為 DataPackage.Encrypt 的RC2資料，否則為UTF-8 JSON)。
/// UI執行緒與背景執行緒共用同一個物件，所以每個成員都在內部上鎖。
/// </summary>
public class DataConnector
{
    const int CONNECT_TIMEOUT = 3000;   // 毫秒
    const int HEADER_SIZE     = 4;

    /// <summary>
    /// Guards every field; CloseSocket takes no lock itself, so it is only called with this held.
    /// </summary>
    readonly object m_lock     = new object();
    readonly string m_host;
    readonly int    m_port;

    Socket        m_socket     = null;
    /// <summary>
    /// Set by GetPackage when the peer has closed or a read or decode fails; cleared only by
    /// CloseSocket.
    /// </summary>
    bool          m_peerClosed = false;
    /// <summary>
    /// Holds received bytes across GetPackage calls until a complete frame has arrived.
    /// </summary>
    MemoryStream  m_received   = new MemoryStream();
    byte[]        m_readBuffer = new byte[8192];
    StringBuilder m_trace      = new StringBuilder();


    /// <summary>伺服器位址取自環境變數 LOM_SERVER (host:port)，否則用 Settings.IP / Settings.PORT。</summary>
    public DataConnector()
    {
        m_host = Settings.IP;
        m_port = Settings.PORT;

        string setting = Environment.GetEnvironmentVariable("LOM_SERVER");
        if( !string.IsNullOrEmpty(setting) )
        {
            // Splits at the last colon: "gamehost:7000" gives host "gamehost" and port 7000. A
            // value with no colon past its first character, or no number after it, becomes the
            // host whole and keeps Settings.PORT.
            int colon = setting.LastIndexOf(':');
            int port;
            if( colon > 0 && int.TryParse(setting.Substring(colon + 1), out port) )
            {
                m_host = setting.Substring(0, colon);
                m_port = port;
            }
            else
                m_host = setting;
        }
    }

    /// <summary>建立連線。成功返回1；errorCode小於0表示伺服器無法連上。</summary>
    public int TryConnect(out int errorCode)
    {
        lock( m_lock )
        {
            // Drops any earlier socket and clears leftover bytes and the closed flag, so the new
            // connection starts empty.
            CloseSocket();
            errorCode = 0;
            try
            {
                m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                m_socket.NoDelay = true;
                IAsyncResult ar = m_socket.BeginConnect(m_host, m_port, null, null);
                // Waits at most CONNECT_TIMEOUT ms; a timeout counts as unreachable, with
                // errorCode -1.
                if( !ar.AsyncWaitHandle.WaitOne(CONNECT_TIMEOUT) )
                {
                    CloseSocket();
                    errorCode = -1;
                    return 0;
                }
                // EndConnect throws a SocketException when the connect failed, which is caught
                // below.
                m_socket.EndConnect(ar);
                return 1;
            }
            catch( SocketException e )
            {
                m_trace.AppendLine("connect failed -- " + e.SocketErrorCode);
                CloseSocket();
                errorCode = -1;
                return 0;
            }
            catch( Exception e )
            {
                m_trace.AppendLine("connect failed -- " + e.Message);
                CloseSocket();
                return 0;
            }
        }
    }

    /// <summary>連線存在且對方尚未關閉。</summary>
    public bool IsConnected()
    {
        lock( m_lock )
        {
            return null != m_socket && m_socket.Connected && !m_peerClosed;
        }
    }

    /// <summary>送出一個封包。成功返回1。</summary>
    public int SendMessage(string message, out int errorCode)
    {
        lock( m_lock )
        {
            errorCode = 0;
            // When not connected it returns 0 with errorCode 0 and sends nothing.
            if( null == m_socket || !m_socket.Connected )
                return 0;

            byte[] payload = Settings.USE_CRYPO ? DataPackage.Encrypt(message) : Encoding.UTF8.GetBytes(message);
            byte[] frame   = new byte[HEADER_SIZE + payload.Length];
            // Big-endian length header: a 300-byte payload gives 00 00 01 2C.
            frame[0] = (byte)(payload.Length >> 24);
            frame[1] = (byte)(payload.Length >> 16);
            frame[2] = (byte)(payload.Length >> 8);
            frame[3] = (byte)(payload.Length);
            Buffer.BlockCopy(payload, 0, frame, HEADER_SIZE, payload.Length);
            try
            {
                int sent = 0;
                // Send may take fewer bytes than offered, so it loops until the whole frame is
                // out.
                while( sent < frame.Length )
                    sent += m_socket.Send(frame, sent, frame.Length - sent, SocketFlags.None);
                return 1;
            }
            catch( SocketException e )
            {
                m_trace.AppendLine("send failed -- " + e.SocketErrorCode);
                errorCode = -1;
                return 0;
            }
            catch( ObjectDisposedException )
            {
                return 0;
            }
        }
    }

    /// <summary>不等待。讀取已到達的資料，收到完整封包時返回其內容字串，否則返回null。</summary>
    public string GetPackage()
    {
        lock( m_lock )
        {
            if( null == m_socket )
                return null;

            try
            {
                // Reads only as many bytes as Available reports, so Receive does not block.
                while( m_socket.Available > 0 )
                {
                    int read = m_socket.Receive(m_readBuffer, 0, Math.Min(m_readBuffer.Length, m_socket.Available), SocketFlags.None);
                    if( read <= 0 )
                        break;
                    m_received.Write(m_readBuffer, 0, read);
                }
                // A socket that is readable with nothing to read means the peer closed; bytes
                // already buffered are still parsed below.
                if( m_socket.Poll(0, SelectMode.SelectRead) && m_socket.Available == 0 )
                    m_peerClosed = true;
            }
            catch( SocketException )
            {
                m_peerClosed = true;
            }
            catch( ObjectDisposedException )
            {
                m_peerClosed = true;
            }

            if( m_received.Length < HEADER_SIZE )
                return null;

            byte[] data   = m_received.ToArray();
            // A header with the top bit set gives a negative length. That, or a body that has not
            // fully arrived, returns null and leaves the bytes buffered for the next call.
            int    length = (data[0] << 24) | (data[1] << 16) | (data[2] << 8) | data[3];
            if( length < 0 || data.Length - HEADER_SIZE < length )
                return null;

            byte[] payload = new byte[length];
            Buffer.BlockCopy(data, HEADER_SIZE, payload, 0, length);
            // Keeps whatever follows this frame: with 20 bytes buffered and a 10-byte body, the
            // last 6 stay for the next call, since each call returns at most one package.
            m_received.SetLength(0);
            m_received.Write(data, HEADER_SIZE + length, data.Length - HEADER_SIZE - length);

            try
            {
                return Settings.USE_CRYPO ? DataPackage.DeCrypt(payload) : Encoding.UTF8.GetString(payload);
            }
            catch( Exception e )
            {
                // The frame is already removed from the buffer; marking the peer closed makes
                // IsConnected report false.
                m_trace.AppendLine("decode failed -- " + e.Message);
                m_peerClosed = true;
                return null;
            }
        }
    }

    /// <summary>伺服器仍在回應中(已收到部分封包)。</summary>
    public bool HasResponse()
    {
        lock( m_lock )
        {
            // True while any bytes are waiting, whether a partial frame or the start of the next
            // one.
            return m_received.Length > 0;
        }
    }

    /// <summary>關閉連線並清除緩衝。</summary>
    public void Closed(bool notify)
    {
        lock( m_lock )
        {
            // notify only decides whether "closed" is logged.
            if( notify )
                m_trace.AppendLine("closed");
            CloseSocket();
        }
    }

    public void Debug(string message)
    {
        lock( m_lock )
        {
            m_trace.AppendLine(message);
        }
    }

    /// <summary>將記錄寫入 persistentDataPath 下的檔案。</summary>
    public void SaveDebug()
    {
        lock( m_lock )
        {
            if( m_trace.Length == 0 )
                return;
            try
            {
                // Appends to ConnectorDebug.txt; write errors are ignored and the log is cleared
                // either way.
                File.AppendAllText(Path.Combine(Application.persistentDataPath, "ConnectorDebug.txt"), m_trace.ToString());
            }
            catch( Exception )
            {
            }
            m_trace.Length = 0;
        }
    }

    void CloseSocket()
    {
        if( null != m_socket )
        {
            try
            {
                // Shutdown errors are swallowed so Close always runs.
                if( m_socket.Connected )
                    m_socket.Shutdown(SocketShutdown.Both);
            }
            catch( Exception )
            {
            }
            m_socket.Close();
            m_socket = null;
        }
        m_peerClosed = false;
        m_received.SetLength(0);
    }
}
