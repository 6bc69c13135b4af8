/*
 * Picks the UI for the platform at startup. On Android and iPhone players it destroys the
 * GameUI_PC object and activates GameUI. Elsewhere it instantiates the GameUI_PC prefab from
 * Resources as a child named "UI".
 */
using UnityEngine;

public class GameplayUI : MonoBehaviour
{
    public MonoBehaviour gameUI;

    /// <summary>
    /// Finds the scene object named THE_GAME on every call; nothing is cached.
    /// </summary>
    public static GameplayUI getInstance()
    {
        return GameObject.Find("THE_GAME").GetComponent<GameplayUI>();
    }

	void Awake ()
    {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) configurateMobile(); else configuratePC();
    }

    private void configurateMobile()
    {
        Debug.Log("Configurate mobile UI");

        GameObject.Destroy(GameObject.Find("GameUI_PC"));

        GameUI gameUI = GameObject.Find("GameUI").GetComponent<GameUI>();
        gameUI.gameObject.SetActive(true);
    }

    private void configuratePC()
    {
        UnityEngine.Object baseForPC = Resources.Load("UI/GameUI_PC");
        GameObject pcObject = Instantiate(baseForPC) as GameObject;

        pcObject.name = "UI";

        pcObject.transform.parent = this.transform;
        // The child sits at z -50 relative to this object.
        pcObject.transform.localPosition = new Vector3(0, 0, -50);

        GameUI_PC gameUI = pcObject.GetComponent<GameUI_PC>();
    }
}
