/*
 * Parses the device's settings reply into AllSettings and copies each setting into the connected
 * device's stored values under its matching request command. It then broadcasts itself so
 * listeners can read payload.
 */
using HardwareInterface;

namespace HardwareInterface.Jalvator
{
    public class RSP_GET_CONFIG_CMD : HardwareInterface.RSP_GET_CONFIG_CMD
    {
        public RSP_GET_CONFIG_CMD()
            : base()
        {
        }
        
        private RawDevice _rawDevice;
        public AllSettings payload;
        /// <summary>
        /// Looked up once on first use and kept for the life of this instance.
        /// </summary>
        private RawDevice rawDevice
        {
            get 
            {
                if (_rawDevice == null)
                {
                    _rawDevice = HardwareInterfaceManager.Instance.GetConnectDevice();
                }
                return _rawDevice;
            }
        }

        public override void ProcessRsp(object data)
        {
            // The raw reply is not loadable as sent; FormatArrayToParamObj first reshapes it into
            // a single param object.
            string jsonFileListStr = FormatArrayToParamObj((string)data);
            Response_AllSettings.Load(jsonFileListStr);
            payload = Response_AllSettings.instance.param;
            // Settings reported as on/off text are stored as 1 for "on" and 0 for any other text.
            // The other fields are passed on as they are.
            rawDevice.SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_KEYTONE,          payload.button_sound == "on" ? 1 : 0);
            rawDevice.SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_MUTE,             payload.record_audio);
            rawDevice.SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_AUTO_OFF_SCREEN,  payload.auto_off_screen);
            rawDevice.SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_DELAY_POWER_OFF,  payload.delay_power_off);
            rawDevice.SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_ANTI_FLICKER,     payload.flicker);
            rawDevice.SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PARKING_MONITOR,  payload.parking_monitor == "on" ? 1 : 0);
            rawDevice.SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_EVENT_RECORD_SENSITIVITY, payload.event_record_sensitivity);
            rawDevice.SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_OPEN_LIGHT_SWITCH, payload.open_light_onoff == "on" ? 1 : 0);
            rawDevice.SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_MOTION_DETECT,     payload.motion_detect == "on" ? 1 : 0);
            rawDevice.SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_TIRED_TIP,         payload.tired_tip);

            CoreFramework.Message.Send(this);
        }

        /// <summary>
        /// Removes every brace, turns brackets into braces, keeps the text from "param on and wraps
        /// it. For example, {"rval":0,"param":[{"a":"1"},{"b":"on"}]} becomes
        /// {"param":{"a":"1","b":"on"}}. Without a "param key, IndexOf returns -1 and Substring
        /// throws.
        /// </summary>
        private string FormatArrayToParamObj(string json)
        {
            json = json.Replace("{", string.Empty);
            json = json.Replace("}", string.Empty);
            json = json.Replace("[", "{");
            json = json.Replace("]", "}");
            int startIndex = json.IndexOf("\"param");
            json = "{" + json.Substring(startIndex) + "}";
            return json;
        }
    }
}
