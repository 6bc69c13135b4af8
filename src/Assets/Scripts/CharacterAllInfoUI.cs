/*
 * Fills the character stats panel on demand: each updateStats call looks up its child text meshes
 * and the scene object named "Character", then writes that character's health, damage and food
 * into the texts and commits them.
 */
using UnityEngine;

public class CharacterAllInfoUI : MonoBehaviour
{
    tk2dTextMesh nameTxt;
    tk2dTextMesh healthTxt;
    tk2dTextMesh damageTxt;
    tk2dTextMesh hungeTxt;

    tk2dSprite characterAvatar;

    Character character;

    /// <summary>
    /// GameUI.showPersInfo calls this right after activating the panel, so the lookups run on every
    /// show.
    /// </summary>
    public void updateStats()
    {
        nameTxt = this.transform.FindChild("character_name").GetComponent<tk2dTextMesh>();
        healthTxt = this.transform.FindChild("health_num_txt").GetComponent<tk2dTextMesh>();
        damageTxt = this.transform.FindChild("damage_num_txt").GetComponent<tk2dTextMesh>();
        hungeTxt = this.transform.FindChild("food_num_txt").GetComponent<tk2dTextMesh>();

        character = GameObject.Find("Character").GetComponent<Character>();

        healthTxt.text = character.model.health.ToString();
        healthTxt.Commit();

        damageTxt.text = character.model.damage.ToString();
        damageTxt.Commit();

        hungeTxt.text = character.model.food.ToString();
        hungeTxt.Commit();
    }
}
