using UnityEngine;

public class Sky : MonoBehaviour
{
	private void Start()
	{
		this.skyInside = base.transform.FindChild("sky_inside").gameObject;
	}

	private void Update()
	{
		float num = this.house.transform.position.y * 0.05f;
		if (num < 0f)
		{
			num = 0f;
		}
		if (num + base.transform.position.y > 1770f)
		{
			num = 1770f - base.transform.position.y;
		}
		if (this.skyInside.transform.localPosition.y != num)
		{
			this.skyInside.transform.localPosition = new Vector3(this.skyInside.transform.localPosition.x, num, this.skyInside.transform.localPosition.z);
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
