/*
 * Drives the game's scripts through the Engine class and checks the lines the Java-side classes
 * print to the console. All console output goes into one shared StringWriter. Each test instance
 * records the log's length when it is built, and Count reads only the lines written after that
 * mark, so output from earlier tests is not counted. Answers from the Java side are queued and
 * arrive only on the next Engine.Frame, so tests set their callbacks and then run a frame before
 * asserting.
 */
using System;
using System.IO;
using System.Linq;
using com.aug_payfunc.aug_paysdk;
using com.unity3d.player;
using UnityEngine;
using Xunit;

// One short test a job of ../shared/JOBS.md, then the branches they rest on. The scripts keep static state,
// so the tests stay in this one class, which xunit runs one test at a time.
public class JobTests
{
	/// <summary>
	/// Static, and set as Console.Out in the static constructor, so it is in place before the first
	/// instance's call to Evledex4Unity.Instance prints the SDK init lines.
	/// </summary>
	static readonly StringWriter log = new StringWriter();
	readonly int start;
	readonly Evledex4Unity sdk;

	static JobTests()
	{
		Console.SetOut(log);
	}

	public JobTests()
	{
		sdk = Evledex4Unity.Instance;
		AdVedioCallBack.videoType = AdVedioCallBack.VideoType.Book;
		// A zero-second frame delivers messages still queued by an earlier test before the mark is
		// taken, so their effects are not counted here.
		Engine.Frame(0f);
		start = log.ToString().Length;
	}

	int Count(String line)
	{
		// Lines are matched whole after TrimEnd drops a trailing carriage return, so "toast: Hi"
		// does not also match a longer toast.
		return log.ToString().Substring(start).Split('\n').Count(l => l.TrimEnd() == line);
	}

	/// <summary>
	/// Positions are in Unity's screen coordinates, with y counted from the bottom.
	/// </summary>
	static Touch Tap(float x, float y)
	{
		return new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) };
	}

	[Fact]
	public void StartUpLoadsBothSdksAndMakesTheCallbackObjects()
	{
		// Reads the whole log rather than Count, because the init lines are printed only once, on
		// first access to Instance, which may fall in an earlier test.
		Assert.Contains("[ad SDK] init", log.ToString());
		Assert.Contains("[pay SDK] init", log.ToString());
		Assert.Same(GameObject.Find("AdVedioCallBack"), AdVedioCallBack.Instance.gameObject);
		Assert.Same(GameObject.Find("PayCallback"), AdPayCallback.Instance.gameObject);
	}

	[Fact]
	public void FullScreenAdShowsNow()
	{
		sdk.ShowFullScreenAd("3");
		Assert.Equal(1, Count("[ad SDK] full-screen ad 3"));
	}

	[Theory]
	[InlineData(0, 1)]
	[InlineData(1, 0)]
	public void DelayedAdShowsAfterAShortWaitUnlessAdFree(int adFree, int shown)
	{
		PlayerPrefs.SetInt("AdFree", adFree);
		AdVedioCallBack.Instance.DoDelay("5");
		// After 0.2 s the ad is not yet shown, and after 0.4 s it is, so the wait lies between the
		// two.
		Engine.Frame(0.2f);
		Assert.Equal(0, Count("[ad SDK] full-screen ad 5"));
		Engine.Frame(0.2f);
		Assert.Equal(shown, Count("[ad SDK] full-screen ad 5"));
		PlayerPrefs.SetInt("AdFree", 0);
	}

	[Fact]
	public void PauseShowsAdElevenOnceFiveSecondsLater()
	{
		sdk.SetPause();
		Engine.Frame(4f);
		Assert.Equal(0, Count("[ad SDK] full-screen ad 11"));
		// 4 s is too early, and 5.5 s is past the five-second wait; the further 5 s frame checks
		// that the ad still shows only once.
		Engine.Frame(1.5f);
		Engine.Frame(5f);
		Assert.Equal(1, Count("[ad SDK] full-screen ad 11"));
	}

	[Fact]
	public void WatchedVideoRunsTheCallbackOnce()
	{
		int runs = 0;
		sdk.ShowVideoAd("7");
		AdVedioCallBack.Instance.SetCallback(() => runs++);
		Engine.Frame(0.1f);
		// The frame above already delivered the "1" sent by ShowVideoAd and ran the callback; this
		// second "1" must not run it again, so runs stays 1.
		UnityPlayer.UnitySendMessage("AdVedioCallBack", "handleResult", "1");
		Engine.Frame(0.1f);
		Assert.Equal(1, runs);
	}

	[Theory]
	[InlineData("")]
	[InlineData("0")]
	public void VideoAnswerOtherThanOneRunsNothing(String answer)
	{
		int runs = 0;
		AdVedioCallBack.Instance.SetCallback(() => runs++);
		UnityPlayer.UnitySendMessage("AdVedioCallBack", "handleResult", answer);
		Engine.Frame(0.1f);
		Assert.Equal(0, runs);
	}

	[Fact]
	public void UnpaidPaymentRunsNothing()
	{
		String got = null;
		// The two overloads send "0,2," and "0,2,gold"; the charge line is counted twice, and
		// neither answer reaches the callback.
		sdk.Pay(2);
		sdk.Pay(2, "gold");
		AdPayCallback.Instance.SetCallback(str => got = str);
		Engine.Frame(0.1f);
		Assert.Equal(2, Count("[pay SDK] charge 2: unpaid"));
		Assert.Null(got);
	}

	[Fact]
	public void PaidPaymentHandsItsStringToTheCallbackOnce()
	{
		int runs = 0;
		String got = null;
		// doCharge reads paid when it builds the answer, so resetting it before the frame still
		// delivers "1,4,gold" and "1,4,"; only the first reaches the callback.
		PayCalls.paid = true;
		sdk.Pay(4, "gold");
		sdk.Pay(4);
		PayCalls.paid = false;
		AdPayCallback.Instance.SetCallback(str => { got = str; runs++; });
		Engine.Frame(0.1f);
		Assert.Equal("gold", got);
		Assert.Equal(1, runs);
	}

	[Fact]
	public void ExitGameAsks()
	{
		sdk.ExitGame();
		Assert.Equal(1, Count("[ad SDK] exit dialog: Are you sure to exit game?"));
	}

	[Fact]
	public void ShareOnceADayThenToast()
	{
		// With the stored time cleared, the first share goes through; the repeat and the share
		// after a second SetTime each give the toast.
		PlayerPrefs.SetInt("last_time", 0);
		sdk.SetTime();
		sdk.ShareFB();
		sdk.ShareFB();
		sdk.SetTime();
		sdk.ShareFB();
		Assert.Equal(1, Count("[ad SDK] Facebook share"));
		Assert.Equal(2, Count("[ad SDK] toast: Had shared today"));
	}

	[Fact]
	public void ToastAndRewardMessage()
	{
		sdk.Toast("Hi");
		sdk.ShowVideoRewardDlg(50);
		Assert.Equal(1, Count("[ad SDK] toast: Hi"));
		Assert.Equal(1, Count("[ad SDK] toast: Congratulations! Get a reward, Coin: 50"));
	}

	[Fact]
	public void IconShownByPlaceAndHidden()
	{
		sdk.ShowVideoIcon("coin_icon", "12", 10, 20, 30, 40, false);
		// With no arguments: doublereward_icon, video 14, 90%,12%, 0x0.
		sdk.ShowVideoIcon();
		sdk.HiddenVideoIcon();
		Assert.Equal(1, Count("[ad SDK] icon coin_icon for video 12 at 10%,20% 30x40"));
		Assert.Equal(1, Count("[ad SDK] icon doublereward_icon for video 14 at 90%,12% 0x0"));
		Assert.Equal(1, Count("[ad SDK] icon hidden"));
	}

	[Theory]
	[InlineData("points_icon", "at 20%,8% 300x150", AdVedioCallBack.VideoType.Book)]
	[InlineData("map13_icon", "at 55%,50% 938x467", AdVedioCallBack.VideoType.Map13)]
	[InlineData("map_icon", "at 51%,90% 300x150", AdVedioCallBack.VideoType.Map)]
	[InlineData("book_icon", "at 100%,15% 0x0", AdVedioCallBack.VideoType.Book)]
	public void NamedIconHasItsPlaceAndVideoType(String name, String place, AdVedioCallBack.VideoType type)
	{
		sdk.ShowVideoIcon(name);
		Assert.Equal(1, Count("[ad SDK] icon " + name + " for video 14 " + place));
		Assert.Equal(type, AdVedioCallBack.videoType);
	}

	[Fact]
	public void KeyIconGivesWayToBookIcon()
	{
		sdk.ShowVideoIcon("key_icon");
		Engine.Frame(3.5f);
		Assert.Equal(0, Count("[ad SDK] icon book_icon for video 14 at 100%,15% 0x0"));
		// The book icon replaces the key icon after 3.5 s but no later than 4.5 s.
		Engine.Frame(1f);
		Assert.Equal(1, Count("[ad SDK] icon book_icon for video 14 at 100%,15% 0x0"));
	}

	[Theory]
	[InlineData(1, 9000)]
	[InlineData(2, 15000)]
	[InlineData(3, 21000)]
	public void TappedLevelEndIconPlaysVideoAndAddsPoints(int level, int points)
	{
		int before = PlayerPrefs.GetInt("stcPoints");
		AdVedioCallBack.level = level;
		AdVedioCallBack.Instance.ShowLevelEndIcon();
		// For level 1 the 3000_icon sits at 52%,95%, 1080x300, so its centre is 1080*52/100 =
		// 561.6 and 1920 - 1920*95/100 = 96; the tap at 540,100 is 21.6 and 4 off, inside
		// half-widths of 540 and 150.
		Engine.Frame(6.5f);
		Engine.Frame(0.1f, Tap(540, 100));
		// This frame delivers the video's "1" answer, which adds the points: 9000, 15000 and
		// 21000, that is 3000 + 6000 per level.
		Engine.Frame(0.1f);
		Assert.Equal(1, Count("[ad SDK] video 14"));
		Assert.Equal(before + points, PlayerPrefs.GetInt("stcPoints"));
		Assert.Equal(1, Count("[ad SDK] toast: Congratulation!Get " + points + " STC-Points!"));
	}

	[Fact]
	public void LevelEndIconComesLaterPlaysNothingOnATouchBesideAndHides()
	{
		AdVedioCallBack.level = 1;
		AdVedioCallBack.Instance.ShowLevelEndIcon();
		Engine.Frame(5.5f);
		Assert.Equal(0, Count("[ad SDK] icon 3000_icon for video 14 at 52%,95% 1080x300"));
		Engine.Frame(1f);
		Assert.Equal(1, Count("[ad SDK] icon 3000_icon for video 14 at 52%,95% 1080x300"));
		// 1000 lies 904 above the icon's centre at 96, beyond its half-height of 150, so this
		// touch misses.
		Engine.Frame(0.1f, Tap(540, 1000));
		Engine.Frame(4f);
		Assert.Equal(0, Count("[ad SDK] video 14"));
		Assert.Equal(0, Count("[ad SDK] icon hidden"));
		// The icon hides between 10.6 and 11.6 s after ShowLevelEndIcon.
		Engine.Frame(1f);
		Assert.Equal(1, Count("[ad SDK] icon hidden"));
	}

	[Fact]
	public void Helpers()
	{
		GameObject parent = new GameObject { name = "Hello" };
		new GameObject { name = "a" }.transform.SetParent(parent.transform);
		new GameObject { name = "b" }.transform.SetParent(parent.transform);
		sdk.PrintChild(parent.transform);
		sdk.CloseBanner();
		AdVedioCallBack.Instance.Test();
		// A button named Hello gives false and one named Play gives true.
		Assert.False(sdk.OnBtnClick(parent));
		Assert.True(sdk.OnBtnClick(new GameObject { name = "Play" }));
		Assert.True(Evledex4Unity.SetWord("One Time Offer"));
		Assert.False(Evledex4Unity.SetWord("Offer"));
		Assert.True(Evledex4Unity.CompareVideo(AdVedioCallBack.VideoType.Key, 1));
		Assert.False(Evledex4Unity.CompareVideo(AdVedioCallBack.VideoType.Key, 0));
		Assert.Equal(1, Count("+++ Child:a"));
		Assert.Equal(1, Count("+++ Child:b"));
		Assert.Equal(1, Count("+++ CloseBanner:"));
		Assert.Equal(1, Count("+++ int type:0"));
	}
}
