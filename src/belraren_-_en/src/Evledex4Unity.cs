/*
 * Bridges the game to Android Java classes through AndroidJavaClass. A lazily created singleton's
 * Init resolves the ad class, the pay class and the current activity, and initialises both
 * classes. It then creates the GameObjects carrying AdVedioCallBack and AdPayCallback and
 * registers their names with the Java side. The remaining methods forward ad, share, payment,
 * dialog and icon requests as static Java calls, most with the activity. Showing an icon also
 * writes AdVedioCallBack's static state. An isShowVideoIcon flag lets touch checks skip Java while
 * no icon is visible.
 */
using System;
using UnityEngine;

public class Evledex4Unity
{
	private static Evledex4Unity mInstance;
	/// <summary>
	/// The first access constructs the instance and runs Init once. Later accesses reuse it.
	/// </summary>
	public static Evledex4Unity Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new Evledex4Unity();
				mInstance.Init();
			}
			return mInstance;
		}
	}

	readonly string AndroidAdClassName = "com.aug_sdkcall.UnityCallAug";
	readonly string UnityPlayerName = "com.unity3d.player.UnityPlayer";
	readonly string AndroidPayClassName = "com.aug_payfunc.aug_paysdk.PayCalls";
	private AndroidJavaClass mAndroidAdClass;
	private AndroidJavaClass mAndroidPayClass;
	AndroidJavaObject mAndroidGameObj;
	AndroidJavaObject mActivity;
	AndroidJavaObject mWindow;
	
	bool isShowVideoIcon = false;
	bool canShareToday = false;
	/// <summary>
	/// The activity must be fetched before the init, onCreate and getWindow calls that need it.
	/// Each of those steps is skipped when its prerequisite is null.
	/// </summary>
	void Init()
	{
		if (null == mAndroidAdClass)
		{
			mAndroidAdClass = new AndroidJavaClass(AndroidAdClassName);
		}

		if (null == mAndroidPayClass)
		{
			mAndroidPayClass = new AndroidJavaClass(AndroidPayClassName);
		}
		
		if (null == mActivity)
		{
			// Only the temporary UnityPlayer class reference is disposed; the activity object is
			// kept.
			using (AndroidJavaClass jc = new AndroidJavaClass(UnityPlayerName))
			{
				mActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			}
		}

		if (null != mAndroidAdClass && null != mActivity)
		{
			mAndroidAdClass.CallStatic("init", mActivity);
		}
		if (null != mAndroidPayClass && null != mActivity)
		{
			mAndroidPayClass.CallStatic("onCreate", mActivity);
		}

		if (null == mWindow && null != mActivity)
		{
			mWindow = mActivity.Call<AndroidJavaObject>("getWindow");
		}
		
		// The handle name is registered before the component is added, and it is the same string
		// as the GameObject's name. Each component's Awake then marks its object
		// DontDestroyOnLoad.
		GameObject Adobj = new GameObject();
		Adobj.name = "AdVedioCallBack";
		SetHandleName(Adobj.name);
		Adobj.AddComponent<AdVedioCallBack>();
		
		GameObject PayObj = new GameObject(); 
		PayObj.name = "PayCallback";
		
		if (null != mAndroidPayClass)
		{
			// The pay class receives only the name, while the ad class also receives the activity.
			mAndroidPayClass.CallStatic("setHandleName", PayObj.name);
		}
		
		PayObj.AddComponent<AdPayCallback>();
	}

	private void SetHandleName(String name)
	{
		mAndroidAdClass.CallStatic("setHandleName", mActivity, name);
	}

	public void CloseBanner()
	{
		Debug.Log("+++ CloseBanner:");
	}


	public void ShowFullScreenAd(String type)
	{
		Debug.Log("+++ ShowFullScreenAd: " + type);
		// Has no null check and relies on Init having created mAndroidAdClass. The same holds for
		// ShowVideoAd, Toast and the icon methods.
		mAndroidAdClass.CallStatic("showFullAd", mActivity, type);
	}

	public void ShowVideoAd(String type)
	{
		Debug.Log("+++ ShowVideoAd: " + type);
		mAndroidAdClass.CallStatic("showVideo", mActivity, type);
	}
	
	public void ExitGame()
	{
		if (null != mAndroidAdClass)
		{	
			Debug.Log("+++ ExitGame: ");
			mAndroidAdClass.CallStatic("showExitDialog", mActivity, "Are you sure to exit game?");
		}
	}
	
	public void ShareFB()
	{
		// canShareToday is set only by SetTime and starts false. Without a prior SetTime, this
		// always shows the "Had shared today" message. Each true value allows one share.
		if(canShareToday)
            {
                canShareToday = false;
		    Debug.Log("+++ ShareFB");
		    mAndroidAdClass.CallStatic("shareFb", mActivity);
            }
            else
            {
                    Toast("Had shared today");
            }
	}

       /// <summary>
       /// Compares only the day of the month. Example: stored 12, today 13 gives a share. The same
       /// day number in a later month does not. The current day is stored on every call.
       /// </summary>
       public void SetTime()
       {
            Debug.Log("+++ current day:" + DateTime.Now.Day);
            if (DateTime.Now.Day != PlayerPrefs.GetInt("last_time", 0))
            {
               canShareToday = true;
            }
            PlayerPrefs.SetInt("last_time", DateTime.Now.Day);
       }
	
	public void Pay(int payid)
	{
		// Both Pay overloads do nothing when the pay class is missing.
		if (null != mAndroidPayClass)
		{
			Debug.Log("+++ pay id: " + payid);
			mAndroidPayClass.CallStatic("doCharge", payid);
		}
	}
	
	public void Pay(int payid, String payStr)
	{
		if (null != mAndroidPayClass)
		{
			Debug.Log("+++ pay id: " + payid);
			Debug.Log("+++ pay str: " + payStr);
			mAndroidPayClass.CallStatic("doCharge", payid, payStr);
		}
	}

	public bool OnBtnClick(GameObject button)
	{
		string name = button.name;
		Debug.Log("+ _ + Click " + name);

		// Returns false only for a button named "Hello"; every other name returns true.
		switch (name)
		{
		case "Hello":
			return false;
		default:
			return true;
		}
	}

	public void Toast(String msg)
	{
		Debug.Log("+++ Show Toast:" + msg);
		mAndroidAdClass.CallStatic("showAlertDialog", msg);
	}

	public void ShowVideoRewardDlg(int coin)
	{
		String msg = String.Format("Congratulations! Get a reward, Coin: {0}", coin);
		Toast(msg);
	}

    	public void ShowVideoIcon(String imgName, String position, int x, int y, int w, int h, bool animation)
    	{
    		// Set before the Java call so CheckInVideoIconArea can start testing touches.
    		isShowVideoIcon = true;
    		mAndroidAdClass.CallStatic("showVideoIcon", imgName, position, x, y, w, h, animation);
    	}
    
    	public void HiddenVideoIcon()
    	{
    		Debug.Log("+++ Hide icon");
    		isShowVideoIcon = false;
    		mAndroidAdClass.CallStatic("hiddenVideoIcon");
    	}

	public void ShowVideoIcon()
	{
		Debug.Log("+++ ShowDoubleIcon");
		ShowVideoIcon("doublereward_icon", "14", 90, 12, 0, 0, true);
	}


      /// <summary>
      /// Each known name gets a fixed layout. Every name except points_icon also sets videoType.
      /// Key and any unknown name stamp iconShow for the timers in AdVedioCallBack.Update. Unknown
      /// names, such as "3000_icon", become End. A null imgName throws on Equals.
      /// </summary>
      public void ShowVideoIcon(String imgName)
   	{
      		if (imgName.Equals("points_icon"))
      		{
      		        Debug.Log("+++ ShowVideoIcon:" + imgName);
      			ShowVideoIcon(imgName, "14", 20, 8, 300, 150, true);
      		}
      		else if (imgName.Equals("map13_icon"))
      		{
				AdVedioCallBack.videoType = AdVedioCallBack.VideoType.Map13;
      		        Debug.Log("+++ ShowVideoIcon:" + imgName);
      		        ShowVideoIcon(imgName, "14", 55, 50, 938, 467, false);
      		}
   		else if (imgName.Equals("map_icon"))
   		{
			AdVedioCallBack.videoType = AdVedioCallBack.VideoType.Map;
			Debug.Log("+++ ShowVideoIcon:" + imgName);
			ShowVideoIcon(imgName, "14", 51, 90, 300, 150, true);
   		}
   		else if (imgName.Equals("book_icon"))
   		{
			AdVedioCallBack.videoType = AdVedioCallBack.VideoType.Book;
			Debug.Log("+++ ShowVideoIcon:" + imgName);
			ShowVideoIcon(imgName, "14", 100, 15, 0, 0, true);
   		}
   		else if (imgName.Equals("key_icon"))
   		{
			AdVedioCallBack.videoType = AdVedioCallBack.VideoType.Key;
			Debug.Log("+++ ShowVideoIcon:" + imgName);
			AdVedioCallBack.iconShow = Time.realtimeSinceStartup;
			ShowVideoIcon(imgName, "14", 100, 15, 0, 0, true);
   		}
		else
		{
			Debug.Log("+++ ShowVideoIcon:" + imgName);	
			AdVedioCallBack.videoType = AdVedioCallBack.VideoType.End;
			AdVedioCallBack.iconShow = Time.realtimeSinceStartup;
			ShowVideoIcon(imgName, "14", 52, 95, 1080, 300, true);
		}
   	}
   	
   	public bool CheckInVideoIconArea()
   	{
   	    if (!isShowVideoIcon) return false;
   	    // Only the first touch, and only in its Began phase, is tested, so a held finger counts
   	    // once. The screen coordinates go to Java for the hit test.
   	    if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)  
   	    {
   		    float x = Input.GetTouch(0).position.x;
   		    float y = Input.GetTouch(0).position.y;
   		    return mAndroidAdClass.CallStatic<bool>("checkVideoIconClick", x, y);
   	    }
   	    
   	    return false;
   	}

   	/// <summary>
   	/// Starts the 5-second countdown that AdVedioCallBack.Update turns into a full-screen ad.
   	/// </summary>
   	public void SetPause()
   	{
   	    AdVedioCallBack.pause = true;
   	    AdVedioCallBack.pauseTime = Time.realtimeSinceStartup;
   	}
   	
   	public void PrintChild(Transform trans)
   	{
   	    foreach (Transform child in trans)
        {
            Debug.Log("+++ Child:" + child.gameObject.name);
        }
   	}
   	
   	public static bool SetWord(String text)
	{
		// Exact, case-sensitive match.
		if (text.Equals("One Time Offer"))
        {
            return true;
        }
        return false;
	}

	/// <summary>
	/// Compares the enum's ordinal: Book 0, Key 1, Map 2, Map13 3, End 4.
	/// </summary>
	public static bool CompareVideo(AdVedioCallBack.VideoType type, int video)
	{
		if ((int)type == video)
		{
	        return true;
		}
        return false;
	}
    
}
