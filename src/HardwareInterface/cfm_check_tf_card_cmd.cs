/*
 * Defines the TF-card check request and its response. The response's getters read "remain" and
 * "total" from the Hashtable that the connected device stores for REQ_CHECK_TF_CARD.
 */
using System;

namespace HardwareInterface
{
    public class REQ_CHECK_TF_CARD_CMD:HardwareCommandBase
    {
        
        public REQ_CHECK_TF_CARD_CMD():base()
        {
        }
    }

    public class RSP_CHECK_TF_CARD_CMD:HardwareCommandBase
    {
        /// <summary>
        /// Any failure yields 0. That covers a null table, a missing key (Convert.ToInt32 of null
        /// is 0), and any exception caught below, such as a value outside the int range.
        /// </summary>
        public virtual long GetRemain()
        {
            try
            {
                System.Collections.Hashtable obj=
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<System.Collections.Hashtable>(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
                if(obj!=null)
                {
                    return Convert.ToInt32(obj["remain"]);
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        public virtual long GetTotal()
        {
            try
            {
                System.Collections.Hashtable obj =
                    MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<System.Collections.Hashtable>(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
                if (obj != null)
                {
                    return Convert.ToInt32(obj["total"]);
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        public RSP_CHECK_TF_CARD_CMD():base()
        {
        }

        /// <summary>
        /// Sends without the base trace log; sealing it means subclasses keep this behaviour.
        /// </summary>
        protected sealed override void SendMessage()
        {
            Send(this);
        }
    }
}
