/*
 * Shows the attack-zone panel for the first enemy in a battle and reports which zone the player
 * picks. configurate stores the hero's damage range and the enemy list, then configurateZone hides
 * every enemy layout, activates the child named after the enemy's type, and fills each zone's
 * damage range and hit percent from that enemy's arrays. Touching a zone stores its number in
 * result, removes the touch handlers through clearZones, and posts zonesAttackChanged and
 * hideZonesAttackUI with this component as the sender, so listeners can read result.
 */
using UnityEngine;
using System.Collections;

public class AttackZones : MonoBehaviour {
    private BaseEnemy currentEnemy;
    private ArrayList currentEnemiesInBattle;
    private string currentZone;
    private Hashtable heroDamage;

    /// <summary>
    /// Zone number picked by the last touch, read by listeners of the notifications posted in
    /// zoneTouched.
    /// </summary>
    public int result = 0;

    public void configurate(Hashtable heroDamage_in, ArrayList enemiesInBattle) {
        currentEnemiesInBattle = enemiesInBattle;
        // Only the first enemy in the list decides the layout, and its enemyType must match the
        // name of a child of this object for the lookups below.
        currentEnemy = currentEnemiesInBattle[0] as BaseEnemy;

        currentZone = currentEnemy.enemyType;

        heroDamage = heroDamage_in;

        configurateZone();
    }

    private void configurateZone() {
        // The hashtable must hold boxed ints under min and max, because the casts unbox them as
        // int before they widen to float.
        float min = (int)heroDamage["min"];
        float max = (int)heroDamage["max"];

        // clearZones runs first so touch handlers are removed before they are added again below,
        // which leaves one subscription per zone.
        clearZones();

        transform.FindChild(currentZone).gameObject.SetActive(true);

        // Both arrays are read by zone child index, so they need at least as many entries as the
        // active layout has zones.
        float[] percents = currentEnemy.zonesPercents;
        float[] modifiers = currentEnemy.zonesDamageMods;

        for (int i = 0; i < transform.FindChild(currentZone).FindChild("zones").childCount; i++) {
            tk2dUIItem zone = transform.FindChild(currentZone).FindChild("zones").GetChild(i).GetComponent<tk2dUIItem>();
            zone.OnDownUIItem += zoneTouched;
            // Hover handlers are removed before being added, so repeated configuration never
            // stacks duplicates.
            zone.OnHoverOverUIItem -= zoneHoverOver;
            zone.OnHoverOverUIItem += zoneHoverOver;
            zone.OnHoverOutUIItem -= zoneHoverOut;
            zone.OnHoverOutUIItem += zoneHoverOut;
            // Each bound is scaled by the zone's modifier: a modifier of 1.5 with damage 2 to 4
            // shows 3 - 6.
            zone.transform.FindChild("damage_num").GetComponent<tk2dTextMesh>().text = (modifiers[i] * min).ToString() + " - " + (modifiers[i] * max).ToString();
            zone.transform.FindChild("damage_num").GetComponent<tk2dTextMesh>().Commit();

            zone.transform.FindChild("percents_num").GetComponent<tk2dTextMesh>().text = percents[i] + "%";
            zone.transform.FindChild("percents_num").GetComponent<tk2dTextMesh>().Commit();
        }
    }

    private void clearZones() {
        // Children are looked up as enemy_1 up to enemy_N, where N is the child count, and each
        // layout is hidden and its touch handlers removed.
        for (int i = 1; i < transform.childCount + 1; i++) {
            string zone = "enemy_" + i;
            transform.FindChild(zone).gameObject.SetActive(false);

            for (int j = 0; j < transform.FindChild(zone).FindChild("zones").childCount; j++) {
                tk2dUIItem zoneItem = transform.FindChild(zone).FindChild("zones").GetChild(j).GetComponent<tk2dUIItem>();
                zoneItem.OnDownUIItem -= zoneTouched;
            }
        }
    }

    private void zoneTouched(tk2dUIItem pressedZone_in) {
        // Reads the sixth character of the zone's name as a digit, and subtracting 48, the
        // character code of '0', turns '3' into 3.
        int result = System.Convert.ToInt32(pressedZone_in.name.ToCharArray()[5]) - 48;
        Debug.Log(result);
        this.result = result;
        clearZones();

        NotificationCenter.getI.postNotification("zonesAttackChanged", this);
        NotificationCenter.getI.postNotification("hideZonesAttackUI", this);
    }

    private void zoneHoverOver(tk2dUIItem pressedZone_in) {
        Debug.Log(pressedZone_in.name);
        pressedZone_in.transform.FindChild("highlight").gameObject.SetActive(true);
    }

    private void zoneHoverOut(tk2dUIItem pressedZone_in) {

        pressedZone_in.transform.FindChild("highlight").gameObject.SetActive(false);
    }
}
