/*
 * Builds and parses text-based hardware I/O messages whose layout comes from the remark template
 * attached to each IOTYPE value, a format string with single-digit placeholders such as {0}.
 * Requests fill the template with string.Format, and FormatToReqData turns the result into bytes.
 * Incoming bytes are decoded as UTF-8 and compared with every remarked template in enum order to
 * find their IOTYPE, then wrapped in a response message. Parameters are read back out of the
 * decoded text with look-behind and look-ahead regexes built from the literal pieces of the same
 * template.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using HardwareInterface.TQ;

namespace HardwareInterface
{
    public class IOMsg
    {
        /// <summary>
        /// Set by InitReq or InitRsp; it selects the template that GetParam and GetParamCount parse
        /// against.
        /// </summary>
        protected IOTYPE ioType;
        /// <summary>
        /// Filled template text of a request; it stays unset when the IOTYPE has no remark or
        /// formatting throws.
        /// </summary>
        protected string reqCMD;

        /// <summary>
        /// Raw response bytes; StrData decodes them again on every read.
        /// </summary>
        protected byte[] data;
        public string StrData
        {
            get
            {
                return ByteToStr(data);
            }
        }

        public IOTYPE IOType
        {
            get
            {
                return ioType;
            }
        }

        /// <summary>
        /// oIoType goes through ConvertTo&lt;IOTYPE&gt;, and paras fill the template placeholders
        /// in order.
        /// </summary>
        public static IOMsg CreateReqMsg(object oIoType, params object[] paras)
        {
            IOTYPE ioType = oIoType.ConvertTo<IOTYPE>();
            IOMsg msg = new IOMsg();
            msg.InitReq(ioType, paras);
            return msg;
        }

        /// <summary>
        /// Returns null instead of a message when the bytes match no remarked template.
        /// </summary>
        public static IOMsg CreateRspMsg(byte[] data)
        {
            IOTYPE ioType = GetRSPRelateIOTYPE(data);
            if (ioType == IOTYPE.NONE)
            {
                return null;
            }
            else
            {
                IOMsg msg = new IOMsg();
                msg.InitRsp(ioType, data);
                return msg;
            }
        }

        /// <summary>
        /// Builds a response locally from the template and parameters; a FormatException from a
        /// template needing more parameters than given is not caught here.
        /// </summary>
        public static IOMsg CreateRspMsg(IOTYPE ioType, params object[] inputparams)
        {
            IOMsg msg = new IOMsg();
            byte[] data = CombineCMD(EnumExtension.GetRemarkInfo(ioType), inputparams).ToByte();
            msg.InitRsp(ioType, data);
            return msg;
        }

        /// <summary>
        /// Expects InitReq to have run through CreateReqMsg; the bytes are whatever ToByte produces
        /// from the filled template.
        /// </summary>
        public byte[] FormatToReqData()
        {
            return reqCMD.ToByte();
        }

        protected virtual void InitReq(IOTYPE ioType, params object[] paras)
        {
            this.ioType = ioType;
            // get msg by remark msg
            string cmd = EnumExtension.GetRemarkInfo(ioType);
            if (cmd != null)
            {
                try
                {
                    // string.Format throws FormatException when the template uses an index beyond
                    // paras, e.g. "{1}" with one argument; the catch logs it and reqCMD is left
                    // unset.
                    reqCMD = CombineCMD(cmd, paras);
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError(ioType.ToString() + "  \r\n" + ex);
                }
            }
        }

        protected static string CombineCMD(string cmd, params object[] paras)
        {
            return string.Format(cmd, paras);
        }

        protected virtual void InitRsp(IOTYPE ioType, byte[] data)
        {
            this.ioType = ioType;
            this.data = data;
        }

        static string ByteToStr(byte[] arrByte)
        {

            //代码指定 使用UTF8编码区解析msg
            if (arrByte != null)
            {
                // Trim('\0') strips NUL padding at both ends, e.g. a buffer holding "OK\0\0"
                // yields "OK".
                return System.Text.Encoding.UTF8.GetString(arrByte).Trim('\0');

            }
            // Null input is logged and treated as empty text, so matching and parameter lookups
            // see an empty string.
            UnityEngine.Debug.LogError("Null Array !");
            return string.Empty;
        }

        /// <summary>
        /// 通过消息配置文件的备注匹配RSP消息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IOTYPE GetRSPRelateIOTYPE(byte[] data)
        {
            string info = ByteToStr(data);

            System.Type enumType = typeof(IOTYPE);

            // Enum.GetValues returns values in ascending numeric order, so when two templates
            // match the same text the lower-valued IOTYPE wins; a template that is only a
            // placeholder matches any text.
            foreach (var item in System.Enum.GetValues(enumType))
            {
                string key = System.Enum.GetName(enumType, item);

                IOTYPE enumValue = (IOTYPE)item;


                //无备注 则不是rsp 暂时不匹配
                if (!EnumExtension.HasRemark(enumValue)) continue;


                string demoInfo = EnumExtension.GetRemarkInfo(enumValue);
                if (demoInfo.IsNullOrEmpty()) continue;

                if (IsMatch(info, demoInfo))
                {
                    return enumValue;
                }
            }

            UnityEngine.Debug.LogWarning("Can't Find IOTYPE that Match RSP Msg:\r\n" + info);

            return IOTYPE.NONE;
        }

        static bool IsMatch(string info, string demoInfo)
        {
            // Each single-digit placeholder becomes a wildcard, e.g. "A{0}B" becomes ^A[\s\S]*B$.
            // The rest of the template is escaped, so it matches as plain text.
            demoInfo = new Regex(@"\\\{\d}").Replace(Regex.Escape(demoInfo), @"[\s\S]*");
            demoInfo = "^" + demoInfo + "$";
            // Because of the anchors, a template without placeholders must equal the whole decoded
            // text.
            return new Regex(demoInfo).IsMatch(info);
        }

        #region 解析格式化消息


        /// <summary>
        /// Matches a placeholder of exactly one digit; "{10}" does not match and stays part of the
        /// literal text.
        /// </summary>
        const string placeHolder = @"{\d}";
        public string GetParam(int index)
        {
            return GetParam(StrData, ioType, index);
        }

        /// <summary>
        /// Lazy: each yielded value decodes StrData again and rebuilds the regexes.
        /// </summary>
        public IEnumerable<string> GetParams()
        {
            int paramCount = GetParamCount();

            for (int i = 0; i < paramCount; i++)
            {
                yield return GetParam(i);
            }
        }

        int GetParamCount()
        {
            // Counts literal pieces followed by a placeholder, e.g. "A{0}B{1}" gives A and B, so 2.
            // This equals the placeholder count only when the template starts with text and no two
            // placeholders touch.
            string template = EnumExtension.GetRemarkInfo(this.ioType);
            int pieceCount = Split(template, new Regex(placeHolder)).Length;
            return Regex.IsMatch(template, placeHolder + "$") ? pieceCount : pieceCount - 1;
        }
        public static string GetParam(string info, IOTYPE ioType, int index)
        {
            string demoInfo = EnumExtension.GetRemarkInfo((ioType));


            // arr holds the literal pieces around the placeholders, and index picks the value that
            // follows arr[index], so a template that starts with a placeholder shifts every index
            // by one.
            string[] arr = Split(demoInfo, new Regex(placeHolder));

            //解析到最后一个参数
            string valueStr = string.Empty;

            //判断 解析位置的 合法性
            if (index <= arr.Length - 1)
            {
                // Pieces are escaped and all earlier pieces anchor the start. The lazy .*? stops at
                // the next piece; the last value runs to the end of the line.
                string startFlag = Regex.Escape(arr[0]);
                // Example: template "A{0}B{1}" gives arr ["A","B"]; for info "AxxByy", index 0
                // builds (?<=A)(.*?)(?=B) and yields "xx", index 1 builds (?<=A.*?B)(.*) and
                // yields "yy".
                for (int i = 1; i <= index; i++)
                {
                    startFlag += @".*?" + Regex.Escape(arr[i]);
                }
                startFlag = @"(?<=" + startFlag + @")";
                //prev 一定有 
                //杜绝尾部
                string endFlag = index == arr.Length - 1 ? string.Empty : @"(?=" + Regex.Escape(arr[index + 1]) + @")";
                string capture = index == arr.Length - 1 ? @"(.*)" : @"(.*?)";

                //拼出切割成功
                System.Text.RegularExpressions.Match valueMatch = System.Text.RegularExpressions.Regex.Match(info, startFlag + capture + endFlag);

                //匹配该参数
                if (valueMatch.Groups.Count > 0)
                {
                    // The look-arounds are not part of the match, so group 0 is just the value;
                    // when nothing matches its Value is empty and "" is returned.
                    valueStr = valueMatch.Groups[0].Value;
                }
            }
            else
            {
                // An index past the last piece logs a warning and returns an empty string.
                UnityEngine.Debug.LogWarning(" index is out of range!");
            }
            return valueStr;
        }


        /// <summary>
        /// Returns the non-empty text between regex matches, e.g. "A{0}B{1}" gives ["A","B"] and
        /// "{0}{1}A" gives ["A"]; with isIncludeMatch the matched placeholders are added in
        /// between, in order.
        /// </summary>
        static string[] Split(string target, Regex regex, bool isIncludeMatch = false)
        {

            List<string> strArr = new List<string>();
            MatchCollection collection = regex.Matches(target);

            //记录当前的拿到最尾部的位置
            int lastIndex = 0;


            foreach (Match item in collection)
            {
                //拿到匹配到 替换{x}的 尾部的位置 ，
                if (item.Index != lastIndex)
                {
                    //拿到第1个参数
                    strArr.Add(target.Substring(lastIndex, item.Index - lastIndex));
                }

                lastIndex = item.Index + item.Length;      //停在PLACE参数位置 

                if (isIncludeMatch)
                {
                    strArr.Add(item.Value);
                }
            }


            // Text after the last match is kept, e.g. the "B" in "A{0}B".
            if (target.Length > lastIndex)
            {
                strArr.Add(target.Substring(lastIndex));
            }


            return strArr.ToArray();
        }






        #endregion



    }
}
