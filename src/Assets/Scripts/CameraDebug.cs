/*
 * Draws an editor-only wireframe box for this object: a rectangle of resolutionWidth by
 * resolutionHeight in the X/Y plane at the transform's position, pushed 1500 units along Z, with
 * edges joining the near and far corners.
 */
using UnityEngine;

public class CameraDebug : MonoBehaviour
{

	public float resolutionWidth;
	public float resolutionHeight;
	/// <summary>
	/// Offset added to each of the four near corners to make the far face, so the box is always
	/// 1500 units deep.
	/// </summary>
	Vector3 depth = new Vector3(0, 0, 1500);

	void OnDrawGizmos()
	{		
		Vector3 tl = transform.position;
		Vector3 bl = transform.position + new Vector3(0, resolutionHeight, 0);		
		Vector3 tr = transform.position + new Vector3(resolutionWidth, 0, 0);
		Vector3 br = transform.position + new Vector3(resolutionWidth, resolutionHeight, 0);		

		Gizmos.DrawLine(tl, bl);
		Gizmos.DrawLine(tl, tr);
		Gizmos.DrawLine(bl, br);
		Gizmos.DrawLine(br, tr);

		Gizmos.DrawLine(tl, tl + depth);
		Gizmos.DrawLine(tr, tr + depth);
		Gizmos.DrawLine(bl, bl + depth);
		Gizmos.DrawLine(br, br + depth);

		Gizmos.DrawLine(tl + depth, bl + depth);
		Gizmos.DrawLine(tl + depth, tr + depth);
		Gizmos.DrawLine(bl + depth, br + depth);
		Gizmos.DrawLine(br + depth, tr + depth);

	}
}
