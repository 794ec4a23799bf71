/*
 * xUnit tests of the game's scenes: after a Program.Load, lines sent through Program.Run act as
 * the player. The checks read the scene name, active objects, found components, PlayerPrefs values
 * and captured console text. Engine objects, Time, Input, PlayerPrefs and Program's one-time setup
 * are static and shared. So the assembly attribute runs tests one at a time, and the constructor
 * resets the values tests change.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads a scene with the start's own builders and drives it with the start's commands.
public class GameTests
{
	public GameTests()
	{
		// Also deletes the prefs file, so no balance, car or season saved by an earlier test is
		// read back.
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		AudioListener.pause = false;
		Input.acceleration = Vector3.zero;
		Application.platform = RuntimePlatform.LinuxPlayer;
		UnityPurchasing.pays = false;
		// Instance is null until the first Program.Load of the process, and the kept instance
		// lives on across tests, so its readiness is reset here.
		if (AdsManager.Instance)
		{
			AdsManager.Instance.rewardVideoReady = true;
		}
	}

	/// <summary>
	/// Console.Out is swapped so Debug.Log, OpenURL and Run's error lines can be searched, and it
	/// is restored in finally even if the action throws.
	/// </summary>
	static string Output(Action action)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static string Run(params string[] lines)
	{
		return Output(() => Array.ForEach(lines, Program.Run));
	}

	static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	static GameObject Active(string name)
	{
		return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	}

	static string Text(string name)
	{
		return Active(name).GetComponent<Text>().text;
	}

	static string Scene()
	{
		return SceneManager.GetActiveScene().name;
	}

	/// <summary>
	/// Stores the balance with its MD5 check value; a balance without a matching hash is read as
	/// zero, as MoneyLastsAndAnEditedBalanceIsResetToZero shows.
	/// </summary>
	static void SaveMoney(int money)
	{
		PlayerPrefs.SetInt("money", money);
		PlayerPrefs.SetString(Utilities.moneyVerifyField, Utilities.Md5Sum(money.ToString()));
	}

	static int Money()
	{
		return Find<PlayerMoney>().GetMoney();
	}

	static float CameraDistance()
	{
		Vector3 p = Find<Camera>().transform.position;
		return (float)Math.Sqrt(p.x * p.x + p.y * p.y + p.z * p.z);
	}

	/// <summary>
	/// Loads the race with tilt 0.5 and throttle and hand brake on, runs 61 frames plus one per
	/// command, then finishes and returns the printed text.
	/// </summary>
	static string Drift()
	{
		Program.Load("game");
		return Run("tilt 0.5", "click InputManager set_Accelerate true", "click InputManager set_HandBrake true", "frames 60", "click GameController Finish");
	}

	[Fact]
	public void SplashFadesInThenLoadsMenu()
	{
		Program.Load("logo");
		// Counting the load's frame and the extra frame each Run adds, the three checks fall after
		// 62, 303 and 454 frames.
		Run("frames 60");
		Assert.Equal("logo", Scene());
		Assert.InRange(Find<Image>().color.a, 0.5f, 0.9f);
		Run("frames 240");
		Assert.Equal("logo", Scene());
		Assert.True(Find<Image>().color.a > 0.5f);
		Run("frames 150");
		Assert.Equal("menu", Scene());
	}

	[Fact]
	public void MenuPlayOpensGarage()
	{
		Program.Load("menu");
		Run("click MenuController OnBtnPlay");
		Assert.Equal("garage", Scene());
	}

	[Fact]
	public void MenuOpensLinksAndAsksForMoreGames()
	{
		Program.Load("menu");
		string output = Run("click MenuController OnBtnVk", "click MenuController OnBtnFb", "click MenuController OnBtnRate", "click MenuController OnBtnMore");
		Assert.Contains("OpenURL " + Constants.VK_LINK, output);
		Assert.Contains("OpenURL " + Constants.FB_LINK, output);
		Assert.Contains("OpenURL " + Find<MenuController>().rateLink, output);
		Assert.Contains("Ad: more games", output);
	}

	[Fact]
	public void GarageBrowsesCarsWrappingWithLockPriceAndSeason()
	{
		Program.Load("garage");
		Assert.NotNull(Active("Car0"));
		Assert.NotNull(Active("SelectLbl"));
		Assert.Null(Active("LockIcon"));
		// Prev from the first car wraps to Car7: price 7 × 1000 = 7000 and season 1 + 6 / 3 = 3,
		// shown with three spaces.
		Run("click GarageController OnBtnPrev");
		Assert.Null(Active("Car0"));
		Assert.NotNull(Active("LockIcon"));
		Assert.Equal("Season   3", Text("LockSeasonLbl"));
		Assert.Equal("price : 7000", Text("PriceLbl"));
		Assert.Null(Active("BuyBtn"));
		// Two steps from Car7 wrap through Car0 to Car1, a season-1 car that shows the buy button
		// and no season label.
		Run("click GarageController OnBtnNext", "click GarageController OnBtnNext");
		Assert.NotNull(Active("Car1"));
		Assert.Equal("price : 1000", Text("PriceLbl"));
		Assert.NotNull(Active("BuyBtn"));
		Assert.Null(Active("LockSeasonLbl"));
	}

	[Fact]
	public void GarageBuysCarForGood()
	{
		SaveMoney(1500);
		Program.Load("garage");
		Run("click GarageController OnBtnNext", "click GarageController OnBtnBuy");
		Assert.NotNull(Active("DialogBuying"));
		Run("click GarageController PlayerBuyCar");
		Assert.Equal(500, Money());
		Assert.Null(Active("LockIcon"));
		Program.Load("garage");
		Run("click GarageController OnBtnNext");
		Assert.Null(Active("LockIcon"));
		Assert.Equal("$ 500", Text("MoneyTxt"));
	}

	[Fact]
	public void GarageBuyWithTooLittleMoneyOpensNoMoneyDialog()
	{
		// 999 is one short of Car1's price of 1000, so the no-money dialog opens and nothing is
		// spent.
		SaveMoney(999);
		Program.Load("garage");
		Run("click GarageController OnBtnNext", "click GarageController OnBtnBuy");
		Assert.NotNull(Active("DialogNoMoney"));
		Assert.Null(Active("DialogBuying"));
		Assert.Equal(999, Money());
	}

	[Fact]
	public void GarageSelectedCarIsTheRaceCar()
	{
		PlayerPrefs.SetInt("Car2Open", 1);
		Program.Load("garage");
		Run("click GarageController OnBtnNext", "click GarageController OnBtnNext", "click GarageController OnBtnSelect");
		Assert.NotNull(Active("SelectLbl"));
		Run("click GarageController OnBtnNextScene");
		// Clones keep their prefab's name, so the race car is found as Car2.
		Assert.NotNull(Active("Car2"));
	}

	[Fact]
	public void GarageFreeCoinsVideoAddsRewardOrOpensNoVideoDialog()
	{
		Program.Load("garage");
		Run("click GarageController OnBtnFreeCoins");
		Assert.NotNull(Active("DialogFreeCoins"));
		Run("click GarageController OnBtnShowRewardedVideo");
		Assert.Equal("$ 1000", Text("MoneyTxt"));
		AdsManager.Instance.rewardVideoReady = false;
		Run("click GarageController OnBtnShowRewardedVideo");
		Assert.NotNull(Active("DialogNoVideo"));
		Assert.Equal(1000, Money());
	}

	[Fact]
	public void GarageLeavesToMenuOrGoesToRace()
	{
		foreach (string line in new[] { "click GarageController OnBtnExit", "key Escape", "click GarageController OnBtnPrevScene" })
		{
			Program.Load("garage");
			// For "key Escape" the scene is asked for in the Update of Run's own frame and loads
			// only in the next, which "frames 1" supplies.
			Run(line, "frames 1");
			Assert.Equal("menu", Scene());
		}
		Program.Load("garage");
		Run("click GarageController OnBtnNextScene");
		Assert.Equal("game", Scene());
	}

	[Fact]
	public void MoneyLastsAndAnEditedBalanceIsResetToZero()
	{
		Program.Load("garage");
		Run("click GarageController OnBtnShowRewardedVideo");
		Program.Load("garage");
		Assert.Equal("$ 1000", Text("MoneyTxt"));
		PlayerPrefs.SetInt("money", 99999);
		Program.Load("garage");
		Assert.Equal(0, Money());
		Assert.Equal(0, PlayerPrefs.GetInt("money"));
	}

	[Fact]
	public void CameraOrbitsFollowsDragAndZoomsWithPinch()
	{
		Program.Load("garage");
		Transform camera = Find<Camera>().transform;
		float yaw = camera.eulerAngles.y;
		Run("frames 10");
		Assert.True(camera.eulerAngles.y > yaw);
		// A one-finger drag of -10 in y lifts the pitch from the garage's 20 degrees to 35.
		Run("touch 100 100 0 -10");
		Assert.Equal(35f, camera.eulerAngles.x, 2);
		// Two fingers 100 apart spreading by 10 each set the distance to 1.5; the next pair moves
		// 8 closer in all and gives 1.1.
		Run("touch 0 0 -10 0 100 0 10 0");
		Assert.Equal(1.5f, CameraDistance(), 2);
		Run("touch 0 0 4 0 50 0 -4 0");
		Assert.Equal(1.1f, CameraDistance(), 2);
	}

	[Fact]
	public void CameraPitchStaysWithinLimits()
	{
		Program.Load("garage");
		// Drags of ±100 push the pitch to its limits of 80 and 10 degrees.
		Run("touch 100 100 0 -100");
		Assert.Equal(80f, Find<Camera>().transform.eulerAngles.x, 2);
		Run("touch 100 100 0 100");
		Assert.Equal(10f, Find<Camera>().transform.eulerAngles.x, 2);
		// The second pinch moves the fingers 200 toward each other, past crossing, and the
		// distance stops at 0.5.
		Run("touch 0 0 -10 0 10 0 10 0", "touch 0 0 100 0 5 0 -100 0");
		Assert.Equal(0.5f, CameraDistance(), 2);
	}

	[Fact]
	public void RacePlacesChosenTrackAndCarAtStartPoint()
	{
		// CurTrack indexes trackNames from zero, so 4 picks Track5; CurCar 3 picks Car3.
		PlayerPrefs.SetInt("CurTrack", 4);
		PlayerPrefs.SetInt("CurCar", 3);
		Program.Load("game");
		// FindGameObjectWithTag skips the inactive prefabs, so this is the placed track's start
		// point.
		Transform startPoint = GameObject.FindGameObjectWithTag("StartPoint").transform;
		Assert.Same(Active("Track5").transform, startPoint.parent);
		Assert.Equal(startPoint.position, Active("Car3").transform.position);
		Assert.Equal(startPoint.rotation, Active("Car3").transform.rotation);
	}

	[Fact]
	public void DriftFromTiltAndPedalsEarnsHalfAtFinish()
	{
		Drift();
		// (int) truncates: a banked score of 603.7 gives 301.
		int earned = (int)(Find<DriftManager>().trackDriftScore * 0.5f);
		Assert.True(earned > 100);
		Assert.Equal(earned.ToString("###,###,###,##0"), Text("EarnedMoneyText"));
		Assert.Equal(earned, PlayerPrefs.GetInt("money"));
	}

	[Fact]
	public void DriftScoresOnlyWhileAcceleratingWithHandBrake()
	{
		Program.Load("game");
		DriftManager drift = Find<DriftManager>();
		// Steering size is used, so a left tilt of -0.5 scores like a right one.
		Run("tilt -0.5", "click InputManager set_HandBrake true", "frames 30");
		Run("click InputManager set_Brake true", "click InputManager set_Accelerate true", "frames 30");
		Assert.Equal(0f, drift.trackDriftScore);
		Run("click InputManager set_Brake false", "frames 30");
		Assert.Equal(0f, drift.trackDriftScore);
		// The running score is banked only on the frame the hand brake is released, which is why
		// trackDriftScore stays 0 until this line.
		Run("click InputManager set_HandBrake false");
		Assert.True(drift.trackDriftScore > 200f);
	}

	[Fact]
	public void RacePausesAndContinues()
	{
		Program.Load("game");
		Run("click GameController OnBtnPause");
		Assert.Equal(Constants.FREEZE_TIME, Time.timeScale);
		Assert.True(AudioListener.pause);
		Assert.NotNull(Active("PnlPause"));
		Assert.Null(Active("BtnPause"));
		Run("click GameController OnBtnContinue");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.Null(Active("PnlPause"));
		Assert.NotNull(Active("BtnPause"));
	}

	[Fact]
	public void RaceRestartsOrGoesBackToMenu()
	{
		Program.Load("game");
		GameController race = Find<GameController>();
		Run("click GameController OnBtnPause", "click GameController OnBtnRestart");
		Assert.Equal("game", Scene());
		// A restart is a fresh load of the game scene, so the GameController is a new instance,
		// and the pause's time scale and audio mute are undone.
		Assert.NotSame(race, Find<GameController>());
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Run("click GameController OnBtnMainMenu");
		Assert.Equal("menu", Scene());
	}

	[Fact]
	public void FinishOpensSeasonAndShowsAd()
	{
		// The asserts here and below expect tracks 0 to 2 to make season 1 and tracks 3 to 5
		// season 2; finishing track 0 completes the first three.
		PlayerPrefs.SetInt("FinTrack1", 1);
		PlayerPrefs.SetInt("FinTrack2", 1);
		string output = Drift();
		Assert.Equal(1, PlayerPrefs.GetInt("OpenSeason"));
		Assert.NotNull(Active("PnlFinish"));
		Assert.Contains("Ad: interstitial at MissionEnd", output);
	}

	[Fact]
	public void FinishOpensSeasonOnlyWhenAllThreeOfItsTracksAreFinished()
	{
		PlayerPrefs.SetInt("FinTrack3", 1);
		PlayerPrefs.SetInt("FinTrack4", 1);
		Program.Load("game");
		Run("click GameController Finish");
		Assert.Equal(0, PlayerPrefs.GetInt("OpenSeason"));
		PlayerPrefs.SetInt("CurTrack", 5);
		Program.Load("game");
		Run("click GameController Finish");
		Assert.Equal(2, PlayerPrefs.GetInt("OpenSeason"));
		PlayerPrefs.SetInt("CurTrack", 0);
		PlayerPrefs.SetInt("FinTrack1", 1);
		PlayerPrefs.SetInt("FinTrack2", 1);
		Program.Load("game");
		Run("click GameController Finish");
		Assert.Equal(2, PlayerPrefs.GetInt("OpenSeason"));
	}

	[Fact]
	public void FinishVideoAddsHalfTheEarnedMoneyAndReturnsToMenu()
	{
		Program.Load("garage");
		Drift();
		int earned = PlayerPrefs.GetInt("money");
		Run("click GameController ShowRewardVideo");
		// earned / 2 is integer division: 301 earned becomes 451.
		Assert.Equal(earned + earned / 2, PlayerPrefs.GetInt("money"));
		Assert.Equal("menu", Scene());
	}

	[Fact]
	public void FinishVideoOnlyAfterFinishAndNoVideoOpensDialog()
	{
		Program.Load("game");
		Assert.DoesNotContain("Ad: rewarded video", Run("click GameController ShowRewardVideo"));
		AdsManager.Instance.rewardVideoReady = false;
		Run("click GameController Finish", "click GameController ShowRewardVideo");
		Assert.NotNull(Active("NoVideoDialog"));
	}

	[Fact]
	public void ShopPurchasesFailUnpaid()
	{
		Program.Load("garage");
		string output = Run("click Purchaser BuyConsumable", "click Purchaser BuyNonConsumable1", "click Purchaser BuyNonConsumable2");
		// Splitting on the word and subtracting one counts its occurrences: one decline per
		// purchase.
		Assert.Equal(3, output.Split("PaymentDeclined").Length - 1);
		Assert.Equal(0, Money());
		Assert.Equal(0, PlayerPrefs.GetInt("OpenSeason"));
		Assert.Equal(0, PlayerPrefs.GetInt("Car1Open"));
	}

	[Fact]
	public void ShopPaidPurchasesGiveGoodsAndTurnAdsOff()
	{
		UnityPurchasing.pays = true;
		string ad = "Ad: interstitial";
		Program.Load("garage");
		Run("click Purchaser BuySubscription");
		Assert.Contains(ad, Output(() => AdsManager.Instance.ShowAds(Location.MissionEnd)));
		Run("click Purchaser BuyConsumable");
		Assert.Equal("$ 100000", Text("MoneyTxt"));
		Assert.Empty(Output(() => AdsManager.Instance.ShowAds(Location.MissionEnd)));
		// Clearing prefs between purchases removes AdsOff and OpenSeason, so each product's
		// effects are checked on their own.
		PlayerPrefs.DeleteAll();
		Run("click Purchaser BuyNonConsumable1");
		Assert.Equal(2, PlayerPrefs.GetInt("OpenSeason"));
		Assert.Equal(0, PlayerPrefs.GetInt("Car7Open"));
		Assert.Empty(Output(() => AdsManager.Instance.ShowAds(Location.MissionEnd)));
		PlayerPrefs.DeleteAll();
		Run("click Purchaser BuyNonConsumable2");
		Assert.Equal(2, PlayerPrefs.GetInt("OpenSeason"));
		Assert.All(Enumerable.Range(1, 7), i => Assert.Equal(1, PlayerPrefs.GetInt("Car" + i + "Open")));
		Assert.Empty(Output(() => AdsManager.Instance.ShowAds(Location.MissionEnd)));
	}

	[Fact]
	public void RestoreAsksTheStoreOnlyOnApplePlatforms()
	{
		Program.Load("garage");
		// On the default LinuxPlayer the restore is refused; on IPhonePlayer it reaches the store,
		// which answers true.
		Assert.Contains("Not supported on this platform", Run("click Purchaser RestorePurchases"));
		Application.platform = RuntimePlatform.IPhonePlayer;
		Assert.Contains("RestorePurchases continuing: True", Run("click Purchaser RestorePurchases"));
	}
}
