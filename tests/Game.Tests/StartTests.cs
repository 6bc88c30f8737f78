/*
 * Checks the launch path: the splash fades its two textures and then loads the menu scene, and a
 * tap on the left half starts the intro and then the run. After 2 s of intro, the next 3 s must
 * carry the cart more than 1500 units and show a non-zero distance.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashFadesBothTexturesThenLoadsTheMenu()
	{
		Session s = Play.Start("Splash");
		s.Seconds(1);
		GuiRecord first = Host.Gui.Find(g => g.Text == "m_tSplash");
		// One second in, the first splash texture is partly faded: its alpha is between 0.8 and 1.
		Assert.True(first.Color.a < 1 && first.Color.a > 0.8f);
		Assert.True(s.RunUntil(() => Host.Gui.Exists(g => g.Text == "m_tSplash02"), 12) > 0);
		Assert.True(s.Wait("Touch Here To Play", 12) > 0);
		Assert.Equal("endless_level", Host.SceneName);
		Assert.Contains(Host.Gui, g => g.Text == "200");
	}

	[Fact]
	public void TapOnTheLeftHalfRunsTheIntroAndTheCartMoves()
	{
		Session s = Play.Start("endless_level", Play.PastTutorial);
		s.Frames(2);
		s.Click(100, 480);
		s.Seconds(2);
		float z = GameObject.Find("cart_base").transform.position.z;
		Assert.Contains("male_character idle", Host.Animations);
		s.Seconds(3);
		Assert.True(GameObject.Find("cart_base").transform.position.z > z + 1500);
		Assert.Contains(Host.Gui, g => g.Text.EndsWith(" m") && g.Text != "0 m");
		Assert.Empty(Host.Errors);
	}
}
