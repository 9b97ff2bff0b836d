// Replacement for the NGUI classes that the game's UI calls, compiled into the game's assembly as
// NGUI is in a Unity project. No layout and no drawing: there is no renderer. Buttons are clicked
// by name (OnClick), and touches go to UICamera.fallThrough as OnPress.
using System;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>Receives OnPress for touches that no widget takes: here, every touch.</summary>
	public static GameObject fallThrough;
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 640;
}

public class UIWidget : MonoBehaviour
{
	/// <summary>An anchor's offset in UI units; kept, not computed.</summary>
	public class AnchorPoint
	{
		public int absolute;
		public override string ToString() { return absolute.ToString(); }
	}

	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
}

public class UILabel : UIWidget
{
	public string text;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIButton : MonoBehaviour
{
	public string normalSprite;
	/// <summary>The handlers that the scene gives the button.</summary>
	public Action onClick;

	void OnClick()
	{
		if (onClick != null) onClick();
	}
}

public class UISlider : UIWidget
{
	float mValue;
	/// <summary>Run when the value changes.</summary>
	public Action onChange;

	public float value
	{
		get { return mValue; }
		set {
			value = Mathf.Max(0, Mathf.Min(1, value));
			if (value == mValue) return;
			mValue = value;
			if (onChange != null) onChange();
		}
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
	/// <summary>Both ends included.</summary>
	public static int RandomRange(int min, int max) { return UnityEngine.Random.Range(min, max + 1); }
}
