using System;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;

namespace HardwareInterface.Jalvator
{
    public static class JalvatorMsg
    {
        /// <summary>
        /// {"msg_id":N,"token":T} plus, for one argument, "param":"a"; for two, "type":"a","param":"b".
        /// Arguments are written as given (callers pre-escape, e.g. "\/" in paths). Start session
        /// always carries token 0.
        /// </summary>
        public static string CreateReqMsg(object msgId, params object[] args)
        {
            JalvatorType type = (JalvatorType)msgId;
            int token = type == JalvatorType.REQ_START_SESSION ? 0 : JalvatorService.sessionToken;
            StringBuilder msg = new StringBuilder();
            msg.AppendFormat("{{\"msg_id\":{0},\"token\":{1}", (int)type, token);
            if (args.Length == 2)
            {
                msg.AppendFormat(",\"type\":\"{0}\"", args[0]);
            }
            if (args.Length > 0)
            {
                msg.AppendFormat(",\"param\":\"{0}\"", args[args.Length - 1]);
            }
            return msg.Append('}').ToString();
        }
    }

    /// <summary>
    /// A camera reply {"msg_id":N,"rval":R,"param":...} or notification {"msg_id":7,"type":"...","param":"..."}.
    /// </summary>
    public class Response<T>
    {
        public static Response<T> instance;

        public int msg_id;
        public int rval;
        public string type;
        public T param;

        public static void Load(string json)
        {
            instance = JsonConvert.DeserializeObject<Response<T>>(json);
        }
    }

    public class Response_AllSettings
    {
        public static Response_AllSettings instance;

        public AllSettings param;

        public static void Load(string json)
        {
            instance = JsonConvert.DeserializeObject<Response_AllSettings>(json);
        }
    }

    public class Response_FileList
    {
        public static Response_FileList instance;

        public ABDevFileInfo[] listing;

        public static void Load(string json)
        {
            instance = JsonConvert.DeserializeObject<Response_FileList>(json);
        }
    }

    /// <summary>
    /// The "param" object of the device info reply.
    /// </summary>
    public class DeviceInfo
    {
        public static DeviceInfo instance;

        public string fw_ver;
        public string media_folder;
        public string event_folder;

        public static void Load(string json)
        {
            instance = JsonConvert.DeserializeObject<Response<DeviceInfo>>(json).param;
        }
    }

    /// <summary>
    /// The "param" object of the media info reply: size in bytes and date as "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    public class MediaInfo
    {
        public static MediaInfo instance;

        public string size;
        public string date;

        public static void Load(string json)
        {
            instance = JsonConvert.DeserializeObject<Response<MediaInfo>>(json).param;
        }
    }

    public class ABDevFileInfo
    {
        public string name;
        public string len;
        public string datetime;

        /// <summary>
        /// fileName receives the name without its camera directory; event files become
        /// TYPE_DYNAMIC.
        /// </summary>
        public RawFile ConvertToRawFile(bool isEvent, ref string fileName)
        {
            fileName = name.Substring(name.LastIndexOf('/') + 1);
            RawFile file = new RawFile(fileName, isEvent);
            file.setSize(long.Parse(len));
            DateTime time;
            if (DateTime.TryParse(datetime, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                file.setCreateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
            }
            MonoSingleton<HardwareInterfaceManager>.Instance.GetRemoteDeviceService().SetLocalThumbFullPathNameByFileName(file);
            return file;
        }
    }
}
