/*
 * Shows or hides the contents of one room when the character enters or leaves it. Enemies and
 * interactive items sit under the room's "enemies" and "items" children. setObjectsVisible wakes
 * or sleeps them, posts icon notifications for each, and reports whether any living enemies are
 * present. Items stay hidden while any enemy lives, and each enemy death triggers a hide-and-show
 * pass, so the items appear once the last enemy dies. The enemies list is rebuilt from the scene
 * each time it is checked.
 */
using System.Collections;
using UnityEngine;
using Pathfinding;

/// <summary>
/// Serves for describing rooms. 
/// </summary>
public class AreaObjects : MonoBehaviour
{
    /// <summary>
    /// Living enemies as of the last checkAllEnemies call; null until then.
    /// </summary>
    public ArrayList enemies;
	
	/// <summary>
	/// Legacy method for getting room by floor and room names 
	/// for TURN ON/OFF part of Game's lighting system
	/// </summary>
	/// <returns>The area by name or NULL.</returns>
	/// <param name="roomName">Room name</param>
	/// <param name="floorName">Floor name</param>
    public static AreaObjects getAreaByName(string roomName, string floorName)
    {		
		// Returns null when the floor is missing under "Level"; the room itself must exist.
		Transform floorTransform = GameObject.Find ("Level").transform.FindChild (floorName);

		if (floorTransform != null) {
			return floorTransform.FindChild (roomName).GetComponent<AreaObjects> ();
		} else {
			return null;
		}
    }
    /// <summary>
    /// Rebuilds the enemies list from the scene before counting, so the answer includes any deaths
    /// since the last check.
    /// </summary>
    public static bool IsIncludeEnemy(string roomName, string floorName)
    {
        AreaObjects area = getAreaByName(roomName, floorName);
        area.checkAllEnemies(area.transform.FindChild("enemies"));
        return area.enemies != null && area.enemies.Count > 0;
    }
    public void setObjectsVisible(bool value) 
	{
		checkElectricity(value);
        string notifyString = value ? "showIconForItem" : "hideIconForItem";
        bool isEnemies = false;
        //first we check all enemy and checking is exist any living enemy
        Transform enemyContainer = this.transform.FindChild("enemies");
        int enemiesCount = enemyContainer.childCount;
        if (enemiesCount > 0)
        {
            for (int i = 0; i < enemiesCount; i++)
            {
                BaseEnemy enemy = enemyContainer.GetChild(i).GetComponent<BaseEnemy>();
                if(enemy.isActive==true)
                {
                    if (value == true)
                    {
                        enemy.nonActive_evnt += onObjectNoneActive;
                        enemy.isChecked = true;
                    }
                    else
                    {
                        enemy.nonActive_evnt -= onObjectNoneActive;
                        enemy.isChecked = false;
                    }
                    enemy.sleep(!value);
                    NotificationCenter.getI.postNotification(notifyString, enemy.gameObject);
                    if (!enemy.isDead)
                    {
                        isEnemies = true;
                        // Removing the handler before adding it keeps a single death handler per
                        // enemy across repeated calls.
                        enemy.onDeath_evnt -= onEnemyDeath;
                        enemy.onDeath_evnt += onEnemyDeath;
                    }
                }
            }
        }
        // With living enemies the method returns here, so items are neither woken nor shown and
        // Home is not refreshed.
        if (value == true)
        {
            if (isEnemies == true)
            {
                checkAllEnemies(enemyContainer);
                NotificationCenter.getI.postNotification("enemyInRoom", this);
                return;
            }
            else
                NotificationCenter.getI.postNotification("noEnemyInRoom", this);
        }
        Transform itemContainer = this.transform.FindChild("items");
        int itemsCount = itemContainer.childCount;
        for (int i = 0; i < itemsCount; i++)
        {
            BaseInteractiveComponent item = itemContainer.GetChild(i).gameObject.GetComponent<BaseInteractiveComponent>();
            // Every child under items must carry a RoomObject. Only enabled, active interactive
            // children get icons, but every interactive child is slept or woken below.
            if(itemContainer.GetChild(i).gameObject.GetComponent<RoomObject>().enabled==true && item != null && item.isActive==true)
            {    
                if (value == true)
                {
                        item.isChecked = true;
                        item.nonActive_evnt += onObjectNoneActive;
                   }
                else
                {
                        item.isChecked = false;
                        item.nonActive_evnt -= onObjectNoneActive;
                    }
                NotificationCenter.getI.postNotification(notifyString, itemContainer.GetChild(i).gameObject);
            }
            if (item != null)
                item.sleep(!value);
        }		

		if (this.name == "Home"&&value)
			NotificationCenter.getI.postNotification ("refreshHome", this);
    }
    private void checkAllEnemies(Transform enemiesContainer_in)
    {
        enemies = new ArrayList();
        for (int i = 0; i < enemiesContainer_in.childCount; i++)
        {
            BaseEnemy  enemy = enemiesContainer_in.GetChild(i).gameObject.GetComponent<BaseEnemy>();
            if(!enemy.isDead)
                enemies.Add(enemy);
        }
    }
	/// <summary>
	/// Hiding and then showing runs the enemy scan again. When no living enemy is left, the second
	/// pass posts "noEnemyInRoom" and reveals the items.
	/// </summary>
	private void onEnemyDeath(BaseEnemy enemy_in)
    {
		setObjectsVisible (false);
		enemy_in.onDeath_evnt -= onEnemyDeath;
		setObjectsVisible (true);
    }

	/// <summary>
	/// Only the centre room drives the floor's no-electricity warning, which animates while the
	/// room is shown.
	/// </summary>
	void checkElectricity(bool value)
	{
		if(this.name != "room_center") return;
		if(transform.parent.FindChild("no_electricity") == null) return;
		transform.parent.FindChild("no_electricity").FindChild("warning").GetComponent<SkeletonAnimation>().AnimationName = value ? "animation" : "no_animation";

	}

    /// <summary>
    /// Hides the icon of an object that stops being active while the room is shown.
    /// </summary>
    private void onObjectNoneActive(BaseInteractiveComponent interactiveObject_in)
    {
        NotificationCenter.getI.postNotification("hideIconForItem", interactiveObject_in.gameObject);
    }
}
