/*
 * Converts a selected photo or video into a VR output file in a chosen folder. While enabled, the
 * singleton listens to RALSADEXFileItemView.OnTranscodeReady and runs ConvertToVRFile as a
 * coroutine for each event. That coroutine sets the file's cache path and waits for
 * PCProcessShareContent.GenContent. It then copies the photo result or inserts spatial metadata
 * into the video result, shows a completion dialog and finally sets AppMain.EscBtbn to true.
 * TestFilesConfigReader feeds the video files listed in TestFilesConfig through the same coroutine
 * one after another.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using HardwareInterface;
using CoreFramework;

namespace HardwareInterface
{
public class RalsadexMsg : MonoSingleton<RalsadexMsg>
{
	void OnEnable()
	{
		RALSADEXFileItemView.OnTranscodeReady += this.OnTranscodeReady;
	}

	void OnDisable()
	{
		RALSADEXFileItemView.OnTranscodeReady -= this.OnTranscodeReady;
	}

	public IEnumerator ConvertToVRFile(HardwareInterface.RawFile file, string dir)
	{
		yield return new WaitForSeconds(1);
		Debug.Log("11File name: " + file.getName());
		// The cache path is derived from the file-name part of the file's location.
		file.setCacheFile(MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetCachePath(Path.GetFileName(file.getLocation())));
		// The photo branch reads getCacheFile, and the video branch reads videoSavePath, only
		// after this coroutine has finished.
		yield return StartCoroutine(MonoSingleton<PCProcessShareContent>.Instance.GenContent(file));
		string _cachFilepath = file.getCacheFile(); 
		if (file.getType() == RawFile.FileType.TYPE_PHOTO) {
			string getNamepath = file.getName();
			string VrName = "VR_" + getNamepath;
			string ZMpath = dir + "/" + VrName + ".jpg";
			// File.Copy without overwrite throws IOException when the target exists, so an earlier
			// dir/VR_<name>.jpg is deleted first.
			if (File.Exists (ZMpath)) {
				File.Delete (ZMpath);
			}
			File.Copy (_cachFilepath, ZMpath);
			MonoSingleton<PIZMConfirmMessageViewManager>.Instance.Close();
			MonoSingleton<PIZMConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("convertion"),string.Empty,string.Empty, 
				                                                            Singleton<LocalizationConfig>.Instance.GetStringByName("convertion_complete"), false,0);
		}else if(file.getType() == RawFile.FileType.TYPE_VIDEO){
			// Cancellation and a missing video output both end the coroutine early. In that case
			// EscBtbn is set back to true before leaving.
			if (mCancleRecord) {
				AppMain.EscBtbn = true;
				yield break;
			}
			if (!File.Exists (PCProcessShareContent.videoSavePath)) {
				AppMain.EscBtbn = true;
				yield break;
			}
			string getNamepath = file.getName();
			string VrName = "VR_" + getNamepath;
			string ZMpath = dir + "/" + VrName + ".mp4";
			if (File.Exists (ZMpath)) {
				File.Delete (ZMpath);
			}
			// The video source is the shared static videoSavePath, not the file's cache path; the
			// output is dir/VR_<name>.mp4.
			MonoSingleton<PCProcessShareContent>.Instance.InsertVideoSpatMetaInfo(PCProcessShareContent.videoSavePath, ZMpath);

			yield return new WaitForSeconds(1);
			MonoSingleton<PIZMConfirmMessageViewManager>.Instance.Close();
			// The frame count appears on both sides, e.g. 300/300, to show the finished rate.
			MonoSingleton<PIZMConfirmMessageViewManager>.Instance.Show(Singleton<LocalizationConfig>.Instance.GetStringByName("convertion"), 
				Singleton<LocalizationConfig>.Instance.GetStringByName("convertion_rate"), string.Format(Singleton<LocalizationConfig>.Instance.GetStringByName("view_warning_transcoding"), PIConverter.GetFrameCount()+"/"+PIConverter.GetFrameCount()),
				Singleton<LocalizationConfig>.Instance.GetStringByName("convertion_complete"),true,1);
			Debug.Log ("convertijon_complete");
		}
		// Also reached for file types other than photo and video.
		AppMain.EscBtbn = true;

	}
	private void OnTranscodeReady(HardwareInterface.RawFile mFile, string path)
	{
          StartCoroutine(MonoSingleton<RalsadexMsg>.Instance.ConvertToVRFile(mFile,path));

	}
	/// <summary>
	/// Static, so one cancel flag covers all conversions; it is read only in the video branch,
	/// after GenContent has returned.
	/// </summary>
	public static bool mCancleRecord = false;
	private void CopycashfileToPath(string cash,string path)
	{
		// Throws IOException if path already exists, since no overwrite is requested.
		File.Copy(cash, path);
	}

	public IEnumerator InformationOfVideo(string path)
	{
		Debug.LogError("11111111111");
		yield return StartCoroutine (MonoSingleton<USBCaptureHelper>.Instance.InvokeDllToSpatialMedia (path));
	}

	//iteator testfileconfigReader
	public IEnumerator TestFilesConfigReader()
	{
		Debug.Log ("XML star reader");
		string _getType = null;
		// Keys run from "1" to _DicCount, passed as strings.
		for (int i = 1; i <= TestFilesConfig._DicCount; i++) {

			string _currentKey = i.ToString ();
			string filepath = Singleton<TestFilesConfig>.Instance.GetValueByKey (_currentKey);
			string dstpath = "D:/单目转码";
			string filename = HardwareInterfaceManager.getFileNameFromAllPath (filepath);
			// The extension is taken as the text after the first dot, e.g. "a.b.JPG" gives "b"; a
			// name with no dot makes the index throw.
			_getType = filename.Split ('.') [1];
			RawFile file = new RawFile (filename);
			file.setLocation (filepath);
			// Only the exact upper-case "JPG" counts as a photo. Photos get their type set but are
			// not converted here, while every other file is treated as a video and converted.
			if (_getType == "JPG") {
				file.setType (RawFile.FileType.TYPE_PHOTO);
			} else {
				file.setType (RawFile.FileType.TYPE_VIDEO);
				if (!Directory.Exists (dstpath)) {
					Directory.CreateDirectory (dstpath);
				}
				// Each conversion is awaited before the next starts, so they use videoSavePath one
				// at a time.
				yield return StartCoroutine (ConvertToVRFile (file, dstpath));
			}
		}

        Debug.Log("All Files Transcoding complete");
	}

}
}
