namespace HardwareInterface.YJ
{
    /// <summary>
    /// What the YJ service keeps for one connection: a search starts a fresh one (Reset), and the
    /// first keepalive reply of a connection asks it for the camera's lens parameters.
    /// </summary>
    public class YJServiceManager
    {
        static YJServiceManager _Instance;

        public static YJServiceManager Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new YJServiceManager();
                }
                return _Instance;
            }
        }

        public static void Reset()
        {
            _Instance = null;
        }

        /// <summary>
        /// No YJ message carries lens parameters (REQ_GET_IQPARAM has no command text), so there is
        /// nothing to fetch: the renderer keeps the parameters it has.
        /// </summary>
        public void GetUVAndSave()
        {
        }
    }
}
