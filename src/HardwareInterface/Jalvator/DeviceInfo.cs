/*
 * Handles the device-info response. It parses the JSON, derives the device's record, event and
 * DCIM folder paths, and stores the firmware version on the connected device. It then marks the
 * shared connect response as successful and runs it, and requests client info and config.
 */
using UnityEngine;

namespace HardwareInterface.Jalvator
{
    /*
    * {
         "msg_id":3,
         "token": 12345678,
         "param": "none"
       }
    */
    public class REQ_DEVICE_INFO_CMD : HardwareCommandBase { }

    /*
    {
        "msg_id": 3,
        "param": {
            "events_count": 0,
            "fw_ver": "v1.0", //新增加
            "media_folder": "/tmp/fuse_d/DCIM/REC", //新增加
            "photos_count": 0,
            "storage": {
                "freesize": 500,
                "totalsize": 29257 //MB
            },
            "vedios_count": 0 //视频media数量
        },
        "rval": 0
    }

    */
    public class RSP_DEVICE_INFO_CMD : HardwareCommandBase
    {
        LocalDeviceServiceBase localDeviceService { get { return MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService(); } }

        public override void ProcessRsp(object data)
        {
            DeviceInfo.Load((string)data);

            // Example with the sample media_folder "/tmp/fuse_d/DCIM/REC": DEV_REC_DIR becomes
            // "/tmp/fuse_d/DCIM/REC/". Replace changes every "REC", so DEV_DCIM_DIR becomes
            // "/tmp/fuse_d/DCIM/DCIM/".
            JalvatorService.DEV_REC_DIR = DeviceInfo.instance.media_folder + '/';
            JalvatorService.DEV_EVENT_DIR = DeviceInfo.instance.event_folder + '/';
            JalvatorService.DEV_DCIM_DIR = JalvatorService.DEV_REC_DIR.Replace("REC", "DCIM");

            // This relies on a connected device already being set; the search response sets a new
            // RawDevice on success.
            RawDevice device = localDeviceService.GetConnectedDevice();
            device.SetValueByCmd(ENUM_COMMAND_DEF.REQ_FIRMWARE_VERSION, DeviceInfo.instance.fw_ver);
            RSP_CONNECT_DEVICE_CMD rsp = MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().GetCmd<RSP_CONNECT_DEVICE_CMD>();
            // The state is set before ProcessRsp so the base connect response runs with
            // ECS_SUCCESS.
            rsp._State = HardwareInterface.RSP_CONNECT_DEVICE_CMD.ECONNTECTSTATE.ECS_SUCCESS;
            rsp.ProcessRsp(null);

            // Sends "TCP" and this host's local IP as the client info. The config request follows.
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_SET_CLIENT_INFO, "TCP", Utils.GetLocalIP());
            MonoSingleton<HardwareInterfaceManager>.Instance.Req_Command(ENUM_COMMAND_DEF.REQ_GET_CONFIG);
        }
    }
}
