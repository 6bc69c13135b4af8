/*
 * Resets the trash basket icon to a half-transparent grey whenever the mouse pointer leaves it.
 */
using UnityEngine;

/// <summary>
/// UI_PC_ inventory trash basket.
/// </summary>
public class UI_PC_InventoryTrashBasket : MonoBehaviour 
{
	public tk2dSprite icon;
	Color passiveColor = new Color(178f/255, 178f/255, 178f/255, 0.5f);
	Color activeColor = Color.red;
	
	void OnMouseOver()
	{

	}
	
	void OnMouseExit()
	{
		icon.color = passiveColor;
	}
}
