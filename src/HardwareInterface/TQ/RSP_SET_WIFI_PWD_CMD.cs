/*
 * Follows a Wi-Fi password change by running the base handler when given an IOMsg and scheduling
 * OnTimeout through TimerManager with a delay argument of 4. OnTimeout closes the current dialog
 * and shows a localized success message. Confirming that message jumps to Wi-Fi selection for
 * automatic reconnection, resets the switch bar to index 0 and shows the connect view.
 */
namespace HardwareInterface.TQ
{
    public class RSP_SET_WIFI_PWD_CMD : HardwareInterface.RSP_SET_WIFI_PWD_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {

            IOMsg ioMsg = rawiomsg as IOMsg;
            
            //更新SDK记忆
            if(ioMsg!=null)
            {                
                // The base handler receives null rather than the reply itself.
                base.ProcessRsp(null);
            }

            //模拟操作，显示成功弹窗，点击OK后触发以下代码
            //jump to wifi select and clear wifi list cache
            MonoSingleton<TimerManager>.Instance.AddTimer<RSP_TAKE_PHOTO_CMD>(4, OnTimeout);

            

        }

        public void OnTimeout(params object[] arr)
        {
            // The dialog is closed with ECMV_NONE before the new message is opened as a
            // waiting-lock view with a single button layout.
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);

            //设备 则会重启wifi ，重启完成后应用程序应该用新的密码连接这个热点

            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_wifi_password_new_success"), delegate ()
            {
                PISettingDeviceParser.JumpToWifiSelect(PISettingDeviceParser.JUMP_STATUS.AUTO_CONNECT_DEVICE, true);


                new C2C_SetSwitchBar_Index(){_Index = 0}.Send();

               CoreFramework.Bool_Base_Msg.Send<V2V_Show_ConnectView>(true);
            }, null, -1f, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
        }


    }
}
