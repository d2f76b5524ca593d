/*
 * Describes one photo or video file known to the app: its name, size, local path, remote and
 * thumbnail URLs, cache path, creation time and a set of location flags. The type is chosen from
 * the file name's extension when the object is built, unless the caller marks it dynamic.
 * LocalExist and CacheExist check the disk and update the flags as a side effect, while
 * RemoteExist and Transfering only read flags that other code sets through AddLocation and
 * RemoveLocation. CompareTo orders files newest first, and static helpers turn creation times into
 * dash-separated strings and back.
 */
using UnityEngine;
using System.IO;
using System;

namespace HardwareInterface
{
	public class RawFile : IComparable< RawFile >{
		/// <summary>
		/// The values are bit values, so combined members such as VideoAndPhoto (3) and TYPE_ALL
		/// (7) can be built, though this enum carries no Flags attribute.
		/// </summary>
		public enum FileType {
			TYPE_PHOTO = 1,
			TYPE_VIDEO = 2,
			TYPE_DYNAMIC = 4,
			VideoAndPhoto = TYPE_PHOTO | TYPE_VIDEO,
			TYPE_ALL = TYPE_PHOTO | TYPE_VIDEO | TYPE_DYNAMIC,
			All = TYPE_ALL,
		}

		/// <summary>
		/// A file can be in several places at once; for example, Local | Cache gives 9, and
		/// removing Local leaves Cache (8).
		/// </summary>
		[Flags]
		public enum LocationFlags {
			None=0,
			Local=1,
			Remote=2,
			Transfer=4,
			Cache = 8,
		}
		
		/// <summary>
		/// Slash-separated lists that getFileTypeByFileName searches with string.Contains; both
		/// lower- and upper-case spellings are listed because that search is case-sensitive.
		/// </summary>
		public const string PHOTO = "jpg/JPG/jpeg/JPEG/png/PNG";
		
		public const string VIDEO = "mp4/MP4";
		
		public const string SOS = "SOS";
		
		public const int THUMB_WIDTH = 100;
		
		public const int THUMB_HEIGHT = 100;

		private LocationFlags LocationFlag = LocationFlags.None;
		
		public const string PARAM_NAMES = "param_names";
		
		public const string PARAM_URLS = "param_urls";
		
		public const string PARAM_INDEX = "param_index";
		
		private string name;
		
		private long size;
		
		private string location;
		
		private string url;
		
		private string thumbUrl;
		
		private string thumbLocal;
		
		private string cache;
		
		private string md5;
		
		private DateTime createtime;
		
		private object info;
		
		private FileType type;
		
		private bool isEditing;
		
		private bool isDownLoad;
		
		public bool isDirectDownload;

		public const int STATE_IN_MEDIA_DIR=2;

		public const int STATE_IN_DOWNLOAD_DIR = 1;

		public const int STATE_IN_INIT = 0;
		
		public object dynamicParam;

        public ThumbnailListener _ThumbnailListener;
		
		public RawFile( string name) {

			this.name = name;
			type = getFileTypeByFileName(this.name);
			this.size = 0;
			this.location = "";
			this.url = "";
			this.isEditing = false;
		}
		
		/// <summary>
		/// Same as the single-argument constructor, except that a true flag replaces the
		/// extension-based type with TYPE_DYNAMIC.
		/// </summary>
		public RawFile( string name,bool isDynamicType) {
			this.name = name;
			type = getFileTypeByFileName(this.name);
			if(isDynamicType)
			{
				type = FileType.TYPE_DYNAMIC;
			}
			this.size = 0;
			this.location = "";
			this.url = "";
			this.isEditing = false;
		}
		
		public bool getEditing() {
			return isEditing;
		}

        public string getThumbLocal()
        {
            return thumbLocal;
        }

        public void setThumbLocal(string thumbLocal)
        {
            this.thumbLocal = thumbLocal;
        }

		public string getThumbUrl()
		{
			return thumbUrl;
		}

		public void setThumbUrl(string thumbUrl)
		{
			this.thumbUrl = thumbUrl;
		}
		
		public void setEditing(bool isEditing) {
			this.isEditing = isEditing;
		}
		
		public string getName() {
			return name;
		}
		
		public void setName(string name) {
			this.name = name;
		}
		
		public long getSize() {
			return size;
		}
		
		public void setSize(long size) {
			this.size = size;
		}
		
		public string getLocation() {
			return location;
		}

		public void setLocation(string location) {
			this.location = location;
			if(string.IsNullOrEmpty(md5))
			{
			}
		}
		
		public string getUrl() {
			return url;
		}
		
		public void setUrl(string url) {
			this.url = url;
		}
		
		public DateTime getCreateTime() {
			return createtime;
		}
		
		public string getCreateTimeDayString()
		{
			return getCreateTimeDayString(createtime);
		}
		
		public string getCreateTimeDayTimeString()
		{
			return getCreateTimeDayTimeString(createtime);
		}
		
		public string getCacheFile()
		{
			return cache;
		}
		
		public void setCacheFile(string cacheLocal)
		{
			cache = cacheLocal;
		}
		
		/// <summary>
		/// Fields are not zero-padded, so month 3 and day 5 appear as 3 and 5;
		/// getCreateTimeByDayString reverses the format by splitting on '-'.
		/// </summary>
		public static string getCreateTimeDayString(DateTime dt) {
			return string.Format("{0}-{1}-{2}",dt.Year,dt.Month,dt.Day);
		}
		
		public static string getCreateTimeDayTimeString(DateTime dt) {
			return string.Format("{0}-{1}-{2}-{3}-{4}-{5}",dt.Year,dt.Month,dt.Day,dt.Hour,dt.Minute,dt.Second); 
			
		}
		
		/// <summary>
		/// Expects at least three dash-separated numeric parts. Fewer parts throw
		/// IndexOutOfRangeException, and non-numeric parts throw FormatException from
		/// Convert.ToInt32.
		/// </summary>
		public static DateTime getCreateTimeByDayString(string s)
		{
			string[] parm = s.Split(new char[]{'-'});
			return new DateTime(Convert.ToInt32(parm[0]),Convert.ToInt32(parm[1]),Convert.ToInt32(parm[2]));
		}
		
		/// <summary>
		/// Reads the six-part form made by getCreateTimeDayTimeString, in year, month, day, hour,
		/// minute, second order.
		/// </summary>
		public static DateTime getCreateTimeByDayTimeString(string s)
		{
			string[] parm = s.Split(new char[]{'-'});
			return new DateTime(Convert.ToInt32(parm[0]),Convert.ToInt32(parm[1]),Convert.ToInt32(parm[2]),Convert.ToInt32(parm[3]),Convert.ToInt32(parm[4]),Convert.ToInt32(parm[5]));
		}

		public void setCreateTime(int year, int month, int day, int hour, int minite, int sec) {
			createtime = new DateTime(year,month,day,hour,minite,sec);

		}
		
		public void setInfo(object info) {
			this.info = info;
		}
		
		public object getInfo() {
			return info;
		}
		
		public FileType getType() {
			return type;
		}


        /// <summary>
        /// Opens the file, hashes its whole content with MD5 and returns the 16-byte digest as 32
        /// lower-case hex characters; any exception is logged and null is returned.
        /// </summary>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, FileMode.Open);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                Debug.LogError("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
            return null;
        }
        public string getMd5()
        {
            return md5;
        }
        public void setType(FileType type)
		{
			this.type = type;
		}
		
		private string getFileNameByLocation(string location)
		{
			int lastIndex = location.LastIndexOfAny( new char[]{'/', '\\'} );
			if (lastIndex >= 0 && lastIndex < location.Length - 1) {
				return location.Substring (lastIndex+1);
			}
			return location;
		}
		/// <summary>
		/// Defaults to TYPE_PHOTO both when no extension is found and when the extension is in
		/// neither list; for example, a name whose extension is mp4 becomes TYPE_VIDEO.
		/// </summary>
		private FileType getFileTypeByFileName(string name)
		{
			FileType type = FileType.TYPE_PHOTO;
			string ext = HardwareInterfaceManager.getExtensionName(name);
			if(string.IsNullOrEmpty(ext))
			{ 
				return type;
			}
				
			if(PHOTO.Contains(ext))
			{
				type = FileType.TYPE_PHOTO;
			}
			else if(VIDEO.Contains(ext))
			{
				type = FileType.TYPE_VIDEO;
			}
			return type;
		}
		
		public string toString() {
			return "CCFile [name=" + name + ", size=" + size + ", location=" + location
				+ ", url=" + url + ", type=" + type + ", isEditing=" + isEditing
					+ "]";
		}
		
		public bool getDownLoad() {
			return isDownLoad;
		}
		
		public void setDownLoad(bool isDownLoad) {
			this.isDownLoad = isDownLoad;
		}

		/// <summary>
		/// Bitwise OR, so adding a flag that is already set changes nothing.
		/// </summary>
		public void AddLocation(LocationFlags loc)
		{
			LocationFlag |= loc;
		}

		public void RemoveLocation(LocationFlags loc)
		{
			// Clears only the bits in loc and keeps the rest.
			LocationFlag = LocationFlag & ~loc;
		}

		public bool Transfering()
		{
			return (LocationFlag & LocationFlags.Transfer) > 0;
		}

		/// <summary>
		/// Re-checks the disk on each call, so the Local flag follows whether a file currently
		/// exists at getLocation(), not what was set earlier.
		/// </summary>
		public bool LocalExist()
		{
			if(System.IO.File.Exists(getLocation()))
			{
				AddLocation(LocationFlags.Local);
			}
			else
			{
				RemoveLocation(LocationFlags.Local);
			}
			return (LocationFlag & LocationFlags.Local) > 0;
		}

		public bool RemoteExist()
		{
			return  (LocationFlag & LocationFlags.Remote) > 0;
		}

		/// <summary>
		/// Works like LocalExist, but for the cache path set through setCacheFile.
		/// </summary>
		public bool CacheExist()

		{
			if(System.IO.File.Exists(getCacheFile()))
			{
				AddLocation(LocationFlags.Cache);
			}
			else
			{
				RemoveLocation(LocationFlags.Cache);
			}
			return  (LocationFlag & LocationFlags.Cache) > 0;
		}

		public bool ExistInLocation(LocationFlags f)
		{
			return (LocationFlag & f)>0;
		}

		/// <summary>
		/// Inverted compare: an earlier creation time returns 1, so List.Sort puts the newest file
		/// first.
		/// </summary>
		public int CompareTo(RawFile obj){
			if(getCreateTime() < obj.getCreateTime()){
				return 1;
			}else if(getCreateTime() > obj.getCreateTime()){
				return -1;
			}
			return 0;
		}
        
        private void OnThumbnailReady(string url)
        {
            if (_ThumbnailListener != null)
            {
                _ThumbnailListener.OnThumbnailFileReady(url);
            }
        }
	}
}
