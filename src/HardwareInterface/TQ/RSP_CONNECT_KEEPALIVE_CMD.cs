/*
 * Handles a keepalive reply. It cancels the timer that REQ_CONNECT_KEEPALIVE_CMD started,
 * broadcasts N2C_KeepOnline, and sets the manager online only when it is not already online.
 */
using CoreFramework;
using UnityEngine;

namespace HardwareInterface.TQ
{
    public class RSP_CONNECT_KEEPALIVE_CMD : global::HardwareInterface.RSP_CONNECT_KEEPALIVE_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_CONNECT_KEEPALIVE_CMD!");
            MonoSingleton<TimerManager>.Instance.CancelTimer<REQ_CONNECT_KEEPALIVE_CMD>();
            Simple_Msg.Send<N2C_KeepOnline>();
            if (!MonoSingleton<HardwareInterfaceManager>.Instance.IsOnline())
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.SetOnline(true, true);
            }
        }
    }
}
