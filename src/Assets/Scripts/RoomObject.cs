/*
 * Caches its tk2dSprite in Awake through the overridable configurate, and changeGraphix switches
 * that sprite by name.
 */
using UnityEngine;

public class RoomObject : MonoBehaviour
{
	public string iconName;
	[HideInInspector]
	public GameObject existIcon;
	[HideInInspector]
	public bool isEnabled = true;
	public string interactiveComponentClass;
	private tk2dSprite sprite;
	
	void Awake()
	{
		configurate();
	}
	
	public virtual void configurate()
	{
		sprite = GetComponent<tk2dSprite>();
	}
	
	public virtual void changeGraphix(string spriteName_in)
	{
		sprite.SetSprite(spriteName_in);
	}
}
