using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace HardwareInterface.Jalvator
{
    /// <summary>
    /// Helpers of the Jalvator commands. The global namespace Utils (CoroutineQueue) stays
    /// reachable through "using Utils;" and "global::Utils".
    /// </summary>
    public static class Utils
    {
        static DateTime _StartTime = DateTime.Now;

        public static void StartTime()
        {
            _StartTime = DateTime.Now;
        }

        public static void LogTimeElapsed(string tag)
        {
            Debug.LogFormat("{0} elapsed {1} ms", tag, (DateTime.Now - _StartTime).TotalMilliseconds);
        }

        /// <summary>
        /// The local address this machine uses to reach the camera (no packet is sent).
        /// </summary>
        public static string GetLocalIP()
        {
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.Connect(JalvatorService.camIP, 7878);
                return ((IPEndPoint)socket.LocalEndPoint).Address.ToString();
            }
        }

        public class DicRes<K, V> : Dictionary<K, V>
        {
            public void Set(K key, V value)
            {
                this[key] = value;
            }

            public V Get(K key)
            {
                return this[key];
            }
        }
    }
}
