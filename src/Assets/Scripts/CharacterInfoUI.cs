/*
 * Keeps the on-screen health and food readout in step with the character. Awake caches a bar and a
 * text under the health_info and energy_info children and registers updateStats for the
 * "updateCharacterStats" notification. updateStats then rewrites both texts and sets each bar to
 * the current value divided by its maximum.
 */
using UnityEngine;

public class CharacterInfoUI : MonoBehaviour
{
    private tk2dUIProgressBar healthBar;
    private tk2dTextMesh healthText;

    private tk2dUIProgressBar foodBar;
    private tk2dTextMesh foodText;

    void Awake()
    {
        var health = transform.FindChild(@"health_info");
        healthBar = health.FindChild("bar").GetComponent<tk2dUIProgressBar>();
        healthText = health.FindChild("text_info").GetComponent<tk2dTextMesh>();
        
        var food = transform.FindChild(@"energy_info");
        foodBar = food.FindChild("bar").GetComponent<tk2dUIProgressBar>();
        foodText = food.FindChild("text_info").GetComponent<tk2dTextMesh>();
        
        NotificationCenter.getI.addCallback("updateCharacterStats", updateStats);      
    }

    void updateStats(System.Object sender_in)
    {        
        // The notification sender is used when it is a Character; any other sender, including
        // null, falls back to Character.getInstance().
        Character currentChar = (sender_in is Character) ? sender_in as Character : Character.getInstance();

		healthText.text = currentChar.model.health.ToString();
		healthText.Commit();

        healthBar.Value = currentChar.model.health / currentChar.model.maxHealth;		

		foodText.text = currentChar.model.food.ToString();
		foodText.Commit();

        foodBar.Value = currentChar.model.food / currentChar.model.maxFood;
    }

    void addHeroVoice()
    {
    }
}
