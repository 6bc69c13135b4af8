// Stands in for 2D Toolkit (tk2d): sprites, text meshes, camera and UI input. Nothing is drawn:
// a sprite is its name (blank collection), a text mesh is its text, a click is SimulateClick().
using System;
using UnityEngine;

public class tk2dSystem
{
	public static string CurrentPlatform;
}

public class tk2dSpriteDefinition
{
	public string name;
	public Bounds GetBounds() { return new Bounds(); }
}

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	string spriteName = "";

	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }
	public tk2dSpriteDefinition GetCurrentSpriteDef() { return CurrentSprite; }
	public void SetSprite(string spriteName) { this.spriteName = spriteName; }
	// The blank collection has no sprites: every name answers id 0 ("not found").
	public int GetSpriteIdByName(string spriteName) { return 0; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public int maxChars = 16;
	public void Commit() { }
	public int NumTotalCharacters() { return text.Length; }
	public Bounds GetEstimatedMeshBoundsForString(string str) { return new Bounds(); }
}

public class tk2dCamera : MonoBehaviour
{
	// The scene's tk2d camera: the host adds it, with its anchor children ("top_left", "middle_center"...).
	public static tk2dCamera inst;
	public Vector2 TargetResolution = new Vector2(1136, 640);
	void Awake() { inst = this; }
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown, OnUp, OnClick, OnHoverOver, OnHoverOut;
	public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem, OnHoverOverUIItem, OnHoverOutUIItem;
	public bool isHoverEnabled;

	// A click of the pointer: down, up, then click, as tk2d raises them.
	public void SimulateClick()
	{
		if (OnDown != null) OnDown();
		if (OnDownUIItem != null) OnDownUIItem(this);
		if (OnUp != null) OnUp();
		if (OnUpUIItem != null) OnUpUIItem(this);
		if (OnClick != null) OnClick();
		if (OnClickUIItem != null) OnClickUIItem(this);
	}
}

public class tk2dUIProgressBar : MonoBehaviour
{
	public float Value;
}

public class tk2dUITextInput : MonoBehaviour
{
	public string Text = "";
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength;
}

// A check box: a click of its object's UI item flips IsOn; a change of IsOn raises OnToggle.
public class tk2dUIToggleButton : MonoBehaviour
{
	public event Action<tk2dUIToggleButton> OnToggle;
	void OnEnable() { GetComponent<tk2dUIItem>().OnClick += Flip; }
	void OnDisable() { GetComponent<tk2dUIItem>().OnClick -= Flip; }
	void Flip() { IsOn = !IsOn; }
	bool isOn;
	public bool IsOn
	{
		get { return isOn; }
		set { if (isOn == value) return; isOn = value; if (OnToggle != null) OnToggle(this); }
	}
}

public class tk2dUIToggleControl : tk2dUIToggleButton
{
}
