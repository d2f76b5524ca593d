using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class StringExtension
{
    // Also callable on a null string: "s.IsNullOrEmpty()".
    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }

    // A null string (a command without wire text) gives no bytes, which TQService.Send reports as empty.
    public static byte[] ToByte(this string s)
    {
        return s == null ? new byte[0] : Encoding.UTF8.GetBytes(s);
    }

    public static int ToInt(this string s)
    {
        return int.Parse(s, CultureInfo.InvariantCulture);
    }

    public static float ToFloat(this string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    public static string getFileNameNoEx(this string filename)
    {
        return MiscHelper.getFileNameNoEx(filename);
    }
}

public static class ObjectExtension
{
    // Enums convert from a name (any case) or a number; other types through Convert.ChangeType.
    public static T ConvertTo<T>(this object value)
    {
        if (value is T)
        {
            return (T)value;
        }
        Type type = typeof(T);
        if (type.IsEnum)
        {
            string name = value as string;
            return (T)(name != null ? Enum.Parse(type, name, true) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture)));
        }
        return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    public static bool IsNull(this object value)
    {
        return value == null;
    }

    public static void Excute<T>(this Action<T> action, T arg)
    {
        if (action != null)
        {
            action(arg);
        }
    }

    public static void SetActive(this Transform transform, bool value)
    {
        transform.gameObject.SetActive(value);
    }

    public static void DestroyAllChild(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
        }
    }
}

namespace CustomExtension
{
    public static class ToggleExtension
    {
        // Sets isOn while the given listener is detached, so only that listener does not fire.
        public static void ChangeValuewithoutNotify<T>(this Toggle toggle, T value, UnityAction<T> listener)
        {
            UnityAction<bool> call = (UnityAction<bool>)(object)listener;
            toggle.onValueChanged.RemoveListener(call);
            toggle.isOn = (bool)(object)value;
            toggle.onValueChanged.AddListener(call);
        }
    }
}
