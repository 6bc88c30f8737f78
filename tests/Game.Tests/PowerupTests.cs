/*
 * Checks powerups during a run: slot taps that spend a stored powerup, shield and magnet effects,
 * and zombie waves that score by kill method and by a meter explosion. Each test starts from
 * Play.Run, which writes its prefs to a new file, clears the powerup manager singleton and taps
 * through the menu. Wave builds on that by keeping a long shield up and disabling switch blockers
 * until the cart raises its zombie-track flag, and Zombie places zombie prefabs relative to the
 * cart. Several assertions read private game fields by name through Play.Field, so renaming those
 * fields breaks the tests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PowerupTests
{
	/// <summary>
	/// Screen y of each powerup slot, tapped at x = 64; Shield and Machete share one y value, as do
	/// Magnet and Uzi, so a tap there reaches whatever that slot holds in the current phase.
	/// </summary>
	const float TurboSlot = 737, ShieldSlot = 823, MagnetSlot = 910, MacheteSlot = 823, UziSlot = 910;

	/// <summary>
	/// Passing the Type makes Play.Field read the static field with a null instance; the count is
	/// per run, so tests compare differences taken before and after an action.
	/// </summary>
	static int ZombiePoints { get { return Play.Field<int>(typeof(ChallengeManager), "m_iZombiePointsThisRun"); } }

	/// <summary>Runs with a long shield, the switch blockers cleared, until the first zombie wave starts.</summary>
	static Session Wave(params (string, object)[] p_lPrefs)
	{
		// Caller prefs come first and the shield duration is appended, so the shield activated
		// below outlasts the wait of up to 30 for the wave.
		List<(string, object)> prefs = new List<(string, object)>(p_lPrefs) { ("shield_duration", 1000) };
		Session s = Play.Run(prefs.ToArray());
		Play.Cart.ActivateShieldPowerup();
		// The blockers are disabled inside the predicate, so any that appear while the run
		// advances are turned off too; a result above zero means the flag was seen before the
		// limit.
		Assert.True(s.RunUntil(() =>
		{
			foreach (GameObject blocker in GameObject.FindGameObjectsWithTag("SwitchBlocker"))
				blocker.SetActive(false);
			return Play.Field<bool>(Play.Cart, "m_bSpawnZombieTracks");
		}, 30) > 0);
		return s;
	}

	static ZombieController Zombie(float p_fAhead, float p_fSide, bool p_bOnTrack = false, bool p_bFire = false)
	{
		// Ahead and side are relative to the cart base, but the height of -24 is absolute, so
		// every zombie stands at the same height whatever the cart's y.
		ZombieController z = Play.Spawn((GameObject)Resources.Load("zombie"), p_fAhead, p_fSide, -24).GetComponent<ZombieController>();
		if (p_bOnTrack)
			z.SetZombieOnTrack();
		if (p_bFire)
			z.SetFireZombie();
		return z;
	}

	[Fact]
	public void TurboSlotUsesOneDoublesTheSpeedAndGreysTheOtherSlots()
	{
		Session s = Play.Run(("NumTurboPowerups", 1), ("NumShieldPowerups", 1));
		// With one turbo stored, a single tap empties both the HUD count and the saved pref at
		// once, and completes challenge 2.
		s.Click(64, TurboSlot);
		Assert.Equal(0, Play.UI.GetPowerupCount(POWERUP_TYPES.eTURBO));
		Assert.Equal(0, PlayerPrefs.GetInt("NumTurboPowerups", -1));
		Assert.True(ChallengeManager.m_lTier1Challenges[2].IsChallengeComplete());
		Assert.Contains(Host.Gui, g => g.Style == "m_sAlertFont" && g.Text == "3" && g.Rect.y > 700);
		// Grey buttons below y 780 are the other slots, disabled while the turbo runs.
		Assert.Contains(Host.Gui, g => g.Kind == "button" && g.Rect.y > 780 && g.Color == Color.gray);
		float z = Play.CartBase.position.z;
		s.Seconds(1);
		// A normal run covers about 600 units a second (3000 in 5 s in RunTests), so 1150 to 1250
		// in one second means the speed has roughly doubled.
		Assert.InRange(Play.CartBase.position.z - z, 1150, 1250);
		Assert.True(Play.Cart.IsCartInvinsible());
		// The shield count stays at 1, so a shield tap during turbo is refused rather than spent.
		s.Click(64, ShieldSlot);
		Assert.Equal(1, Play.UI.GetPowerupCount(POWERUP_TYPES.eSHIELD));

		// After 4.2 s in total the turbo has ended: the boost is back to 1.0 and no powerup is
		// active.
		s.Seconds(3.2f);
		Assert.Equal(1.0f, Play.Field<float>(Play.Cart, "m_fTurboSpeedBoost"));
		Assert.Equal(POWERUP_TYPES.eNONE, Play.Cart.GetCurrentActivePowerup());
		s.Click(64, TurboSlot);
		// With none left, a slot tap shows the store prompt instead of activating anything.
		Assert.True(s.Wait("Purchase Powerups In The Store", 1) >= 0);
	}

	[Fact]
	public void ShieldKeepsTheCartSafeAndMagnetTakesEachCoinOnce()
	{
		// A shield_duration of 2 lets the test see the shield both while active (at 1 s) and after
		// it ends (at 2.2 s).
		Session s = Play.Run(("NumShieldPowerups", 1), ("shield_duration", 2));
		s.Click(64, ShieldSlot);
		Play.Spawn(Play.Cart.m_pSawObstaclePrefab, 300, 0, -20);
		s.Seconds(1);
		Assert.False(Play.Crashed);
		s.Seconds(1.2f);
		Assert.False(Play.Cart.IsCartInvinsible());

		// New session on a fresh prefs file; the left pack sits 45 to the side and is never tilted
		// toward, so the exact +10 shows the magnet took both 5-coin packs and counted each coin
		// once.
		s = Play.Run(("NumCoinMagnets", 1));
		int coins = Play.UI.GetCoinCount();
		s.Click(64, MagnetSlot);
		Play.Spawn(Play.Cart.m_pCoin5MiddlePrefab, 300, 0, 10);
		Play.Spawn(Play.Cart.m_pCoin5LeftPrefab, 800, -45, 30);
		s.Seconds(2);
		Assert.Equal(coins + 10, Play.UI.GetCoinCount());
	}

	[Fact]
	public void WaveStartsWithItsRoundLabelZombiesAndTheFirstWaveGifts()
	{
		// powerup_4_count is the pref the store writes when a machete is bought, so this starts
		// with one machete in stock.
		Session s = Wave(("powerup_4_count", 1));
		// The wave starts 100 to 140 m into the run, in line with the 100 m zombie spawn distance
		// that the tutorial test reads.
		Assert.InRange(ChallengeManager.GetMetersTravelledThisRun(), 100, 140);
		Assert.Equal(POWERUP_TYPES.eMACHETE, Play.Cart.GetCurrentActivePowerup());
		Assert.Equal(1, SS_PowerupManager.Instance().GetPowerup((int)POWERUP_TYPES.eMACHETE).GetCount());
		Assert.Equal(1, SS_PowerupManager.Instance().GetPowerup((int)POWERUP_TYPES.eUZI_AMMO).GetCount());
		Assert.Equal(1, PlayerPrefs.GetInt("first_zombie_saw", 0));
		s.Seconds(1);
		Assert.NotNull(Play.Label("Round 1"));
		Assert.NotNull(Play.Label("0 / 16"));
		Assert.Contains(Host.Gui, g => g.Text == "m_tZombieMeterBG");
		Assert.True(GameObject.FindGameObjectsWithTag("Zombie").Length >= 8);

		// Sixteen kills match the 16 of the round label; finishing the round gives invincibility
		// and a 2.0 turbo boost.
		for (int i = 0; i < 16; i++)
			Play.Cart.AddZombieKill(2);
		Assert.True(Play.Cart.IsCartInvinsible());
		Assert.Equal(2.0f, Play.Field<float>(Play.Cart, "m_fTurboSpeedBoost"));
	}

	[Fact]
	public void ZombiesAreKilledByCartHandMacheteAndBulletForTheirPoints()
	{
		Session s = Wave(("powerup_4_count", 0));
		var kills = new (string how, int points)[] { ("cart", 2), ("hand", 4), ("machete", 6), ("fire machete", 20), ("bullet", 6) };
		foreach ((string how, int points) in kills)
		{
			// All existing zombies are destroyed and a frame is run so that only the zombie placed
			// below can score.
			foreach (GameObject z in GameObject.FindGameObjectsWithTag("Zombie"))
				Object.Destroy(z);
			s.Frames(1);
			int before = ZombiePoints;
			// The machete variants arm machetes first; the bullet case arms the uzi and puts the
			// zombie in the lane 900 ahead, leaving bullets time to reach it.
			if (how.Contains("machete"))
				Play.Cart.ActivateMachetes();
			if (how == "bullet")
			{
				Play.Cart.ActivateZaUziYeah();
				Zombie(900, 0);
			}
			else
				Zombie(700, how == "cart" ? 0 : 45, how == "cart", how.StartsWith("fire"));
			if (how != "cart" && how != "bullet")
				s.Hold(KeyCode.RightArrow);
			s.Seconds(1.6f);
			// Releasing a key that is not held is harmless here, so this line runs in every case.
			s.Release(KeyCode.RightArrow);
			Assert.True(ZombiePoints - before == points, how + " " + (ZombiePoints - before));
			if (how == "cart")
				Assert.True(s.Wait("+ 2", 1) >= 0);
		}
		// One kill per method gives five in total.
		Assert.Equal(5, ChallengeManager.GetZombiesKilledThisRun());

		// Once the quick shield has worn off (3.2 s), tilting into a fire zombie at the side
		// crashes the cart.
		Play.Cart.ActivateQuickShield();
		s.Seconds(3.2f);
		Zombie(800, 45, false, true);
		s.Hold(KeyCode.RightArrow);
		s.Seconds(1.8f);
		Assert.True(Play.Crashed);
	}

	[Fact]
	public void UziFiresBulletsThatJumpAndDuckPauseAndLandingOrLeavingResume()
	{
		// The long shield keeps the cart alive while the uzi fires for the whole test.
		Session s = Play.Run(("shield_duration", 1000));
		Play.Cart.ActivateZaUziYeah();
		PlayerController player = Play.Cart.m_pMaleCharacter.GetComponent<PlayerController>();
		s.Seconds(0.5f);
		// In 0.5 s the uzi spawns between 7 and 11 objects tagged Bullet.
		Assert.InRange(Host.FindAll(g => g.tag == "Bullet").Count, 7, 11);
		s.Key(KeyCode.UpArrow);
		s.Frames(2);
		// Two frames after a jump starts, firing has paused; it has resumed 1.2 s later, after
		// landing.
		Assert.False(Play.Field<bool>(player, "m_bFiring"));
		s.Seconds(1.2f);
		Assert.True(Play.Field<bool>(player, "m_bFiring"));

		foreach (GameObject piece in new[] { Play.Cart.BridgePrefabList[0], Play.Cart.m_pAxeObstaclePrefab })
		{
			// The axe goes in the lane at height 120 and the bridge 230 to the side at height 164,
			// the same placements RunTests uses for ducking.
			Play.Spawn(piece, 500, piece == Play.Cart.m_pAxeObstaclePrefab ? 0 : 230, piece == Play.Cart.m_pAxeObstaclePrefab ? 120 : 164);
			s.Approach(piece == Play.Cart.m_pAxeObstaclePrefab ? "Axe" : "Bridge");
			s.Key(KeyCode.DownArrow);
			s.Frames(2);
			Assert.False(Play.Field<bool>(player, "m_bFiring"));
			s.Seconds(1.2f);
			// A duck pauses firing like a jump, and firing resumes once it is over, while the
			// obstacle is passed without a crash.
			Assert.True(Play.Field<bool>(player, "m_bFiring"), piece.name);
			Assert.False(Play.Crashed);
		}
	}

	[Fact]
	public void UziTakenInMidJumpStillLandsAndFires()
	{
		Session s = Play.Run();
		// Five frames into the jump the cart is airborne, so the uzi is taken in mid-air.
		s.Key(KeyCode.UpArrow);
		s.Frames(5);
		Play.Cart.ActivateZaUziYeah();
		s.Seconds(1.2f);
		// Within 1.2 s the cart is back within 10 units of y = 0, so the jump still completes and
		// firing then starts.
		Assert.InRange(Play.CartBase.position.y, -10, 10);
		Assert.True(Play.Field<bool>(Play.Cart.m_pMaleCharacter.GetComponent<PlayerController>(), "m_bFiring"));
	}

	[Fact]
	public void FullMeterDoubleTapExplodesTheLivingZombiesOnly()
	{
		Session s = Wave(("powerup_4_count", 0));
		foreach (GameObject z in GameObject.FindGameObjectsWithTag("Zombie"))
			Object.Destroy(z);
		// One zombie is killed by tilting so the meter has a kill before AddZombieKill(130) fills
		// it.
		Zombie(700, 45);
		s.Hold(KeyCode.RightArrow);
		s.Seconds(1.6f);
		s.Release(KeyCode.RightArrow);
		Play.Cart.AddZombieKill(130);
		Assert.True(s.Wait("Double Tap The Screen", 1) >= 0);
		// Two clicks at the screen centre make the double tap; with no living zombie left, it only
		// shows the wait message.
		s.Click(320, 480);
		s.Click(320, 480);
		Assert.True(s.Wait("Wait for more zombies", 1) >= 0);

		// Two zombies are placed far ahead, on both sides, so they are alive but not yet reached
		// when the double tap comes.
		Zombie(2000, 45);
		Zombie(2000, -45);
		s.Frames(10);
		int before = ZombiePoints;
		s.Click(320, 480);
		s.Click(320, 480);
		// Exploding both living zombies adds exactly 30 points; the meter count then returns to 0
		// and the goal reads 260.
		Assert.Equal(before + 30, ZombiePoints);
		Assert.True(s.Wait("+ 30", 1) >= 0);
		Assert.Equal(0, Play.Cart.GetMeterZombieKillCount());
		Assert.Equal(260, Play.Cart.GetMeterZombieGoal());
	}
}
