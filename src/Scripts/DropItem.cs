/*
 * Tags a scene object with the kind of drop it stands for.
 */
using UnityEngine;

public class DropItem : MonoBehaviour
{
	public enum DropType
	{
		Equipment,
		Goods,
		Story
	}

	public DropType dropType;
}
