/*
 * Turns a Light on with a fade-in from zero to its first-seen intensity over about inTime seconds,
 * or off at once by stopping the fade and deactivating the object.
 */
using UnityEngine;
using System.Collections;

public class BaseLight : MonoBehaviour {
    private Light lightItem;
    private float lightStrong;
    float inTime = 0.2f;

    void Start () {
    }

    public void enableItem(bool isEnable_in)
    {
        if (isEnable_in == false)
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            lightItem = GetComponent<Light>();
            // lightStrong stays 0 until the first enable records the set intensity, so later
            // enables keep that value rather than the zero written next.
            if (lightStrong == 0)
                lightStrong = lightItem.intensity;
            lightItem.intensity = 0;
            StopCoroutine("lightIn");
            StartCoroutine("lightIn");
        }
    }
    
    IEnumerator lightIn()
    {
        lightItem.intensity = 0;
        while (lightItem.intensity < lightStrong)
        {
            lightItem.intensity += (lightStrong / inTime) * Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        lightItem.intensity = lightStrong;
    }
}
