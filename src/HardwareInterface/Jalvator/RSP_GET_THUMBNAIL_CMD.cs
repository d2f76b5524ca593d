/*
 * Finishes a thumbnail download started by REQ_GET_THUMBNAIL_CMD. The reply stops the data client.
 * Once the file is written, the callback clears the queue's hold state, converts a video's .h264
 * download into the thumbnail image and deletes it, then notifies the file's listener.
 */
using Utils;
using System.IO;
using CoreFramework;
using UnityEngine;

namespace HardwareInterface.Jalvator
{
    public class RSP_GET_THUMBNAIL_CMD : HardwareInterface.RSP_GET_THUMBNAIL_CMD
    {
        public override void ProcessRsp(object data)
        {
            JalvatorService.instance.datClient.StopReceive(OnWriteFile);
        }

        private void OnWriteFile()
        {
            Debug.LogFormat("OnWriteFile");
            RawFile currentReqFile = REQ_GET_THUMBNAIL_CMD.currentReqFile;
            REQ_GET_THUMBNAIL_CMD.coroutineQueue.ClearHoldState();
            // Photos were downloaded straight to the thumbnail path, so they need no conversion.
            if (currentReqFile.getType() == RawFile.FileType.TYPE_PHOTO)
            {
            }
            else
            {
                int rylt = UNJni.UnityIdrToImage(REQ_GET_THUMBNAIL_CMD.currentThumbDLPathName, currentReqFile.getThumbLocal());
                File.Delete(REQ_GET_THUMBNAIL_CMD.currentThumbDLPathName);
            }

            if (currentReqFile._ThumbnailListener != null)
            {
                currentReqFile._ThumbnailListener.OnThumbnailFileReady(currentReqFile.getThumbLocal());
            }
            else
            {
                Debug.LogFormat("file thumbListener no callback");
            }
				
            base.ProcessRsp(null);
        }
        
    }
}
