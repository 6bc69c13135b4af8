/*
 * Tints and scales a sprite while the pointer hovers over a tk2d UI item. On hover-out it restores
 * the colour and scale recorded in Start. hoverScale multiplies the recorded scale, so 1.2 makes
 * the sprite a fifth larger.
 */
using UnityEngine;

public class UI_PC_HoverImage : MonoBehaviour {
    public tk2dUIItem sensor;
    public tk2dSprite imageItem;
    Vector3 baseScale;

    public float hoverScale = 1.0f;
    public Color hoverColor = Color.white;
    Color baseColor = Color.white;
    // Use this for initialization
    void Start ()
    {
        baseColor = imageItem.color;
        baseScale = imageItem.transform.localScale;

        sensor.OnHoverOver += onHoverOver;
        sensor.OnHoverOut += onHoverOut;
    }
    //---
    void onHoverOver()
    {
        imageItem.color = hoverColor;
        imageItem.transform.localScale = baseScale * hoverScale;
    }
    //---
    void onHoverOut()
    {
        imageItem.color = baseColor;
        imageItem.transform.localScale = baseScale;
    }
    //-------------
}
