/*
 * Pairs request builders (REQ_*) with response handlers (RSP_*) for one device family's socket
 * commands, over the generic command classes of HardwareInterface. A REQ class turns caller
 * arguments into an IOMsg: the session id comes from the Hashtable cached under REQ_GET_CONFIG,
 * the IOTYPE identifies the command, and UNIOCtrlDefs helpers pack the payload. The matching RSP
 * class decodes the bytes of the reply. It either caches the values on the connected device and
 * the UI state cache, or broadcasts a success or failure result. RSP_GET_CONFIG_CMD seeds the
 * whole settings cache and then queues more requests. IOMsg is the envelope every builder returns
 * and every handler reads.
 */
using System.Collections;
using UnityEngine;
using System.Text;
using CoreFramework;
namespace HardwareInterface.LORVEVEX
{
    /// <summary>
    /// Handles the device's full configuration reply: it copies every setting into the connected
    /// device's per-command value store and the UI state cache, then starts the follow-up requests.
    /// </summary>
    public class RSP_GET_CONFIG_CMD : HardwareInterface.RSP_GET_CONFIG_CMD
    {
        public RSP_GET_CONFIG_CMD()
            : base()
        {

        }

        /// <summary>
        /// Only a payload that arrives as an IOMsg is processed; any other object, or null, is
        /// ignored without logging. The settings are cached first and the follow-up requests are
        /// queued afterwards, so anything those requests trigger sees the new configuration values.
        /// </summary>
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                // The raw reply bytes are parsed by the AW_cdr_net_config constructor; the fields
                // read below (quality, duration, delay, sound, photo modes, firmware_version and
                // others) all come from that parse.
                UNIOCtrlDefs.AW_cdr_net_config cfg = new UNIOCtrlDefs.AW_cdr_net_config(iomsg.getData());
                respGetAllConfig(cfg);
                // Requests the TF card check and then the time sync in that order. Both builders
                // read "sid" from the REQ_GET_CONFIG Hashtable, so that entry must already be
                // cached or the unboxing cast throws.
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_CHECK_TF_CARD);
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SYNC_TIME);

                // A fixed string is stored under REQ_GET_WIFI_PWD before the request goes out, so
                // a value exists for that key until RSP_GET_WIFI_PWD_CMD replaces it. Note that
                // the replacement is a Hashtable with a "pwd" entry, not a string, so readers of
                // this key see two different types over time.
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_GET_WIFI_PWD, "12345678");
                MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_WIFI_PWD);
            }
        }

        /// <summary>
        /// Mirrors the parsed configuration into two stores: SetValueByCmd keys each raw value by
        /// its command, and the UI state cache gets the loop, lapse and capture values plus the
        /// current mode. For each mode field, a nonzero value selects that mode; a zero value
        /// leaves the current mode as it was.
        /// </summary>
        private void respGetAllConfig(UNIOCtrlDefs.AW_cdr_net_config cfg)
        {
            Debug.Log("respGetAllConfig config = " + cfg.toString());
            //Recoder Setting
            //Resolution
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RECORDER_QUALITY, cfg.record_quality);
            //Loop
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DURATION, cfg.record_duration);
            // The loop duration is cached for the UI even when it is 0; only the mode switch below
            // depends on it being nonzero.
            MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetLoopRecord(cfg.record_duration);
            // For example, record_duration 3 with record_delayp 0 leaves the mode at RMT_LOOP. If
            // both are nonzero, the lapse check below runs later and the mode ends as RMT_LAPSE.
            // If both are 0, SetCurrentRecordMode is never called here.
            if (cfg.record_duration != 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCurrentRecordMode(UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LOOP);
            }
            //Lapse
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_RECORDER_DELAY_TIME, cfg.record_delayp);
            MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetLapseRecord(cfg.record_delayp);
            if (cfg.record_delayp != 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCurrentRecordMode(UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LAPSE);
            }
            //Slow
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SLOW_RECORD_VEDIO_SIZE, cfg.record_delayp);

            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_SLOW_GRAPHY, 0);//Set Default

            //Record Sound
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_MUTE, cfg.record_sound);
            //Capture Sound
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_KEYTONE, cfg.record_sound);

            //Photo Setting
            //Resolution
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_QUALITY, cfg.photo_quality);

            //auto take photo
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_TIME_TAKE_PHOTO, cfg.photo_timetakephotos);
            // The three capture modes are checked in the order timer, auto, motion, and each
            // nonzero value overrides the mode the previous one set. If photo_timetakephotos is 5
            // and photo_motiontakephotos is 2, the final mode is CMT_NOTION. If all three are 0,
            // the capture mode is left untouched.
            MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetTimeCapture(cfg.photo_timetakephotos);
            if (cfg.photo_timetakephotos != 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCurrentCaptureMode(UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_TIMER);
            }

            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_AUTO_TAKE_PHOTO, cfg.photo_automatictakephotos);
            MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetAutoCapture(cfg.photo_automatictakephotos);
            if (cfg.photo_automatictakephotos != 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCurrentCaptureMode(UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_AUTO);
            }

            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_NOTION_TAKE_PHOTO, cfg.photo_motiontakephotos);
            MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetTimeCon(cfg.photo_motiontakephotos);
            if (cfg.photo_motiontakephotos != 0)
            {
                MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().SetCurrentCaptureMode(UIStateCacheServiceBase.ENUM_CAPTURE_MODE.CMT_NOTION);
            }

            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_EXPOSURE, cfg.exposure);
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_WHITE_BALANCE, cfg.white_balance);
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_LIST_IMAGE_ROTATION, cfg.image_rotation);
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_LED_FREQ, cfg.led_freq);
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_LED_ON_OFF, cfg.led_on_off);
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SCREEN_SLEEP, cfg.screen_sleep);

            // Replaces the default 0 stored earlier for REQ_SET_SLOW_GRAPHY, so the later call
            // wins.
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_SLOW_GRAPHY, cfg.slow_record_switch);
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_WATERMARK, cfg.watermark);
            // firmware_version is a byte array; it is decoded as UTF-8 and NUL characters are
            // trimmed from both ends, so a fixed-size, zero-padded field becomes a plain string.
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION, System.Text.Encoding.UTF8.GetString(cfg.firmware_version).Trim('\0'));
        }
    }




    /// <summary>
    /// Builds the request for the device's IQ parameters: a bare NAT_CMD_GET_IQPARAM message with
    /// no payload.
    /// </summary>
    public class REQ_GET_IQPARAM_CMD : HardwareInterface.REQ_GET_IQPARAM_CMD
    {
        public REQ_GET_IQPARAM_CMD()
            : base()
        {
        }
        /// <summary>
        /// Passes null data with length 0. The session id is unboxed from the cached REQ_GET_CONFIG
        /// Hashtable, so a missing table or "sid" entry throws here instead of producing a message.
        /// </summary>
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Hashtable getConfig = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
            int sid = (int)getConfig["sid"];
            IOMsg msg = new IOMsg(sid, IOTYPE.NAT_CMD_GET_IQPARAM, null, 0);
            return msg;
        }
    }
    /// <summary>
    /// Hands the IQ parameter text reply to the panorama render material manager.
    /// </summary>
    public class RSP_GET_IQPARAM_CMD : HardwareInterface.RSP_GET_IQPARAM_CMD
    {
        public RSP_GET_IQPARAM_CMD(): base()
        {

        }
        /// <summary>
        /// The whole payload is decoded as UTF-8, with no trimming of NUL padding. Any reply
        /// containing "Param is Null" is only logged as an error; every other reply string goes to
        /// ReSetUV unchanged.
        /// </summary>
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                string data = System.Text.Encoding.UTF8.GetString(iomsg.getData());
                if (!data.Contains("Param is Null"))
                {
                    MonoSingleton<PanoBoardRenderMaterialManager>.Instance.ReSetUV(data);
                }
                else
                {
                    Debug.LogError(System.Text.Encoding.UTF8.GetString(iomsg.getData()));
                }
            }
        }
    }
    /// <summary>
    /// Builds the Wi-Fi password query: a NAT_CMD_GET_WIFIPWD message with no payload, addressed
    /// with the cached session id.
    /// </summary>
    public class REQ_GET_WIFI_PWD_CMD : HardwareInterface.REQ_GET_WIFI_PWD_CMD
    {
        public REQ_GET_WIFI_PWD_CMD()
            : base()
        {
        }
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_GET_WIFI_PWD_CMD");
            Hashtable getConfig = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
            int sid = (int)getConfig["sid"];
            IOMsg msg = new IOMsg(sid, IOTYPE.NAT_CMD_GET_WIFIPWD, null, 0);
            return msg;
        }
    }
    /// <summary>
    /// Parses the Wi-Fi password reply and caches it for later readers of REQ_GET_WIFI_PWD.
    /// </summary>
    public class RSP_GET_WIFI_PWD_CMD : HardwareInterface.RSP_GET_WIFI_PWD_CMD
    {
        public RSP_GET_WIFI_PWD_CMD()
            : base()
        {
        }
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                // AW_wifi_pwd decodes the reply bytes; only its wifi_pwd field is used.
                UNIOCtrlDefs.AW_wifi_pwd cfg = new UNIOCtrlDefs.AW_wifi_pwd(iomsg.getData());
                Debug.LogError("RSP_GET_WIFI_PWD_CMD");
                // The password is wrapped in a Hashtable under "pwd", replacing the plain string
                // stored by RSP_GET_CONFIG_CMD, so readers must look up that key.
                Hashtable table = new Hashtable();
                table["pwd"] = cfg.wifi_pwd;
                MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_GET_WIFI_PWD, table);
                // The base handler is called with null, not the message, after the value is
                // cached.
                base.ProcessRsp(null);
            }
        }
    }
    /// <summary>
    /// Sends the LED frequency value through the shared single-int encoder.
    /// </summary>
    public class REQ_LED_FREQ_CMD : HardwareInterface.REQ_LED_FREQ_CMD
    {
        public REQ_LED_FREQ_CMD()
            : base()
        {
        }
        /// <summary>
        /// rawCmd must be a boxed IOTYPE and inputparams must hold exactly one boxed int; otherwise
        /// SendIntValueCommond returns null or the cast throws.
        /// </summary>
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return IOMsg.SendIntValueCommond(rawCmd, inputparams);
        }
    }
    public class RSP_LED_FREQ_CMD : HardwareInterface.RSP_LED_FREQ_CMD
    {
        public RSP_LED_FREQ_CMD()
            : base()
        {

        }

        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {

            }
        }
    }
    /// <summary>
    /// Sends the LED on/off value through the shared single-int encoder, like REQ_LED_FREQ_CMD.
    /// </summary>
    public class REQ_LED_ON_OFF_CMD : HardwareInterface.REQ_LED_ON_OFF_CMD
    {
        public REQ_LED_ON_OFF_CMD()
            : base()
        {
        }
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return IOMsg.SendIntValueCommond(rawCmd, inputparams);
        }
    }
    /// <summary>
    /// Turns the device's acknowledgement of the LED switch into an app-wide success or failure
    /// message.
    /// </summary>
    public class RSP_LED_ON_OFF_CMD : HardwareInterface.RSP_LED_ON_OFF_CMD
    {
        public RSP_LED_ON_OFF_CMD()
            : base()
        {

        }

        /// <summary>
        /// The reply is parsed as AW_cdr_cmd_resp. A value of 0 means success; any other value,
        /// positive or negative, is reported as failure. Several handlers below use this same
        /// pattern.
        /// </summary>
        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                UNIOCtrlDefs.AW_cdr_cmd_resp cfg = new UNIOCtrlDefs.AW_cdr_cmd_resp(iomsg.getData());
                if (cfg.value == 0)
                {
                    State_Base_Msg.Send<State_Base_Msg>(State_Base_Msg.ESET_Result.ESR_Success);
                }
                else
                {
                    State_Base_Msg.Send<State_Base_Msg>(State_Base_Msg.ESET_Result.ESR_Failed);
                }
            }
        }
    }
    /// <summary>
    /// Sends the image rotation value as a single-int command.
    /// </summary>
    public class REQ_LIST_IMAGE_ROTATION_CMD : HardwareInterface.REQ_LIST_IMAGE_ROTATION_CMD
    {
        public REQ_LIST_IMAGE_ROTATION_CMD()
            : base()
        {
        }
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return IOMsg.SendIntValueCommond(rawCmd, inputparams);
        }
    }
    /// <summary>
    /// Reports the device's acknowledgement of an image rotation change as success or failure, by
    /// the same value == 0 rule.
    /// </summary>
    public class RSP_LIST_IMAGE_ROTATION_CMD : HardwareInterface.RSP_LIST_IMAGE_ROTATION_CMD
    {
        public RSP_LIST_IMAGE_ROTATION_CMD()
            : base()
        {

        }

        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {

                UNIOCtrlDefs.AW_cdr_cmd_resp cfg = new UNIOCtrlDefs.AW_cdr_cmd_resp(iomsg.getData());
                if (cfg.value == 0)
                {
                    State_Base_Msg.Send<State_Base_Msg>(State_Base_Msg.ESET_Result.ESR_Success);
                }
                else
                {
                    State_Base_Msg.Send<State_Base_Msg>(State_Base_Msg.ESET_Result.ESR_Failed);
                }
            }
        }
    }
    /// <summary>
    /// Sends the offline command as a single-int command; the caller's one parameter is packed as
    /// the payload.
    /// </summary>
    public class REQ_OFF_LINE_CMD : HardwareInterface.REQ_OFF_LINE_CMD
    {
        public REQ_OFF_LINE_CMD()
            : base()
        {
        }
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return IOMsg.SendIntValueCommond(rawCmd, inputparams);
        }
    }
    public class RSP_OFF_LINE_CMD : HardwareInterface.RSP_OFF_LINE_CMD
    {
        public RSP_OFF_LINE_CMD()
            : base()
        {

        }

        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {

            }
        }
    }
    /// <summary>
    /// Sends the screen sleep setting as a single-int command.
    /// </summary>
    public class REQ_SCREEN_SLEEP_CMD : HardwareInterface.REQ_SCREEN_SLEEP_CMD
    {
        public REQ_SCREEN_SLEEP_CMD()
            : base()
        {
        }
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return IOMsg.SendIntValueCommond(rawCmd, inputparams);
        }
    }
    /// <summary>
    /// Reports the acknowledgement of a screen sleep change; value 0 broadcasts ESR_Success and
    /// anything else ESR_Failed.
    /// </summary>
    public class RSP_SCREEN_SLEEP_CMD : HardwareInterface.RSP_SCREEN_SLEEP_CMD
    {
        public RSP_SCREEN_SLEEP_CMD()
            : base()
        {

        }

        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {

                UNIOCtrlDefs.AW_cdr_cmd_resp cfg = new UNIOCtrlDefs.AW_cdr_cmd_resp(iomsg.getData());
                if (cfg.value == 0)
                {
                    State_Base_Msg.Send<State_Base_Msg>(State_Base_Msg.ESET_Result.ESR_Success);
                }
                else
                {
                    State_Base_Msg.Send<State_Base_Msg>(State_Base_Msg.ESET_Result.ESR_Failed);
                }
            }
        }
    }

    /// <summary>
    /// Builds the exposure request by hand instead of through SendIntValueCommond, always using
    /// IOTYPE NAT_CMD_SET_EXPOSURE whatever rawCmd holds.
    /// </summary>
    public class REQ_SET_EXPOSURE_CMD : HardwareInterface.REQ_SET_EXPOSURE_CMD
    {
        public REQ_SET_EXPOSURE_CMD()
            : base()
        {
        }
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_SET_EXPOSURE_CMD");
            // inputparams[0] must be a boxed int; a missing element throws
            // IndexOutOfRangeException and another boxed type throws InvalidCastException.
            int cmd = (int)inputparams[0];
            Hashtable getConfig = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
            int sid = (int)getConfig["sid"];
            // combindContent packs the int into the AW_cdr_set_cmd layout, and getTotalSize
            // supplies the matching length. The two must describe the same struct, or the declared
            // size will not match the bytes.
            IOMsg msg = new IOMsg(sid, IOTYPE.NAT_CMD_SET_EXPOSURE, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(cmd), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());
            return msg;
        }
    }
    /// <summary>
    /// The exposure acknowledgement is not parsed; any IOMsg reply just calls the base handler with
    /// null.
    /// </summary>
    public class RSP_SET_EXPOSURE_CMD : HardwareInterface.RSP_SET_EXPOSURE_CMD
    {
        public RSP_SET_EXPOSURE_CMD()
            : base()
        {

        }

        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_SET_EXPOSURE_CMD");
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                base.ProcessRsp(null);
            }
        }
    }
    /// <summary>
    /// Builds the key tone request. The single int parameter is packed with AW_cdr_set_cmd under
    /// the IOTYPE NAT_CMD_SET_MUTE, the same IOTYPE REQ_SET_MUTE_CMD uses.
    /// </summary>
    public class REQ_SET_KEYTONE_CMD : HardwareInterface.REQ_SET_KEYTONE_CMD
    {
        public REQ_SET_KEYTONE_CMD()
            : base()
        {
        }
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_SET_KEYTONE_CMD");
            int cmd = (int)inputparams[0];
            Hashtable getConfig = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
            int sid = (int)getConfig["sid"];
            IOMsg msg = new IOMsg(sid, IOTYPE.NAT_CMD_SET_MUTE, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(cmd), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());
            return msg;
        }
    }
    /// <summary>
    /// Reports the key tone acknowledgement by the value == 0 rule. The log line runs before the
    /// type check, so it is written even for non-IOMsg input.
    /// </summary>
    public class RSP_SET_KEYTONE_CMD : HardwareInterface.RSP_SET_KEYTONE_CMD
    {
        public RSP_SET_KEYTONE_CMD()
            : base()
        {

        }

        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_SET_KEYTONE_CMD");
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                UNIOCtrlDefs.AW_cdr_cmd_resp cfg = new UNIOCtrlDefs.AW_cdr_cmd_resp(iomsg.getData());
                if (cfg.value == 0)
                {
                    State_Base_Msg.Send<State_Base_Msg>(State_Base_Msg.ESET_Result.ESR_Success);
                }
                else
                {
                    State_Base_Msg.Send<State_Base_Msg>(State_Base_Msg.ESET_Result.ESR_Failed);
                }
            }
        }
    }
    /// <summary>
    /// Builds the mute request: one boxed int packed as AW_cdr_set_cmd under NAT_CMD_SET_MUTE, with
    /// the session id from the cached config.
    /// </summary>
    public class REQ_SET_MUTE_CMD : HardwareInterface.REQ_SET_MUTE_CMD
    {
        public REQ_SET_MUTE_CMD()
            : base()
        {
        }
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_SET_MUTE_CMD");
            int cmd = (int)inputparams[0];
            Hashtable getConfig = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
            int sid = (int)getConfig["sid"];
            IOMsg msg = new IOMsg(sid, IOTYPE.NAT_CMD_SET_MUTE, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(cmd), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());
            return msg;
        }
    }
    /// <summary>
    /// The mute reply body is not inspected; an IOMsg reply only forwards null to the base handler.
    /// </summary>
    public class RSP_SET_MUTE_CMD : HardwareInterface.RSP_SET_MUTE_CMD
    {
        public RSP_SET_MUTE_CMD()
            : base()
        {

        }

        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_SET_MUTE_CMD");
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                base.ProcessRsp(null);
            }

        }
    }

    /// <summary>
    /// Sends the watermark setting through the shared single-int encoder.
    /// </summary>
    public class REQ_SET_WATERMARK_CMD : HardwareInterface.REQ_SET_WATERMARK_CMD
    {
        public REQ_SET_WATERMARK_CMD()
            : base()
        {
        }
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            return IOMsg.SendIntValueCommond(rawCmd, inputparams);
        }
    }
    /// <summary>
    /// Reports the watermark acknowledgement as ESR_Success when value is 0, otherwise ESR_Failed.
    /// </summary>
    public class RSP_SET_WATERMARK_CMD : HardwareInterface.RSP_SET_WATERMARK_CMD
    {
        public RSP_SET_WATERMARK_CMD()
            : base()
        {

        }

        public override void ProcessRsp(object rawiomsg)
        {
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                UNIOCtrlDefs.AW_cdr_cmd_resp cfg = new UNIOCtrlDefs.AW_cdr_cmd_resp(iomsg.getData());
                if (cfg.value == 0)
                {
                    State_Base_Msg.Send<State_Base_Msg>(State_Base_Msg.ESET_Result.ESR_Success);
                }
                else
                {
                    State_Base_Msg.Send<State_Base_Msg>(State_Base_Msg.ESET_Result.ESR_Failed);
                }
            }
        }
    }
    /// <summary>
    /// Builds the white balance request: one boxed int packed as AW_cdr_set_cmd under
    /// NAT_CMD_SET_WHITE_BALANCE.
    /// </summary>
    public class REQ_SET_WHITE_BALANCE_CMD : HardwareInterface.REQ_SET_WHITE_BALANCE_CMD
    {
        public REQ_SET_WHITE_BALANCE_CMD()
            : base()
        {
        }
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_SET_WHITE_BALANCE_CMD");
            int cmd = (int)inputparams[0];
            Hashtable getConfig = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
            int sid = (int)getConfig["sid"];
            IOMsg msg = new IOMsg(sid, IOTYPE.NAT_CMD_SET_WHITE_BALANCE, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(cmd), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());
            return msg;
        }
    }
    /// <summary>
    /// The white balance reply is not decoded; an IOMsg reply calls the base handler with null.
    /// </summary>
    public class RSP_SET_WHITE_BALANCE_CMD : HardwareInterface.RSP_SET_WHITE_BALANCE_CMD
    {
        public RSP_SET_WHITE_BALANCE_CMD()
            : base()
        {

        }

        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_SET_WHITE_BALANCE_CMD");
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                base.ProcessRsp(null);
            }
        }
    }
    /// <summary>
    /// Builds the Wi-Fi password change request. Its base class is the get-password request class,
    /// so it shares that command's base behaviour.
    /// </summary>
    public class REQ_SET_WIFI_PWD_CMD : HardwareInterface.REQ_GET_WIFI_PWD_CMD
    {
        public REQ_SET_WIFI_PWD_CMD()
            : base()
        {
        }
        /// <summary>
        /// inputparams[0] is the current password and inputparams[1] the new one; both must be
        /// strings, and a missing element throws before any message is built.
        /// </summary>
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_SET_WIFI_PWD_CMD");
            string password = (string)inputparams[0];
            string newpassword = (string)inputparams[1];


            // The SSID is not passed in by the caller; it is read from PiMessage at the moment the
            // message is built.
            string ssid = PiMessage.getCurrentSSID();


            Hashtable getConfig = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
            int sid = (int)getConfig["sid"];
            byte[] ssid_byte = System.Text.Encoding.UTF8.GetBytes(ssid);
            byte[] password_byte = System.Text.Encoding.UTF8.GetBytes(password);
            byte[] newpassword_byte = System.Text.Encoding.UTF8.GetBytes(newpassword);

            // The SSID, old password and new password are UTF-8 encoded and packed in that order
            // by AW_cdr_wifi_setting.combindContent. The length comes from getTotalSize, not from
            // the byte counts.
            IOMsg msg = new IOMsg(sid, IOTYPE.NAT_CMD_SET_WIFI_PWD, UNIOCtrlDefs.AW_cdr_wifi_setting.combindContent(ssid_byte, password_byte, newpassword_byte), UNIOCtrlDefs.AW_cdr_wifi_setting.getTotalSize());
            // The response handler is fetched from the remote device service and invoked before
            // the message is returned. Because it is passed itself rather than an IOMsg, its type
            // check fails, so only its timeout timer is scheduled.
            RSP_SET_WIFI_PWD_CMD rsp = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_SET_WIFI_PWD_CMD>();
            rsp.ProcessRsp(rsp);
            return msg;
        }
    }
    /// <summary>
    /// Follows a Wi-Fi password change by showing a success dialog after a delay and routing the
    /// user back to reconnect.
    /// </summary>
    public class RSP_SET_WIFI_PWD_CMD : HardwareInterface.RSP_GET_WIFI_PWD_CMD
    {
        public RSP_SET_WIFI_PWD_CMD()
            : base()
        {

        }

        /// <summary>
        /// The timer is scheduled on every call, whether or not the argument is an IOMsg. That is
        /// how the call from REQ_SET_WIFI_PWD_CMD, which passes the handler object itself, still
        /// leads to the dialog.
        /// </summary>
        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_SET_WIFI_PWD_CMD");
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                base.ProcessRsp(null);
            }
            // The timer is registered through TimerManager, keyed by the RSP_TAKE_PHOTO_CMD type
            // argument and with a value of 4, and calls OnTimeout when it fires.
            MonoSingleton<TimerManager>.Instance.AddTimer<RSP_TAKE_PHOTO_CMD>(4, OnTimeout);
        }

        static PIConfirmMessageView.OK rm;
        /// <summary>
        /// Closes whatever confirmation view is open before showing the localized
        /// "setting_wifi_password_new_success" message, so only this dialog is shown.
        /// </summary>
        public void OnTimeout(params object[] arr)
        {

            MonoSingleton<PIConfirmMessageViewManager>.Instance.Close();
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_wifi_password_new_success")
                                                                                        , () =>
                                                                                        {
                                                                                            // When the user confirms, three steps run in order:
                                                                                            // jump to Wi-Fi selection in AUTO_CONNECT_DEVICE
                                                                                            // mode, reset the switch bar to index 0, and show
                                                                                            // the connect view.
                                                                                            PISettingDeviceParser.JumpToWifiSelect(PISettingDeviceParser.JUMP_STATUS.AUTO_CONNECT_DEVICE);
                                                                                            CoreFramework.Message.Send<C2C_SetSwitchBar_Index>(new C2C_SetSwitchBar_Index { _Index = 0 });
                                                                                            Bool_Base_Msg.Send<V2V_Show_ConnectView>(true);
                                                                                        }, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_WAITINGLOCK, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);
        }
    }

    /// <summary>
    /// Builds the clock sync request from the phone's current local time.
    /// </summary>
    public class REQ_SYNC_TIME_CMD : HardwareInterface.REQ_SYNC_TIME_CMD
    {
        public REQ_SYNC_TIME_CMD()
            : base()
        {
        }
        /// <summary>
        /// Each date and time field is read from a separate DateTime.Now call, then packed by
        /// AW_cdr_set_time in the order year, month, day, hour, minute, second.
        /// </summary>
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            Debug.LogError("REQ_SYNC_TIME_CMD");
            Hashtable getConfig = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
            int sid = (int)getConfig["sid"];
            int hour = System.DateTime.Now.Hour;
            int minute = System.DateTime.Now.Minute;
            int second = System.DateTime.Now.Second;


            int year = System.DateTime.Now.Year;
            int month = System.DateTime.Now.Month;
            int day = System.DateTime.Now.Day;
            // The packed length comes from AW_cdr_set_time.getTotalSize, the same struct that
            // builds the bytes.
            byte[] data = UNIOCtrlDefs.AW_cdr_set_time.combindContent(year, month, day, hour, minute, second);
            IOMsg msg = new IOMsg(sid, IOTYPE.NAT_CMD_SET_TIME, data, UNIOCtrlDefs.AW_cdr_set_time.getTotalSize());
            return msg;
        }
    }
    /// <summary>
    /// Records whether the device accepted the time sync in the inherited _Success flag, then
    /// defers to the base handler.
    /// </summary>
    public class RSP_SYNC_TIME_CMD : HardwareInterface.RSP_SYNC_TIME_CMD
    {
        public RSP_SYNC_TIME_CMD()
            : base()
        {

        }

        public override void ProcessRsp(object rawiomsg)
        {
            Debug.LogError("RSP_SYNC_TIME_CMD");
            IOMsg iomsg = rawiomsg as IOMsg;
            if (iomsg != null)
            {
                RSP_SYNC_TIME_CMD cmd = new RSP_SYNC_TIME_CMD();
                UNIOCtrlDefs.AW_cdr_cmd_resp cfg = new UNIOCtrlDefs.AW_cdr_cmd_resp(iomsg.getData());
                // A reply value of 0 sets _Success to true and any other value sets it to false.
                // The flag is set before base.ProcessRsp runs, so the base sees the new result.
                if (cfg.value == 0)
                {
                    _Success = true;
                }
                else
                {
                    _Success = false;
                }
                // Unlike most handlers in this file, it passes the original message to the base
                // rather than null.
                base.ProcessRsp(rawiomsg);
            }
        }
    }

    /// <summary>
    /// Envelope for one device control message: session id, optional uid, command type, payload
    /// bytes and the declared payload length. Builders create it and handlers read it through
    /// getData.
    /// </summary>
    public class IOMsg
    {
        /// <summary>
        /// Session id, taken from the "sid" entry of the cached REQ_GET_CONFIG Hashtable by every
        /// builder in this file.
        /// </summary>
        private int sid;
        /// <summary>
        /// Left null by the four-argument constructor that all builders here use; only the
        /// five-argument constructor or setUid sets it.
        /// </summary>
        private byte[] uid;
        private IOTYPE IOCtrlType;
        /// <summary>
        /// Payload bytes. They may be null, as in the IQ parameter and Wi-Fi password queries,
        /// where len is 0.
        /// </summary>
        private byte[] data;
        /****
        * size of bytes in data buffer
        */
        private int len;
        /// <summary>
        /// Sets every field, including uid; the caller keeps its reference to data, since the array
        /// is stored as given.
        /// </summary>
        public IOMsg(int sid, byte[] uid, IOTYPE IOCTRLType, byte[] data, int len)
        {
            this.sid = sid;
            this.uid = uid;
            this.IOCtrlType = IOCTRLType;
            this.data = data;
            this.len = len;
        }
        /// <summary>
        /// Stores the payload and its declared size separately, without comparing len against
        /// data.Length.
        /// </summary>
        public IOMsg(int sid, IOTYPE iOCtrlType, byte[] iOCtrlData, int iOCtrlDataSize)
        {
            this.sid = sid;
            this.IOCtrlType = iOCtrlType;
            this.len = iOCtrlDataSize;
            this.data = iOCtrlData;
        }
        public static IOMsg CreateReqMsg(object oIoType, params object[] paras)
        {
            IOMsg msg = null;
            if (paras != null)
            {

            }
            return msg;
        }


        public int getSid()
        {
            return sid;
        }

        public void setSid(int sid)
        {
            this.sid = sid;
        }

        public byte[] getUid()
        {
            return uid;
        }

        public void setUid(byte[] uid)
        {
            this.uid = uid;
        }

        public IOTYPE getIOCtrlType()
        {
            return IOCtrlType;
        }

        public void setIOCtrlType(IOTYPE IOCTRLType)
        {
            this.IOCtrlType = IOCTRLType;
        }

        public byte[] getData()
        {
            return data;
        }

        public void setData(byte[] data)
        {
            this.data = data;
        }

        public int getLen()
        {
            return len;
        }

        public void setLen(int len)
        {
            this.len = len;
        }

        /// <summary>
        /// Builds a debug string such as [sid=5][IOCtrlType=...][IOCtrlData=...][IOCtrlDataSize=8].
        /// </summary>
        public string toString()
        {
            string dataTemp = string.Empty;
            if (data != null)
            {
                // The payload is shown as UTF-8 text with NUL characters trimmed from both ends; a
                // null payload shows as an empty string. Binary payloads will print as unreadable
                // characters.
                dataTemp = System.Text.Encoding.UTF8.GetString(data).Trim('\0');
            }

            return new StringBuilder().Append("[sid=").Append(sid).Append("]")
                                                    .Append("[IOCtrlType=").Append(IOCtrlType).Append("]")
                                                    .Append("[IOCtrlData=").Append(dataTemp).Append("]")
                                                    .Append("[IOCtrlDataSize=").Append(len).Append("]").ToString();

        }

        /// <summary>
        /// Shared encoder for commands that carry a single int: rawcmd is unboxed to IOTYPE, and
        /// the int is packed in the AW_cdr_set_cmd layout.
        /// </summary>
        public static IOMsg SendIntValueCommond(object rawcmd, object[] inputparams)
        {
            // Only exactly one parameter is accepted; zero or two parameters return null, and a
            // null array throws on Length.
            if (inputparams.Length == 1)
            {
                Hashtable getConfig = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
                // A missing REQ_GET_CONFIG table, or a missing "sid" entry, makes this unboxing
                // throw, so no message is built.
                int sid = (int)getConfig["sid"];
                // For example, a boxed IOTYPE with inputparams {1} yields an IOMsg carrying the
                // cached sid, that IOTYPE, combindContent(1) and getTotalSize() as the length.
                return new IOMsg(sid, (IOTYPE)rawcmd, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent((int)inputparams[0]), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());
            }

            // Callers in this file return this null straight to the command framework.
            return null;
        }
    }
}
