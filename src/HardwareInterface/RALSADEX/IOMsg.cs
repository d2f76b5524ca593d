/*
 * Holds one I/O control message as a session id, an optional uid, an IOTYPE, raw data bytes and a
 * length, exposed through get/set method pairs, with toString rendering them for logs.
 */
using System;
using System.Text;

namespace HardwareInterface {
	namespace RALSADEX {

		public class IOMsg {
			private int sid;
			private byte[] uid;
			private IOTYPE IOCtrlType;
			private byte[] data;
			private int len;

			public IOMsg(int sid, byte[] uid, IOTYPE IOCTRLType, byte[] data, int len) {
				this.sid = sid;
				this.uid = uid;
				this.IOCtrlType = IOCTRLType;
				this.data = data;
				this.len = len;
			}

			/// <summary>
			/// This constructor leaves uid null.
			/// </summary>
			public IOMsg(int sid, IOTYPE iOCtrlType, byte[] iOCtrlData, int iOCtrlDataSize) {
				this.sid = sid;
				this.IOCtrlType = iOCtrlType;
				this.len = iOCtrlDataSize;
				this.data = iOCtrlData;
			}


			/// <summary>
			/// Returns null for any input and builds no request.
			/// </summary>
			public static IOMsg CreateReqMsg(object oIoType, params object[] paras) {
				return null;
			}

			#region get/set
			public int getSid() {
				return sid;
			}

			public void setSid(int sid) {
				this.sid = sid;
			}

			public byte[] getUid() {
				return uid;
			}

			public void setUid(byte[] uid) {
				this.uid = uid;
			}


			public IOTYPE getIOCtrlType() {
				return IOCtrlType;
			}

			public void setIOCtrlType(IOTYPE IOCTRLType) {
				this.IOCtrlType = IOCTRLType;
			}

			public byte[] getData() {
				return data;
			}

			public void setData(byte[] data) {
				this.data = data;
			}

			public int getLen() {
				return len;
			}

			public void setLen(int len) {
				this.len = len;
			}
			#endregion get/set

			/// <summary>
			/// Named toString, so it does not override ToString. new char[1] holds one NUL, so NUL
			/// padding is trimmed; the whole data array is decoded, and len is printed but not used
			/// to cut it.
			/// </summary>
			public string toString() {
				string datastr = string.Empty;
				if (data != null) {
					datastr = System.Text.Encoding.UTF8.GetString (data).Trim (new char[1]);
				}
				return new StringBuilder ().Append ("[sid=").Append (sid).Append ("]")
					.Append ("[IOCtrlType=").Append (IOCtrlType).Append ("]")
					.Append ("[IOCtrlData=").Append (datastr).Append ("]")
					.Append ("[IOCtrlDataSize=").Append (len).Append ("]").ToString ();
			}

			/// <summary>
			/// Returns null for any input, typed as the LORVEVEX IOMsg.
			/// </summary>
			public static LORVEVEX.IOMsg SendIntValueCommond (object rawcmd, object[] inputparams) {
				return null;
			}
		}


	}

}
