/*
 * Runs file downloads one at a time as Unity coroutines. downloadFile queues an UNDLRunnable
 * unless one for the same file name is already queued, and starts it only when nothing is running.
 * Each runnable reports back through downloadRtn. The success, cancel, fail and unknown-tag paths
 * remove the runnable, clear the current slot and start the next queued item. The start and
 * progress paths only forward to the caller's listener.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net;


public class UNDLTool : MonoBehaviour,UNDLRunnableListener
{
	public const int TAG_DOWNLOAD_SUCCESS = 100;
	public const int TAG_DOWNLOAD_CANCEL = 101;
	public const int TAG_DOWNLOAD_FAIL = 102;
	public const int TAG_DOWNLOAD_START=103;
	public const int TAG_DOWNLOAD_PROGRESS = 104;
	
	/// <summary>
	/// Set in Awake, so getInstance returns null until the component has awoken.
	/// </summary>
	private static UNDLTool instance;
	private UNDLRunnable currentDLRunnable;
	private List<UNDLRunnable> runnables = new List<UNDLRunnable>();
	
	void Awake()
	{
		instance = this;
		// Routes http URLs created through WebRequest.Create to WebRequest.CreateHttp via
		// HttpRequestCreator.
		HttpWebRequest.RegisterPrefix("http", new HttpRequestCreator());	
	}

	public static UNDLTool getInstance()
	{
		return instance;
	}

	public void downloadFile (UNDLFile dlFile, UNDLToolCallbackListener listener)
	{
		if(!checkExistDownloadFile(dlFile))
		{
			UNDLRunnable taskRunnable= new UNDLRunnable(dlFile,listener,this);
			
			runnables.Add(taskRunnable);
			// A running download is picked up again by the finishing callbacks, which call
			// StartDownload for the next queued item.
			if(currentDLRunnable == null)
			{
				StartDownload();
			}
			else
			{
			}
			
		}
		else
		{
				
		}
	}
	
	/// <summary>
	/// The head of the list is run, and it stays in the list until its own callback removes it;
	/// this is also how checkExistDownloadFile sees the running file.
	/// </summary>
	void StartDownload()
	{
		if (runnables.Count > 0) 
		{
			currentDLRunnable = runnables [0];
			StartCoroutine (runnables [0].run ());			
		} 
	}
	public void CancelDownload()
	{
		for(int i=0;i<runnables.Count;i++)
		{
			runnables[i].cancelDownload();
		}
		// currentDLRunnable is left set here, so a new downloadFile call waits until the cancelled
		// task reports back through downloadRtn.
		runnables.Clear();       
	}
/// <summary>
/// 设置当前下载列表 清空 
/// </summary>
	public void SetDownLoadState()
	{
		Debug.Log("***setIsCancleDownLoad(): counts:"+runnables.Count);
		string strPath=string.Empty;
		for(int i=0;i<runnables.Count;i++)
		{
			strPath+=runnables[i].getDlFile().getName();
			strPath+="\n";
		}
		Debug.Log(strPath);
		if(currentDLRunnable!=null)
		{
			Debug.Log("*****currenctRunnable ->"+currentDLRunnable.getDlFile().getName());
		}
		runnables.Clear();
	}
		
	bool checkExistDownloadFile(UNDLFile dlFile)
	{
		bool rtn = false;
		int rSize = runnables.Count;
		if(rSize <= 0) 
		{
			rtn =false;
			return rtn;	
		}
		for(int i = 0;i<rSize;i++)
		{
			UNDLRunnable runnable = runnables[i];
			// Duplicates are found by file name only; the first match stops the search.
			if(dlFile.getName() == runnable.getDlFile().getName())
			{
				rtn = true;
				break;
			}
			
		}
		return rtn;
	}
	
	public void downloadRtn(int tag,UNDLRunnable runnable)
	{
		// Progress tags skip the log line; every other tag is logged.
		if(tag!=TAG_DOWNLOAD_PROGRESS)
		{
			Debug.LogFormat("downloadTag:{0}",tag);
		}
		
		switch(tag)
		{
		case TAG_DOWNLOAD_START:
		        
				callbackDLStart(runnable);
			
			break;
		case TAG_DOWNLOAD_SUCCESS:
	            
				callbackDLSuccess(runnable);
			
			break;
		case TAG_DOWNLOAD_CANCEL:
			
				callbackDLCancel(runnable);
			
			break;
		case TAG_DOWNLOAD_FAIL:
			
				callbackDLFail(runnable);
			
			break;
		case TAG_DOWNLOAD_PROGRESS:
			
				callbackDLProgress(runnable);
			break;
		// Any tag other than the five constants is treated as an exception and ends the task like
		// a failure.
		default:
				callbackDLException(runnable);
			break;
		}
		
		
	}
	
	void callbackDLStart(UNDLRunnable runnable)
	{
		if(runnable.callbackListener!=null)
		{
			runnable.callbackListener.downloadStartRtn(runnable.getDlFile().getName());
		}
	}
	
	void callbackDLCancel(UNDLRunnable runnable)
	{
		Debug.Log("callbackDLCancel() name="+runnable.getDlFile().getName()+"  runnable:"+runnables.Count);
		currentDLRunnable = null;
		runnables.Remove(runnable);
		if(runnable.callbackListener!=null)
		{
			runnable.callbackListener.downloadCancelRtn(runnable.getDlFile().getName());
		}
		StartDownload();
	}
	
	void callbackDLSuccess(UNDLRunnable runnable)
	{
		Debug.Log("callbackDLSuccess() name=<color=green>"+runnable.getDlFile().getName()+"</color>  runnable:"+runnables.Count);
		currentDLRunnable = null;
		runnables.Remove(runnable);
		
		if(runnable.callbackListener!=null)
		{
			// Removal happens first, so when this was the last queued item, the listener gets
			// downloadallSuccess before downloadSuccessRtn for the same name.
			if(runnables.Count==0)
			{
				runnable.callbackListener.downloadallSuccess(runnable.getDlFile().getName());
			}
			runnable.callbackListener.downloadSuccessRtn(runnable.getDlFile().getName());
		}
		StartDownload();
			
	}
	void callbackDLFail(UNDLRunnable runnable)
	{
		currentDLRunnable = null;
		runnables.Remove(runnable);
		if(runnable.callbackListener!=null)
		{
			runnable.callbackListener.downloadFailRtn(runnable.getDlFile().getName(),runnable.dlError);
		}
		StartDownload();
	}
	
	void callbackDLProgress(UNDLRunnable runnable)
	{
		if(runnable.callbackListener!=null)
		{
			runnable.callbackListener.downloadProgressRtn(runnable.getDlFile().getName(),runnable.getDlFile().getProgress());
		}
	}

	void callbackDLException(UNDLRunnable runnable)
	{
		Debug.LogError("callbackDLException() name:"+runnable.getDlFile().getName()+" error:"+runnable.dlError+"  runnable:"+runnables.Count);
		currentDLRunnable = null;
		runnables.Remove(runnable);
		if(runnable.callbackListener!=null)
		{
			runnable.callbackListener.downloadExceptionRtn(runnable.getDlFile().getName());
		}
		StartDownload();
	}
	
	public class HttpRequestCreator : IWebRequestCreate    
	{    
		public HttpRequestCreator() {}    
		
		public WebRequest Create(System.Uri uri)  
		{        
			return WebRequest.CreateHttp(uri);
		} 
	} 
}
