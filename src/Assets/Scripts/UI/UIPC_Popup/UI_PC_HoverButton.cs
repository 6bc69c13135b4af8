/*
 * Swaps a sprite between two named images as the pointer enters and leaves a UI item, with both
 * handlers wired in Start.
 */
using UnityEngine;

public class UI_PC_HoverButton : MonoBehaviour {

	// Use this for initialization
	public string activeImageName;
	public string passiveImageName;
	public tk2dSprite image;
	public tk2dUIItem clickItem;
	void Start () {
		this.clickItem.OnHoverOver += onHoverOver;
		this.clickItem.OnHoverOut += onHoverOut;
	}

	void onHoverOver(){
		this.image.SetSprite(this.activeImageName);
	}

	void onHoverOut(){
		this.image.SetSprite(this.passiveImageName);
	}
	
}
