/*
 * Builds and parses the line-based text messages exchanged with the device over USB. CreateReqMsg
 * picks a subclass by the name in the IOTYPE remark and fills its command list, and Format then
 * writes five header lines followed by the commands. CreateRspMsg finds the type of raw reply
 * bytes from the echoed cmdseq and keeps the bytes for GetParamaValue and StrData. A response type
 * reuses its request's subclass, so subclasses only need to customise CombineCMD.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

namespace HardwareInterface.USB
{
    /// <summary>
    /// IO消息基类，所有通用IO信息字段不同，要分别继承重写消息体！！！
    /// </summary>
    public class IOMsg
    {
        #region 声明
        /// <summary>
        /// Set by InitReq or InitRsp, and also sent as the cmdseq value.
        /// </summary>
        protected IOTYPE ioType;
        /// <summary>
        /// Raw reply bytes; this stays null for requests.
        /// </summary>
        protected byte[] data;
        /// <summary>
        /// Null when the request type has no remark text; Format then writes no command line, and
        /// cmd_num reports 1.
        /// </summary>
        protected List<string> listCMD;
        #endregion

        #region 构造函数
        public IOMsg()
        {

        }
        #endregion

        #region 字段
        public IOTYPE IOType
        {
            get
            {
                return ioType;
            }
        }
        /// <summary>
        /// Encoding.GetString throws on null, so this is only usable on responses, which have data
        /// set.
        /// </summary>
        public string StrData
        {
            get { return ByteToStr(data); }
        }
        #endregion

        #region 获取字段，GetCMDType获取CMD类别，pin/cmdfrom/cmdseq/cmd_type/cmd_num为ioMsg字段
        protected IOCMDTYPE GetCMDType()
        {
            return ioType.GetRemarkData<IOCMDTYPE>();
        }
        protected static string pinPN = "pin";
        protected static string cmdfromPN = "cmdfrom";
        protected static string cmdseqPN = "cmdseq";
        protected static string cmd_typePN = "cmd_type";
        protected static string cmd_numPN = "cmd_num";
        protected string pin
        {
            get { return "222222"; }
        }
        protected string cmdfrom
        {
            get { return "phone"; }
        }
        protected int cmdseq
        {
            get
            {
                // The enum value doubles as the sequence number, which is how CreateRspMsg later
                // recovers the type.
                return (int)ioType;
            }

        }
        protected string cmd_type
        {
            get { return GetCMDType().ToString().ToLower(); }
        }
        protected int cmd_num
        {
            get { return listCMD != null ? listCMD.Count : 1; }
        }
        #endregion

        #region 创建IOMsg，包括请求和反馈IOMsg，通过反射替代SimpleFactory
        public static IOMsg CreateReqMsg(object oIoType, params object[] paras)
        {
            IOTYPE ioType = oIoType.ConvertTo<IOTYPE>();
            IOMsg ioMsg = CreateSubIOMsg(ioType);
            ioMsg.InitReq(ioType, paras);
            return ioMsg;
        }

        public static IOMsg CreateRspMsg(byte[] data)
        {
            IOTYPE ioType = IOTYPE.NONE;
            IOMsg ioMsg = null;
            /*设备返回的是cmdseq，根据cmdseq确认IOMsg*/
            string strCmdseq = GetParamValueFromData(data, RSPCMDTYPE.CMD_SEQ);
            if(!strCmdseq.IsNullOrEmpty())
            {
                // The device echoes cmdseq, which a request sets to its own IOTYPE value; adding
                // one gives the next enum value, taken as the matching response type.
                ioType = (IOTYPE)(strCmdseq.ToInt() + 1);  
            }
            else if(ByteToStr(data).Contains("model_infotm"))
            {
                // Without a cmdseq, a reply containing "model_infotm" is taken as the config
                // response; otherwise the type stays NONE.
                ioType = IOTYPE.RSP_GET_CONFIG;
            }
            ioMsg = CreateSubIOMsg(ioType);
            ioMsg.InitRsp(ioType, data);
            return ioMsg;
        }

        public static IOMsg CreateRspMsg(IOTYPE ioType, byte[] data)
        {
            IOMsg ioMsg = null;
            ioMsg = CreateSubIOMsg(ioType);
            // The caller passes the request type, so the stored type is the one after it.
            ioMsg.InitRsp(ioType + 1, data);
            return ioMsg;
        }

        private static IOMsg CreateSubIOMsg(IOTYPE ioType)
        {
            IOMsg ioMsg = null;
            if (ioType.ToString().Contains("RSP"))  //判断类型
            {
                // Stepping a response type back to its request value makes both share one
                // subclass.
                ioType = ioType - 1;                //后面的相应类都不用管理，否则，重用IOMsg子类会导致数据双份
            }
            // A type without a remark gets a plain IOMsg, and only NONE does so without a warning.
            if(ioType.GetRemark() == null)
            {
                if (ioType != IOTYPE.NONE)
                {
                    Debug.LogWarning(ioType.ToString() + "Doesn't has a Remark!");
                }
                ioMsg = new IOMsg();
                return new IOMsg();
            }
            // For example, a remark kind of SETPROP gives "HardwareInterface.USB.SETPROPIOMsg".
            // Activator needs the public parameterless constructor each subclass declares, and
            // Type.GetType with a name lacking an assembly searches only the calling assembly and
            // mscorlib.
            string type = typeof(IOMsg).Namespace + "." + ioType.GetRemarkData<IOCMDTYPE>().ToString() + "IOMsg";   //获取类型
            ioMsg = (IOMsg)Activator.CreateInstance(Type.GetType(type));          //创建实例
            return ioMsg;
        }
        #endregion

        #region 为子IOMsg提供获取一些通用参数的方法
        /// <summary>
        /// Names of the response header fields. The number on CMD is the count of line breaks that
        /// come before the command payload.
        /// </summary>
        public enum RSPCMDTYPE
        {
            [Remark("pin", 0)]
            PIN,
            [Remark("cmdfrom", 1)]
            CMD_FROM, 
            [Remark("cmdseq", 2)]
            CMD_SEQ,    
            [Remark("cmd_type", 3)]
            CMD_TYPE,
            [Remark("cmd_num", 4)]
            CMD_NUM,     
            [Remark("cmd", 5)]    //设置等RSP无此标识，但rsp也存在， 将其与其他标识等同处理
            CMD
        }
        public string GetParamaValue(RSPCMDTYPE rspCmdType = RSPCMDTYPE.CMD)
        {
            return GetParamValueFromData(data, rspCmdType);
        }
        #endregion

        #region 声明与初始化请求与相应IOmsg，Format格式化发送IOMsg
        protected static string RT = "\r\n";
        public virtual string Format()
        {
            // For a request with two commands the header is "pin:222222", "cmdfrom:phone",
            // "cmdseq:<type value>", "cmd_type:<lowercase kind>" and "cmd_num:2", each ended by CR
            // LF.
            StringBuilder strResult = new StringBuilder().Append(pinPN + ':' + pin).Append(RT).Append(cmdfromPN + ':' + cmdfrom).Append(RT).
                            Append(cmdseqPN + ':' + cmdseq).Append(RT).Append(cmd_typePN + ':' + cmd_type).Append(RT).Append(cmd_numPN + ':' + cmd_num).Append(RT);
            if (listCMD != null)
            {
                string strCMD = string.Empty;
                foreach (string cmd in listCMD)
                {
                    // Every command, the last one included, is followed by ';', so "a" and "b"
                    // become "a;b;".
                    strCMD += cmd + ';';
                }
                strResult.Append(strCMD).Append(RT);
            }
            return strResult.ToString();
        }

        protected virtual void InitReq(IOTYPE ioType, params object[] paras)
        {
            this.ioType = ioType;
            string strRemarkInfo = ioType.GetRemarkInfo();
            if (strRemarkInfo != null)
            {
                listCMD = new List<string>();
                // Each '#'-separated segment of the remark becomes one command, and every segment
                // is given the same paras through the overridable CombineCMD.
                foreach (string x in strRemarkInfo.Split('#'))
                {
                    listCMD.Add(CombineCMD(x, paras));
                }
            }
        }

        protected virtual string CombineCMD(object cmd, params object[] paras)
        {
            return cmd.ToString();
        }

        static string ByteToStr(byte[] arrByte)
        {
            // Strips NUL characters at both ends so zero bytes in the buffer never reach the text
            // comparisons.
            return Encoding.UTF8.GetString(arrByte).Trim('\0');
        }

        protected virtual void InitRsp(IOTYPE ioType, byte[] data)
        {
            this.ioType = ioType;
            this.data = data;
            string strData = ByteToStr(data);
        }
        #endregion

        #region 私有获取私有IOMsg一些通用参数
        static string GetParamValueFromData(byte[] data, RSPCMDTYPE rspCmdType)
        {
            string strData = ByteToStr(data);
            string strName = string.Empty;
            string strValue = string.Empty;
            if (rspCmdType != RSPCMDTYPE.CMD)
            {
                // Splits on CR and on LF separately, which leaves empty pieces; those contain no
                // ':' and are skipped.
                foreach (string strNameValue in strData.Split(RT.ToCharArray()))
                {
                    if (strNameValue.Contains(":"))
                    {
                        strName = strNameValue.Split(':')[0];
                        if (strName == rspCmdType.GetRemarkInfo())
                        {
                            // Returns only the text between the first and second colon. If the
                            // name is never found, the result is the empty string.
                            strValue = strNameValue.Split(':')[1];
                            return strValue;
                        }
                    }
                }
            }
            else
            {
                int begin = 0;
                int n = 0;
                Debug.LogWarning(strData);
                // Counts CR LF pairs. Once the count reaches the number in the CMD remark (five),
                // the rest of the text is returned as the payload; with fewer line breaks the
                // result is empty.
                while ((begin = strData.IndexOf(RT, begin)) != -1)
                {
                    ++n;
                    begin += RT.Length;
                    if (n == rspCmdType.GetRemarkData<int>())
                    {
                        return strData.Substring(begin);

                    }
                }
            }
            return strValue;
        }
        #endregion

        #region ToString暂时不用考虑，包含Format
        public override string ToString()
        {
            return Format();
        }
        #endregion
    }
}
