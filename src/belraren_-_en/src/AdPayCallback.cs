/*
 * Relays payment results to the game. The GameObject holding this component is created and
 * registered by name with the Android pay class in Evledex4Unity.Init. When a result reports
 * success, the one-shot callback set through SetCallback receives its payload.
 */
using UnityEngine;
using System;

public class AdPayCallback : MonoBehaviour
{
	public static String _pay = "";
	public static int _id;
	private Action<String> callback;
	private static AdPayCallback mInstance;
	//Ad this class to a GameObject that we can alway exist in scene.
	public static AdPayCallback Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new AdPayCallback();
			}
			return mInstance;
		}
	}

	void Awake()
	{
		Debug.Log ("+++AdPayCallback Awake: ");
		mInstance = this;
		DontDestroyOnLoad(this.gameObject);
	}
		
	/// <summary>
	/// Expects a comma-separated "status,id,payload" string. Only status "1" is acted on, and then
	/// fields[1] and fields[2] must exist, or the indexing throws. Empty or null input does
	/// nothing.
	/// </summary>
	public void handleResult(String result)
	{
		Debug.Log("+++AdPayCallback handleResult: " + result);
		if (!string.IsNullOrEmpty(result))
		{
			string[] fields = result.Split(',');
			if (fields[0].Equals("1"))
			{
				Debug.Log("+++AdPayCallback payId : " + fields[1]);
				Debug.Log("+++AdPayCallback payStr : " + fields[2]);
				
				if (callback != null)
				{
					Debug.Log("+++ callback is not null");
					callback(fields[2]);
					// Cleared after the call, so each SetCallback serves one success. Later
					// results are ignored until a new callback is set.
					callback = null;
				}
			}
		}
	}

	public void SetCallback(Action<String> action)
	{
		callback = action;
	}

	void Update()
	{

	}

}
