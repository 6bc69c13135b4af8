/*
 * Loads the scene named in sceneName as soon as this object starts, after asking Unity to unload
 * unused assets.
 */
using UnityEngine;

public class LoaderOfScenes : MonoBehaviour
{
	private void Start()
	{
		Resources.UnloadUnusedAssets();
		Application.LoadLevel(this.sceneName);
	}

	public string sceneName;
}
