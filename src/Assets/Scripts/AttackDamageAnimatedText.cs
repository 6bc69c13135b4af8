/*
 * Destroys its own game object when onAnimationEnded is called, which removes the floating damage
 * label from the scene.
 */
using UnityEngine;

public class AttackDamageAnimatedText : MonoBehaviour {

    public void onAnimationEnded() {
        GameObject.Destroy(gameObject);
    }
}
