/*
 * Base for every device command and response message. A command works out its ENUM_COMMAND_DEF
 * identity from its own class name and builds wire messages through the manager's remote device
 * service. When a response arrives, it announces itself by sending itself as a message.
 */
using CoreFramework;
using System;
using UnityEngine;

namespace HardwareInterface
{
    public class HardwareCommandBase:Message
	{
        public HardwareCommandBase()
        {
        }

        /// <summary>
        /// Enum.Parse ignores case and throws when no ENUM_COMMAND_DEF member matches the name.
        /// </summary>
        public static ENUM_COMMAND_DEF GetEnumCmdTypeName(string typename)
        {
            string name = GetName(typename);
            return (ENUM_COMMAND_DEF)Enum.Parse(typeof(ENUM_COMMAND_DEF), name, true);
        }

        /// <summary>
        /// Keeps the text after the last dot and removes every "_CMD", so
        /// "HardwareInterface.RSP_TAKE_PHOTO_CMD" becomes "RSP_TAKE_PHOTO". A name with no dot
        /// gives a LastIndexOf of -1 and a start of 0, so the whole name is kept.
        /// </summary>
        public static string GetName(string s)
        {
            string fullclassname = s;
            int pos = fullclassname.LastIndexOf('.') + 1;
            fullclassname = fullclassname.Substring(pos, fullclassname.Length - pos);
            fullclassname=fullclassname.Replace("_CMD", string.Empty);
            return fullclassname;
        }

        public virtual string GetName()
        {
            Type classType = this.GetType();
            string fullclassname = classType.ToString();
            return GetName(fullclassname); 
        }

        public virtual ENUM_COMMAND_DEF GetEnumCmdTypeName()
        {
            return GetEnumCmdTypeName(GetName());
        }

        public virtual object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().CreateMsg(rawCmd, inputparams);
        }

        public virtual void ProcessRsp(object data)
        {
            SendMessage();
        }

        protected virtual void SendMessage()
        {
            ATrace.Log("HardwareCommandBase Rsp:" + this.GetType());
            HardwareCommandBase.Send(this);
        }                
    }
}
