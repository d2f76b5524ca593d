/*
 * Builds text requests for the camera and parses its text replies. CreateReqMsg picks a subclass
 * from the IOTYPE's Remark. InitReq then splits the Remark command template on '#' and passes each
 * piece through the virtual CombineCMD, which subclasses override to insert parameters. Format
 * writes five key:value header lines and a ';'-joined command line. CreateRspMsg reads the cmdseq
 * header from the raw bytes, maps it to the next IOTYPE value, builds the matching subclass and
 * stores the bytes for StrData and GetParamaValue, so requests and replies are paired through the
 * numeric IOTYPE order.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace HardwareInterface.RZ
{
    // IO protocol message
    public class IOMsg
    {
        /* 私有成员变量 Begin */
        protected IOTYPE ioType;
        /// <summary>
        /// Raw reply bytes, set by InitRsp; a message built by CreateReqMsg keeps this null.
        /// </summary>
        protected byte[] data;
        /// <summary>
        /// Command strings for a request. It is null when the IOTYPE has no Remark info; then
        /// cmd_num reports 1 and Format writes no command line.
        /// </summary>
        protected List<string> listCMD;
        /* 私有成员变量 End */

        /* 私有成员函数 Begin */
        protected IOCMDTYPE GetCMDType()
        {
            // The IOCMDTYPE stored as the IOTYPE's Remark data supplies both the lower-cased
            // cmd_type header and the subclass name chosen in CreateSubIOMsg.
            return EnumExtension.GetRemarkData<IOCMDTYPE>(this.ioType);
        }
        /* 私有成员函数 End */

        #region property
        // IO type
        protected static string pinPN = "pin";
        protected static string cmdfromPN = "cmdfrom";
        protected static string cmdseqPN = "cmdseq";
        protected static string cmd_typePN = "cmd_type";
        protected static string cmd_numPN = "cmd_num";

        // message, line return
        protected static string RT = "\r\n";

        // 枚举定义服务端应答命令 CMD
        public enum RSPCMDTYPE
        {
            /// <summary>
            /// pin
            /// </summary>
            [Remark("pin", 0)]
            PIN = 0,
            /// <summary>
            /// cmdfrom
            /// </summary>
            [Remark("cmdfrom", 1)]
            CMD_FROM = 1,
            /// <summary>
            /// cmdseq
            /// </summary>
            [Remark("cmdseq", 2)]
            CMD_SEQ = 2,
            /// <summary>
            /// cmd_type
            /// </summary>
            [Remark("cmd_type", 3)]
            CMD_TYPE = 3,
            /// <summary>
            /// cmd_num
            /// </summary>
            [Remark("cmd_num", 4)]
            CMD_NUM = 4,
            /// <summary>
            /// cmd
            /// </summary>
            [Remark("cmd", 5)]
            CMD = 5,
        }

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
            // The sequence number sent is the IOTYPE's numeric value, and CreateRspMsg reads it
            // back from the reply to recover the response type.
            get { return (int)this.ioType; }
        }
        protected string cmd_type
        {
            get { return this.GetCMDType().ToString().ToLower(); }
        }
        protected int cmd_num
        {
            get { return this.listCMD == null? 1 : this.listCMD.Count; }
        }
        public IOTYPE IOType
        {
            get { return this.ioType; }
        }
        public string StrData
        {
            // Decodes data on every read. For a request message data is null, and
            // Encoding.GetString throws ArgumentNullException on a null array.
            get { return ByteToStr(this.data); }
        }
        #endregion



        #region 创建请求信息，创建响应信息
        /// <summary>
        /// 创建Req型IOMsg
        /// </summary>
        /// <param name="oIoType">oIoType</param>
        /// <param name="paras">..</param>
        /// <returns></returns>
        public static IOMsg CreateReqMsg(object oIoType, params object[] paras)
        {
            IOTYPE ioType = oIoType.ConvertTo<IOTYPE>();
            // The subclass must exist before InitReq runs, because InitReq calls the virtual
            // CombineCMD that the subclass overrides to fill in paras.
            IOMsg ioMsg = CreateSubIOMsg(ioType);

            ioMsg.InitReq(ioType, paras);

            return ioMsg;
        }

        /// <summary>
        /// 创建Rsp型IOMsg
        /// </summary>
        /// <param name="data">data</param>
        /// <returns></returns>
        public static IOMsg CreateRspMsg(byte[] data)
        {
            IOTYPE ioType = IOTYPE.NONE;
            IOMsg ioMsg = null;

            if (UnityEngine.Application.isEditor)
            {
            }

            // Example: a reply containing cmdseq:10 becomes IOTYPE 11, the value after the
            // request's. A reply with no cmdseq but containing model_infotm becomes
            // RSP_GET_CONFIG, and any other reply keeps NONE.
            string strRspCmdSeq = GetParamValueFromData(data, IOMsg.RSPCMDTYPE.CMD_SEQ);
            if (!strRspCmdSeq.IsNullOrEmpty())
            {
                //响应的IOTYPE为请求的IOTYPE枚举中下一个
                ioType = (IOTYPE)(strRspCmdSeq.ToInt() + 1);
            }
            else if (ByteToStr(data).Contains("model_infotm"))
            {
                //获取ConfigItemGroup
                ioType = IOTYPE.RSP_GET_CONFIG;
            }

            ioMsg = CreateSubIOMsg(ioType);
            ioMsg.InitRsp(ioType, data);
            return ioMsg;
        }
        /// <summary>
        /// 创建响应消息类的实例
        /// </summary>
        /// <param name="ioType">IO类型</param>
        /// <param name="data">IO数据</param>
        /// <returns>用于响应消息的反馈。</returns>
        public static IOMsg CreateRspMsg(IOTYPE ioType, byte[] data)
        {
            IOMsg ioMsg = null;
            ioMsg = CreateSubIOMsg(ioType);
            // ioType here is the request type. CreateSubIOMsg receives it unchanged, and the
            // stored type is advanced by one to the response entry.
            ioMsg.InitRsp((IOTYPE)((int)ioType + 1), data);
            return ioMsg;
        }

        private static IOMsg CreateSubIOMsg(IOTYPE ioType)
        {
            IOMsg ioMsg = null;
            // A response type is stepped back one value to its request entry, so both directions
            // share the request's Remark and subclass; this relies on each RSP value directly
            // following its REQ in IOTYPE.
            if (ioType.ToString().Contains("RSP"))//如果Key值中包含RSP，即说明为Rsp型IOMsg
            {
                ioType = (IOTYPE)((int)ioType - 1);
            }

            // With no Remark the result is a plain IOMsg, whose CombineCMD uses template pieces
            // verbatim.
            if (ioType.GetRemark() == null)
            {
                if (ioType != IOTYPE.NONE)
                {
                    UnityEngine.Debug.LogWarning(ioType.ToString() + "Doesn't has a Remark!");
                }
                ioMsg = new IOMsg();

                return new IOMsg();
            }

            // Example: an IOCMDTYPE value named SETPROP gives HardwareInterface.RZ.SETPROPIOMsg.
            // Type.GetType with no assembly name searches only the calling assembly and mscorlib,
            // and a null type makes Activator.CreateInstance throw ArgumentNullException.
            string className = typeof(IOMsg).Namespace + "." + EnumExtension.GetRemarkData<IOCMDTYPE>(ioType).ToString() + "IOMsg";

            ioMsg = (IOMsg)Activator.CreateInstance(Type.GetType(className));

            return ioMsg;
        }
        #endregion

        /// <summary>
        /// 获取响应信息中指定的参数值
        /// </summary>
        /// <param name="rspCmdType">参数类型</param>
        /// <returns>参数值</returns>
        public string GetParamaValue(IOMsg.RSPCMDTYPE rspCmdType = IOMsg.RSPCMDTYPE.CMD)
        {
            // Defaults to CMD, which returns the command text after the header lines instead of a
            // single header value.
            return GetParamValueFromData(data, rspCmdType);
        }

        /// <summary>
        /// 生成消息字符串
        /// </summary>
        /// <returns></returns>
        public virtual string Format()
        {
            StringBuilder strBuider = new StringBuilder();

            // Each header is written as key:value followed by CRLF, e.g. cmdseq:10 for an IOTYPE
            // whose value is 10, in this fixed order.
            strBuider.Append(pinPN + ':' + pin).Append(RT)
                .Append(cmdfromPN + ':' + cmdfrom).Append(RT)
                .Append(cmdseqPN + ':' + cmdseq).Append(RT)
                .Append(cmd_typePN + ':' + cmd_type).Append(RT)
                .Append(cmd_numPN + ':' + cmd_num).Append(RT);


            if (this.listCMD != null)
            {
                string combineCMD = string.Empty;
                foreach (string cmd in listCMD)
                {
                    // Every command gets a trailing ';', including the last: commands a and b give
                    // a;b; followed by CRLF.
                    combineCMD += cmd + ";";
                }
                strBuider.Append(combineCMD).Append(RT);
            }

            return strBuider.ToString();
        }

        #region 通用方法

        /// <summary>
        /// 第一次初始化消息对象
        /// </summary>
        /// <param name="ioType">IO类型</param>
        protected virtual void InitReq(IOTYPE ioType, params object[] paras)
        {
            this.ioType = ioType;

            // The Remark info is the command template, and '#' separates several commands. Each
            // piece goes through CombineCMD with the same paras, so "x#y" yields two entries and
            // cmd_num 2.
            string oriCmd = ioType.GetRemarkInfo();

            if (oriCmd != null)
            {
                listCMD = new List<string>();
                string[] oriCmdArr = oriCmd.Split('#');

                foreach (string cmd in oriCmdArr)
                {
                    listCMD.Add(CombineCMD(cmd, paras));
                }
            }
        }
        /// <summary>
        /// 获取融合器材信息后，合并CMD
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        protected virtual string CombineCMD(object cmd, params object[] paras)
        {
            // The base version ignores paras and returns the template piece as is.
            return cmd.ToString();
        }
        /// <summary>
        /// 将字节数组转换成字符串形式。
        /// </summary>
        /// <param name="arrByte">字节数组</param>
        /// <returns>转换后的字符串格式数据</returns>
        static private string ByteToStr(byte[] arrByte)
        {
            // Decodes UTF-8 and strips NUL characters from both ends, so trailing zero bytes in
            // the array do not appear in the text.
            return Encoding.UTF8.GetString(arrByte).Trim('\0');
        }
        /// <summary>
        /// 第二次初始化消息对象
        /// </summary>
        /// <param name="ioType">IO类型</param>
        /// <param name="data">数据</param>
        protected virtual void InitRsp(IOTYPE ioType, byte[] data)
        {
            this.ioType = ioType;
            this.data = data;
            string strData = ByteToStr(data);
        }
        #endregion

        /// <summary>
        /// 获取响应信息中指定的参数值
        /// </summary>
        /// <param name="data">响应信息片段</param>
        /// <param name="rspCmdType">响应信息的类型</param>
        /// <returns>参数值</returns>
        static private string GetParamValueFromData(byte[] data, IOMsg.RSPCMDTYPE rspCmdType)
        {
            string receiveValue = ByteToStr(data);
            string key = string.Empty;
            string value = string.Empty;

            //响应信息中指定的参数值
            if (rspCmdType != IOMsg.RSPCMDTYPE.CMD)
            {
                // Splitting on '\r' and '\n' as separate characters leaves empty entries, which
                // the ':' check skips. Example: "cmdseq:10\r\n" with CMD_SEQ returns "10"; only
                // the text between the first and second ':' is returned.
                foreach (string keyValuePair in receiveValue.Split(RT.ToCharArray()))
                {
                    if (keyValuePair.Contains(":"))
                    {
                        key = keyValuePair.Split(':')[0];
                        if (key == rspCmdType.GetRemarkInfo())
                        {
                            value = keyValuePair.Split(':')[1];
                            return value;
                        }
                    }
                }
            }
            else
            {

                int index = 0;//找到的字符串位置（下标）　
                int count = 0;//统计匹配个数　
                UnityEngine.Debug.LogWarning(receiveValue);
                //循环找出所有匹配字符串　
                while ((index = receiveValue.IndexOf(RT, index)) != -1)
                {
                    count++;
                    index += RT.Length;
                    if (count == rspCmdType.GetRemarkData<int>())
                    {
                        return receiveValue.Substring(index);
                    }
                }
            }
            // Returns an empty string when the key is absent or there are too few line breaks.
            return value;
        }


        public override string ToString()
        {
            return this.Format();
        }
    }
}
