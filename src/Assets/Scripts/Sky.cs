/*
 * Moves the inner sky layer up with the house at 5% of its height, clamped, and keeps the sunrise
 * level with the first floor, checking each frame.
 */
using UnityEngine;

public class Sky : MonoBehaviour
{
	private void Start()
	{
		this.skyInside = base.transform.FindChild("sky_inside").gameObject;
	}

	private void Update()
	{
		// For example, house y 2000 gives an offset of 100; with the sky at y 1700 the clamp below
		// cuts it to 70, so the layer's top stays at 1770.
		float skyOffset = this.house.transform.position.y * 0.05f;
		if (skyOffset < 0f)
		{
			skyOffset = 0f;
		}
		if (skyOffset + base.transform.position.y > 1770f)
		{
			skyOffset = 1770f - base.transform.position.y;
		}
		// Positions are written only when they change.
		if (this.skyInside.transform.localPosition.y != skyOffset)
		{
			this.skyInside.transform.localPosition = new Vector3(this.skyInside.transform.localPosition.x, skyOffset, this.skyInside.transform.localPosition.z);
		}
		if (this.sunrise.position.y != this.firstFloor.position.y)
		{
			this.sunrise.position = new Vector3(this.sunrise.position.x, this.firstFloor.position.y, this.sunrise.position.z);
		}
	}

	public GameObject house;

	public Transform sunrise;

	public Transform firstFloor;

	private GameObject skyInside;
}
