/*
 * Sends payloads to one configured endpoint in three ways: SocketSend connects asynchronously,
 * sends bytes and reads one reply; UDPSend sends a datagram and waits for one answer on a worker
 * thread; TCPSend sends a string and reads until the connection closes, also on a worker thread.
 * Each call opens its own socket and closes it once the reply is handled. Replies go through
 * ProcessData, which queues them with Loom so that onReceiveData runs on the main thread. Log
 * calls are queued the same way. Init must run before SocketSend or UDPSend, because both use
 * ipEndPoint; TCPSend only needs mServerIP and mPort.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TNet;
using UnityEngine;

public class TNSocket : MonoBehaviour
{
    /// <summary>
    /// Size of the receive buffer that BeginReceive allocates for each asynchronous read.
    /// </summary>
    private static readonly int bufferSize = 8192;
    public Action onAppQuit;
    public Action<byte[]> onReceiveData;
    private readonly Queue<TBuffer> mIn = new Queue<TBuffer>();
    private readonly Queue<TBuffer> mOut = new Queue<TBuffer>();
    public string Tag = string.Empty;
    public string mServerIP = "192.168.0.1";
    public int mPort = 8889;
    public SocketType mSocketType = SocketType.Stream;
    public ProtocolType mProtocolType = ProtocolType.Tcp;

    private byte[] serverBuffer = new byte[bufferSize];
    private IPEndPoint ipEndPoint;

    private string listServer;
    private bool isServerDateIn;
    public TBuffer cacheBuffer;

    #region SendAction

    public void Init(string serverIP, int msgPort, SocketType socketType = SocketType.Stream,
        ProtocolType protocolType = ProtocolType.Tcp)
    {
        mServerIP = serverIP;
        mPort = msgPort;
        mSocketType = socketType;
        mProtocolType = protocolType;

        // IPAddress.Parse only accepts a literal IP address and throws FormatException for
        // anything else, including host names.
        ipEndPoint = new IPEndPoint(IPAddress.Parse(mServerIP), mPort);
    }

    public void SocketSend(byte[] bytes)
    {
        var clientSocket = new Socket(AddressFamily.InterNetwork, mSocketType, mProtocolType);

        // Each call adds another handler, so invoking onAppQuit runs DeInitService on every socket
        // this method has created.
        onAppQuit += () => DeInitService(clientSocket);
        clientSocket.BeginConnect(ipEndPoint, ar =>
        {
            // If the connect fails, the exception is only logged, the socket is closed and nothing
            // is sent.
            try { clientSocket.EndConnect(ar); } catch (SocketException ex) { UnityLogError("SocketSend: " + ex.Message); DeInitService(clientSocket); return; }
            UnityLog("[Socketconnected]");
            BeginSend(clientSocket, bytes);
        }, null);
    }

    private void BeginSend(Socket clientSocket, byte[] bytes)
    {
        if (bytes != null)
        {
            clientSocket.BeginSend(bytes, 0, bytes.Length, 0, ar =>
            {
                clientSocket.EndSend(ar);
                UnityLog("Send DataEnd:" + BytesToString(bytes));
                // The read starts only after EndSend returns, so the reply is awaited after the
                // whole payload has gone out.
                BeginReceive(clientSocket);
            }, null);
        }
    }

    private void BeginReceive(Socket clientSocket)
    {
        // A single read of up to bufferSize (8192) bytes, into a buffer of this send's own. The
        // callback closes the socket afterwards, so each send gets exactly one reply read.
        var buffer = new byte[bufferSize];
        clientSocket.BeginReceive(buffer, 0, bufferSize, 0, ar => ReceiveCallBack(ar, buffer), clientSocket);
    }

    private void ReceiveCallBack(IAsyncResult ar, byte[] buffer)
    {
        // AsyncState is the socket that BeginReceive passed as its state argument.
        var getSocket = (Socket) ar.AsyncState;
        UnityLog(getSocket.LocalEndPoint + " Receive From:" + getSocket.RemoteEndPoint);
        try
        {
            var len = getSocket.EndReceive(ar);
            var receive = string.Empty;
            // A length of zero means the peer closed without sending data; nothing is passed on
            // and an empty reply is logged.
            if (len > 0)
            {
                var data = new byte[len];
                // The reply is copied out of the buffer so the bytes passed on are a plain array of
                // the reply's length.
                Buffer.BlockCopy(buffer, 0, data, 0, len);
                ProcessData(data);
                receive = BytesToString(data);
            }
            UnityLog("Receive Data " + len + " \r\n" + receive);
        }
        catch (Exception ex)
        {
            UnityLogError("ReceiveCallBack Error:\r\n" + ex);
        }
        finally
        {
            // Runs on success, on an exception and on a zero-length read, so the socket is closed
            // in every case.
            DeInitService(getSocket);
        }
    }

    public void UDPSend(byte[] data)
    {
        // SendTo and ReceiveFrom block, so they run on a new thread instead of the caller's
        // thread.
        var thread = new Thread(() =>
        {
            try
            {
                UnityLog("UDP Send:" + BytesToString(data));

                using var socket = new Socket(AddressFamily.InterNetwork, mSocketType, mProtocolType);
                // Enabling broadcast allows ipEndPoint to be a broadcast address.
                socket.EnableBroadcast = true;
                // With no reply within 2 s, ReceiveFrom throws and the socket is closed.
                socket.ReceiveTimeout = 2000;

                var endPoindServer = ipEndPoint;
                EndPoint endPoint = endPoindServer;
                socket.SendTo(data, endPoint);

                var dataBufffer = new byte[1024];
                // Only the first datagram is read, up to 1024 bytes. ReceiveFrom overwrites
                // endPoint with the sender's address, which is then logged as the device IP.
                var len = socket.ReceiveFrom(dataBufffer, ref endPoint);
                var resultData = Encoding.UTF8.GetString(dataBufffer, 0, len);
                UnityLog("UDP Receive Device IP:" + ((IPEndPoint) endPoint).Address+"\r\n"+ resultData);
                OnReceiveData(resultData);
            }
            catch (Exception ex)
            {
                UnityLogError("UDP Error: " + ex);
            }
        });
        thread.Start();
    }

    public void TCPSend(string str)
    {
        var t = new Thread(() =>
        {
            UnityLog("Begin Send：" + str);

            var clientSocket = new Socket(AddressFamily.InterNetwork, mSocketType, mProtocolType);

            // Connect(string, int) resolves host names, unlike the IPAddress.Parse call in Init.
            // If it fails, the socket is closed before Send is reached.
            try { clientSocket.Connect(mServerIP, mPort); } catch (SocketException ex) { UnityLogError("TCPSend: " + ex.Message); clientSocket.Close(); return; }
            clientSocket.Send(str.ToByte());

            var recvData = string.Empty;
            UnityLog("Send：" + str);
            recvData = Receive(clientSocket, 2000);
            // Even an empty string, returned when nothing arrives within the timeout, is passed on
            // to the handler.
            OnReceiveData(recvData, "Fabrikam Send Receive");

            DestroySocket(clientSocket);
        });
        t.Start();
    }
    private static string Receive(Socket socket, int timeout)
    {
        var hexStr = string.Empty;
        // The reply is read until the device closes the connection. When the 2000 ms timeout
        // passes first, Receive throws, and the empty catch keeps whatever was already collected.
        socket.ReceiveTimeout = timeout;
        var content = new List<byte>();
        var buff = new byte[1024];
        var len = 0;
        try
        {
            while ((len = socket.Receive(buff)) > 0)
            {
                for (var i = 0; i < len; i++)
                {
                    content.Add(buff[i]);
                }
            }
        }
        catch
        {
        }
        if (content.Count > 0)
        {
            // The bytes are decoded only after all reads finish, so a multi-byte UTF-8 character
            // split across two 1024-byte reads still decodes correctly.
            hexStr = Encoding.UTF8.GetString(content.ToArray(), 0, content.Count);
        }
        return hexStr;
    }
    private void Start()
    {

    }
    #endregion

    #region Receive

    public void OnApplicationQuit()
    {
    }

    private void OnReceiveData(string data, string tips = "")
    {
        // ProcessData queues again, so the handler runs in a later main-thread pass than this
        // lambda.
        Loom.QueueOnMainThread(()=>
        {
            ProcessData( data.ToByte());
            UnityLog("Receive:" + data, tips);
        });

    }
    private byte[] cacheBytes
    {
        get
        {
            return cacheBuffer.buffer;
        }
    }
    private void ProcessData(byte[] data)
    {
        if (data != null)
        {
           Loom.QueueOnMainThread(()=>
           {
               onReceiveData.Excute(data);
           });
        }
    }

    #endregion

    #region Static - Log Help

    /// <summary>
    /// Produces a leading space before each byte and no zero padding; for example, "A" becomes "
    /// 41", and a byte of 10 becomes " a".
    /// </summary>
    private static string StringToHexString(string s, Encoding encode = null)
    {
        if (encode == null)
            encode = Encoding.UTF8;
        var b = encode.GetBytes(s);
        var result = string.Empty;
        for (var i = 0; i < b.Length; i++)
        {
            result = result + " " + Convert.ToString(b[i], 16);
        }

        return result;
    }

    private static void UnityLog(object message, string tips = "")
    {
        // The tips text comes first, then two spaces, then the message, for example "Send Receive
        // Receive:ok".
        Loom.QueueOnMainThread(() => { Debug.LogWarning(tips + "  " + message); });
    }

    private static void UnityLogError(object message)
    {
        Loom.QueueOnMainThread(() => { Debug.LogError(message); });
    }

    private static string BytesToString(byte[] bytes)
    {
        return Encoding.UTF8.GetString(bytes);
    }

    #endregion

    private static void DestroySocket(Socket socket)
    {
        // Shutdown is called only when the socket is connected, since calling it on an unconnected
        // socket throws.
        if (socket.Connected)
        {
            socket.Shutdown(SocketShutdown.Both);
        }
        socket.Close();
    }

    public void DeInitService(Socket clientSocket)
    {
        if (clientSocket != null)
        {
            // Disconnect(true) would allow the socket to be reused, but Close always follows, so
            // the socket is released either way.
            if (clientSocket.Connected)
                clientSocket.Disconnect(true);
            clientSocket.Close();
        }
    }
}
