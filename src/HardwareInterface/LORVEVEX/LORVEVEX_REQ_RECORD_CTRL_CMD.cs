/*
 * Builds outgoing device commands for recording, recorder settings, video streaming, factory reset
 * and config fetch, and handles their replies, as paired REQ_ classes (CreateMsg returns the
 * message to send, or null) and RSP_ classes (ProcessRsp). Most requests read the session id from
 * the Hashtable cached on the connected device under REQ_GET_CONFIG, so that table must hold an
 * int "sid" before they run. Record start and stop write opposite flags under REQ_RECORD_START and
 * REQ_RECORD_STOP, then issue REQ_RECORD_ON_OFF or REQ_SET_SLOW_GRAPHY according to the record
 * mode. The replies to those commands read the REQ_RECORD_START flag back to choose the start or
 * the stop handler.
 */
using System.Collections;
using System.Threading;
using CoreFramework;

namespace HardwareInterface.LORVEVEX
{
	/// <summary>
	/// Sends the record on/off switch to the device. The record start and stop requests below reach
	/// it through Req_Command, passing 1 or 0.
	/// </summary>
	public class REQ_RECORD_ON_OFF_CMD :  HardwareInterface.REQ_RECORD_ON_OFF_CMD
	{
        public REQ_RECORD_ON_OFF_CMD() : base()
		{

		}

		/// <summary>
		/// inputparams[0] must be a boxed int, or the unboxing cast throws InvalidCastException.
		/// The payload is that int packed by AW_cdr_set_cmd.combindContent, with its length taken
		/// from getTotalSize.
		/// </summary>
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
            UnityEngine.Debug.LogError("REQ_RECORD_ON_OFF_CMD");

            int on_off = (int)inputparams[0];

            UnityEngine.Debug.LogError("on_off: " + on_off);

            // The config table is read again on each call. A null table, or a missing "sid" key
            // (Hashtable returns null for it), throws when cast to int, before any message is
            // built.
            Hashtable table = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);

            int sid = (int)table["sid"];

            IOMsg sendIOMsg = new IOMsg(sid, IOTYPE.NAT_CMD_RECORD_ON_OFF, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(on_off), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());

            return sendIOMsg;
		}
	}

	/// <summary>
	/// Handles the device's reply to the on/off switch by passing it on to the start or the stop
	/// reply handler.
	/// </summary>
	public class RSP_RECORD_ON_OFF_CMD :  HardwareInterface.RSP_RECORD_ON_OFF_CMD
	{
        public RSP_RECORD_ON_OFF_CMD() : base()
		{
		}

		public override  void ProcessRsp( object rawiomsg)
		{
            UnityEngine.Debug.LogError("RSP_RECORD_ON_OFF_CMD");

            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                // REQ_RECORD_START_CMD sets this flag to 1 and REQ_RECORD_STOP_CMD sets it to 0
                // before the switch is sent, so the flag tells which way the switch went. 0 routes
                // to the stop handler and any other value routes to the start handler.
                int on_off = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_RECORD_START);

                UnityEngine.Debug.LogError("on_off: " + on_off);

                if (on_off == 0)
                {
                    // A new handler instance is created and runs on the same raw message.
                    RSP_RECORD_STOP_CMD _cmd = new RSP_RECORD_STOP_CMD();
                    _cmd.ProcessRsp(rawiomsg);
                }
                else
                {
                    RSP_RECORD_START_CMD _cmd = new RSP_RECORD_START_CMD();
                    _cmd.ProcessRsp(rawiomsg);
                }

                // This command's own completion is reported with null after the chosen handler has
                // run. A reply that is not an IOMsg skips both steps.
                base.ProcessRsp(null);
            }
		}
	}
    
    /// <summary>
    /// 录像开始命令
    /// </summary>
    public class REQ_RECORD_START_CMD :  HardwareInterface.REQ_RECORD_START_CMD
    {
        public REQ_RECORD_START_CMD() : base()
        {

        }

        /// <summary>
        /// Sends nothing itself and returns null. It records the start state on the connected
        /// device, then issues a follow-up command chosen by the current record mode.
        /// </summary>
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            UnityEngine.Debug.LogError("REQ_RECORD_START_CMD");

            // Both flags are written (start=1, stop=0) before the follow-up command is issued.
            // This way the reply handlers that read REQ_RECORD_START already see 1 when the reply
            // is processed.
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_RECORD_START, 1);

            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_RECORD_STOP, 0);

			switch (MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentRecordMode())
			{
                // Null, timer, loop and lapse modes all use the plain on/off switch with 1. Slow
                // mode uses the slow-motion command instead. Any other mode only logs, but the
                // flags above stay set.
                case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_NULL:
                case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_TIMER:
                case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LOOP:
                case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LAPSE:
					MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_ON_OFF, 1);
					break;
				case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_SLOW:
					MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_SLOW_GRAPHY, 1);
                    break;
				default:
                    UnityEngine.Debug.Log("Normal Record");
					break;
			}
          
            return null;
        }
    }

    public class RSP_RECORD_START_CMD :  HardwareInterface.RSP_RECORD_START_CMD
    {
		public RSP_RECORD_START_CMD() : base()
        {
        }

        /// <summary>
        /// The on/off and slow-motion reply handlers also call this directly. An argument that is
        /// not an IOMsg is ignored and the base handler is not called.
        /// </summary>
        public override  void ProcessRsp( object rawiomsg)
        {
            UnityEngine.Debug.LogError("RSP_RECORD_START_CMD");

            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                base.ProcessRsp(rawiomsg);
            }
        }
    }

    public class REQ_RECORD_STOP_CMD :  HardwareInterface.REQ_RECORD_STOP_CMD
    {
        public REQ_RECORD_STOP_CMD() : base()
        {

        }

        /// <summary>
        /// Works the same way as the start request, but the flags become start=0 and stop=1 and the
        /// follow-up commands carry 0 instead of 1. The mode-to-command mapping is the same.
        /// </summary>
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            UnityEngine.Debug.LogError("REQ_RECORD_STOP_CMD");

            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_RECORD_START, 0);

            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_RECORD_STOP, 1);

			switch (MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentRecordMode())
			{
                case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_NULL:
                case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_TIMER:
                case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LOOP:
                case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_LAPSE:
					MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_RECORD_ON_OFF, 0);
					break;
				case UIStateCacheServiceBase.ENUM_RECORD_MODE.RMT_SLOW:
					MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_SLOW_GRAPHY, 0);
					break;
				default:
					UnityEngine.Debug.Log("Normal Record");
					break;
			}

            return null;
        }
    }

    public class RSP_RECORD_STOP_CMD :  HardwareInterface.RSP_RECORD_STOP_CMD
    {
		public RSP_RECORD_STOP_CMD() : base()
        {
        }

        /// <summary>
        /// Also called directly by the on/off and slow-motion reply handlers when the start flag is
        /// 0. Replies that are not an IOMsg are ignored.
        /// </summary>
        public override  void ProcessRsp( object rawiomsg)
        {
            UnityEngine.Debug.LogError("RSP_RECORD_STOP_CMD");

            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
				base.ProcessRsp(rawiomsg);
            }
        }
    }
    
	/// <summary>
	/// 设置录像-码率命令
	/// </summary>
	public class REQ_SET_RECORDER_BITRATE_CMD :  HardwareInterface.REQ_SET_RECORDER_BITRATE_CMD
	{
		public REQ_SET_RECORDER_BITRATE_CMD() : base()
		{
		}
		
		/// <summary>
		/// Delegates building the message to the shared IOMsg.SendIntValueCommond helper with the
		/// raw command and parameters. Unlike the setters below, it does not read the config table
		/// here.
		/// </summary>
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
            return IOMsg.SendIntValueCommond(rawCmd, inputparams);
		}
	}
	
	public class RSP_SET_RECORDER_BITRATE_CMD :  HardwareInterface.RSP_SET_RECORDER_BITRATE_CMD
	{
		public RSP_SET_RECORDER_BITRATE_CMD() : base()
		{

		}
		
		public override  void ProcessRsp( object rawiomsg)
		{
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                // The reply payload is decoded as AW_cdr_cmd_resp. A value of 0 is broadcast as
                // success and any nonzero value as failure, for example 3 gives ESR_Failed. A
                // reply that is not an IOMsg broadcasts neither result.
                UNIOCtrlDefs.AW_cdr_cmd_resp _resp_data = new UNIOCtrlDefs.AW_cdr_cmd_resp(msg.getData());

                if (_resp_data.value == 0)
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
	/// 设置录像-Lapse间隔(ms)
	/// </summary>
	public class REQ_SET_RECORDER_DELAY_TIME_CMD :  HardwareInterface.REQ_SET_RECORDER_DELAY_TIME_CMD
    {
        public REQ_SET_RECORDER_DELAY_TIME_CMD() : base()
        {
        }
		
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
            // The lapse interval arrives as a boxed int in inputparams[0].
            int delay_time = (int)inputparams[0];

            UnityEngine.Debug.LogError("REQ_SET_RECORDER_DELAY_TIME_CMD: " + delay_time);

            // The value is stored locally through SetLapseRecordTime before the device answers, so
            // the local setting changes even if the device reply never comes.
            PISettingDeviceParser.SetLapseRecordTime(null, delay_time);
			
            Hashtable table = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);

            int sid = (int)table["sid"];

            // Opens a confirm view with empty text. The matching reply handler closes it in its
            // IOMsg branch, so a reply that is not an IOMsg leaves it open.
            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show("", null, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

            IOMsg sendIOMsg = new IOMsg(sid, IOTYPE.NAT_CMD_SET_RECORDER_DELAY_TIME, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(delay_time), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());

            return sendIOMsg;
		}
	}

    public class RSP_SET_RECORDER_DELAY_TIME_CMD :  HardwareInterface.RSP_SET_RECORDER_DELAY_TIME_CMD
    {
        public RSP_SET_RECORDER_DELAY_TIME_CMD() : base()
        {
        }
		
		/// <summary>
		/// Any IOMsg reply counts as success: the payload is not decoded, a localized success toast
		/// is shown and the confirm view opened by the request is closed. The base handler is
		/// called, with null, only when the reply is not an IOMsg.
		/// </summary>
		public override  void ProcessRsp( object rawiomsg)
		{
            UnityEngine.Debug.LogError("RSP_SET_RECORDER_DELAY_TIME_CMD");

            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                UnityEngine.Debug.LogError("GetCurrentRecordMode: " + MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentRecordMode());

                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));

                MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            }
            else
            {
                base.ProcessRsp(null);
            }
		}
		
	}

    /// <summary>
	/// 设置录像-循环录制时间(秒)
	/// </summary>
	public class REQ_SET_RECORDER_DURATION_CMD :  HardwareInterface.REQ_SET_RECORDER_DURATION_CMD
    {
        public REQ_SET_RECORDER_DURATION_CMD() : base()
        {
        }
		
		/// <summary>
		/// Same flow as the lapse interval setter. The value goes to SetLoopRecordTime, a confirm
		/// view is opened, and the message type is NAT_CMD_SET_RECORDER_DURATION.
		/// </summary>
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
            int duration = (int)inputparams[0];

            UnityEngine.Debug.LogError("REQ_SET_RECORDER_DURATION_CMD: " + duration);

            PISettingDeviceParser.SetLoopRecordTime(null, duration);
			
            Hashtable table = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);

            int sid = (int)table["sid"];

            MonoSingleton<PIConfirmMessageViewManager>.Instance.Show("", null, null, -1, PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE, PIConfirmMessageViewManager.ENUM_SWITCH_PREFAB.ONE);

            IOMsg sendIOMsg = new IOMsg(sid, IOTYPE.NAT_CMD_SET_RECORDER_DURATION, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(duration), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());

            return sendIOMsg;
		}
	}

    public class RSP_SET_RECORDER_DURATION_CMD :  HardwareInterface.RSP_SET_RECORDER_DURATION_CMD
    {
        public RSP_SET_RECORDER_DURATION_CMD() : base()
        {
        }

		/// <summary>
		/// Same handling as the lapse interval reply: any IOMsg shows the success toast and closes
		/// the confirm view, and any other reply goes to the base handler with null.
		/// </summary>
		public override  void ProcessRsp( object rawiomsg)
		{
            UnityEngine.Debug.LogError("RSP_SET_RECORDER_DURATION_CMD");

            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                UnityEngine.Debug.LogError("GetCurrentRecordMode: " + MonoSingleton<HardwareInterfaceManager>.Instance.GetUIStateCacheService().GetCurrentRecordMode());

                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));

                MonoSingleton<PIConfirmMessageViewManager>.Instance.Close(PIConfirmMessageViewManager.ENUM_CONFIRM_MESSAGE_VIEW.ECMV_NONE);
            }
            else
            {
                base.ProcessRsp(null);
            }
		}
		
	}
	
	/// <summary>
	/// 设置录像-画质
	/// </summary>
	public class REQ_SET_RECORDER_QUALITY_CMD :  HardwareInterface.REQ_SET_RECORDER_QUALITY_CMD
	{
        public REQ_SET_RECORDER_QUALITY_CMD() : base()
        {
        }
        
        /// <summary>
        /// inputparams[0] is sent as given, with no local caching and no confirm view, unlike the
        /// interval and duration setters.
        /// </summary>
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            UnityEngine.Debug.LogError("REQ_SET_RECORDER_QUALITY_CMD");

            int resolution = (int)inputparams[0];

            Hashtable table = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);

            int sid = (int)table["sid"];

			IOMsg sendIOMsg = new IOMsg(sid, IOTYPE.NAT_CMD_SET_RECORDER_QUALITY, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(resolution), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());

            return sendIOMsg;
        }
	}
	
	public class RSP_SET_RECORDER_QUALITY_CMD :  HardwareInterface.RSP_SET_RECORDER_QUALITY_CMD
	{
        public RSP_SET_RECORDER_QUALITY_CMD() : base()
        {
        }

		/// <summary>
		/// An IOMsg reply sets the command state to ECS_SUCCESS before the base handler runs with
		/// null. Any other reply leaves the state as it was and skips the base handler.
		/// </summary>
		public override  void ProcessRsp( object rawiomsg)
		{
            UnityEngine.Debug.LogError("RSP_SET_RECORDER_QUALITY_CMD");

            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                _State = ECONNTECTSTATE.ECS_SUCCESS;

                base.ProcessRsp(null);
            }
		}
	}

	public class REQ_SET_SLOW_GRAPHY_CMD :  HardwareInterface.REQ_SET_SLOW_GRAPHY_CMD
    {
        public REQ_SET_SLOW_GRAPHY_CMD() : base()
        {

        }

        /// <summary>
        /// Reached from the record start and stop requests in slow mode, with 1 or 0. It builds the
        /// switch message from the cached sid in the same way as the on/off request.
        /// </summary>
        public override object CreateMsg(object rawCmd, params object[] inputparams)
        {
            int on_off = (int)inputparams[0];

            UnityEngine.Debug.LogError("on_off: " + on_off);
            
            Hashtable table = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);

            int sid = (int)table["sid"];

            IOMsg sendIOMsg = new IOMsg(sid, IOTYPE.NAT_CMD_SET_SLOW_GRAPHY, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(on_off), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());

            return sendIOMsg;
        }
    }

	public class RSP_SET_SLOW_GRAPHY_CMD :  HardwareInterface.RSP_SET_SLOW_GRAPHY_CMD
    {
        public RSP_SET_SLOW_GRAPHY_CMD() : base()
        {

        }

		/// <summary>
		/// Uses the same start/stop routing as RSP_RECORD_ON_OFF_CMD, keyed on the REQ_RECORD_START
		/// flag written by the start or stop request.
		/// </summary>
		public override  void ProcessRsp( object rawiomsg)
		{
            UnityEngine.Debug.LogError("RSP_SET_SLOW_GRAPHY_CMD");

            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                int on_off = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<int>(ENUM_COMMAND_DEF.REQ_RECORD_START);

                UnityEngine.Debug.LogError("on_off: " + on_off);

                if (on_off == 0)
                {
                    RSP_RECORD_STOP_CMD _cmd = new RSP_RECORD_STOP_CMD();
                    _cmd.ProcessRsp(rawiomsg);
                }
                else
                {
                    RSP_RECORD_START_CMD _cmd = new RSP_RECORD_START_CMD();
                    _cmd.ProcessRsp(rawiomsg);
                }

                base.ProcessRsp(null);
            }
		}
	}

	/// <summary>
	/// 设置视频模式命令
	/// </summary>
	public class REQ_SET_VIDEO_MODE_CMD :  HardwareInterface.REQ_SET_VIDEO_MODE_CMD
	{
		public REQ_SET_VIDEO_MODE_CMD() : base()
		{
		}

		/// <summary>
		/// No message goes to the device. The reply handler is fetched from the remote device
		/// service and run at once with null, so the mode change only updates values held for the
		/// connected device.
		/// </summary>
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
            RSP_SET_VIDEO_MODE_CMD rsp_cmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_SET_VIDEO_MODE_CMD>();
          
            rsp_cmd.ProcessRsp(null);
            
            return null;
		}
	}
    
    public class RSP_SET_VIDEO_MODE_CMD :  HardwareInterface.RSP_SET_VIDEO_MODE_CMD
    {
        public RSP_SET_VIDEO_MODE_CMD() : base()
        {
        }
		
		public override  void ProcessRsp( object rawiomsg)
		{
            // Sets the video mode flag (this command's own key, from GetEnumCmdTypeName) to 1 and
            // the photo mode flag to 0, keeping the two modes exclusive in the stored values. The
            // rawiomsg argument is not used.
            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(GetEnumCmdTypeName(), 1);

            MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().SetValueByCmd(ENUM_COMMAND_DEF.REQ_SET_PHOTO_MODE, 0);

            _State = ECONNTECTSTATE.ECS_SUCCESS;

			base.ProcessRsp(null);
		}
		
	}

	/// <summary>
	/// 慢拍录车大小
	/// </summary>
	public class REQ_SLOW_RECORD_VEDIO_SIZE_CMD :  HardwareInterface.REQ_SLOW_RECORD_VEDIO_SIZE_CMD
	{
		public REQ_SLOW_RECORD_VEDIO_SIZE_CMD() : base()
		{
		}
		
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
            // Delegates building the message to the shared int-value helper, like the bitrate
            // setter.
            return IOMsg.SendIntValueCommond(rawCmd, inputparams);
		}
	}
	
	public class RSP_SLOW_RECORD_VEDIO_SIZE_CMD :  HardwareInterface.RSP_SLOW_RECORD_VEDIO_SIZE_CMD
	{
		public RSP_SLOW_RECORD_VEDIO_SIZE_CMD() : base()
		{

		}
		
		public override  void ProcessRsp( object rawiomsg)
		{
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
                // The reply is decoded the same way as the bitrate reply: value 0 means success
                // and any nonzero value means failure.
                UNIOCtrlDefs.AW_cdr_cmd_resp _resp_data = new UNIOCtrlDefs.AW_cdr_cmd_resp(msg.getData());

                if (_resp_data.value == 0)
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
	/// VR录像开关
	/// </summary>
	public class REQ_START_NET_RECORD_PREVIEW_CMD :  HardwareInterface.REQ_START_NET_RECORD_PREVIEW_CMD
	{
		public REQ_START_NET_RECORD_PREVIEW_CMD() : base()
		{

		}

		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
            // Delegates building the message to the shared int-value helper, with the raw command
            // and parameters passed through.
            return IOMsg.SendIntValueCommond(rawCmd, inputparams);
		}
	}
	
	public class RSP_START_NET_RECORD_PREVIEW_CMD :  HardwareInterface.RSP_START_NET_RECORD_PREVIEW_CMD
	{
		public RSP_START_NET_RECORD_PREVIEW_CMD() : base()
		{
		}
		
		public override  void ProcessRsp( object rawiomsg)
		{
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
            }
		}
		
	}

	/// <summary>
	/// 启动视频流
	/// </summary>
	public class REQ_START_VIDEO_STREAM_CMD :  HardwareInterface.REQ_START_VIDEO_STREAM_CMD
	{
		public REQ_START_VIDEO_STREAM_CMD() : base()
		{
		}

		/// <summary>
		/// Starts the stream on a new thread through UNJni with a fixed JSON argument whose sid is
		/// 0, the same value as the local sid, which is only logged.
		/// </summary>
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
			int sid = 0;

            UnityEngine.Debug.Log("startVideoStream sid = " + sid);

            // The thread is neither joined nor kept, and CreateMsg returns null right after
            // starting it.
            new Thread(() =>
            {
                string times = "{\"name\":\"atv\",\"sid\":0,\"isHardware\":0}";

                UNJni.UnityStartIpcamStream(times);
            }).Start();

            // The reply handler runs immediately with null, without waiting for the stream thread
            // to finish.
            RSP_START_VIDEO_STREAM_CMD rsp_cmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_START_VIDEO_STREAM_CMD>();

            rsp_cmd.ProcessRsp(null);
            
            return null;
		}
	}
	
	public class RSP_START_VIDEO_STREAM_CMD :  HardwareInterface.RSP_START_VIDEO_STREAM_CMD
	{
		public RSP_START_VIDEO_STREAM_CMD() : base()
		{
		}

		
		/// <summary>
		/// Completion is deferred by a timer registered with delay 1 and OnTimeout as the callback.
		/// The rawiomsg argument is not used.
		/// </summary>
		public override  void ProcessRsp( object rawiomsg)
		{
            //需要延时(根据实际情况)才能成功，会影响联机速度
            MonoSingleton<TimerManager>.Instance.AddTimer<RSP_START_VIDEO_STREAM_CMD>(1, OnTimeout);
        }

        /// <summary>
        /// Timer callback. Its arguments are ignored and the base handler is called with null.
        /// </summary>
        public void OnTimeout(params object[] arr)
		{	
            base.ProcessRsp(null);
        }
        
    }

	#region VR相关

	/// <summary>
	/// 停止VR录像
	/// </summary>
	public class REQ_STOP_NET_RECORD_PREVIEW_CMD :  HardwareInterface.REQ_STOP_NET_RECORD_PREVIEW_CMD
	{
		public REQ_STOP_NET_RECORD_PREVIEW_CMD() : base()
		{
		}
		
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
            // Delegates building the message to the shared int-value helper.
            return IOMsg.SendIntValueCommond(rawCmd, inputparams);
		}
	}
	
	public class RSP_STOP_NET_RECORD_PREVIEW_CMD :  HardwareInterface.RSP_STOP_NET_RECORD_PREVIEW_CMD
	{
		public RSP_STOP_NET_RECORD_PREVIEW_CMD() : base()
		{
		}

        public override void ProcessRsp(object rawiomsg)
		{
            IOMsg msg = rawiomsg as IOMsg;
            if (msg != null)
            {
            }
		}
		
	}

	/// <summary>
	/// 停止视频流
	/// </summary>
	public class REQ_STOP_VIDEO_STREAM_CMD :  HardwareInterface.REQ_STOP_VIDEO_STREAM_CMD
	{
		public REQ_STOP_VIDEO_STREAM_CMD() : base()
		{
		}

		/// <summary>
		/// Works like the stream start request, but the JSON has no isHardware field and no reply
		/// handler is run, so RSP_STOP_VIDEO_STREAM_CMD is not triggered from here.
		/// </summary>
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
			int sid = 0;

            UnityEngine.Debug.Log("stopVideoStream sid = " + sid);

            new Thread(() =>
            {
                string times = "{\"name\":\"atv\",\"sid\":0}";

                UNJni.UnityStopIpcamStream(times);
            }).Start();

            return null;
		}
	}

    public class RSP_STOP_VIDEO_STREAM_CMD :  HardwareInterface.RSP_STOP_VIDEO_STREAM_CMD
    {
        public RSP_STOP_VIDEO_STREAM_CMD() : base()
        {
        }
        /// <summary>
        /// Passes the reply straight to the base handler, including null or values that are not an
        /// IOMsg.
        /// </summary>
        public override  void ProcessRsp( object rawiomsg)
        {
			base.ProcessRsp(rawiomsg);
        }
    }
	#endregion

	#region 恢复出厂设置
	public class REQ_FACTORY_RESET_CMD :  HardwareInterface.REQ_FACTORY_RESET_CMD
	{
		public REQ_FACTORY_RESET_CMD()
        {
        }
		
		/// <summary>
		/// Builds the reset message with payload 1, then runs the reply handler on that same
		/// outgoing message before returning it. As a result the success steps (toast, ReInit,
		/// connect view) happen locally without waiting for a device reply.
		/// </summary>
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
            UnityEngine.Debug.LogError("REQ_FACTORY_RESET_CMD");

            Hashtable table = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);

            int sid = (int)table["sid"];

            IOMsg sendIOMsg = new IOMsg(sid, IOTYPE.NAT_CMD_FACTORY_RESET, UNIOCtrlDefs.AW_cdr_set_cmd.combindContent(1), UNIOCtrlDefs.AW_cdr_set_cmd.getTotalSize());

            RSP_FACTORY_RESET_CMD rsp_cmd = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_FACTORY_RESET_CMD>();

			rsp_cmd.ProcessRsp(sendIOMsg);

			return sendIOMsg;
		}
	}
	
	public class RSP_FACTORY_RESET_CMD :  HardwareInterface.RSP_FACTORY_RESET_CMD
	{
        public RSP_FACTORY_RESET_CMD() : base()
		{
		}
		
		public override  void ProcessRsp( object rawiomsg)
		{
            UnityEngine.Debug.LogError("RSP_FACTORY_RESET_CMD");

			IOMsg msg = rawiomsg as IOMsg;
			if (msg != null)
			{
				UNIOCtrlDefs.AW_cdr_cmd_resp _resp_data = new UNIOCtrlDefs.AW_cdr_cmd_resp(msg.getData());

                // Any IOMsg reaches this success path, including the outgoing request message that
                // REQ_FACTORY_RESET_CMD passes in.
                UIViewSingleton<PIToastView>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("setting_set_success"));

                // ReInit runs before the connect view is shown and before the base handler, and
                // the base still receives the original message.
                MonoSingleton<HardwareInterfaceManager>.Instance.ReInit();

                Bool_Base_Msg.Send<V2V_Show_ConnectView>(true);

                base.ProcessRsp(rawiomsg);
            }
		}
		
	}
	#endregion
    /// <summary>
    /// 获取相机配置
    /// </summary>
	public class REQ_GET_CONFIG_CMD : HardwareInterface.REQ_GET_CONFIG_CMD
	{
		public REQ_GET_CONFIG_CMD()
        {
        }
		
		/// <summary>
		/// The sid comes from the table already cached under REQ_GET_CONFIG, so that table must
		/// exist and hold an int "sid" before this request can be built.
		/// </summary>
		public override object CreateMsg(object rawCmd, params object[] inputparams)
		{
            Hashtable table = MonoSingleton<HardwareInterfaceManager>.Instance.GetConnectDevice().GetValueByCmd<Hashtable>(ENUM_COMMAND_DEF.REQ_GET_CONFIG);

            int sid = (int)table["sid"];

			// The config request carries no payload: null data with length 0.
			IOMsg sendIOMsg = new IOMsg(sid, IOTYPE.NAT_CMD_GET_CONFIG, null, 0);
            
			return sendIOMsg;
		}
	}
}
