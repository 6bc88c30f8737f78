/*
 * Runs the first-launch tutorial from empty prefs: swipe up, swipe down, the two tilt lessons, a
 * powerup tap and a weapon tap, with each lesson's passed flag saved as it is completed. At "You
 * Are Ready" the tutorial has ended, no zombies have been killed and the zombie spawn and switch
 * counters are set about 100 and 75 m ahead. The second test checks that a relaunch resumes at the
 * first lesson not yet passed, and that a crash in the tutorial reloads at once with no
 * second-life offer, no saved flag and no counted run.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void FirstLaunchRunsEachLessonToYouAreReadyAndSavesThePassedFlags()
	{
		Session s = Play.Start("endless_level");
		s.Frames(2);
		s.Click(100, 480);
		Assert.True(Play.Cart.IsTutorialActive());
		CartControllor first = Play.Cart;
		Assert.True(s.Wait("Swipe Up", 10) > 0);
		s.Key(KeyCode.UpArrow);
		// The rock lesson counts as passed as soon as the jump is made, within 2.
		Assert.True(s.RunUntil(() => PlayerPrefs.GetInt("first_rock_passed", 0) == 1, 2) > 0);
		s.Approach("Saw", 30);
		s.Key(KeyCode.UpArrow);
		Assert.True(s.Wait("Swipe Down", 10) > 0);
		// The axe is ducked twice, 1.5 s apart, before the tilt lesson starts.
		s.Approach("Axe");
		s.Key(KeyCode.DownArrow);
		s.Seconds(1.5f);
		s.Approach("Axe");
		s.Key(KeyCode.DownArrow);
		Assert.True(s.Wait("Tilt Device", 12) > 0);
		Assert.Equal(1, PlayerPrefs.GetInt("first_axe_passed", 0));
		Assert.True(s.RunUntil(() => PlayerPrefs.GetInt("first_tiltleft_passed", 0) == 1, 5) > 0);
		Assert.True(s.Wait("Tilt Device", 5) > 0);
		Assert.True(s.RunUntil(() => PlayerPrefs.GetInt("first_tiltright_passed", 0) == 1, 5) > 0);

		Assert.True(s.Wait("Tap The Powerup To Activate", 10) > 0);
		Assert.Equal(1, Play.UI.GetPowerupCount(POWERUP_TYPES.eTURBO));
		// The tutorial itself supplies the one turbo, and it is tapped in its slot at y 737.
		s.Click(64, 737);
		Assert.Equal(POWERUP_TYPES.eTURBO, Play.Cart.GetCurrentActivePowerup());
		Assert.True(s.Wait("Use Weapons On Zombies!", 15) > 0);
		Assert.Equal(1, SS_PowerupManager.Instance().GetPowerup((int)POWERUP_TYPES.eMACHETE).GetCount());
		s.Seconds(1);
		// The active turbo pulls the camera to more than 250 behind the cart.
		Assert.True(Camera.main.transform.position.z - Play.CartBase.position.z < -250);
		s.Click(64, 823);
		Assert.Equal(POWERUP_TYPES.eMACHETE, Play.Cart.GetCurrentActivePowerup());
		Assert.True(s.Wait("You Are Ready", 12) > 0);
		// The cart object is still alive, so the tutorial ran without a scene reload.
		Assert.False(first == null);
		Assert.False(Play.Cart.IsTutorialActive());
		Assert.Equal(0, ChallengeManager.GetZombiesKilledThisRun());
		int metres = ChallengeManager.GetMetersTravelledThisRun();
		Assert.InRange(Play.Field<int>(Play.Cart, "m_iMetersToZombieSpawn") - metres, 99, 100);
		Assert.InRange(Play.Field<int>(Play.Cart, "m_iMetersToSwitch") - metres, 74, 75);
	}

	[Fact]
	public void NextLaunchResumesAtTheFirstLessonNotPassedAndACrashReloadsAtOnce()
	{
		Session s = Play.Start("endless_level", new[] { ("reset_tutorial_v1_5", (object)1), ("first_rock_passed", 1) });
		s.Frames(2);
		s.Click(100, 480);
		Assert.True(s.Wait("Swipe Down", 12) > 0);
		Assert.Null(Play.Label("Swipe Up"));

		s = Play.Start("endless_level", new[] { ("reset_tutorial_v1_5", (object)1) });
		s.Frames(2);
		s.Click(100, 480);
		CartControllor first = Play.Cart;
		Assert.True(s.Wait("Swipe Up", 10) > 0);
		// With no input after the first lesson starts, the cart crashes and the scene reloads
		// within 3, destroying the first cart; no second life is offered and the rock flag stays
		// 0.
		Assert.True(s.RunUntil(() => first == null, 3) > 0);
		Assert.False(Play.Cart.IsSecondLifeVisible());
		Assert.Null(Play.Label("Save Me"));
		Assert.Equal(0, PlayerPrefs.GetInt("first_rock_passed", 0));
		Assert.Equal(0, ChallengeManager.GetTotalNumRuns());
	}
}
