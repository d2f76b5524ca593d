/*
 * Sends one request per TCP connection to the configured server and hands each received chunk to
 * onReceiveData on the Unity main thread. SocketSend closes any previous socket and opens a new
 * one asynchronously; once connected, StartReceived sends the bytes and starts a receive. Received
 * copies each chunk out of the shared buffer and re-arms the next receive while that socket is
 * still current. Socket callbacks run off the main thread, so logging and delivery go through
 * Loom.QueueOnMainThread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using TNet;

public class TCPServer : MonoBehaviour
{
    // Connection project properties.
    public string ServerIP = "192.168.0.1";
    public int MsgPort = 8889;
     /// <summary>
     /// Size of each receive. A reply larger than this arrives as several chunks, and each chunk is
     /// delivered separately to onReceiveData with no framing.
     /// </summary>
     static int bufferSize = 4096;

    /// <summary>
    /// Shared receive buffer reused by every BeginReceive; Received copies the filled part out
    /// before the next receive starts.
    /// </summary>
    private byte[] buffer = new byte[bufferSize];
    private byte[] serverBuffer = new byte[bufferSize];
    Socket clientSocket;
    IPEndPoint ipEndPoint;
    String listServer;
    bool isServerDateIn;

    /// <summary>
    /// Sets the target for the next SocketSend; an already open connection is not affected.
    /// </summary>
    public void Init(string serverIP, int msgPort)
    {
        this.ServerIP = serverIP;
        this.MsgPort = msgPort;
    }


    /// <summary>
    /// Called with bytes after connecting, and with null from Received, where it only re-arms the
    /// receive.
    /// </summary>
    void StartReceived(byte[] bytes)
    {
        //发送

        if(bytes!=null)
        {
            //发送符合规范的消息，如果消息不为空
            Socket socket = clientSocket;
            // The send is not awaited: the receive starts right after it, and a failed send is
            // only logged.
            socket.BeginSend(bytes, 0, bytes.Length, SocketFlags.None, ar =>
            {
                try
                {
                    socket.EndSend(ar);
                }
                catch (Exception e)
                {
                    UnityLog("[Send failed] " + e.Message);
                }
            }, null);
        }
        

        
        //接收
        clientSocket.BeginReceive(buffer, 0, bufferSize, SocketFlags.None, Received, clientSocket);

    }

    //TCP的ar的数据部分就是要接受的消息
    void Received(IAsyncResult ar)
    {
        //re 每次接收固定byte大小的数据
        Socket socket = (Socket)ar.AsyncState;
        int i;
        try
        {
            // EndReceive returns 0 when the peer closes the connection; in that case nothing is
            // delivered and no new receive starts.
            i = socket.EndReceive(ar);
        }
        catch (Exception e)
        {
            UnityLog("[Receive failed] " + e.Message);
            return;
        }
        if (i > 0)
        {
            byte[] serverData = new byte[i];
            System.Buffer.BlockCopy(buffer, 0, serverData, 0, i);

            ProcessData(serverData);

            // Stops reading if SocketSend has replaced the socket in the meantime, so only the
            // current socket keeps receiving.
            if (socket != clientSocket)
                return;
            try
            {
                StartReceived(null);
            }
            catch (Exception e)
            {
                UnityLog("[Receive failed] " + e.Message);
            }
        }
    }

    //1开始连接
    //2连接成功后 开始 发送，结束后 开始 接收
    //3 接收完成 初始化 存储器


    public void SocketSend(byte[] bytes)
    {
        UnityLog("[ SocketSend ]");
        //重新连接都会 关闭跟重新初始化 ，因为传入的 encode type可能不一样
        if (clientSocket != null)
        {
            // Each call drops the previous connection first; a receive still pending on it then
            // ends in the "Receive failed" log.
            clientSocket.Close();
            clientSocket = null;
        }
        // IPAddress.Parse throws when ServerIP is not a literal address; host names are not
        // resolved.
        ipEndPoint = new IPEndPoint(IPAddress.Parse(ServerIP), MsgPort);
        clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        // The callback captures this socket so that a connection finishing after a newer
        // SocketSend is recognized as stale and ignored.
        Socket socket = clientSocket;
        clientSocket.BeginConnect(ipEndPoint, ar =>
        {
            try
            {
                socket.EndConnect(ar);
                UnityLog("[Socketconnected]");
                if (socket != clientSocket)
                    return;
                StartReceived(bytes);
            }
            catch (Exception e)
            {
                UnityLog("[Connect failed] " + e.Message);
            }
        }, null);


    }

    public void DeInitService()
    {
        // Only a connected socket is closed here; a socket that is still connecting is left as it
        // is.
        if (clientSocket != null && clientSocket.Connected)
        {
            clientSocket.Disconnect(true);
            clientSocket.Close();
        }
    }

    #region Variable

    private byte[] cacheBytes { get { return cacheBuffer.buffer; } }
    Queue<TBuffer> mIn = new Queue<TBuffer>();
    Queue<TBuffer> mOut = new Queue<TBuffer>();
    public TBuffer cacheBuffer;

    #endregion

    #region

    public Action<byte[]> onReceiveData;

    void ProcessData(byte[] data)
    {
        UnityLog("ProcessData" + data.ToString());

        if (data != null)
        {
            // Delivery is queued to the main thread, so onReceiveData is read when the queued
            // action runs, not when the data arrived.
            Loom.QueueOnMainThread(() => {
                if (onReceiveData != null)
                    onReceiveData(data);
            });

        }
    }


    /// <summary>
    /// Static so that socket callbacks can use it; messages are written as warnings once Loom runs
    /// them on the main thread.
    /// </summary>
    static void UnityLog(object message)
    {
        //thread call other thrrow cause error
        Loom.QueueOnMainThread(() =>
        {
            UnityEngine.Debug.LogWarning(message);

        });
    }

    #endregion



    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Closes the connection when the application exits.
    /// </summary>
    public void OnApplicationQuit()
    {
        DeInitService();
    }



    /// <summary>
    /// Example: "A1" in UTF-8 gives bytes 0x41 0x31 and the result " 41 31". Each byte is written
    /// in lowercase hex without zero padding, so 0x0A appears as " a".
    /// </summary>
    static string StringToHexString(string s, Encoding encode = null)
    {
        if (encode == null)
        {
            encode = Encoding.UTF8;
        }
        byte[] b = encode.GetBytes(s);//按照指定编码将string编程字节数组
        string result = string.Empty;
        for (int i = 0; i < b.Length; i++)//逐字节变为16进制字符
        {
            result += " " + Convert.ToString(b[i], 16);
        }
        return result;
    }

}
