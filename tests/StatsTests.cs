using UnityEngine;
using Xunit;

public class StatsTests
{
	[Fact]
	public void StatsFallHealthFollowsFoodAndLowBrainWidensTheView()
	{
		using (var play = new Play())
		{
			play.NewGame();
			PlayerStats stats = play.One<PlayerStats>();
			play.Do("wait 10");
			Assert.InRange(stats.currentHungry, 85f, 87f);
			Assert.InRange(stats.currentThirst, 82f, 84f);
			Assert.InRange(stats.currentBrain, 98.9f, 99.2f);
			Assert.Equal(stats.currentHungry / 100, play.Get<UnityEngine.UI.Image>("UI/Stats/Hungry").fillAmount, 3);
			stats.currentHungry = 0;
			play.Do("wait 2");
			float health = stats.currentHealth;
			Assert.InRange(health, 85f, 90f);
			stats.currentHungry = stats.currentThirst = 100;
			play.Do("wait 2");
			Assert.Equal(health + 2, stats.currentHealth, 0);
			stats.currentBrain = 5;
			play.Do("wait 2");
			Assert.InRange(play.Get<Camera>("Player/MainCamera").fieldOfView, 70f, 120f);
		}
	}

	[Fact]
	public void FallingUnderTheSeaEndsTheGameReportsTheScoreAndStartsAgain()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Do("wait 30", "goto 1 -5 1", "wait 0.1");
			Assert.True(play.One<PlayerStats>().gameOver);
			Assert.StartsWith(Localization.GetText("Lived") + " 0-Y 0-D 0-H", play.Text("UI/GameOver/Lived"));
			int score = PlayerPrefs.GetInt("Score");
			Assert.InRange(score, 29, 31);
			Assert.False(PlayerPrefs.HasKey("Hook"));
			play.Do("wait 7");
			Assert.Equal("New game", play.Text("Menu/Load/Text"));
			Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: Player " + score, play.Do("tap Menu/Scores"));
			PlayerPrefs.SetInt("Builds", 1);
			play.Do("quit");
			play.Start();
			Assert.Equal(score, PlayerPrefs.GetInt("Score"));
		}
	}

	[Fact]
	public void PauseSlowsTimeAndSavesSensitivityTurnsTheViewAndAutoHookIsKept()
	{
		using (var play = new Play())
		{
			play.NewGame();
			play.Do("tap UI/Buttons/PauseButton");
			Assert.Equal(0.001f, Time.timeScale);
			Assert.Equal(3, PlayerPrefs.GetInt("Inventory0"));
			Assert.Equal(0, PlayerPrefs.GetInt("ItemsPanelSlot0"));
			play.Do("slide UI/Pause/Sensitivity 1", "tap UI/Pause/AutoHook", "tap UI/Pause/Continue");
			Assert.Equal(1f, Time.timeScale);
			Assert.False(play.Find("UI/Pause").activeSelf);
			play.Do("look 10 0");
			Assert.Equal(10f, play.Find("Player").transform.eulerAngles.y, 1);
			Assert.Equal(1, PlayerPrefs.GetInt("AutoHook"));
			play.Do("tap UI/Buttons/PauseButton", "tap UI/Pause/MainMenu", "wait 0.1");
			Assert.Equal("Load game", play.Text("Menu/Load/Text"));
			play.NewGame();
			Assert.True(play.Get<UnityEngine.UI.Toggle>("UI/Pause/AutoHook").isOn);
			Assert.Equal(1f, play.Get<UnityEngine.UI.Slider>("UI/Pause/Sensitivity").value);
		}
	}

	[Fact]
	public void MessagesFadeAwayAndDayTurnsToNightAcrossARestart()
	{
		using (var play = new Play())
		{
			play.NewGame();
			MessageArray.message.Add("hello");
			play.Do("wait 0.1");
			MessageBlock block = play.Get<MessageBlock>("UI/Messages/0");
			Assert.Equal("hello", play.Text("UI/Messages/0"));
			play.Do("wait 1.5");
			Assert.InRange(play.Get<UnityEngine.UI.Text>("UI/Messages/0").color.a, 0.4f, 0.6f);
			play.Do("wait 2");
			Assert.True(block == null);

			SkyManager sky = play.One<SkyManager>();
			Color night = RenderSettings.ambientSkyColor;
			sky.timeSpeed = 1;
			play.Do("wait 12");
			Color day = RenderSettings.ambientSkyColor;
			Assert.True(day.b > night.b + 0.5f);
			play.Do("wait 8");
			Assert.True(RenderSettings.ambientSkyColor.b < day.b);
			float playtime = sky.playtime;
			play.Do("quit");
			play.Start();
			play.NewGame();
			Assert.Equal(playtime, play.One<SkyManager>().playtime, 1);
		}
	}
}
