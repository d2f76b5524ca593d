/*
 * Applies the device's configuration reply to the app. Four settings at fixed parameter positions
 * are mapped from device parameters back to UI values through the settings option table and stored
 * on the connected device, along with parameter 14 and the firmware version at 15. It then
 * requests a key-tone change and the Wi-Fi password, runs the base handler, and half a second
 * later asks for the TF card state and photo mode. Each setting is parsed in its own try block, so
 * one bad field only logs an error.
 */
using System;
using UnityEngine;
using System.Collections;

namespace HardwareInterface.TQ
{
    public class RSP_GET_CONFIG_CMD : HardwareInterface.RSP_GET_CONFIG_CMD
    {
        public override void ProcessRsp(object rawiomsg)
        {


            IOMsg ioMsg = rawiomsg as IOMsg;

            //白平衡
            SetDeviceValue<int>(ioMsg, 4, (s) => {
                // Parameter 4 holds white balance, 5 exposure, 7 watermark and 8 mute; each lambda
                // stores the converted UI value under its own command.
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE, s);
            }, ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE);

            //曝光
            SetDeviceValue<int>(ioMsg, 5, (s) => {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_EXPOSURE, s);
            }, ENUM_COMMAND_DEF.REQ_SET_EXPOSURE);

            //水印
            SetDeviceValue<int>(ioMsg, 7, (s) => {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_WATERMARK, s);
            }, ENUM_COMMAND_DEF.REQ_SET_WATERMARK);
            //MUTE
            SetDeviceValue<int>(ioMsg, 8, (s) => {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_MUTE, s);
            }, ENUM_COMMAND_DEF.REQ_SET_MUTE);

            // The photo-taking state is reset to 0 every time a config reply is applied.
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, 0);
            // Parameter 14 is stored raw, as a string, under this response's own command type,
            // with no table lookup.
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(this.GetEnumCmdTypeName(), ioMsg.GetParam(14));
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION, ioMsg.GetParam(15));

            // Sends a key-tone request with 0, which REQ_SET_KEYTONE_CMD turns into "on" and
            // stores as 0 on the device model.
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_KEYTONE, 0);

            // 要求拿到密码
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_WIFI_PWD);

            // The base handler runs only after the device model has been filled in above.
            base.ProcessRsp(rawiomsg);


            // 这里这么做是因为 要保证 录影和拍照模式都拿到TF卡状态 否则SD卡配置LIST可能会 空长度
            MonoSingleton<TimerManager>.Instance.StartCoroutine(DelayCheckTFCard());

        }


        IEnumerator DelayCheckTFCard()
        {
            // WaitForSeconds counts scaled game time, and the TF card check is always sent before
            // the photo-mode request.
            yield return new WaitForSeconds(0.5f);
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
            // 切换回拍照模式
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE);
        }

        /// <summary>
        /// Maps the reply parameter at index to the UI value for commandDef and passes it,
        /// converted to T, to executeFunc. Example: if parameter 4 is "2" and the white-balance
        /// option with _Param "2" has _Value "1", executeFunc receives the int 1.
        /// </summary>
        void SetDeviceValue<T>(IOMsg ioMsg ,int index, Action<T> executeFunc, ENUM_COMMAND_DEF commandDef = ENUM_COMMAND_DEF.NONE)
        {
            try
            {
                //解析到的编号
                string parsenValue = ioMsg.GetParam(index);

                var item = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._MainSettingPageConfig.GetItemByCmdRsp(commandDef);

                //查表寻找GUI状态
                string UIvalue = item._OptionTable.GetItemByParam(parsenValue)._Value;

                //UIvalue 转换成 T 调用回调
                if (UIvalue != null)
                {
                    // Any exception from the lookup or the conversion is caught below and logged,
                    // so the remaining settings are still applied.
                    T exeNumber = UIvalue.ConvertTo<T>();
                    executeFunc.Excute(exeNumber);

                }
                else
                {
                    // Reached when the matched option has a null _Value; nothing is stored for
                    // this setting.
                    Debug.LogError("Cant't Find " + parsenValue + "in" + commandDef);
                }

            }
            catch (Exception e)
            {

                Debug.LogError(e);
            }


        }
    }
}
