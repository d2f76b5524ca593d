/*
 * Fills the photo-quality and video-resolution command templates with the resolution text for an
 * index; other property types use the base template unchanged.
 */
namespace HardwareInterface.RZ
{
    public class SETPROPIOMsg : IOMsg
    {
        public SETPROPIOMsg()
        {
        }

        protected override string CombineCMD(object cmd, params object[] paras)
        {
            if (this.ioType == IOTYPE.REQ_SET_PHOTO_QUALITY)
            {
                // paras[0] must be a boxed int, or the cast throws InvalidCastException. An index
                // outside 0..1 leaves the text empty; index 0 formats the template with 3008x1504.
                int curIndex = (int)paras[0];
                string imageQuality = string.Empty;
                switch (curIndex)
		        {
                    case 0:
                        imageQuality = "3008x1504";
			            break;
                    case 1:
                        imageQuality = "1920x960";
                        break;
                }

                return string.Format(IOTYPE.REQ_SET_PHOTO_QUALITY.GetRemarkInfo(), imageQuality);
            }
            else if (this.ioType == IOTYPE.REQ_SET_RECORDER_QUALITY)
            {
                // Indices 0..3 follow the order RSP_GET_CONFIG_CMD uses when it maps
                // video.resolution; e.g. 1 becomes 1472x736@60.
                int curIndex = (int)paras[0];
                string videoResolution = string.Empty;
                switch (curIndex)
                {
                    case 0:
                        videoResolution = "1920x960";
                        break;
                    case 1:
                        videoResolution = "1472x736@60";
                        break;
                    case 2:
                        videoResolution = "1472x736";
                        break;
                    case 3:
                        videoResolution = "960x480";
                        break;
                }

                return string.Format(IOTYPE.REQ_SET_RECORDER_QUALITY.GetRemarkInfo(), videoResolution);
            }
            return base.CombineCMD(cmd);
        }
    }
}
