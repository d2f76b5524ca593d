/*
 * Starts the first device search and reacts to device connection results posted on the message
 * bus. A search without a popup is requested both in Start and whenever the service-init-complete
 * message arrives, so a search happens whether or not the service was ready at Start. Listeners
 * exist only while the component is enabled. A successful connection opens the capture centre
 * view, and an image-parameter response is decoded and passed to the panorama material manager.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using CoreFramework;
using HardwareInterface;
using System.Text;

public class PIConnectionController : Controller
{
    protected override void  Start()
    {
        base.Start();
        HardwareInterfaceManager.Instance.GetRemoteDeviceService().DoFirstSearchDevice(isneedpop:false);
    }
    protected override void OnEnable()
    {
        Message.AddListener<N2C_SERVICE_INIT_COMPLETE>(OnServiceInitComplete);
        Message.AddListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.AddListener<RSP_SEARCH_DEVICE_CMD>(OnSearchDevice);
    }
    protected override void OnDisable()
    {
        Message.RemoveListener<N2C_SERVICE_INIT_COMPLETE>(OnServiceInitComplete);
        Message.RemoveListener<RSP_CONNECT_DEVICE_CMD>(OnConnectDevice);
        Message.RemoveListener<RSP_SEARCH_DEVICE_CMD>(OnSearchDevice);
    }

    private void OnSearchDevice(RSP_SEARCH_DEVICE_CMD msg)
    {
    }
    private void OnConnectDevice(RSP_CONNECT_DEVICE_CMD msg)
    {
        Debug.LogFormat("OnConnected :{0}",msg._State);
        // Failed and timeout-reconnect states take no action here, and neither does an off-line
        // state on an iPhone player; on any other platform an off-line state is only logged.
        switch (msg._State)
        {
            case RSP_CONNECT_DEVICE_CMD.ECONNTECTSTATE.ECS_SUCCESS:
                Simple_Msg.Send<C2C_OpenCaptureCenterView>();
                break;
            case RSP_CONNECT_DEVICE_CMD.ECONNTECTSTATE.ECS_FAILED:
                break;
            case RSP_CONNECT_DEVICE_CMD.ECONNTECTSTATE.ECS_TIMEOUT_RECONNECT_RESP:
                break;
            case RSP_CONNECT_DEVICE_CMD.ECONNTECTSTATE.ECS_OFF_LINE:
                if (Application.platform == RuntimePlatform.IPhonePlayer && !Application.isEditor)
                {
                }
                else
                {
                    Debug.Log("Research Device.");
                }
                break;
            case RSP_CONNECT_DEVICE_CMD.ECONNTECTSTATE.GET_IQPARAM_RESP:
                // The payload is read as UTF-8 and NUL characters are trimmed from both ends, so
                // the bytes for "abc" followed by two zero bytes give "abc". A reply that contains
                // the text "Param is Null" is logged as an error instead of being applied.
                string iqstring = Encoding.UTF8.GetString(msg.data).Trim('\0');
                if (iqstring.Contains("Param is Null"))
                {
                    Debug.LogError("Get Param Error!"+ iqstring);
                }
                else
                {
                    PanoBoardRenderMaterialManager.Instance.ReSetUV(iqstring);
                }
                break;
        }
    }
    private void OnServiceInitComplete(N2C_SERVICE_INIT_COMPLETE msg)
    {
        HardwareInterfaceManager.Instance.GetRemoteDeviceService().DoFirstSearchDevice(isneedpop: false);
    }
}
