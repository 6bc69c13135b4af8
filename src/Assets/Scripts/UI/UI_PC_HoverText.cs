/*
 * Tints and scales a text mesh while the pointer hovers over a tk2d UI item. On hover-out it
 * restores the colour and scale recorded in Start. Commit follows each colour change so the mesh
 * shows it, and hoverScale multiplies the recorded scale.
 */
using UnityEngine;

public class UI_PC_HoverText : MonoBehaviour {
    public tk2dUIItem sensor;
    public tk2dTextMesh textItem;
    Vector3 baseScale;

    public float hoverScale = 1.0f;
    public Color hoverColor = Color.white;
    Color baseColor = Color.white;
    // Use this for initialization
    void Start ()
    {
        baseColor = textItem.color;
        baseScale = textItem.transform.localScale;

        sensor.OnHoverOver += onHoverOver;
        sensor.OnHoverOut += onHoverOut;
    }
    //---
    void onHoverOver()
    {
        textItem.color = hoverColor;
        textItem.Commit();
        textItem.transform.localScale = baseScale * hoverScale;
    }
    //---
    void onHoverOut()
    {
        textItem.color = baseColor;
        textItem.Commit();
        textItem.transform.localScale = baseScale;
    }
    //-------------
}
