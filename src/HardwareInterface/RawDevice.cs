/*
 * Stores device values in one process-wide static dictionary keyed by command name, so a request
 * command and its response command share a single slot; the remote device service is consulted
 * first, but only for presence checks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Net.Sockets;

namespace HardwareInterface
{
    [Serializable]
    public partial class RawDevice {
	   

		public RawDevice()
		{
			
		}

        public bool ContainsCmd(ENUM_COMMAND_DEF cmd)
        {
            if (HardwareInterfaceManager.Instance.GetRemoteDeviceService().ContainsCmd(cmd)) {
                return true;
            }

            var key = GetKey(cmd);

            return _DataStoreDictionary.ContainsKey(key);
        }

        public T GetValueByCmd<T>(ENUM_COMMAND_DEF cmd, int index = 0)
        {
            var key = GetKey(cmd);
            if (_DataStoreDictionary.ContainsKey(key))
            {
                try
                {
                    // A stored value that cannot be cast to T makes the cast throw, and the caller
                    // gets default(T), just as for a missing key.
                    return (T)_DataStoreDictionary[key];
                }
                catch
                {
                    return default(T);
                }
            }
            return default(T);
        }

        public void SetValueByCmd(ENUM_COMMAND_DEF cmd, object value, object param = null)
        {
            var key = GetKey(cmd);

            _DataStoreDictionary[key] = value;
        }

        private string GetKey(ENUM_COMMAND_DEF cmd)
        {
            // REQ_X and RSP_X both reduce to X, so a value set through either command overwrites
            // the value read through the other.
            string key = cmd.ToString();
            key = key.Replace("REQ_", string.Empty);
            key = key.Replace("RSP_", string.Empty);
            return key;
        }
        
        private static Dictionary<string, object> _DataStoreDictionary = new Dictionary<string, object>();
    }
}
