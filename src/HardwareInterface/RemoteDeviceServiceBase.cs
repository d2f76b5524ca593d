/*
 * Maps app-level command definitions (ENUM_COMMAND_DEF) to a device's raw protocol commands and to
 * command handler instances found by reflection. Init runs in a fixed order. InitMapCmd2Raw fills
 * a temporary pair list that FillEnumRawDic folds into Cmd2RawDic and Raw2CmdDic.
 * RegisterAllCmdClass then instantiates handlers only for definitions that already have a raw
 * mapping. Sending a definition builds one message per mapped raw command and passes each to the
 * virtual Send(object). Incoming packages go through ProcessPackage, from raw type to definition
 * to the handler's ProcessRsp. A coroutine broadcasts N2C_SERVICE_INIT_COMPLETE a few frames after
 * Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using HardwareInterface;

namespace HardwareInterface
{
/// <summary>
/// The struct and IConvertible constraints let RawCmdType be an enum, which GetCmdByRawCmdString
/// parses with Enum.Parse.
/// </summary>
public class RemoteDeviceServiceBase<RawCmdType, RawIOMsgType> : RemoteServiceInterface 
    where RawCmdType:struct, IConvertible
{
    /// <summary>
    /// 用于Send
    /// </summary>
    public Dictionary<ENUM_COMMAND_DEF, RawCommandCollection> Cmd2RawDic = new Dictionary<ENUM_COMMAND_DEF, RawCommandCollection>();
    /// <summary>
    /// 用于接收之后的拆解
    /// </summary>
    public Dictionary<RawCmdType, ENUM_COMMAND_DEF> Raw2CmdDic = new Dictionary<RawCmdType, ENUM_COMMAND_DEF>();
    /// <summary>
    /// //定义命令到实际注册的命令类
    /// </summary>
    public Dictionary<ENUM_COMMAND_DEF, HardwareCommandBase> Def2CmdDic = new Dictionary<ENUM_COMMAND_DEF, HardwareCommandBase>();
    /// <summary>
    /// 注册命令到命令定义类
    /// </summary>
    public Dictionary<HardwareCommandBase, ENUM_COMMAND_DEF> Cmd2DefDic = new Dictionary<HardwareCommandBase, ENUM_COMMAND_DEF>();

    /// <summary>
    /// 中间用的键值对
    /// </summary>
    [System.Reflection.ObfuscationAttribute(Exclude = false)]
    public class TempPair
    {
        public ENUM_COMMAND_DEF _EnumCmd;
        public RawCmdType _RawCmd;
        public TempPair(ENUM_COMMAND_DEF e, RawCmdType r)
        {
            this._EnumCmd = e;
            this._RawCmd = r;
        }
    }

    /// <summary>
    /// Filled by AddPair and cleared only in Deinit, so running FillEnumRawDic again appends every
    /// raw command to its collection a second time.
    /// </summary>
    private List<TempPair> _TempPairList = new List<TempPair>();


    int iSendLen = 0;

    [System.Reflection.ObfuscationAttribute(Exclude = false)]
    public class RawCommandCollection
    {
        /// <summary>
        /// Keeps insertion order and allows duplicates. Send builds one message per entry,
        /// including any duplicates.
        /// </summary>
        public List<RawCmdType> _RawCommandList = new List<RawCmdType>();
        public RawCommandCollection()
        {
        }
        public void Add(RawCmdType r)
        {
            _RawCommandList.Add(r);
        }
    }

    /// <summary>
    /// EnumCmd绑定一个TempPair
    /// </summary>
    protected void AddPair(ENUM_COMMAND_DEF e, RawCmdType r)
    {
        _TempPairList.Add(new TempPair(e, r));
    }

    public override bool ContainsCmd(ENUM_COMMAND_DEF e)
    {
        if (Cmd2RawDic.ContainsKey(e))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 临时表中转一次，避免命令定义更新的时候漏写
    /// </summary>
    protected void FillEnumRawDic()
    {

        // One definition can collect many raw commands, but a raw command maps back only to the
        // first definition paired with it; later pairs with the same raw value leave Raw2CmdDic
        // unchanged.
        for (int Index = 0; Index < _TempPairList.Count; Index++)
        {
            TempPair TP = _TempPairList[Index];
            //Dictionary 存储

            if (Cmd2RawDic.ContainsKey(TP._EnumCmd))
            {
                /* add to exist key value */
                RawCommandCollection c = Cmd2RawDic[TP._EnumCmd];
                c.Add(TP._RawCmd);
            }
            else
            {
                /* add not exist key value */
                RawCommandCollection new_c = new RawCommandCollection();
                new_c.Add(TP._RawCmd);
                Cmd2RawDic.Add(TP._EnumCmd, new_c);
            }


            if (!Raw2CmdDic.ContainsKey(TP._RawCmd))
            {
                Raw2CmdDic.Add(TP._RawCmd, TP._EnumCmd);
            }

        }
    }

    protected virtual void InitMapCmd2Raw()
    {
        // default(RawCmdType) is the enum's zero value, so NONE always has a raw entry. Pairs
        // added by an override must be followed by a call to FillEnumRawDic, as here.
        RawCmdType empty = default(RawCmdType);
        AddPair(ENUM_COMMAND_DEF.NONE, empty);




        FillEnumRawDic();
    }

    /// <summary>
    /// 自动寻找注册类
    /// </summary>
    protected virtual void RegisterAllCmdClass()
    {
        //普通方式2.0的有效类
        List<Type> fliter_types = new List<Type>();
        // Only the executing assembly is scanned. IsSubClassOf walks the whole base chain, so
        // indirect subclasses count and HardwareCommandBase itself does not.
        foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
        {
            //先筛选子类
            if (IsSubClassOf(type, typeof(HardwareCommandBase)))
            {
                //如果是未启用的类，不注册
                if (type.ToString() == "NetworkCommand`1[T]")
                    continue;

                //如果是当前类型设备的命令，则注册
                if (!IsCurrentDeviceCmd(type.ToString(), _DeviceManifacture))
                    continue;

                fliter_types.Add(type);

            }

        }
        foreach (Type t in fliter_types)
        {
            // Definitions that already have a handler are skipped, so an existing instance is
            // never replaced.
            if (Def2CmdDic.ContainsKey(HardwareCommandBase.GetEnumCmdTypeName(t.ToString())))
                continue;
            RegisterOneAction(t);
        }
    }


    /// <summary>
    /// 是否是指定名字的设备派生类命令名字
    /// </summary>
    protected bool IsCurrentDeviceCmd(string typeName, string devicename)
    {
        // Type.ToString gives the namespace-qualified name, and only exactly three dot segments
        // with devicename in the middle pass. For example, "A.Dev.Cmd" with "Dev" passes, while
        // "A.B.Dev.Cmd" does not.
        string[] strarr = typeName.Split('.');
        if (strarr.Length == 3 && strarr[1] == devicename)
            return true;
        return false;
    }
    protected bool IsSubClassOf(Type type, Type baseType)  
    {  
        Type b = type.BaseType;  
        while (b != null)  
        {  
            if (b.Equals(baseType))  
            {  
                return true;  
            }  
            b = b.BaseType;  
        }  
        return false;  
    }


    /// <summary>
    /// The order matters: the raw mapping must exist before RegisterAllCmdClass, because
    /// RegisterOneAction ignores classes whose definition has no raw mapping.
    /// </summary>
    public override void Init()
    {
        base.Init();
        SetDefaultPortraitOrientation();
        InitMapCmd2Raw();
        RegisterAllCmdClass();
        InitConfig();
        InitDecoder();
        StartCoroutine(SendInitComplete());
    }

    /// <summary>
    /// Clearing every table, including the pair list, lets a later Init rebuild the mappings
    /// without duplicating raw commands.
    /// </summary>
    public override void Deinit()
    {

        _TempPairList.Clear();
        Cmd2RawDic.Clear();
        Raw2CmdDic.Clear();
        Def2CmdDic.Clear();
        Cmd2DefDic.Clear();

        DecoderManager.Instance.Deinit();
        base.Deinit();

    }

    /// <summary>
    /// Waits three frames before announcing that init is complete.
    /// </summary>
    IEnumerator SendInitComplete()
    {
        yield return 0;
        yield return 0;
        yield return 0;
        CoreFramework.Simple_Msg.Send<N2C_SERVICE_INIT_COMPLETE>();
    }
    protected virtual void Update()
    {

    }
    private void OnDestroy()
    {
        Cmd2RawDic.Clear();
        Raw2CmdDic.Clear();
        Raw2CmdDic.Clear();
        UnregisterCallbackAction();
    }

    /// <summary>
    /// 注册命令
    /// </summary>
    protected void RegisterOneAction(Type cmdType)
    {
        //获得类名，定义好的发送命令
        ENUM_COMMAND_DEF e_cmd = HardwareCommandBase.GetEnumCmdTypeName(cmdType.ToString());

        //判断当前支持
        if (Cmd2RawDic.ContainsKey(e_cmd))
        {
            //实际值
            HardwareCommandBase c = (HardwareCommandBase)Activator.CreateInstance(cmdType);
            //添加到字典
            if (!Def2CmdDic.ContainsKey(e_cmd))
                Def2CmdDic.Add(e_cmd, c);

            //设备命令注册到处理后端，可以直接获取命令定义
            if (!Cmd2DefDic.ContainsKey(c))
                Cmd2DefDic.Add(c, e_cmd);
        }
    }
    /// <summary>
    /// 获取经过类处理过的命令
    /// </summary>
    public override T GetCmd<T>()
    {
        //使用类名最方便
        ENUM_COMMAND_DEF e_cmd = HardwareCommandBase.GetEnumCmdTypeName(typeof(T).ToString());

        // Returns the single shared instance registered for the definition that T's name maps to;
        // otherwise it logs and returns null.
        if (Def2CmdDic.ContainsKey(e_cmd))
        {
            object c = Def2CmdDic[e_cmd];
            return (T)c;
        }
        UnityEngine.Debug.LogFormat("GetCMD not match：{0}", e_cmd);
        return null;
    }

    /// <summary>
    /// 通过命令名获得命令定义
    /// </summary>
    public override ENUM_COMMAND_DEF GetCmdByDefCmdString(string s)
    {
        try
        {
            // Parsing ignores case, and Enum.Parse also accepts numeric strings, even ones that
            // match no named member. A parse failure is logged and yields NONE.
            return (ENUM_COMMAND_DEF)System.Enum.Parse(typeof(ENUM_COMMAND_DEF), s, true);
        }
        catch (Exception)
        {
            ATrace.Log("RemoteDeviceService GetCmdByRawCmdString Parse Error");
        }

        return ENUM_COMMAND_DEF.NONE;
    }

    /// <summary>
    /// 获取原始协议转换到处理命令
    /// </summary>
    public override ENUM_COMMAND_DEF GetCmdByRawCmdString(string s)
    {
        //因为后端使用引擎定义的命令定义类
        try
        {
            // A parsed value must also appear in Raw2CmdDic. Parse failures and unmapped values
            // both return NONE.
            RawCmdType raw_cmd = (RawCmdType)System.Enum.Parse(typeof(RawCmdType), s, true);
            if (Raw2CmdDic.ContainsKey(raw_cmd))
            {
                return Raw2CmdDic[raw_cmd];
            }
        }
        catch (Exception)
        {
            ATrace.Log("RemoteDeviceService GetCmdByRawCmdString Parse Error");
        }

        return ENUM_COMMAND_DEF.NONE;
    }

    public void UnregisterCallbackAction()
    {
        Def2CmdDic.Clear();
        Cmd2DefDic.Clear();
    }


    /// <summary>
    /// 通过命令定义类型发送命令
    /// </summary>
    public override void Send(ENUM_COMMAND_DEF cmd, params object[] inputparams)
    {
        base.Send(cmd, inputparams);

        if (Def2CmdDic.ContainsKey(cmd))
        {
            HardwareCommandBase c = Def2CmdDic[cmd];
            // RegisterOneAction only registers definitions present in Cmd2RawDic, so this lookup
            // has a matching entry while both tables are filled.
            RawCommandCollection raw_c = Cmd2RawDic[cmd];
            //一次命令发送多次请求
            foreach (var v in raw_c._RawCommandList)
            {
                //List 有重复的命令

                object msg = c.CreateMsg(v, inputparams);
                // A null from CreateMsg skips that raw command without stopping the others.
                if (msg != null)
                    Send(msg);
            }
        }
    }

    /// <summary>
    /// The base version does nothing; the transport of each built message happens in a derived
    /// class.
    /// </summary>
    public virtual void Send(object data)
    {


    }

    /// <summary>
    /// 广播出去...让监听者使用拆解后的数据进行动作，或者响应，或者改状态机
    /// </summary>
    protected void ProcessPackage(RawCmdType rawMsg, object data)
    {
        // Unknown raw types are logged and dropped.
        if (Raw2CmdDic.ContainsKey(rawMsg))
        {
            //响应的是命令定义类
            ENUM_COMMAND_DEF enum_cmd = Raw2CmdDic[rawMsg];
            // Needs a registered class for the mapped definition, otherwise the package is
            // logged and skipped.
            HardwareCommandBase c;
            if (Def2CmdDic.TryGetValue(enum_cmd, out c))
                c.ProcessRsp(data);
            else
                UnityEngine.Debug.LogFormat("processPackage cmd not register:{0}", enum_cmd);
        }
        else
        {
            UnityEngine.Debug.LogFormat("processPackage type not register:{0}", rawMsg);
        }
    }

    //常用工具
    protected static string ByteToStr(byte[] arrByte)
    {
        // Decodes the bytes as UTF-8 and strips NUL padding from both ends.
        return System.Text.Encoding.UTF8.GetString(arrByte).Trim('\0');
    }

    /// <summary>
    /// 把字节数组转换成16进制表示的字符串
    /// </summary>
    protected static string ByteToHexStr(byte[] arrByte)
    {
        StringBuilder sBuilder = new StringBuilder();
        for (int i = 0; i < arrByte.Length; i++)
        {
            // Two uppercase hex digits per byte; for example, {0x0A, 0xFF} becomes "0AFF".
            sBuilder.Append(arrByte[i].ToString("X2"));
        }
        return sBuilder.ToString();
    }

    protected static byte[] HexStrToByte(string str)
    {
        if (str.Length == 0)
        {
            throw new Exception("将16进制字符串转换成字节数组时出错，错误信息：被转换的字符串长度为0。");  
        }

        // Spaces are removed before parsing, so "0A FF" gives {0x0A, 0xFF}. The empty check runs
        // before this, so a string of only spaces yields an empty array.
        str = str.Replace(" ", "");
        byte[] returnBytes = new byte[str.Length / 2];
        for (int i = 0; i < str.Length; i += 2)
        {
            returnBytes[i / 2] = Convert.ToByte(str.Substring(i, 2), 16);
        }

        return returnBytes;
    }
}
}
