// The start: plays a game's own scripts calling Evledex4Unity, and Unity's frames through the stand-in's Engine.Frame.
using System;
using UnityEngine;

public class Program
{
	public static void Main()
	{
		Evledex4Unity sdk = Evledex4Unity.Instance;
		sdk.SetTime();
		sdk.ShareFB();
		sdk.ShareFB();

		sdk.Pay(1, "500 coins");
		AdPayCallback.Instance.SetCallback(str => Debug.Log("Bought: " + str));
		// Answers sent through UnitySendMessage wait in Engine's queue until this frame, so the
		// callback set after Pay is in place when the answer arrives.
		Engine.Frame(0.1f);

		sdk.ShowVideoAd("1");
		AdVedioCallBack.Instance.SetCallback(() => sdk.ShowVideoRewardDlg(100));
		Engine.Frame(0.1f);

		AdVedioCallBack.level = 2;
		AdVedioCallBack.Instance.ShowLevelEndIcon();
		// The level-end icon shows only after a wait, so time passes before the tap below.
		Engine.Frame(6f);
		Engine.Frame(0.1f, new Touch { phase = TouchPhase.Began, position = new Vector2(540, 100) });
		Engine.Frame(0.1f);

		sdk.SetPause();
		Engine.Frame(5f);

		AdVedioCallBack.Instance.DoDelay("2");
		Engine.Frame(0.3f);

		sdk.ExitGame();
		Debug.Log("stcPoints: " + PlayerPrefs.GetInt("stcPoints"));
	}
}
