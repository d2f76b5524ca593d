// Stand-in for the app's trimmed copy of TNet (Tasharen Network): TBuffer and a TcpProtocol doing real TCP with
// System.Net.Sockets. Bytes go out and come in raw, without framing (the TQ protocol is plain text). Each
// connection has its own thread; its callbacks (connect, disconnect, error, each chunk received) are posted to
// the engine's main thread, because the callers touch the UI and send commands from them.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace TNet
{
    public class TBuffer
    {
        public byte[] buffer;

        public static TBuffer Create(byte[] data)
        {
            return new TBuffer { buffer = data };
        }
    }

    [Serializable]
    public class TcpProtocol
    {
        public enum NetMode
        {
            SendAndReceive,
        }

        string mIp;
        int mPort;
        Action<string> mOnConnect;
        Action<string> mOnDisconnect;
        Action<string> mOnError;
        Action<Socket, TBuffer> mOnReceive;
        volatile Socket mSocket;

        public bool isSocketConnected
        {
            get
            {
                Socket s = mSocket;
                return s != null && s.Connected;
            }
        }

        public void Init(string ip, int port, Action<string> onConnect, Action<string> onDisconnect, Action<string> onError,
            Action<Socket, TBuffer> onReceive, NetMode mode)
        {
            mIp = ip;
            mPort = port;
            mOnConnect = onConnect;
            mOnDisconnect = onDisconnect;
            mOnError = onError;
            mOnReceive = onReceive;
        }

        public void ConnectToTcpEndPoint(IPEndPoint endPoint)
        {
            Connect(endPoint ?? new IPEndPoint(IPAddress.Parse(mIp), mPort), null, null);
        }

        public void ReConnect(Action<string> onSuccess, Action<string> onFailed)
        {
            Connect(new IPEndPoint(IPAddress.Parse(mIp), mPort), onSuccess, onFailed);
        }

        public void SendTcpPacket(TBuffer packet)
        {
            Socket s = mSocket;
            if (s == null || !s.Connected)
            {
                Post(mOnError, "not connected to " + mIp + ":" + mPort);
                return;
            }
            try
            {
                s.Send(packet.buffer);
            }
            catch (Exception e)
            {
                Post(mOnError, e.Message);
            }
        }

        void Connect(IPEndPoint endPoint, Action<string> onSuccess, Action<string> onFailed)
        {
            Socket old = mSocket;
            Socket s = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            mSocket = s;
            if (old != null)
                old.Close();
            new Thread(() => Run(s, endPoint, onSuccess, onFailed)) { IsBackground = true, Name = "TcpProtocol " + endPoint }.Start();
        }

        void Run(Socket s, IPEndPoint endPoint, Action<string> onSuccess, Action<string> onFailed)
        {
            try
            {
                s.Connect(endPoint);
            }
            catch (Exception e)
            {
                if (mSocket == s)
                {
                    Post(mOnError, e.Message);
                    Post(onFailed, e.Message);
                }
                return;
            }
            Post(mOnConnect, endPoint.ToString());
            Post(onSuccess, endPoint.ToString());
            string reason = "closed by " + endPoint;
            try
            {
                byte[] buf = new byte[8192];
                int n;
                while ((n = s.Receive(buf)) > 0)
                {
                    byte[] chunk = new byte[n];
                    Array.Copy(buf, chunk, n);
                    TBuffer packet = TBuffer.Create(chunk);
                    Engine.Post(() =>
                    {
                        if (mOnReceive != null)
                            mOnReceive(s, packet);
                    });
                }
            }
            catch (Exception e)
            {
                reason = e.Message;
            }
            if (mSocket == s)
            {
                mSocket = null;
                s.Close();
                Post(mOnDisconnect, reason);
            }
        }

        static void Post(Action<string> callback, string text)
        {
            if (callback != null)
                Engine.Post(() => callback(text));
        }
    }
}
