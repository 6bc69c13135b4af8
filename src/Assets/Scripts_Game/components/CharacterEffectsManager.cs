/// <summary>
/// Character effects manager.
/// </summary>

using UnityEngine;

public class CharacterEffectsManager : MonoBehaviour {

    // PRIVATE

    private GameObject currentEffect;

    // END PRIVATE

	public void playEffect(string effectName_in) {
		// Cancelling the pending hide first keeps an older timer from switching off the new effect
		// early; each effect shows for half a second.
		CancelInvoke("hideEffect");
		if (currentEffect != null)
			hideEffect ();

		currentEffect = transform.FindChild(effectName_in).gameObject;

		currentEffect.SetActive(true);

		Invoke ("hideEffect", 0.5f);
	}

	void hideEffect() {
		currentEffect.SetActive(false);
	}
}
