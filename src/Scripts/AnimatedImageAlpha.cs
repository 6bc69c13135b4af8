/*
 * Fades a sprite back and forth between transparent and a target alpha. Each time the coroutine
 * reaches its target, newRandomDirection picks the opposite target and schedules the next fade
 * after the matching delay.
 */
using UnityEngine;
using System.Collections;

public class AnimatedImageAlpha : MonoBehaviour {
	public float alphaSpeed = 1; 
	public int fromAlphaPercent;
	public int toAlphaPercent;
	public tk2dSprite image;   

	public float delayOnZero;
	public float delayOnOne;
	public bool isRandom = true;
	private float lastAlpha;
	private float targetAlpha;
	
	private System.Random rnd = new System.Random();
	
	void Start () {
		lastAlpha = image.color.a;
	}

	void OnEnable(){
		newRandomDirection ();
	}

	IEnumerator animate()
	{
		while(true)
		{
			// alphaSpeed is added once per frame and is not scaled by frame time.
			float newAlpha = targetAlpha == 0 ? image.color.a - alphaSpeed : image.color.a + alphaSpeed;
			image.color = new Color( image.color.r, image.color.g, image.color.b,  newAlpha);
			if(targetAlpha == 0)
			{
				if( image.color.a <= 0)
					break;
			}
			else if( image.color.a >= targetAlpha)
				break;
			yield return Time.deltaTime;
		}

		newRandomDirection ();
	}

	void newRandomDirection(){
		if (lastAlpha == 0) {
			if(isRandom)
				targetAlpha = rnd.Next (0, toAlphaPercent + 2) * 0.01f;
			else
				targetAlpha = 1;
		} else {
			targetAlpha = 0;
		}
		
		lastAlpha = targetAlpha;
		// delayOnOne comes before a fade-out and delayOnZero before a fade-in.
		var delay = targetAlpha == 0 ? delayOnOne : delayOnZero;
		Invoke ("startAnimation", delay);
	}

	void startAnimation(){
		if (gameObject.activeInHierarchy) 
			StartCoroutine ("animate");
	}
}
