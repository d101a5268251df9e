/*
 * Drives the hook, floating debris, barrels and the hook upgrade through Play, then checks their
 * effects on the scene, the UI and PlayerPrefs. A thrown hook is found as the scene root named
 * Hook(Clone). Some tests seed Random or set the static Advertisement test flags to force one
 * outcome.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class HookTests
{
	/// <summary>
	/// Returns null when no hook is out, which the tests use to see that it was reeled in or came
	/// back.
	/// </summary>
	static Transform ThrownHook(Play play)
	{
		return EngineLoop.SceneRoots.FirstOrDefault(g => g.name == "Hook(Clone)")?.transform;
	}

	[Fact]
	public void HeldHookIsThrownHooksAndBringsDebrisIn()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Do("hold UI/Buttons/HookButton 0.5");
			// Releasing the button resets the power bar to empty.
			Assert.True(play.Get<UnityEngine.UI.Image>("UI/Buttons/Power").fillAmount == 0);
			Transform hook = ThrownHook(play);
			play.Do("wait 3");
			Assert.Equal("Hook", hook.tag);
			Assert.InRange(hook.position.y, -1.5f, 0.3f);
			Vector3 at = hook.position;
			// Spawns wood at the hook's x and z, so the hook catches it and the wood becomes its
			// child.
			play.Do(string.Format(CultureInfo.InvariantCulture, "spawn FloatItems/Wood {0} 0 {1}", at.x, at.z), "wait 0.1");
			Assert.NotNull(hook.Find("Wood(Clone)"));
			string reeled = play.Do("hold UI/Buttons/HookButton 5");
			Assert.Contains("message: +1 Wood", reeled);
			// Reeling in gives +1 Wood, taking it from 20 to 21, and removes the hook.
			Assert.Equal(21, PlayerPrefs.GetInt("Wood"));
			Assert.Null(ThrownHook(play));
		}
	}

	[Fact]
	public void WithAutoHookOnTheHookComesBackByItself()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Do("tap UI/Buttons/PauseButton", "tap UI/Pause/AutoHook", "tap UI/Pause/Continue", "hold UI/Buttons/HookButton 0.5", "wait 1");
			Assert.Equal("Hook", ThrownHook(play).tag);
			play.Do("wait 5");
			Assert.Null(ThrownHook(play));
		}
	}

	[Fact]
	public void ChargeIsCappedByTheHookLevelAndPitchMustAllowTheThrow()
	{
		using (var play = new Play())
		{
			play.NewGame();
			Session s = play.Session;
			s.Run("look 0 -100");
			var power = play.Get<UnityEngine.UI.Image>("UI/Buttons/Power");
			var handler = play.Get<HookHandler>("UI/Buttons/HookButton");
			// Calls the handler directly with null event data. Holding for 2 s fills the bar to 1
			// and no further.
			handler.OnPointerDown(null);
			play.Do("wait 2");
			Assert.Equal(1f, power.fillAmount, 1);
			handler.OnPointerUp(null);
			// At this pitch the release gives the HookInfo message and throws nothing.
			Assert.Contains("message: " + Localization.GetText("HookInfo"), play.Do("wait 0.1"));
			Assert.Null(ThrownHook(play));
		}
	}

	[Fact]
	public void BarrelGivesLootOrOffersAVideoThatNeverComes()
	{
		using (var play = new Play())
		{
			play.NewGame();
			// The outcomes rest on the seeded sequence: seed 2 yields loot, and seed 1 yields the
			// video offer.
			Random.InitState(2);
			string loot = play.Do("spawn FloatItems/Box 1 1 1", "wait 0.2");
			Assert.Contains("message: +1 Wood", loot);
			Assert.Equal(21, PlayerPrefs.GetInt("Wood"));
			Assert.Equal(19, PlayerPrefs.GetInt("Leaves"));
			Random.InitState(1);
			play.Do("spawn FloatItems/Box 1 1 1", "wait 0.2");
			Assert.True(play.Find("UI/Barrel").activeSelf);
			// The video never finishes, so after 2 s the offer is closed, no wood is added, and
			// timeScale is 1.
			play.Do("tap UI/Barrel/Yes", "wait 2");
			Assert.False(play.Find("UI/Barrel").activeSelf);
			Assert.Equal(21, PlayerPrefs.GetInt("Wood"));
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void DebrisSpawnsAroundThePlayerFloatsAndDrifts()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Do("wait 25.1");
			GameObject item = EngineLoop.SceneRoots.Single(g => Build.FloatItems.Any(f => g.name == f.name + "(Clone)"));
			Vector3 start = item.transform.position;
			// The item must appear within the spawn bounds on x and z. Over 5 s it must drift more
			// than 1 unit toward negative x and z while y stays between -0.6 and 0.3.
			Assert.InRange(start.x, -14.5f, 15.5f);
			Assert.InRange(start.z, -14.5f, 15.5f);
			play.Do("wait 5");
			Vector3 now = item.transform.position;
			Assert.True(now.x < start.x - 1 && now.z < start.z - 1);
			Assert.InRange(now.y, -0.6f, 0.3f);
		}
	}

	[Fact]
	public void HookUpgradeVideoFailsUnlessTheTestFinishesIt()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Do("tap UI/Buttons/PauseButton");
			Assert.False(play.Find("UI/Pause/HookUpgrade/VideoButton").activeSelf);
			Assert.Equal(8, HookLevel.distance);
			try
			{
				// These flags are static, so the finally block restores their defaults even when
				// an assert throws, and later tests never see a ready ad.
				Advertisement.TestReady = true;
				play.Do("tap UI/Pause/Continue", "tap UI/Buttons/PauseButton");
				// A failed video leaves the distance at 8; a finished one raises it to 9 and the
				// level to 2.
				Assert.Contains("The ad failed to be shown.", play.Do("tap UI/Pause/HookUpgrade/VideoButton", "wait 0.1"));
				Assert.Equal(8, HookLevel.distance);
				Advertisement.TestResult = ShowResult.Finished;
				play.Do("tap UI/Pause/Continue", "tap UI/Buttons/PauseButton", "tap UI/Pause/HookUpgrade/VideoButton", "wait 0.1");
			}
			finally { Advertisement.TestReady = false; Advertisement.TestResult = ShowResult.Failed; }
			Assert.Equal(9, HookLevel.distance);
			Assert.Equal("2", play.Text("UI/Pause/HookUpgrade/Level"));
			Assert.Equal(2, PlayerPrefs.GetInt("HookLevel"));
		}
	}
}
