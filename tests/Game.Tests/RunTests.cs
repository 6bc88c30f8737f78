/*
 * Drives whole runs to check track generation and removal, obstacles and the inputs that pass
 * them, switches, coin and pickup collection, the best-distance display, challenges, and camera
 * and scenery motion. Each test starts from Play.Run; most then activate a shield with a very
 * large shield_duration so generated obstacles cannot end the run while time advances. Where a
 * switch must be taken, objects tagged SwitchBlocker are disabled first. Play.Spawn places prefabs
 * by distance ahead, side offset and absolute height, and many checks read private cart fields by
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RunTests
{
	[Fact]
	public void TrackIsGeneratedAheadAndDestroyedBehindAtSixMetresASecond()
	{
		Session s = Play.Run(("shield_duration", 1000));
		Play.Cart.ActivateShieldPowerup();
		float z = Play.CartBase.position.z;
		s.Seconds(5);
		// 5 s moves the cart 2950 to 3050 units, about 600 a second.
		Assert.InRange(Play.CartBase.position.z - z, 2950, 3050);
		// Destroyed sections stay in the list as null slots, so list indices keep matching
		// m_iCurrentSectionIndex.
		List<GameObject> sections = Play.Field<List<GameObject>>(Play.Cart, "m_lInstantiatedSections");
		int index = Play.Field<int>(Play.Cart, "m_iCurrentSectionIndex");
		// A count of index + 2 means exactly one section exists beyond the current one, at index +
		// 1.
		Assert.Equal(index + 2, sections.Count);
		// Sections behind the cart, from the first to two before the current, have been destroyed.
		Assert.True(sections[0] == null && sections[index - 2] == null);
		Assert.NotNull(sections[index + 1]);
		Assert.True(sections[index + 1].transform.position.z > Play.CartBase.position.z);

		// Waits up to 10 for a generated section carrying a TrackSwitch; it appears between 50 and
		// 68 m, while the switch counter reads 75.
		Assert.True(s.RunUntil(() => sections.Exists(p => p != null && p.GetComponent<TrackSwitch>() != null), 10) > 0);
		Assert.InRange(ChallengeManager.GetMetersTravelledThisRun(), 50, 68);
		Assert.Equal(75, Play.Field<int>(Play.Cart, "m_iMetersToSwitch"));
		foreach (GameObject blocker in GameObject.FindGameObjectsWithTag("SwitchBlocker"))
			blocker.SetActive(false);
		// Once blockers are cleared and the switch is passed, the speed rises from 600 to exactly
		// 605.
		Assert.True(s.RunUntil(() => Play.Field<float>(Play.Cart, "m_fSpeed") > 600, 10) > 0);
		Assert.Equal(605.0f, Play.Field<float>(Play.Cart, "m_fSpeed"));
		// Host.Errors collects errors logged during the session; the run must log none.
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void JumpClearsASawDuckPassesABridgeAndWithoutThemTheCartCrashes()
	{
		Session s = Play.Run();
		Play.Spawn(Play.Cart.m_pSawObstaclePrefab, 300, 0, -20);
		// Approach advances the run until the saw is near; the jump here clears it.
		s.Approach("Saw", 30);
		s.Key(KeyCode.UpArrow);
		s.Seconds(1);
		Assert.False(Play.Crashed);

		Play.Spawn(Play.Cart.BridgePrefabList[0], 500, 230, 164);
		s.Approach("Bridge");
		s.Key(KeyCode.DownArrow);
		s.Seconds(1.2f);
		Assert.False(Play.Crashed);
		// Host.Animations records animation plays as object name and clip, so this proves the duck
		// played the crouch clip.
		Assert.Contains("male_character crouch", Host.Animations);

		// A fresh run with the saw at the same place and no input crashes within 1 s, showing the
		// jump was what saved the first run.
		s = Play.Run();
		Play.Spawn(Play.Cart.m_pSawObstaclePrefab, 300, 0, -20);
		s.Seconds(1);
		Assert.True(Play.Crashed);
	}

	[Fact]
	public void TiltAtASwitchTakesThatBranchAndShiftsTheLaterPieces()
	{
		// Each case starts a new session; tilting left shifts later pieces by -140, tilting right
		// by +130.
		foreach ((KeyCode key, float shift) in new[] { (KeyCode.LeftArrow, -140f), (KeyCode.RightArrow, 130f) })
		{
			Session s = Play.Run(("shield_duration", 1000));
			Play.Cart.ActivateShieldPowerup();
			// A result above zero means the switch trigger was reached within 20.
			Assert.True(s.Approach("Switch_Trigger", 0, 20) > 0);
			foreach (GameObject blocker in GameObject.FindGameObjectsWithTag("SwitchBlocker"))
				blocker.SetActive(false);
			s.Hold(key);
			s.Seconds(2);
			s.Release(key);
			s.Seconds(3);
			// Later pieces start from x 229 plus the shift: for a left tilt the next prefab is at
			// x 89 and the cart ends near x -140.
			Assert.Equal(229 + shift, Play.Field<Vector3>(Play.Cart, "m_vNextPrefabPos").x);
			Assert.InRange(Play.CartBase.position.x, shift - 10, shift + 10);
			// After the branch the speed reads 610.
			Assert.Equal(610.0f, Play.Field<float>(Play.Cart, "m_fSpeed"));
		}
	}

	[Fact]
	public void LaneCoinsAreTakenAndSideCoinsOnlyWhileTiltedTowardThem()
	{
		Session s = Play.Run(("shield_duration", 1000));
		Play.Cart.ActivateShieldPowerup();
		int coins = Play.UI.GetCoinCount();
		Play.Spawn(Play.Cart.m_pCoin5MiddlePrefab, 200, 0, 10);
		s.Seconds(1.5f);
		// A coin pack in the lane is taken without tilting: +5 in the UI and in the run's coin
		// count.
		Assert.Equal(coins + 5, Play.UI.GetCoinCount());
		Assert.Equal(5, ChallengeManager.GetCoinsCollectedThisRun());
		Assert.Contains(Host.Gui, g => g.Text == (coins + 5).ToString());
		// Taken coins are removed from the scene.
		Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));

		// A pack 45 to the side is not taken while the cart runs straight.
		Play.Spawn(Play.Cart.m_pCoin5LeftPrefab, 200, -45, 30);
		s.Seconds(1.5f);
		Assert.Equal(coins + 5, Play.UI.GetCoinCount());

		// A single press is not a tilt: the tilted time stays 0 and the side coins are not taken.
		s.Key(KeyCode.LeftArrow);
		s.Seconds(2);
		Assert.Equal(0, Play.Field<float>(typeof(ChallengeManager), "m_fDurationTiltedThisGame"));
		Play.Spawn(Play.Cart.m_pCoin5LeftPrefab, 200, -45, 30);
		s.Seconds(1.5f);
		Assert.Equal(coins + 5, Play.UI.GetCoinCount());

		Play.Spawn(Play.Cart.m_pCoin5LeftPrefab, 300, -45, 30);
		// Holding the key keeps the tilt, and the side pack is taken, bringing the gain to 10.
		s.Hold(KeyCode.LeftArrow);
		s.Seconds(1.5f);
		Assert.Equal(coins + 10, Play.UI.GetCoinCount());
	}

	[Fact]
	public void RoadsidePickupsNeedATiltTowardThemOrAJumpForAHighOne()
	{
		Session s = Play.Run();
		// From the asserted counts, list entries 0, 1 and 2 are the magnet, turbo and shield
		// pickups; the magnet 40 to the left is missed without a tilt.
		Play.Spawn(Play.Cart.PowerupObjectList[0], 300, -40, 20);
		s.Seconds(1);
		Assert.Equal(0, Play.UI.GetPowerupCount(POWERUP_TYPES.eMAGNET));

		Play.Spawn(Play.Cart.PowerupObjectList[2], 300, 40, 20);
		s.Hold(KeyCode.RightArrow);
		s.Seconds(1);
		s.Release(KeyCode.RightArrow);
		Assert.Equal(1, Play.UI.GetPowerupCount(POWERUP_TYPES.eSHIELD));

		// A turbo pickup at height 70 is missed by a cart on the ground, and taken by a jump timed
		// from 200 ahead.
		Play.Spawn(Play.Cart.PowerupObjectList[1], 300, 0, 70);
		s.Seconds(1);
		Assert.Equal(0, Play.UI.GetPowerupCount(POWERUP_TYPES.eTURBO));
		Play.Spawn(Play.Cart.PowerupObjectList[1], 200, 0, 70);
		s.Key(KeyCode.UpArrow);
		s.Seconds(1);
		Assert.Equal(1, Play.UI.GetPowerupCount(POWERUP_TYPES.eTURBO));
		s.Frames(1);
		// The frame after pickup, the HUD shows the turbo count 1 below y 700.
		Assert.Contains(Host.Gui, g => g.Kind == "label" && g.Text == "1" && g.Rect.y > 700);
	}

	[Fact]
	public void PassingTheBestDistanceTurnsTheMeterYellowAndCompletesItsChallenge()
	{
		// A stored best of 20 m is passed early in the run.
		Session s = Play.Run(("longest_distance", 20.0f), ("shield_duration", 1000));
		Play.Cart.ActivateShieldPowerup();
		s.Frames(1);
		Assert.Contains(Host.Gui, g => g.Text == "Best Distance : 20" && g.Color != Color.yellow);
		// Once passed, the meter label, now a distance such as 21, is drawn in yellow; the prefix
		// "Best Distance : 2" matches it.
		Assert.True(s.Wait("Best Distance : 20", 10) > 0 && s.RunUntil(() => Play.Label("Best Distance : 2") != null && Play.Label("Best Distance : 2").Color == Color.yellow, 10) > 0);
		Assert.True(s.Wait("Beat a Best Distance", 2) > 0);
	}

	[Fact]
	public void ChallengesCompletedInARunShowTheBannerAndALevelUpGivesCoinsAndNeedNoCartOrUI()
	{
		Session s = Play.Run(("challenges_complete", 2), ("shield_duration", 1000));
		Play.Cart.ActivateShieldPowerup();
		int coins = Play.UI.GetCoinCount();
		// Jumps once a second for up to 40 tries, clearing blockers each time, until challenge 1
		// completes.
		for (int i = 0; i < 40 && !ChallengeManager.m_lTier1Challenges[1].IsChallengeComplete(); i++)
		{
			foreach (GameObject blocker in GameObject.FindGameObjectsWithTag("SwitchBlocker"))
				blocker.SetActive(false);
			s.Key(KeyCode.UpArrow);
			s.Seconds(1);
		}
		Assert.True(ChallengeManager.m_lTier1Challenges[1].IsChallengeComplete());
		// Either the challenge banner or the level-up text may be showing, depending on timing.
		Assert.True(s.Wait("Jump 25 Times", 1) > 0 || s.Wait("Leveled Up!", 2) > 0);
		Assert.Equal(1, ChallengeManager.m_iCurrentPlayerLevel);
		// The level-up grants 750 coins on top of those held before the loop.
		Assert.Equal(coins + 750, Play.UI.GetCoinCount());

		// The Credits scene has neither cart nor UI; rendering the challenge GUI and using a
		// second life still work there, and the second life completes challenge 9.
		Play.Start("Credits");
		ChallengeManager.RenderChallengeGUI();
		ChallengeManager.UseSecondLife();
		Assert.True(ChallengeManager.m_lTier1Challenges[9].IsChallengeComplete());
	}

	[Fact]
	public void CameraFollowsAndPullsBackTheCollectorClearsAndTheSceneryMoves()
	{
		Session s = Play.Run(("shield_duration", 1000));
		Play.Cart.ActivateShieldPowerup();
		// Obstacles 3000 ahead: at about 600 a second, 3.5 s covers about 2100, so they are still
		// some 900 ahead when their motion is checked.
		GameObject axe = Play.Spawn(Play.Cart.m_pAxeObstaclePrefab, 3000, 0, 120);
		GameObject boulder = Play.Spawn(Play.Cart.m_pStraight10Boulder, 3000, 230, 164);
		GameObject saw = Play.Spawn(Play.Cart.m_pSawObstaclePrefab, 3000, 0, -20);
		Quaternion axeTurn = axe.GetComponent<AxeObstacle>().m_pAxe1.transform.rotation;
		Vector3 rock = boulder.transform.GetChild(3).position;
		Quaternion sawTurn = saw.transform.GetChild(0).rotation;
		GameObject sawTrigger = saw.transform.GetChild(0).gameObject, axeTrigger = axe.transform.GetChild(3).gameObject;
		s.Seconds(3.5f);
		Assert.NotEqual(axeTurn.z, axe.GetComponent<AxeObstacle>().m_pAxe1.transform.rotation.z);
		// The boulder's child 3 has moved more than 10 units toward -x.
		Assert.True(boulder.transform.GetChild(3).position.x < rock.x - 10);
		Assert.NotEqual(sawTurn.x, saw.transform.GetChild(0).rotation.x);
		Assert.True(saw.GetComponent<AudioSource>().enabled);

		Transform camera = Camera.main.transform;
		// The camera follows about 200 behind the cart at a height of 80.
		Assert.InRange(camera.position.z - Play.CartBase.position.z, -201, -199);
		Assert.Equal(80, camera.position.y, 0);
		Play.Cart.ActivateTurboPowerup();
		s.Seconds(1);
		// Turbo pulls the camera to more than 240 behind and a height of 100.
		Assert.True(camera.position.z - Play.CartBase.position.z < -240);
		Assert.Equal(100, camera.position.y, 0);

		GameObject collapse = Play.Spawn(Play.Cart.m_pSwitchCollapsingPrefab, 0, 230, 164);
		s.Frames(1);
		// The collapsing switch piece sets a camera shake timer of about 0.5, checked to one
		// decimal place.
		Assert.Equal(0.5f, Play.Field<float>(Camera.main.GetComponent<FellowCamera>(), "m_fShakeDurationTimer"), 1);
		s.Seconds(3);
		// The obstacles' trigger children were passed and have been destroyed, while the cart
		// controller remains.
		Assert.True(sawTrigger == null && axeTrigger == null);
		Assert.NotNull(GameObject.Find("cart_controller"));
	}
}
