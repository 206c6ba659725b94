/*
 * Times ads and reward icons through static fields shared with Evledex4Unity.
 * Evledex4Unity.ShowVideoIcon writes videoType and iconShow, and Update polls them each frame.
 * Update replaces a Key icon with the book icon after 4 seconds and hides an End icon after 5
 * seconds. When the End icon is touched, Update requests a video ad and registers
 * VideoCallback_end to pay the level reward. Coroutines delay full-screen ads and icon display.
 */
using UnityEngine;
using System;
using System.Collections;

public class AdVedioCallBack : MonoBehaviour
{
	public static bool pause = false;
    	public static float pauseTime = 0;
    	public static float iconShow = 0;
	public static int level = 1;
	public static bool mapType = false;
	public static bool book = true;
	private static bool levelVideo = false;
	public enum VideoType
	{
		Book, Key, Map, Map13, End,
	};
	
	public static VideoType videoType;
    private float adTime = 0.3f;
    private float iconTime = 6f;
	private static AdVedioCallBack mInstance;
	
	//Ad this class to a GameObject that we can alway exist in scene.
	//Get AdVidioCallBack instance.
	public static AdVedioCallBack Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new AdVedioCallBack();
			}
			return mInstance;
		}
	}
	
	void Awake()
	{
		Debug.Log ("+++AdVedioCallBack Awake: ");
		mInstance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Only the first field is checked, so a bare "1" is enough to fire the callback. The callback
	/// is cleared, so it runs at most once per SetCallback.
	/// </summary>
	public void handleResult(String result)
	{
		Debug.Log("+++AdVedioCallBack handleResult: " + result);
		if (!string.IsNullOrEmpty(result))
		{
			string[] fields = result.Split(',');
			if (fields[0].Equals("1"))
			{
				Debug.Log("+++AdVedioCallBack str : " + fields[0]);
				if (callback != null)
				{
					callback();
					callback = null;
				}
			}
		}
	}

	public void SetCallback(Action action)
	{
		callback = action;
	}

       /// <summary>
       /// Skipped only when the PlayerPrefs key "AdFree" is 1. A missing key defaults to 0, so the
       /// ad is scheduled after adTime (0.3 s).
       /// </summary>
       public void DoDelay(String type) //使用协程延迟一定的时间
       {
		if (PlayerPrefs.GetInt("AdFree", 0) != 1)
		{
            	    Debug.Log("+++ DoDelay");
            	    StartCoroutine(AdDelay(type)); //开始延时协程
		}    
       }

       IEnumerator AdDelay(String type)
       {
            yield return new WaitForSeconds(adTime); //延时adTime秒
            Evledex4Unity.Instance.ShowFullScreenAd(type); //执行代码
       }

	//通知Java中去显示地图或者书本图标协程
	public void DoIcon(String imgName)
	{
		// After iconTime (6 s) the named icon is shown through Evledex4Unity.ShowVideoIcon, which
		// also sets videoType from the name.
		StartCoroutine(IconDelay(imgName)); //开始延时协程
	}
	
	//显示地图或者书本图标
	IEnumerator IconDelay(String imgName)
    {
        yield return new WaitForSeconds(iconTime); //延时iconTime秒
        Evledex4Unity.Instance.ShowVideoIcon(imgName); //执行代码
    }   	

	private Action callback;
	void Update()
	{	
		// pause and pauseTime are set by Evledex4Unity.SetPause. Because realtimeSinceStartup is
		// used, the delay ignores Time.timeScale. The ad fires once, 5 s later, and the flag is
		// cleared.
		if (pause && Time.realtimeSinceStartup - pauseTime >= 5f)
		{
	            Evledex4Unity.Instance.ShowFullScreenAd("11");
      	            pause = false;
		}
		
		// Example: a key icon shown at iconShow = 10 is replaced after 14 s.
		// ShowVideoIcon("book_icon") already sets Book, so the assignment here only repeats it.
		if (videoType == VideoType.Key && Time.realtimeSinceStartup - iconShow > 4f)
		{
			Evledex4Unity.Instance.ShowVideoIcon("book_icon");
			videoType = VideoType.Book;
		}

		// This check runs before the touch check below. Once it resets videoType to Book in a
		// frame, a touch in that same frame is not handled.
		if (videoType == VideoType.End && Time.realtimeSinceStartup - iconShow > 5f)
		{
	        Debug.Log("+++ Hide here");
			Evledex4Unity.Instance.HiddenVideoIcon();
			videoType = VideoType.Book;
		}
		
		// CheckInVideoIconArea returns false while the icon is hidden. videoType stays End after a
		// tap, so the 5-second hide still follows.
		if (videoType == VideoType.End && Evledex4Unity.Instance.CheckInVideoIconArea())
		{
		    Debug.Log("++++++++++++++++++++++");
			Evledex4Unity.Instance.ShowVideoAd("14");
			// Replaces any callback registered earlier.
			AdVedioCallBack.Instance.SetCallback(VideoCallback_end);
		}
	}
	
	/// <summary>
	/// Pays the reward for the current level. Example: level 2 with stcPoints 1000 stores 16000. A
	/// missing key reads as 0. Any level outside 1–3 hides the icon but adds nothing.
	/// </summary>
	public void VideoCallback_end()
	{
        	Evledex4Unity.Instance.HiddenVideoIcon();
		int old = PlayerPrefs.GetInt("stcPoints");
		switch(level)
		{
		case 1:
			PlayerPrefs.SetInt("stcPoints", old + 9000);
			Evledex4Unity.Instance.Toast("Congratulation!Get 9000 STC-Points!");
			break;
		case 2:
			PlayerPrefs.SetInt("stcPoints", old + 15000);
			Evledex4Unity.Instance.Toast("Congratulation!Get 15000 STC-Points!");
			break;
		case 3:
			PlayerPrefs.SetInt("stcPoints", old + 21000);
			Evledex4Unity.Instance.Toast("Congratulation!Get 21000 STC-Points!");
			break;
		}
	}

	/// <summary>
	/// These names match no named branch in Evledex4Unity.ShowVideoIcon, so showing them sets
	/// videoType to End and stamps iconShow. Levels outside 1–3 show nothing.
	/// </summary>
	public void ShowLevelEndIcon()
	{
		switch(level)
		{
		case 1:
			DoIcon("3000_icon");
			break;
		case 2:
			DoIcon("5000_icon");
			break;
		case 3:
			DoIcon("7000_icon");
			break;
		}
	}
	
	public void Test()
	{
		// Book is the first enum member, so the logged value is 0.
		videoType = VideoType.Book;
		Debug.Log("+++ int type:" + (int)videoType);
		if (videoType == VideoType.Book && Evledex4Unity.Instance.CheckInVideoIconArea())
		{
			Debug.Log("+++ int type:" + (int)videoType);
		}
	}
}
