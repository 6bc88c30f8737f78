// The host's player: runs frames of 1/60 s with typed input, as the commands of Program say.
using System.Collections.Generic;
using UnityEngine;

public class Session
{
	public const float FrameTime = 1.0f / 60.0f;

	bool m_bMouse;
	Vector2 m_vMouse;
	float m_fTilt;
	readonly HashSet<KeyCode> m_lHeld = new HashSet<KeyCode>();

	/// <summary>Resets the engine, loads the prefs (in memory when p_sPrefs is null) and the scene.</summary>
	public Session(string p_sScene, string p_sPrefs = null, int p_iSeed = 0, RuntimePlatform p_ePlatform = RuntimePlatform.LinuxPlayer)
	{
		Host.Reset();
		PlayerPrefs.Load(p_sPrefs);
		Random.InitState(p_iSeed);
		Application.platform = p_ePlatform;
		Scenes.Register();
		Host.LoadSceneNow(p_sScene);
	}

	public void Frames(int n)
	{
		for (int i = 0; i < n; i++)
			Step();
	}

	public void Seconds(float s) { Frames((int)System.Math.Round(s / FrameTime)); }

	void Step()
	{
		Host.SetInput(m_bMouse, new Vector2(m_vMouse.x, UnityEngine.Screen.height - m_vMouse.y), m_lHeld, m_fTilt);
		Host.Step(FrameTime);
	}

	/// <summary>Runs frames until p_pDone is true or p_fMax seconds pass; the seconds it took, or -1.</summary>
	public float RunUntil(System.Func<bool> p_pDone, float p_fMax)
	{
		for (int i = 1; i <= (int)(p_fMax / FrameTime); i++)
		{
			Step();
			if (p_pDone())
				return i * FrameTime;
		}
		return -1;
	}

	public float Wait(string p_sText, float p_fMax = 60) { return RunUntil(() => Shows(p_sText), p_fMax); }

	bool Shows(string p_sText) { return Host.Gui.Exists(g => g.Kind != "texture" && g.Text.Contains(p_sText)); }

	/// <summary>A tap at a screen point, origin top left: pressed for a frame, then released; the GUI button
	/// under it fires.</summary>
	public void Click(float x, float y)
	{
		m_vMouse = new Vector2(x, y);
		m_bMouse = true;
		Step();
		m_bMouse = false;
		Host.Tap = new Vector2(x, y);
		Step();
	}

	public void Drag(float x1, float y1, float x2, float y2)
	{
		m_vMouse = new Vector2(x1, y1);
		m_bMouse = true;
		Step();
		m_vMouse = new Vector2(x2, y2);
		Step();
		m_bMouse = false;
		Step();
	}

	public void Key(KeyCode k)
	{
		m_lHeld.Add(k);
		Step();
		m_lHeld.Remove(k);
	}

	public void Hold(KeyCode k) { m_lHeld.Add(k); }
	public void Release(KeyCode k) { m_lHeld.Remove(k); }
	public void Tilt(float x) { m_fTilt = x; }

	Collider CartBox { get { GameObject c = GameObject.Find("cart_controller"); return c == null ? null : c.GetComponent<Collider>(); } }

	/// <summary>The colliders ahead of the cart's box within p_fRange along z, nearest first: each with its
	/// distance ahead and its sideways offset from the cart.</summary>
	List<(Collider, float, float)> Ahead(float p_fRange)
	{
		List<(Collider, float, float)> ahead = new List<(Collider, float, float)>();
		Collider cart = CartBox;
		if (cart == null)
			return ahead;
		foreach (GameObject go in Host.FindAll(g => true))
		{
			Collider c = go.GetComponent<Collider>();
			if (c == null || c == cart || c.Max.z <= cart.Min.z)
				continue;
			float d = System.Math.Max(0, c.Min.z - cart.Max.z);
			if (d <= p_fRange)
				ahead.Add((c, d, (c.Min.x + c.Max.x) / 2 - (cart.Min.x + cart.Max.x) / 2));
		}
		ahead.Sort((a, b) => a.Item2.CompareTo(b.Item2));
		return ahead;
	}

	public float Approach(string p_sTag, float p_fDistance = 0, float p_fMax = 60)
	{
		return RunUntil(() => Ahead(p_fDistance).Exists(a => a.Item1.tag == p_sTag), p_fMax);
	}

	public string Screen()
	{
		System.Text.StringBuilder s = new System.Text.StringBuilder();
		foreach (GuiRecord g in Host.Gui)
			s.AppendLine(g.ToString());
		foreach (string sound in Host.Sounds)
			s.AppendLine("sound " + sound);
		foreach (string anim in Host.Animations)
			s.AppendLine("animation " + anim);
		Host.Sounds.Clear();
		Host.Animations.Clear();
		foreach ((Collider c, float d, float x) in Ahead(3000))
			s.AppendLine(string.Format("ahead {0} {1:F0} {2:F0}", c.tag, d, x));
		return s.ToString();
	}
}
