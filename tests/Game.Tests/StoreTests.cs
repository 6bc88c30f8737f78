/*
 * Covers the store screens, opened from the menu by Store with a given coin count, and buying or
 * upgrading powerups, the female character, cart colours and coins. TapInBox finds the button of a
 * given style drawn up to 400 px below a named label, which is how each powerup's box is reached.
 * Play.Restart reopens the menu on the same prefs file, so coin and purchase results are checked
 * to persist across an app restart.
 */
using UnityEngine;
using Xunit;

public class StoreTests
{
	static Session Store(int p_iCoins, RuntimePlatform p_ePlatform = RuntimePlatform.LinuxPlayer)
	{
		// The coin count comes from the prefs file.
		Session s = Play.Start("endless_level", new[] { ("CurrentCoinCount_Bonus", (object)1), ("CurrentCoinCount", p_iCoins) }, 1, p_ePlatform);
		s.Frames(2);
		s.Tap("m_sStoreBtn");
		return s;
	}

	/// <summary>The button with this style drawn inside the powerup box whose name label reads p_sName.</summary>
	static void TapInBox(Session s, string p_sName, string p_sStyle)
	{
		GuiRecord name = Play.Label(p_sName);
		// The first matching record in draw order is taken; if the label or the button is not
		// drawn, this throws instead of failing an assertion.
		GuiRecord b = Host.Gui.Find(g => g.Style == p_sStyle && g.Rect.y > name.Rect.y && g.Rect.y < name.Rect.y + 400);
		s.Click(b.Rect.x + b.Rect.width / 2, b.Rect.y + b.Rect.height / 2);
		s.Frames(1);
	}

	[Fact]
	public void StoreScreenLeadsToEachStoreAndBackAndShowsTheCoins()
	{
		Session s = Store(1234);
		Assert.Contains(Host.Gui, g => g.Text == "1234" && g.Style == "m_sHudFont");
		// Each store button opens its own menu state, and Back returns to the store; a last Back
		// returns to the tab menu.
		foreach ((string button, GameUI.MENU_STATES state) in new[] { ("m_sStorePowerupsBtn", GameUI.MENU_STATES.POWERUPS), ("m_sStoreCharactersBtn", GameUI.MENU_STATES.CHARACTER_SELECT), ("m_sStoreCartsBtn", GameUI.MENU_STATES.CUSTOMIZE), ("m_sGetCoinsBtn", GameUI.MENU_STATES.COIN_STORE) })
		{
			s.Tap(button);
			Assert.Equal(state, Play.UI.GetState());
			s.Seconds(0.5f);
			s.Tap("m_sSettingsBackBtn");
			Assert.Equal(GameUI.MENU_STATES.STORE, Play.UI.GetState());
		}
		s.Tap("m_sSettingsBackBtn");
		Assert.Equal(GameUI.MENU_STATES.TAB, Play.UI.GetState());
	}

	[Fact]
	public void PowerupsListSlidesInScrollsAndBuysOnlyWithEnoughCoins()
	{
		// 1400 coins buys Turbo and Machete for 1000 in total, leaving 400, which is too little
		// for Uzi.
		Session s = Store(1400);
		s.Tap("m_sStorePowerupsBtn");
		float top = Play.Label("Machete").Rect.y;
		// The list slides down into place over 5 s, in the order checked below.
		s.Seconds(5);
		Assert.True(Play.Label("Machete").Rect.y > top);
		string[] order = { "Machete", "Uzi", "Turbo", "Shield", "Magnet", "Revive" };
		for (int i = 1; i < order.Length; i++)
			Assert.True(Play.Label(order[i]).Rect.y > Play.Label(order[i - 1]).Rect.y);
		Assert.NotNull(Play.Label("10  Seconds"));

		float shield = Play.Label("Shield").Rect.y;
		// An upward drag scrolls the list; the downward drag brings the top back before buying.
		s.Drag(320, 700, 320, 400);
		s.Seconds(0.5f);
		Assert.True(Play.Label("Shield").Rect.y < shield);
		s.Drag(320, 300, 320, 900);
		s.Seconds(1);

		TapInBox(s, "Turbo", "m_sPowerupBuyBtn");
		TapInBox(s, "Machete", "m_sPowerupBuyBtn");
		Assert.Equal(400, Play.UI.GetCoinCount());
		Assert.Equal(1, Play.UI.GetPowerupCount(POWERUP_TYPES.eTURBO));
		Assert.Equal(1, PlayerPrefs.GetInt("NumTurboPowerups", 0));
		// The machete purchase is saved as powerup_4_count.
		Assert.Equal(1, PlayerPrefs.GetInt("powerup_4_count", 0));
		TapInBox(s, "Uzi", "m_sPowerupBuyBtn");
		Assert.Equal(400, Play.UI.GetCoinCount());
		// The failed Uzi purchase leaves both the coins and the uzi count unchanged.
		Assert.Equal(0, SS_PowerupManager.Instance().GetPowerup((int)POWERUP_TYPES.eUZI_AMMO).GetCount());
	}

	[Fact]
	public void UpgradesFollowTheCostTableAddTwoSecondsAndStopAtLevelFive()
	{
		Session s = Store(50000);
		s.Tap("m_sStorePowerupsBtn");
		s.Seconds(5);
		int coins = 50000;
		// The five Turbo upgrade costs add up to 40000, so 10000 coins remain; each cost must be
		// drawn in the Turbo box before its tap.
		foreach (int cost in new[] { 2500, 5000, 7500, 10000, 15000 })
		{
			Assert.NotNull(Host.Gui.Find(g => g.Text == cost.ToString() && g.Rect.y > Play.Label("Turbo").Rect.y && g.Rect.y < Play.Label("Turbo").Rect.y + 500));
			TapInBox(s, "Turbo", "m_sPowerupUpgradeBtn");
			coins -= cost;
			Assert.Equal(coins, Play.UI.GetCoinCount());
		}
		// Five upgrades of 2 s each end at 13 s, which implies a base of 3 s.
		Assert.Equal(13, Play.UI.GetTurboDuration());
		Assert.Equal(13, PlayerPrefs.GetInt("turbo_boost_duration", 0));
		Assert.Equal(5, SS_PowerupManager.Instance().GetPowerup((int)POWERUP_TYPES.eTURBO).GetLevel());
		s.Frames(1);
		GuiRecord turbo = Play.Label("Turbo");
		// At level 5 the Turbo upgrade button is no longer drawn.
		Assert.Null(Host.Gui.Find(g => g.Style == "m_sPowerupUpgradeBtn" && g.Rect.y > turbo.Rect.y && g.Rect.y < turbo.Rect.y + 400));
		Assert.True(ChallengeManager.m_lTier1Challenges[14].IsChallengeComplete());
		Assert.False(ChallengeManager.m_lTier1Challenges[19].IsChallengeComplete());
		TapInBox(s, "Machete", "m_sPowerupUpgradeBtn");
		Assert.True(ChallengeManager.m_lTier1Challenges[19].IsChallengeComplete());
		TapInBox(s, "Uzi", "m_sPowerupUpgradeBtn");
		Assert.True(ChallengeManager.m_lTier1Challenges[22].IsChallengeComplete());
		// One Uzi upgrade sets its level reward to 12.
		Assert.Equal(12, SS_PowerupManager.Instance().GetPowerup((int)POWERUP_TYPES.eUZI_AMMO).GetLevelStatReward());
	}

	[Fact]
	public void FemaleCharacterCostsTenThousandAndIsGreyedUntilBought()
	{
		// 9999 is one coin short and 10000 exactly enough.
		foreach ((int coins, bool bought) in new[] { (9999, false), (10000, true) })
		{
			Session s = Store(coins);
			s.Tap("m_sStoreCharactersBtn");
			s.Tap("m_tFemaleSelectionIcon");
			Assert.Equal(GameObject_Names.MALE_CHARACTER, Play.Cart.GetActiveCharacter());
			// Before purchase, tapping the icon leaves the male character active and draws the
			// female icon at half alpha.
			Assert.Equal(0.5f, Host.Gui.Find(g => g.Text == "m_tFemaleSelectionIcon").Color.a);
			s.Tap("m_sBuyBtn");
			Assert.Equal(bought, Play.Cart.GetActiveCharacter() == GameObject_Names.FEMALE_CHARACTER);
			Assert.Equal(bought ? 0 : coins, Play.UI.GetCoinCount());
			Assert.Equal(bought, ChallengeManager.m_lTier1Challenges[26].IsChallengeComplete());
			// A purchase spends every coin and saves the character choice in the gender pref.
			Assert.Equal(bought ? "female_character" : "male_character", PlayerPrefs.GetString("gender", "male_character"));
			if (bought)
			{
				Assert.False(Play.Cart.m_pMaleCharacter.activeSelf);
				// Once owned, characters are switched by tapping their icons.
				s.Tap("m_tMaleSelectionIcon");
				Assert.Equal(GameObject_Names.MALE_CHARACTER, Play.Cart.GetActiveCharacter());
			}
			Play.Restart();
			Assert.Equal(bought ? 0 : coins, Play.UI.GetCoinCount());
		}
	}

	[Fact]
	public void CartColoursAreBoughtOnceThenAppliedAtATap()
	{
		Session s = Store(900);
		s.Tap("m_sStoreCartsBtn");
		Assert.NotNull(Host.Gui.Find(g => g.Text == "m_arrCartRenders[0]"));
		// Nine buy buttons at first; the first purchase costs 500, leaving 400.
		Assert.Equal(9, Host.Gui.FindAll(g => g.Style == "m_sBuyBtn").Count);
		s.Tap("m_sBuyBtn");
		Assert.Equal(400, Play.UI.GetCoinCount());
		Material cart = Play.Find<Renderer>("cart_skinned_mesh").material;
		Assert.Equal("m_lCartTextures[1]", cart.GetTexture("_MainTex").name);
		Assert.Equal(1, PlayerPrefs.GetInt("cart_texture_index", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("color_purchase_0", 0));
		Assert.True(ChallengeManager.m_lTier1Challenges[5].IsChallengeComplete());
		Assert.Equal(8, Host.Gui.FindAll(g => g.Style == "m_sBuyBtn").Count);
		// A second purchase with 400 coins fails and leaves the coins unchanged.
		s.Tap("m_sBuyBtn");
		Assert.Equal(400, Play.UI.GetCoinCount());

		// The colour swatches are the buttons drawn with no style and no text.
		GuiRecord[] swatches = Host.Gui.FindAll(g => g.Kind == "button" && g.Style == "" && g.Text == "").ToArray();
		s.Click(swatches[1].Rect.x + 5, swatches[1].Rect.y + 5);
		s.Frames(1);
		// Tapping swatch 1 shows render 2 but leaves the cart texture at 1, and tapping swatch 0
		// also leaves it at 1.
		Assert.Equal("m_lCartTextures[1]", cart.GetTexture("_MainTex").name);
		Assert.NotNull(Host.Gui.Find(g => g.Text == "m_arrCartRenders[2]"));
		s.Click(swatches[0].Rect.x + 5, swatches[0].Rect.y + 5);
		s.Frames(1);
		Assert.Equal("m_lCartTextures[1]", cart.GetTexture("_MainTex").name);
		Play.Restart();
		Assert.Equal(400, Play.UI.GetCoinCount());
	}

	[Fact]
	public void CoinStoreGrantsFiveThousandOnTheDesktopAndNothingFromTheUnpaidAppStore()
	{
		// The Coin Boost buy grants 5000 on the Linux player and nothing on the iPhone player, and
		// the result persists across a restart.
		foreach ((RuntimePlatform platform, int coins) in new[] { (RuntimePlatform.LinuxPlayer, 5100), (RuntimePlatform.IPhonePlayer, 100) })
		{
			Session s = Store(100, platform);
			s.Tap("m_sGetCoinsBtn");
			Assert.NotNull(Play.Label("Coin Boost"));
			s.Tap("m_sPowerupBuyBtn");
			Assert.Equal(coins, Play.UI.GetCoinCount());
			Play.Restart();
			Assert.Equal(coins, Play.UI.GetCoinCount());
		}
	}
}
