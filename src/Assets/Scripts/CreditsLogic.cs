/*
 * Scrolls the credits text upward inside creditsInside after a one-second pause, then loads the
 * main menu scene; any key press goes there at once.
 */
using UnityEngine;
using System.Collections;

public class Credits : MonoBehaviour
{
    private float dy;
    public Transform creditsInside;
    public TextAsset text;
	public tk2dTextMesh textLabel;

    // Use this for initialization
    void Start ()
    {
        textLabel.text = text.text;
        textLabel.Commit();

        var bounds = textLabel.GetEstimatedMeshBoundsForString(text.text);

        // Height creditsInside must reach: the label's absolute local y, plus the full text height
        // (extents are half-sizes, so times two), plus this object's world y.
        dy = Mathf.Abs(textLabel.transform.localPosition.y) + bounds.extents.y*2 + transform.position.y;
        StartCoroutine("anim");
    }

    IEnumerator anim()
    {
        yield return new WaitForSeconds(1f);

        while(true)
        {
            // Rises 100 units per second; yielding a number makes Unity resume on the next frame.
            creditsInside.transform.localPosition += new Vector3(0,100 * Time.deltaTime);

            yield return Time.deltaTime;

            if(creditsInside.transform.localPosition.y>dy)
            {
                break;
            }
        }

        yield return new WaitForSeconds(1f);

        toMainMenu();
    }

	// Update is called once per frame
	void Update ()
    {
        if(Input.anyKeyDown)
        {
            toMainMenu();
            
        }
	}

    void toMainMenu()
    {
        StopCoroutine("anim");
        Application.LoadLevel("load_main_menu_scene");
    }
}
