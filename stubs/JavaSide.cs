// Stand-ins for the Java side of the Android build, not the real classes: an Android activity, Unity's Android player
// (com.unity3d.player.UnityPlayer), the ad SDK (com.aug_sdkcall.UnityCallAug) and the pay SDK
// (com.aug_payfunc.aug_paysdk.PayCalls), a billing service that answers unpaid. Each prints what the player would see.
using System;
using android.app;
using com.unity3d.player;
using UnityEngine;

namespace android.app
{
	public class Activity
	{
		readonly object window = new object();

		public object getWindow()
		{
			// A plain object here; Android returns an android.view.Window.
			return window;
		}
	}
}

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static Activity currentActivity = new Activity();

		public static void UnitySendMessage(String gameObject, String methodName, String message)
		{
			Engine.SendMessage(gameObject, methodName, message);
		}
	}
}

namespace com.aug_sdkcall
{
	public class UnityCallAug
	{
		static String handleName;
		static bool iconShown;
		static float iconX, iconY, iconW, iconH;

		public static void init(Activity activity)
		{
			Console.WriteLine("[ad SDK] init");
		}

		public static void setHandleName(Activity activity, String name)
		{
			handleName = name;
		}

		public static void showFullAd(Activity activity, String type)
		{
			Console.WriteLine("[ad SDK] full-screen ad " + type);
		}

		// The SDK answers "1" once the video has been watched.
		public static void showVideo(Activity activity, String type)
		{
			Console.WriteLine("[ad SDK] video " + type);
			UnityPlayer.UnitySendMessage(handleName, "handleResult", "1");
		}

		public static void showExitDialog(Activity activity, String msg)
		{
			Console.WriteLine("[ad SDK] exit dialog: " + msg);
		}

		public static void shareFb(Activity activity)
		{
			Console.WriteLine("[ad SDK] Facebook share");
		}

		public static void showAlertDialog(String msg)
		{
			Console.WriteLine("[ad SDK] toast: " + msg);
		}

		// The icon is w x h pixels centred at x %, y % of a 1080 x 1920 screen, y counted from the top.
		public static void showVideoIcon(String imgName, String position, int x, int y, int w, int h, bool animation)
		{
			Console.WriteLine(String.Format("[ad SDK] icon {0} for video {1} at {2}%,{3}% {4}x{5}", imgName, position, x, y, w, h));
			iconShown = true;
			iconX = 1080 * x / 100f;
			iconY = 1920 - 1920 * y / 100f;
			iconW = w;
			iconH = h;
		}

		public static void hiddenVideoIcon()
		{
			Console.WriteLine("[ad SDK] icon hidden");
			iconShown = false;
		}

		// x, y in Unity's screen coordinates: y counted from the bottom.
		public static bool checkVideoIconClick(float x, float y)
		{
			return iconShown && Math.Abs(x - iconX) <= iconW / 2 && Math.Abs(y - iconY) <= iconH / 2;
		}
	}
}

namespace com.aug_payfunc.aug_paysdk
{
	public class PayCalls
	{
		// Unpaid: only a test's own call may set it.
		public static bool paid = false;
		static String handleName;

		public static void onCreate(Activity activity)
		{
			Console.WriteLine("[pay SDK] init");
		}

		public static void setHandleName(String name)
		{
			handleName = name;
		}

		public static void doCharge(int payid)
		{
			doCharge(payid, "");
		}

		public static void doCharge(int payid, String payStr)
		{
			Console.WriteLine("[pay SDK] charge " + payid + (paid ? ": paid" : ": unpaid"));
			UnityPlayer.UnitySendMessage(handleName, "handleResult", (paid ? "1," : "0,") + payid + "," + payStr);
		}
	}
}
