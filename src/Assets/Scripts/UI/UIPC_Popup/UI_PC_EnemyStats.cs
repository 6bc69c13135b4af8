/*
 * Shows a health bar, health text and avatar for one enemy, wired in Awake to child objects found
 * by name. After configurate sets the target, Update redraws the stats every frame. Clicking the
 * avatar calls the enemy's action, and a removeEnemyUI notification destroys the panel.
 */
using UnityEngine;

public class UI_PC_EnemyStats : MonoBehaviour {

	private tk2dUIProgressBar healthBar;
	private tk2dTextMesh healthText;
	private tk2dTextMesh healthActionText;
	private tk2dSprite avatar;
	
	private tk2dUIItem clickZone;
	
	private BaseEnemy targetEnemy;
	private float lastHealth = -1;

	void Awake(){
		NotificationCenter.getI.addCallback("removeEnemyUI",removeByEvent);
	
		Transform health_info_component = this.transform.FindChild("health_info");
		healthBar = health_info_component.FindChild("bar").GetComponent<tk2dUIProgressBar>();
		healthText = health_info_component.FindChild("text_info").GetComponent<tk2dTextMesh>();
		healthActionText = health_info_component.FindChild("action_info").GetComponent<tk2dTextMesh>();

		avatar = this.transform.FindChild("avatar").GetComponent<tk2dSprite>();
		clickZone = avatar.GetComponent<tk2dUIItem>();
		clickZone.OnUp += onMouseClick;
	}
	
	public void configurate(BaseEnemy targetEnemy_in){
		targetEnemy = targetEnemy_in;
        avatar.SetSprite("avatar_" + targetEnemy.enemyType);
	}
	
	void Update(){
		if (targetEnemy != null){
			updateStats();
		}
	}

	void updateStats()
	{
		// Fraction of base health, e.g. 25 of 50 gives 0.5.
		healthBar.Value = targetEnemy.health / targetEnemy.baseHealth;
		// Health strings longer than four characters are cut, so 12.345 of 50 shows as 12.3/50.
		if (targetEnemy.health.ToString().Length > 4){
			healthText.text = targetEnemy.health.ToString().Substring(0,4) +  "/" + targetEnemy.baseHealth;
		} else {
			healthText.text = targetEnemy.health + " / " + targetEnemy.baseHealth;
		}
		healthText.Commit();
	}
	
	void onMouseClick(){
        targetEnemy.action();
	}
	
	void removeByEvent(object sender_in){
		// Unregisters before Destroy; OnDestroy removes it again for panels destroyed any other
		// way.
		NotificationCenter.getI.removeCallback("removeEnemyUI",removeByEvent);
		Destroy(this.gameObject);
	}
	
	void OnDestroy(){
		NotificationCenter.getI.removeCallback("removeEnemyUI",removeByEvent);
	}
}
