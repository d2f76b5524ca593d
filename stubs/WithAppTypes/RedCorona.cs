// Stand-in for the RedCorona "Sockets" library's Server and ClientInfo, which the app names only in the delegates of
// src/RedCorona/Net (it is built into the app because it raises those delegates): a TCP listener that makes a ClientInfo per
// accepted socket and reads raw bytes (no message framing), raising the delegates on the socket's thread.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RedCorona.Net
{
    public class Server
    {
        readonly TcpListener listener;
        public ClientEvent Connect;

        public Server(int port, ClientEvent connDel)
        {
            Connect = connDel;
            listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Close()
        {
            listener.Stop();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    ClientInfo ci = new ClientInfo(listener.AcceptSocket());
                    if (Connect == null || Connect(this, ci))
                        ci.BeginReceive();
                    else
                        ci.Close();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }

    public class ClientInfo
    {
        public readonly Socket Socket;
        public ConnectionRead OnRead;
        public ConnectionReadBytes OnReadBytes;
        public ConnectionClosed OnClose;

        public ClientInfo(Socket socket)
        {
            Socket = socket;
        }

        public void Send(string text)
        {
            Socket.Send(Encoding.UTF8.GetBytes(text));
        }

        public void Close()
        {
            Socket.Close();
        }

        internal void BeginReceive()
        {
            new Thread(() =>
            {
                byte[] buf = new byte[8192];
                try
                {
                    int n;
                    while ((n = Socket.Receive(buf)) > 0)
                    {
                        if (OnReadBytes != null)
                            OnReadBytes(this, buf, n);
                        if (OnRead != null)
                            OnRead(this, Encoding.UTF8.GetString(buf, 0, n));
                    }
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                Socket.Close();
                if (OnClose != null)
                    OnClose(this);
            }) { IsBackground = true }.Start();
        }
    }
}
