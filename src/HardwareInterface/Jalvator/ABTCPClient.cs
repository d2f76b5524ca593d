/*
 * Manages the camera's TCP connections. Connect is a coroutine that waits on the socket task
 * against a timeout without blocking a frame, then starts a background reader thread bound to that
 * one socket. The reader polls the socket, reads while holding a lock on the client object, and
 * hands each chunk to a subclass's OnReceive. ABTCPClient_cmd reassembles chunks into whole JSON
 * objects by tracking brace depth and strings, and ABTCPClient_dat streams them into a file. The
 * data client takes the same lock in StartReceive and TryCloseFile, so opening, writing and
 * closing its file never interleave.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace HardwareInterface.Jalvator
{
    /// <summary>
    /// One TCP connection to the camera. Connect runs as a coroutine and reports through
    /// onConnSuccess/onConnectFailed; a reader thread hands received bytes to OnReceive.
    /// </summary>
    public abstract class ABTCPClient
    {
        /// <summary>
        /// Both callbacks are invoked from inside the Connect coroutine, so they run wherever that
        /// coroutine is stepped.
        /// </summary>
        public Action onConnSuccess;
        public Action onConnectFailed;
        /// <summary>
        /// Measured in Time.time seconds; the coroutine stops waiting for the socket task once this
        /// much time has passed.
        /// </summary>
        public float connectTimeout = 5f;

        TcpClient _Client;
        /// <summary>
        /// Volatile because Close sets it on the calling thread while the reader thread checks it
        /// on every loop. It also silences the read-error log and the error report after a
        /// deliberate Close.
        /// </summary>
        volatile bool _Closing;

        public bool Connected
        {
            // TcpClient.Connected reflects the socket's state as of its last operation.
            get { return _Client != null && _Client.Connected; }
        }

        protected int Available
        {
            // Bytes that have been received but not yet read; ABTCPClient_dat waits for this to
            // reach 0 before it closes its file.
            get { return _Client != null ? _Client.Available : 0; }
        }

        public IEnumerator Connect(string ip, int port)
        {
            // Dropping any previous socket first leaves _Closing true, so an old reader thread
            // exits at its next check without reporting an error.
            Close();
            TcpClient client = new TcpClient();
            Task task = client.ConnectAsync(ip, port);
            // Example: with connectTimeout 5 and Time.time at 12.0, endTime is 17.0, and the loop
            // yields one frame at a time until the task completes or 17.0 passes.
            float endTime = Time.time + connectTimeout;
            while (!task.IsCompleted && Time.time < endTime)
            {
                yield return null;
            }
            // Catches faulted and canceled tasks, and also one still running at the timeout;
            // closing the client abandons that pending connect.
            if (task.Status != TaskStatus.RanToCompletion)
            {
                Debug.LogFormat("{0} connect {1}:{2} failed: {3}", GetType().Name, ip, port, task.IsFaulted ? task.Exception.GetBaseException().Message : "timeout");
                client.Close();
                if (onConnectFailed != null)
                {
                    onConnectFailed();
                }
                yield break;
            }
            // _Closing is reset so the new reader's loop runs. _Client is set before the thread
            // starts so that ReadLoop's client == _Client check matches this connection.
            _Closing = false;
            _Client = client;
            // The thread gets this client rather than reading _Client, so after a reconnect an old
            // thread keeps its own socket and no longer counts as the live connection.
            Thread reader = new Thread(() => ReadLoop(client));
            // A background thread does not keep the process alive at exit.
            reader.IsBackground = true;
            reader.Start();
            if (onConnSuccess != null)
            {
                onConnSuccess();
            }
        }

        public void Send(string msg)
        {
            if (!Connected)
            {
                Debug.LogWarningFormat("{0} not connected, dropped: {1}", GetType().Name, msg);
                return;
            }
            // The text is written as raw UTF-8 bytes with no length prefix or delimiter,
            // synchronously on the caller's thread.
            byte[] bytes = Encoding.UTF8.GetBytes(msg);
            _Client.GetStream().Write(bytes, 0, bytes.Length);
        }

        public void Close()
        {
            // Set before the socket closes, so the reader's Read, which fails once the socket is
            // closed, is treated as deliberate and stays silent.
            _Closing = true;
            if (_Client != null)
            {
                _Client.Close();
                _Client = null;
            }
        }

        /// <summary>
        /// Reads under the client's lock, so whoever holds it sees every received byte either
        /// handled or still Available.
        /// </summary>
        void ReadLoop(TcpClient client)
        {
            // One 64 KiB buffer is reused for every read, so OnReceive must consume or copy its
            // count bytes before it returns.
            byte[] buffer = new byte[64 * 1024];
            try
            {
                NetworkStream stream = client.GetStream();
                while (!_Closing)
                {
                    // Poll waits at most 100000 microseconds (0.1 s), so _Closing is rechecked
                    // about ten times a second when idle. It also reports readable on a closed
                    // connection, which lets Read return 0.
                    if (!client.Client.Poll(100000, SelectMode.SelectRead))
                    {
                        continue;
                    }
                    // Locking on this object is shared with ABTCPClient_dat's file methods, so the
                    // file is never swapped or closed mid-write.
                    lock (this)
                    {
                        int n = stream.Read(buffer, 0, buffer.Length);
                        // A zero-byte read means the peer closed the connection; the loop ends and
                        // falls through to the error report.
                        if (n <= 0)
                        {
                            break;
                        }
                        OnReceive(buffer, n);
                    }
                }
            }
            catch (Exception e)
            {
                // After Close, an exception here is the expected result of the socket closing
                // under Read and is not logged.
                if (!_Closing)
                {
                    Debug.LogFormat("{0} read error: {1}", GetType().Name, e.Message);
                }
            }
            // Only the live connection reports, and only when not closed deliberately. Loom queues
            // the report onto the main thread.
            if (!_Closing && client == _Client)
            {
                Loom.QueueOnMainThread(() => JalvatorService.onCamConnException((int)JalvatorType.ERROR));
            }
        }

        /// <summary>
        /// Runs on the reader thread while holding the lock; only the first count bytes of buffer
        /// are valid.
        /// </summary>
        protected abstract void OnReceive(byte[] buffer, int count);
    }

    /// <summary>
    /// Command socket: the camera's JSON objects arrive back to back; each complete object is
    /// passed to onMsgReceived on the main thread.
    /// </summary>
    public class ABTCPClient_cmd : ABTCPClient
    {
        /// <summary>
        /// Receives one complete JSON object string per call, on the main thread.
        /// </summary>
        public MessageReceived onMsgReceived;

        /// <summary>
        /// A stateful decoder holds a UTF-8 sequence split across two reads and completes it on the
        /// next chunk, so multi-byte characters survive chunk boundaries.
        /// </summary>
        readonly Decoder _Decoder = Encoding.UTF8.GetDecoder();
        readonly StringBuilder _Pending = new StringBuilder();
        /// <summary>
        /// Brace depth of the object being collected; _InString and _Escaped stop braces and quotes
        /// inside string values from counting.
        /// </summary>
        int _Depth;
        bool _InString;
        bool _Escaped;

        protected override void OnReceive(byte[] buffer, int count)
        {
            char[] chars = new char[_Decoder.GetCharCount(buffer, 0, count)];
            _Decoder.GetChars(buffer, 0, count, chars, 0);
            foreach (char c in chars)
            {
                // Between objects, everything up to the next '{' is discarded, such as whitespace
                // between back-to-back replies.
                if (_Depth == 0 && c != '{')
                {
                    continue;
                }
                _Pending.Append(c);
                if (_InString)
                {
                    // The character after a backslash is taken literally, so \" does not end the
                    // string and \\ does not escape a following quote.
                    if (_Escaped)
                    {
                        _Escaped = false;
                    }
                    else if (c == '\\')
                    {
                        _Escaped = true;
                    }
                    else if (c == '"')
                    {
                        _InString = false;
                    }
                }
                else if (c == '"')
                {
                    _InString = true;
                }
                else if (c == '{')
                {
                    _Depth++;
                }
                else if (c == '}' && --_Depth == 0)
                {
                    // Example: for {"a":{"b":"}"}} the depth goes 1, 2, ignores the quoted brace,
                    // then 1, 0, and the whole text is emitted. The decrement above runs only for
                    // '}' because && short-circuits.
                    string msg = _Pending.ToString();
                    // Clearing is safe because msg is already a separate string captured by the
                    // lambda.
                    _Pending.Length = 0;
                    Loom.QueueOnMainThread(() =>
                    {
                        // onMsgReceived is read when the queued action runs, not when the object
                        // arrived.
                        if (onMsgReceived != null)
                        {
                            onMsgReceived(msg);
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Data socket: bytes are written to the file given to StartReceive; bytes with no file open
    /// are dropped.
    /// </summary>
    public class ABTCPClient_dat : ABTCPClient
    {
        /// <summary>
        /// TryCloseFile treats the transfer as finished after this many seconds with no new data
        /// and nothing left in Available.
        /// </summary>
        public float quietSeconds = 0.2f;

        FileStream _File;
        /// <summary>
        /// Written by OnReceive on the reader thread and read by TryCloseFile, both under the same
        /// lock.
        /// </summary>
        DateTime _LastData;

        public void StartReceive(string path)
        {
            lock (this)
            {
                // Any file still open from an earlier transfer is closed first; FileMode.Create
                // truncates an existing file at path.
                if (_File != null)
                {
                    _File.Dispose();
                }
                _File = new FileStream(path, FileMode.Create);
                // Restarting the quiet timer here means a StopReceive issued right after
                // StartReceive still waits at least quietSeconds.
                _LastData = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// The file is closed once the socket has been quiet for quietSeconds, then onWritten runs
        /// (main thread).
        /// </summary>
        public void StopReceive(Action onWritten)
        {
            // The wait runs as a coroutine on the TimerManager singleton because this class is not
            // a MonoBehaviour, so onWritten runs from that coroutine.
            MonoSingleton<TimerManager>.Instance.StartCoroutine(FinishReceive(onWritten));
        }

        IEnumerator FinishReceive(Action onWritten)
        {
            // TryCloseFile is checked once per frame.
            while (!TryCloseFile())
            {
                yield return null;
            }
            onWritten();
        }

        bool TryCloseFile()
        {
            lock (this)
            {
                // Example: with quietSeconds 0.2 and the last chunk at time t, a check at t+0.15
                // returns false, and one at t+0.25 with Available 0 closes the file.
                if (Available > 0 || (DateTime.UtcNow - _LastData).TotalSeconds < quietSeconds)
                {
                    return false;
                }
                if (_File != null)
                {
                    _File.Dispose();
                    _File = null;
                }
                return true;
            }
        }

        protected override void OnReceive(byte[] buffer, int count)
        {
            // The timestamp is updated even when no file is open, so unwanted bytes also delay
            // closing.
            _LastData = DateTime.UtcNow;
            if (_File != null)
            {
                _File.Write(buffer, 0, count);
            }
        }
    }
}
