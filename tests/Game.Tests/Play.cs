// Test helpers: a session on the placeholder scenes with prefs written to a fresh file.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public static readonly (string, object)[] PastTutorial =
	{
		("reset_tutorial_v1_5", 1), ("first_rock_passed", 1), ("first_axe_passed", 1), ("first_tiltleft_passed", 1), ("first_tiltright_passed", 1)
	};

	public static string PrefsFile;

	/// <summary>Starts a scene with these prefs, as the host does with --prefs; the game's singletons start anew.</summary>
	public static Session Start(string p_sScene, IEnumerable<(string, object)> p_lPrefs = null, int p_iSeed = 1, RuntimePlatform p_ePlatform = RuntimePlatform.LinuxPlayer)
	{
		PrefsFile = Path.GetTempFileName();
		List<string> lines = new List<string>();
		foreach ((string key, object value) in p_lPrefs ?? new (string, object)[0])
			lines.Add(key + "\t" + (value is int ? "int" : value is float ? "float" : "string") + "\t" + value);
		File.WriteAllLines(PrefsFile, lines);
		typeof(SS_PowerupManager).GetField("m_pInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		return new Session(p_sScene, PrefsFile, p_iSeed, p_ePlatform);
	}

	/// <summary>The menu after the tutorial, with these prefs besides.</summary>
	public static Session Menu(RuntimePlatform p_ePlatform, params (string, object)[] p_lPrefs)
	{
		List<(string, object)> prefs = new List<(string, object)>(PastTutorial);
		prefs.AddRange(p_lPrefs);
		Session s = Start("endless_level", prefs, 1, p_ePlatform);
		s.Frames(2);
		return s;
	}

	/// <summary>A run past the tutorial, started from the menu by a tap on the left half.</summary>
	public static Session Run(params (string, object)[] p_lPrefs)
	{
		Session s = Menu(RuntimePlatform.LinuxPlayer, p_lPrefs);
		s.Click(100, 480);
		s.Seconds(3);
		return s;
	}

	/// <summary>Quits and opens the menu again on the same prefs file, as a player reopening the app.</summary>
	public static Session Restart()
	{
		Host.Quit();
		Session s = new Session("endless_level", PrefsFile);
		s.Frames(2);
		return s;
	}

	public static T Find<T>(string p_sName) where T : Component { return GameObject.Find(p_sName).GetComponent<T>(); }

	public static GameUI UI { get { return Find<GameUI>("UI"); } }
	public static CartControllor Cart { get { return Find<CartControllor>("cart_controller"); } }

	/// <summary>A private field of a script, read as the game keeps it.</summary>
	public static T Field<T>(object p_pObj, string p_sName)
	{
		System.Type t = p_pObj as System.Type ?? p_pObj.GetType();
		return (T)t.GetField(p_sName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).GetValue(p_pObj is System.Type ? null : p_pObj);
	}

	public static Transform CartBase { get { return GameObject.Find("cart_base").transform; } }

	/// <summary>Places a copy of one of the cart's prefabs p_fAhead units ahead of the cart, p_fSide to its side.</summary>
	public static GameObject Spawn(GameObject p_pPrefab, float p_fAhead, float p_fSide, float p_fHeight)
	{
		Vector3 p = CartBase.position;
		return Object.Instantiate(p_pPrefab, new Vector3(p.x + p_fSide, p_fHeight, p.z + p_fAhead), Quaternion.identity);
	}

	public static bool Crashed { get { return Field<bool>(Cart, "m_bTrackEndpointReached"); } }

	public static GuiRecord Label(string p_sText) { return Host.Gui.Find(g => g.Kind == "label" && g.Text.Contains(p_sText)); }

	public static GuiRecord Button(string p_sStyle) { return Host.Gui.Find(g => g.Kind == "button" && g.Style == p_sStyle); }

	/// <summary>Taps the centre of the button drawn with this style (or text), then runs a frame to draw what follows.</summary>
	public static void Tap(this Session s, string p_sStyle)
	{
		GuiRecord b = Host.Gui.Find(g => g.Kind == "button" && (g.Style == p_sStyle || g.Text == p_sStyle));
		Assert.True(b != null, "no button " + p_sStyle);
		s.Click(b.Rect.x + b.Rect.width / 2, b.Rect.y + b.Rect.height / 2);
		s.Frames(1);
	}
}
