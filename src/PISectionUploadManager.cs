/*
 * Uploads a local file to a share server in fixed-size chunks, then registers it for sharing and
 * reports the outcome through a callback. StartUpload fetches a time-based token, and FileState
 * then asks the server whether the file hash is already present. If the file is complete it goes
 * straight to DoShare. Otherwise DoUploadAllSection posts each chunk in turn through
 * DoUploadOneSection, and the response to the final chunk starts DoShare. DoShare polls until the
 * resource is ready and then calls the stored done callback. Fields such as _Token,
 * _CurrentSection, _Cut and _Cancle carry state between these coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PISectionUploadManager : MonoSingleton<PISectionUploadManager>
{
    /// <summary>
    /// _Cut is set when a chunk fails. Together with _Cancle it makes the next DoUploadAllSection
    /// start at _CutValue, the chunk index that FileState read from the server.
    /// </summary>
    public bool _Cut ;
    public bool _Cancle ;
    /// <summary>
    /// Set by FileState to true when chunks must be uploaded, which makes DoUploadAllSection open
    /// the UploadView.
    /// </summary>
    public bool isShow;
    public int _CurrentSection ;
    public int _CutValue ;
    /// <summary>
    /// Upload progress as the number of chunks done over the total, set before each chunk is sent,
    /// so this loop leaves it below 1.
    /// </summary>
    public float process;

    /// <summary>
    /// Each request URL is _Server followed by one of the command paths below; Awake fills _Server.
    /// </summary>
    public string _Server = string.Empty;
    public string _ShareInfoCmd = "/api/pano/share";
    public string _SupplementCmd = "/api/pano/supplement";
    public string _UploadCmd = "/api/pano/upload";
    public string _FileStateCmd = "/api/pano/file";
    public string _ServerTimeCmd = "/api/pano/gettime";

    /// <summary>
    /// Chunk size in bytes, 204800; only the last chunk may be shorter.
    /// </summary>
    public int _SectionSize = 200 * 1024;
    public string _Token = string.Empty;
    public string type = string.Empty;
    private string _channel = "1";

    public long ServerTime;
    /// <summary>
    /// Receives the result, the share URL and the picture. StartUpload sets it, and DoShare and
    /// TakeCancle invoke it.
    /// </summary>
    private Action<UploadRet, string, string> _DoneCB;
    /// <summary>
    /// long.MaxValue means the server clock offset is not known yet; GetToken fetches the server
    /// time while this sentinel is still set.
    /// </summary>
    public long TimeDiff = long.MaxValue;

    private void Awake()
    {
        // When the config lookup hands back the key text itself, the server address is taken from
        // AppSettings instead.
        _Server = Singleton<AppInfoConfig>.Instance.GetValueByKey("SHARE_SERVER");
        if (_Server == "SHARE_SERVER")
        {
            _Server = AppSettings.Get("ShareServer", "http://media-upload.example");
        }
    }

    /// <summary>
    /// Splits the bytes into _SectionSize chunks, with a shorter last chunk for the remainder.
    /// Example: 450000 bytes gives 450000/204800 = 2 full chunks with 40400 left over, so three
    /// chunks of 204800, 204800 and 40400 bytes. An empty array gives no chunks, so the upload loop
    /// sends nothing.
    /// </summary>
    private List<byte[]> GetFileSections(byte[] filedata)
    {
        List<byte[]> result = new List<byte[]>();
        int sectionCount = filedata.Length / _SectionSize;
        int remain = filedata.Length % _SectionSize;
        if (remain > 0)
        {
            sectionCount += 1;
        }
        for (int i = 0; i < sectionCount; ++i)
        {
            int curSize = _SectionSize;
            if (i == sectionCount - 1 && remain > 0)
            {
                curSize = remain;
            }
            byte[] secData = new byte[curSize];
            Array.Copy(filedata, i * _SectionSize, secData, 0, curSize);
            result.Add(secData);
        }
        return result;
    }

    /// <summary>
    /// Returns the MD5 of the text's bytes in the platform default encoding as 32 uppercase hex
    /// digits, with the dashes that BitConverter inserts removed.
    /// </summary>
    public static string MD5Encrypt(string strText)
    {
        System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] result = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(strText));
        return System.BitConverter.ToString(result).Replace("-", string.Empty);
    }

    /// <summary>
    /// Builds a request token from the current Unix time in seconds, shifted to the server clock,
    /// and passes it to cb instead of returning it, so callers read it in the callback. The token
    /// is the first 16 hex digits of MD5(time text + key) followed by the time in hex. That hex is
    /// read as bytes and Base64-encoded, and the ASCII of that result is Base64-encoded again.
    /// </summary>
    public IEnumerator GetToken(Action<string> cb,string key ="YOUR_TOKEN_KEY")
    {
        // The epoch converted to local time, so subtracting it from the local DateTime.Now gives
        // seconds since the epoch.
        System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
        System.DateTime nowTime = System.DateTime.Now;

        // 客户端计算开始：
        long unixTime = (long)System.Math.Round((nowTime - startTime).TotalSeconds, System.MidpointRounding.AwayFromZero);

        // The server time is fetched only while the offset is unknown. If it comes back as 0 or
        // less, the offset stays unknown and the next call asks again.
        if (TimeDiff == long.MaxValue)
        {
            yield return StartCoroutine(GetServerTime());
            if (ServerTime > 0)
            {
                // Example: local 1000 and server 990 give TimeDiff 10, so a later local time of
                // 1000 is sent as 990.
                TimeDiff = unixTime - ServerTime;
            }
        }
        if (TimeDiff != long.MaxValue)
        {
            unixTime -= TimeDiff;
        }
        // The seconds are joined as decimal text in front of the key; for example, 255 with key K
        // hashes the text 255K.
        string origin = unixTime + key;
        string md5Value = MD5Encrypt(origin);

        // Example with unixTime 255: DecToHex gives FF, so afterAdd has 18 hex digits. These
        // become 9 bytes, then a 12-character Base64 string, then a 16-character final token.
        string first16 = md5Value.Substring(0, 16);
        string timeOX = DecToHex(unixTime.ToString());
        string afterAdd = first16 + timeOX;

        byte[] byteArray = strToToHexByte(afterAdd);
        string firstEnc = Convert.ToBase64String(byteArray);
        System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
        byte[] bytes = encoding.GetBytes(firstEnc);
        string secondEnc = Convert.ToBase64String(bytes);
        if (cb != null)
        {
            cb(secondEnc);
        }
    }

    /// <summary>
    /// Builds a type label from the file name and the remote device's factory show mode. A name
    /// containing .jpg anywhere gives picture, checked before .mp4, which gives video; any other
    /// name gives an empty label. The mode then appends _2 for RAW, _1 for Solo and _0 for any
    /// other mode. Example: clip.mp4 in Solo mode gives video_1.
    /// </summary>
    public string GetType(string fileName)
    {
        string _type = string.Empty;
        if (fileName.Contains(".jpg"))
        {
            // 是图片
            _type = "picture";
        }
        else if (fileName.Contains(".mp4"))
        {
            // 是视频
            _type = "video";
        }

        PanoBoardRenderMaterialManager.ESHOWMODE mode = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._FactoryShowMode;
        if (mode == PanoBoardRenderMaterialManager.ESHOWMODE.RAW)
        {
            _type += "_2";
        }
        else if (mode == PanoBoardRenderMaterialManager.ESHOWMODE.Solo)
        {
            _type += "_1";
        }
        else
        {
            _type += "_0";
        }
        return _type;
    }

    /// <summary>
    /// Removes spaces, then reads each pair of hex digits as one byte. Example: 3E8F gives the
    /// bytes 0x3E and 0x8F.
    /// </summary>
    private static byte[] strToToHexByte(string hexString)
    {

        hexString = hexString.Replace(" ", string.Empty);
        if ((hexString.Length % 2) != 0)
            hexString += " ";

        byte[] returnBytes = new byte[hexString.Length / 2];
        for (int i = 0; i < returnBytes.Length; i++)
        {
            returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
        }
        return returnBytes;
    }

    /// <summary>
    /// Maps a digit value from 10 to 15 to its hex letter; the strings 0 to 9 pass through
    /// unchanged.
    /// </summary>
    private static string ToHex(string x)
    {
        switch (x)
        {
            case "10":
                return "A";
            case "11":
                return "B";
            case "12":
                return "C";
            case "13":
                return "D";
            case "14":
                return "E";
            case "15":
                return "F";
            default:
                return x;
        }
    }

    /// <summary>
    /// Converts a decimal string to uppercase hex by pushing each remainder mod 16 and popping them
    /// back most significant first. Example: 1000 pushes 8, 14 and 3, then pops 3, E and 8 to give
    /// 3E8. Null, empty, zero or negative input gives 0. Text that is not a number throws from
    /// Convert.ToInt64.
    /// </summary>
    public static string DecToHex(string x)
    {
        if (string.IsNullOrEmpty(x))
        {
            return "0";
        }
        string ss = null;
        string tmp = null;
        long y = Convert.ToInt64(x);
        Stack s = new Stack();
        int n = 0;
        while (y > 0)
        {
            s.Push(Convert.ToString(y % 16));
            y = y / 16;
            n++;
        }
        while (s.Count != 0)
        {
            tmp = ToHex(Convert.ToString(s.Pop()));
            ss = ss + tmp;
        }
        if (string.IsNullOrEmpty(ss)) { ss = "0"; }
        return ss;
    }

    /// <summary>
    /// Returns the binary digits of an int written as a decimal number, adding each bit times a
    /// power of ten. Example: 5 gives 1 + 0*10 + 1*100 = 101. Zero or negative input gives 0.
    /// </summary>
    public static string DecToBin(string x)
    {
        string ss = null;
        int y = Convert.ToInt32(x);
        int n = 0;
        long tmp;
        long integ = 0;
        while (y > 0)
        {
            tmp = y % 2;
            y = y / 2;
            integ += tmp * (long)Mathf.Pow(10, n);
            n++;
        }
        ss = Convert.ToString(integ);
        return ss;
    }


    /// <summary>
    /// Stops every coroutine on this component, including chunk uploads and share polling, marks
    /// the upload as cancelled and reports canceled. _DoneCB must already be set when this is
    /// called.
    /// </summary>
    public void TakeCancle()
    {
        StopAllCoroutines();
        _Cancle = true;
        Debug.LogFormat("upload cancel");
        _DoneCB(UploadRet.canceled, string.Empty, string.Empty);

    }
    /// <summary>
    /// Must run as a coroutine. OnUploadGetToken stores the token before FileState reads _Token.
    /// onDone is stored once FileState has handled its reply; the chunk and share coroutines that
    /// FileState starts are not awaited and invoke _DoneCB only later.
    /// </summary>
    public IEnumerator StartUpload(string path, string md5, Action<UploadRet, string, string> onDone)
    {
        yield return GetToken(OnUploadGetToken);
        yield return StartCoroutine(FileState(path, md5, _Token));
        _DoneCB = onDone;
    }

    private void OnUploadGetToken(string token)
    {
        _Token = token;

    }

    /// <summary>
    /// Posts one chunk together with its index and the total chunk count; the url argument is
    /// replaced with _Server + _UploadCmd. The outcome reaches DoUploadAllSection through _Cut,
    /// which is set on a network error or status 1 and stops the loop. A JSON parse failure is only
    /// logged, so the loop goes on to the next chunk.
    /// </summary>
    private IEnumerator DoUploadOneSection(string url, string md5, string ext, string filename, int chunk, int chunks, byte[] filedata, string channel, int version, string token, string type)
    {
        url = _Server + _UploadCmd;
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("hash", md5);
        form.AddField("ext", ext);
        form.AddField("name", filename);
        form.AddField("chunk", chunk);
        form.AddField("chunks", chunks);
        form.AddBinaryData("file", filedata);
        form.AddField("channel", channel);
        form.AddField("version", version);
        form.AddField("token", token); ;
        form.AddField("type", type);

        UnityEngine.Networking.UnityWebRequest uploadwww = UnityEngine.Networking.UnityWebRequest.Post(url, form);
        yield return uploadwww.Send();

        if (uploadwww.isError)
        {
            MonoSingleton<UploadView>.Instance.Close();
            CoreFramework.UIViewSingleton<PIToastView>.Instance.ShowLocalizedText("view_warning_upload_interrupt");
            Debug.LogFormat("upload Error. url:{0} error:{1}",url,uploadwww.error);
            _Cut = true;
        }
        else
        {
            PostResponse postResponse = PostResponse.CreateFromJSON(uploadwww.downloadHandler.text);

            if (postResponse != null)
            {
                Debug.LogWarning(uploadwww.downloadHandler.text);
                // complete 0 means the server took this chunk and expects more. complete 1 means
                // the file is whole, so the URL the server returned is shared.
                if (postResponse.status == 0 && postResponse.complete == 0)
                {
                    Debug.LogFormat("upload Success not complete : postResponse:{0}",
                        uploadwww.downloadHandler.text);
                }
                else if (postResponse.status == 0 && postResponse.complete == 1)
                {
                    //得到token取分享链接
                    MonoSingleton<UploadView>.Instance.Close();
                    Debug.LogFormat("upload Success :" + postResponse);
                    // The share type is derived from the server's URL, whose extension picks
                    // picture or video.
                    type = GetType(postResponse.url);
                    Debug.LogWarning(type);
                    StartCoroutine(DoShare(type, "双目全景", "DESC", postResponse.url, string.Empty,channel,version,token));
                }
                else if (postResponse.status == 1)
                {
                    Debug.LogFormat("upload fail:response msg:{0}",postResponse.msg);
                    _Cut = true;
                }
                else
                {
                    // Any other status closes the upload view if its pre-instance exists; _Cut is
                    // left unchanged.
                    if (MonoSingleton<UploadView>.Instance._UploadPreInstance != null)
                    {
                        MonoSingleton<UploadView>.Instance.Close();
                    }
                }
            }
            else
            {
                Debug.LogFormat("Json parse error!");
            }
        }
    }

    /// <summary>
    /// Asks the server to create a share for an uploaded resource. ready is compared as the strings
    /// true and false. The ready branch reports url and pic through _DoneCB and resets
    /// _CurrentSection. Status 2 reports fail, and any other result only closes the upload view
    /// without calling _DoneCB.
    /// </summary>
    private IEnumerator DoShare(string type, string title, string desc, string resource, string thumb, string channel, int version, string token)
    {
        string url = _Server + _ShareInfoCmd;
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("type", type);
        form.AddField("title", title);
        form.AddField("desc", desc);
        form.AddField("resource", resource);
        form.AddField("thumb", thumb);
        form.AddField("channel", channel);
        form.AddField("version", version);
        form.AddField("token", token);

        UnityEngine.Networking.UnityWebRequest uploadwww = UnityEngine.Networking.UnityWebRequest.Post(url, form);
        yield return uploadwww.Send();

        if (uploadwww.isError)
        {
            Debug.LogFormat("Share Error. error:{0}", uploadwww.error);
        }
        else
        {
            PostResponse postResponse = PostResponse.CreateFromJSON(uploadwww.downloadHandler.text);

            if (postResponse != null)
            {

                Debug.LogWarning(uploadwww.downloadHandler.text);
                if (postResponse.status == 0 && postResponse.ready == "false")
                {
                    Debug.LogFormat("Share Success not complete : postResponse:{0}",
                        uploadwww.downloadHandler.text);
                    // The resource is not ready yet: the share is asked again a second later.
                    yield return new WaitForSeconds(1f);
                    // The retry runs in a new coroutine that is not awaited, so this one ends here
                    // and each poll is its own coroutine.
                    StartCoroutine(DoShare(type, title, desc, resource, thumb, channel, version, token));
                }
                else if (postResponse.status == 0 && postResponse.ready == "true")
                {
                    Debug.LogFormat("Share Success :" + postResponse);
                    _DoneCB(UploadRet.success, postResponse.url, postResponse.pic);
                    Debug.LogWarning("URL" + postResponse.url);
                    _CurrentSection = 0;


                }
                else if (postResponse.status == 2)
                {
                    Debug.LogFormat("Share fail:response msg:{0}", postResponse.msg);
                    _DoneCB(UploadRet.fail, string.Empty,string.Empty);
                }
                else
                {
                    if (MonoSingleton<UploadView>.Instance._UploadPreInstance != null)
                    {
                        MonoSingleton<UploadView>.Instance.Close();
                    }
                }
            }
            else
            {
                Debug.LogFormat("Json parse error!");
            }
        }
    }

    /// <summary>
    /// Posts an extra resource for an existing share id to the supplement path; the result is only
    /// logged and no callback is called.
    /// </summary>
    private IEnumerator ResourceAdd(string type, string shareid, string resource, string thumb, string channel, int version, string token)
    {
        string url = _Server + _SupplementCmd;
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("type", type);
        form.AddField("shareid", shareid);
        form.AddField("resource", resource);
        form.AddField("thumb", thumb);
        form.AddField("channel", channel);
        form.AddField("version", version);
        form.AddField("token", token);

        UnityEngine.Networking.UnityWebRequest uploadwww = UnityEngine.Networking.UnityWebRequest.Post(url, form);
        yield return uploadwww.Send();

        if (uploadwww.isError)
        {
            Debug.LogFormat("ResourceAdd Error. error:{0}", uploadwww.error);
        }
        else
        {
            PostResponse postResponse = PostResponse.CreateFromJSON(uploadwww.downloadHandler.text);

            if (postResponse != null)
            {

                Debug.LogWarning(uploadwww.downloadHandler.text);
                if (postResponse.status == 0)
                {
                    Debug.LogFormat("ResourceAdd Success : postResponse:{0}",
                        uploadwww.downloadHandler.text);
                }
                else if (postResponse.status == 2)
                {
                    Debug.LogFormat("ResourceAss fail:response msg:{0}", postResponse.msg);

                }

            }
            else
            {
                Debug.LogFormat("Json parse error!");
            }
        }
    }

    /// <summary>
    /// One shape for the JSON reply of every endpoint. JsonUtility fills matching public fields and
    /// leaves absent ones at 0 or null, so a reply with no status reads as status 0.
    /// </summary>
    public class PostResponse
    {
        public int status;
        public int complete;
        public string msg;
        public string url;
        public string pic;
        public string ready;
        public int time;
        public int chunk;
        /// <summary>
        /// Returns null when JsonUtility throws, after logging the message and the raw text;
        /// callers treat null as a parse error.
        /// </summary>
        public static PostResponse CreateFromJSON(string jsonString)
        {
            PostResponse postResponse = null;
            try
            {
                postResponse = JsonUtility.FromJson<PostResponse>(jsonString);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("{0} : {1}",e.Message, jsonString);
               
            }
            return postResponse;
        }

        /// <summary>
        /// Prints only status, complete, msg and url.
        /// </summary>
        public override string ToString()
        {
            return string.Format("PostResponse -> status :{0} complete :{1} msg:{2} url:{3}",status,complete,msg,url);
        }
    }

    /// <summary>
    /// The channel goes into every FileState request and is passed on to the chunk and share posts;
    /// it defaults to 1.
    /// </summary>
    public void SetChannel(string v)
    {
        _channel = v;
    }

    public string GetChannel()
    {
        return _channel;
    }

    /// <summary>
    /// 分块上传
    /// </summary>
    private IEnumerator FileState(string path, string md5, string token)
    {
        //文件状态检测
        string url = _Server + _FileStateCmd;
        // The name without its extension and the extension are sent separately; version is fixed
        // at 0 here and passed on to later requests.
        string filename = MiscHelper.getFileNameNoEx(path);
        string ext = MiscHelper.getExtensionName(path);
        string channel = GetChannel();
        int version = 0;

        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("hash", md5);
        form.AddField("ext", ext);
        form.AddField("channel", channel);
        form.AddField("version", version);
        form.AddField("token", token);

        UnityEngine.Networking.UnityWebRequest uploadwww = UnityEngine.Networking.UnityWebRequest.Post(url, form);
        yield return uploadwww.Send();

        if (uploadwww.isError)
        {
            Debug.LogFormat("FileState Error. error:{0}", uploadwww.error);
        }
        else
        {
            PostResponse postResponse = PostResponse.CreateFromJSON(uploadwww.downloadHandler.text);

            if (postResponse != null)
            {
                Debug.LogWarning(uploadwww.downloadHandler.text);
                // complete 0 means the file is absent or partly uploaded. The server's chunk value
                // is kept in _CutValue as the index to resume from after an interruption, and the
                // upload starts with the progress view shown.
                if (postResponse.status == 0 && postResponse.complete == 0)
                {
                    Debug.LogFormat("FileState Success not complete : postResponse:{0}",uploadwww.downloadHandler.text);
                    //Upload Main/////

                    isShow = true;
                    _CutValue = postResponse.chunk;
                    StartCoroutine(DoUploadAllSection(path, md5, ext, filename, channel, version));
                    Debug.Log(postResponse.chunk);
                }
                else if (postResponse.status == 0 && postResponse.complete == 1)
                {
                    Debug.LogFormat("FileState Success :" + postResponse);
                    type = GetType(postResponse.url);
                    ///已存在,直接Share.
                    isShow = false;
                    StartCoroutine(DoShare(type, "双目全景", "DESC", postResponse.url, string.Empty, channel, version,token));

                }
                else if (postResponse.status == 1)
                {
                    Debug.LogFormat("FileState fail:response msg:{0}",postResponse.msg);
                }
                else
                {
                    if (MonoSingleton<UploadView>.Instance._UploadPreInstance != null)
                    {
                        MonoSingleton<UploadView>.Instance.Close();
                    }
                }
            }
            else
            {
                Debug.LogFormat("Json parse error!");
            }
        }
    }

    /// <summary>
    /// 上传文件数据
    /// </summary>
    private IEnumerator DoUploadAllSection(string path, string md5, string ext, string filename, string channel, int version)
    {
        // The upload view opens only when FileState set isShow.
        if (isShow)
        {
            MonoSingleton<UploadView>.Instance.CreatView();
        }
        
        string url = _Server + _UploadCmd;
        // The whole file is read into memory before splitting; a missing path throws from
        // File.ReadAllBytes.
        byte[] filedata = System.IO.File.ReadAllBytes(path);
        List<byte[]> sections = GetFileSections(filedata);
        type = GetType(path);
        _CurrentSection = 0;
        if (_Cut)
        {
            // _CutValue is the server-reported chunk index; for example, 2 with _Cut set skips
            // chunks 0 and 1.
            _CurrentSection = _CutValue;
         
        }
        if (_Cancle)
        {
            _CurrentSection = _CutValue;
        }
        // Chunks are sent one at a time, each waiting for the previous one. _CurrentSection
        // starts at the first chunk unless an earlier upload was interrupted or cancelled.
        while (_CurrentSection < sections.Count)
        {

          


            byte[] secfiledata = sections[_CurrentSection];
            // A new token is fetched for every chunk, each carrying the time of its own request.
            yield return GetToken(OnUploadGetToken);           
            // Example: before chunk 1 of 3, process is 1/3, about 0.33.
            process = (float)_CurrentSection/(float)sections.Count;
            
            // _Cut is cleared before each chunk so that only this chunk's failure stops the loop.
            _Cut = false;
            yield return StartCoroutine(DoUploadOneSection(url, md5, ext, filename, _CurrentSection, sections.Count, secfiledata, channel, version, _Token,type));
            if (_Cut)
            {
                yield break;
            }
            _CurrentSection++;

        }
    }

    /// <summary>
    /// Posts an empty form and stores the reply's time field in ServerTime. On a network or parse
    /// error ServerTime keeps its previous value, and GetToken treats 0 as no server time.
    /// </summary>
    private IEnumerator GetServerTime()
    {
        string url = _Server + _ServerTimeCmd;

        UnityEngine.WWWForm form = new UnityEngine.WWWForm();

        UnityEngine.Networking.UnityWebRequest uploadwww = UnityEngine.Networking.UnityWebRequest.Post(url, form);
        yield return uploadwww.Send();

        if (uploadwww.isError)
        {
            Debug.LogFormat("FileState Error. error:{0}", uploadwww.error);
        }
        else
        {
            PostResponse postResponse = PostResponse.CreateFromJSON(uploadwww.downloadHandler.text);

            if (postResponse != null)
            {
                Debug.LogWarning(uploadwww.downloadHandler.text);
                ServerTime = postResponse.time;

            }
        }
    }
}
