/*
 * Holds one Wi-Fi network as seen by the app: its name, optional password, signal strength,
 * authentication label, whether it is secured and whether it was saved. The fields are set through
 * the constructor and plain getters and setters, with no checks between them.
 */
using UnityEngine;
using System.Text;
namespace HardwareInterface
{
	public class RawWiFi {
		/// <summary>
		/// Signal level values from low to high; strength itself is a plain int, and this class
		/// does not limit it to these values.
		/// </summary>
		public const int LV_HIGH = 2;
		public const int LV_NORMAL = 1;
		public const int LV_LOW = 0;

		public static string STD_PREFIX = "SDV-";

		/// <summary>
		/// Authentication labels kept as static, non-readonly strings, so other code can reassign
		/// them at run time; this class never compares auth against them.
		/// </summary>
		public static string WEP = "WEP";
		
		public static string WPA = "WPA";
		
		public static string WPA2 = "WPA2";
		
		public static string OPEN = "OPEN";
		
		public static string WPA_WPA2 = "WPA/WPA2";
		
		private string name;
		
		private string password;
		
		private int strength;
		
		private string auth;
		
		private bool isSecured;
		
		private bool saved;
	   
		/// <summary>
		/// Initializes a new instance of the <see cref="RawWiFi"/> class.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="saved">If set to <c>true</c> saved.</param>
		/// <param name="strength">Strength.</param>
		/// <param name="auth">Auth.</param>
		/// <param name="isSecured">If set to <c>true</c> is secured.</param>
		public RawWiFi( string name,bool saved, int strength, string auth,bool isSecured) {

			this.name = name;
			this.saved = saved;
			this.strength = strength;
			this.auth = auth;
			this.isSecured = isSecured;
		}
		
		public string getName() {
			return name;
		}
		
		public void setName(string name) {
			this.name = name;
		}
		
		public string getPassword() {
			return password;
		}
		
		public void setPassword(string password) {
			this.password = password;
		}
		
		public int getStrength() {
			return strength;
		}
		
		public void setStrength(int strength) {
			this.strength = strength;
		}
		
		public string getAuth() {
			return auth;
		}
		
		public void setAuth(string auth) {
			this.auth = auth;
		}
		
		public bool getSecured() {
			return isSecured;
		}
		
		public void setSecured(bool isSecured) {
			this.isSecured = isSecured;
		}
		
		public bool isSaved() {
			return saved;
		}
		
		public void setSaved(bool saved) {
			this.saved = saved;
		}
		
		/// <summary>
		/// Builds a bracketed name=value summary for logging.
		/// </summary>
		public override string ToString() {
			return new StringBuilder().Append("CCWiFi [name=").Append(name).Append(", password=").Append(password)
					.Append(", strength=").Append(strength).Append(", auth=").Append(auth).Append(", isSecured=")
					.Append(isSecured).Append("]").ToString();
		}
	}
}
