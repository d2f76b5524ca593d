using System;
using System.Reflection;

namespace HardwareInterface
{
    // Marks an enum member with its command text (cmd) and an extra value (cmdType: a command
    // category or a number), read back through EnumExtension.
    [AttributeUsage(AttributeTargets.Field)]
    public class RemarkAttribute : Attribute
    {
        public string Info { get; private set; }
        public object Data { get; private set; }

        public RemarkAttribute(string cmd = null, object cmdType = null)
        {
            Info = cmd;
            Data = cmdType;
        }
    }

    public static class EnumExtension
    {
        // Null when the member has no RemarkAttribute (or the value names no member).
        public static RemarkAttribute GetRemark(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            return field == null ? null : (RemarkAttribute)Attribute.GetCustomAttribute(field, typeof(RemarkAttribute));
        }

        public static bool HasRemark(this Enum value)
        {
            return GetRemark(value) != null;
        }

        public static string GetRemarkInfo(this Enum value)
        {
            RemarkAttribute remark = GetRemark(value);
            return remark == null ? null : remark.Info;
        }

        public static T GetRemarkData<T>(this Enum value)
        {
            RemarkAttribute remark = GetRemark(value);
            return remark == null || remark.Data == null ? default(T) : remark.Data.ConvertTo<T>();
        }
    }
}
