using UnityEngine;

public class FpsCounter : MonoBehaviour {
    tk2dTextMesh text;
    float lastfps;
    // Use this for initialization
    void Start () {
        text = gameObject.GetComponent<tk2dTextMesh>();
    }
    
    // Update is called once per frame
	void Update () {
        // The text is redrawn only when fps moves by more than 2 from the last frame. Going from
        // 60 to 61.5 keeps the old text.
        float fps = 1.0f / Time.deltaTime;
        if (Mathf.Abs(fps - lastfps) > 2)
        {
            text.text = fps.ToString();
            text.Commit();
        }
        lastfps = fps;
    }
}
