/// <summary>
/// Fighting manager.
/// </summary>
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using Daedalic.Dbtool.Client;

/// <summary>
/// Runs turn-based fights through NotificationCenter callbacks: the hero's strike, the enemies'
/// answering round, extra turns, deaths, moving on to the next enemy, and fleeing.
/// fightingIterationIsInProgress blocks a new round until the enemies in currentEnemies have
/// finished.
/// </summary>
public class FightingManager : MonoBehaviour {

    // PUBLIC

    public ArrayList currentEnemies;

    // END PUBLIC

    // PRIVATE

    BaseEnemy currentEnemy;
    Character hero;

    System.Random rnd = new System.Random();

    /// <summary>
    /// Shrinks the range of the hero's hit roll. It starts at 10, so the roll is 0 to 89; each miss
    /// adds 15; a hit resets it to 0, so the roll becomes 0 to 99.
    /// </summary>
    int randomCompensation = 10;
    public bool fightingIsBegin;
    public bool fightingIterationIsInProgress;
    bool isCheckedForExtraMove;
    /// <summary>
    /// Counts enemies that have finished their turn; the round ends when it reaches
    /// currentEnemies.Count.
    /// </summary>
    int enemiesWhoEndedFightingIteration;
    /// <summary>
    /// Index into the current enemy's zone tables; it is set from the attack zone senders and reset
    /// to 0 after every hero strike.
    /// </summary>
    int currentAttackZone;
    /// <summary>
    /// Counts enemies beaten in one fight; reaching 2 unlocks an achievement, and fleeing resets
    /// it.
    /// </summary>
    int numOfEnemies;

    BaseEnemy tempEnemy;

	// For tutorial
	public event Action<BaseEnemy> attackEnemyNow_evnt;

    public bool isFirstPunch = true;

	/// <summary>
	/// When false, the next enemy death skips checkEnemies once and sets this back to true.
	/// </summary>
	public bool isCheck = true;

    /// <summary>
    /// Registers every fight handler; until this runs, this component does not react to these
    /// notifications.
    /// </summary>
    public void configurate() {
        NotificationCenter.getI.addCallback("beginAttack", beginFighting);
        NotificationCenter.getI.addCallback("HeroAttackMoment", heroAttackMoment);
        NotificationCenter.getI.addCallback("EnemyGetDamageIsEnded", enemyAttack);
        NotificationCenter.getI.addCallback("EnemyAttackMoment", enemyAttackMoment);
        NotificationCenter.getI.addCallback("EnemyDeathInFight", enemyDeathInFight);    
        NotificationCenter.getI.addCallback("heroWantToRunFromEnemy", heroWantToRun);
        NotificationCenter.getI.addCallback("enemyAttackIterationIsOver", enemieAttackIterationIsOver);
        NotificationCenter.getI.addCallback("zonesAttackChanged", zonesAttackChanged);
    }

    public void checkEnemiesAttackFirst()
    {
		if (GameObject.Find ("Tutorial") != null)
		{
			return;
		}
		
		if (GameObject.Find ("phone") != null)
		{
			return;
		}
        // Enemies strike first on 20 of the 100 possible rolls, and never while a Tutorial or
        // phone object exists in the scene.
        int rndNumber = rnd.Next(100);

        if (rndNumber < 20)
        {
            enemiesAttackFirst();
        }
    }

    void enemiesAttackFirst()
    {
        // The inventory is hidden even when the ambush is skipped below; passive perk 1 cancels
        // the ambush entirely.
        NotificationCenter.getI.postNotification("hideInventory", this);

        if (fightingIterationIsInProgress)
        {
            return;
        }
        if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_1") {
            return;
        }

        fightingIterationIsInProgress = true;
        enemiesWhoEndedFightingIteration = 0;
        if (!fightingIsBegin)
			fightingIsBegin = true;
       
		NotificationCenter.getI.postNotification("hideBagButton", this);

        hero = Character.getInstance();
        hero.isLockedForMoving = true;

        StartCoroutine("enemiesAttack");
    }

    void beginFighting(System.Object enemy_in) {
        NotificationCenter.getI.postNotification("hideInventory", this);
        if (fightingIterationIsInProgress) {
            return;
        }

        fightingIterationIsInProgress = true;

        hero = Character.getInstance();
        // Clearing the path area and locking movement keep the hero in place until
        // attackIterationIsOver unlocks him.
        hero.pathfinder.currentArea = null;
        
        hero.isLockedForMoving = true;
        enemiesWhoEndedFightingIteration = 0;

        if (!fightingIsBegin)
			fightingIsBegin = true;
		fightingIsBegin = true;
		currentEnemy = enemy_in as BaseEnemy;
		currentEnemy.isInAttackNow = true;

		if (attackEnemyNow_evnt != null)
			attackEnemyNow_evnt(currentEnemy);

		NotificationCenter.getI.postNotification ("hideBagButton", this);
    }

    void heroAttackMoment(System.Object hero_in) {
        hero = (Character) hero_in;

        float accuracy = Convert.ToInt32(Character.getInstance().model.specs.getDataValue("accuracy"));
        float accuracyFactor= float.Parse(Character.getInstance().model.specs.getDataValue("accuracy_factor"));

        // Hit chance is the zone's percent plus accuracy times its factor, capped at 95. For
        // example, zone 50, accuracy 10 and factor 2 give 70, so the hero hits on rolls below 70.
        float resultAccuracy = currentEnemy.zonesPercents[currentAttackZone] + accuracy * accuracyFactor;

        if (resultAccuracy > 95) {
            resultAccuracy = 95;
        }

        int rndNumber = rnd.Next(100 - randomCompensation);
        bool cheat = false;

        // With active perk 8 in its prepared state, the roll is forced to 0 and damage to 1000, so
        // the strike lands. The perk state is then changed and the UI is told to refresh.
        if (SettingsManager.getI.activePerk == "ACTIVE_PERK_8" 
            && PerksManager.getI.getStateOfCurrentActivePerk () == "prepared") {
            AchievementsManager.getI.achievementUnlocked("achievement_42");
            rndNumber = 0;
            cheat = true;
            PerksManager.getI.setStateForCurrentActivePerk ("150");
            NotificationCenter.getI.postNotification("uiUpdatePerks",this);
        }

        if (rndNumber < resultAccuracy) {
            randomCompensation = 0;


            float damage ;
            Dictionary<string, string> weaponConfig = WeaponsChecker.getI.getDamageForWeapon(hero.model.current_weapon);
            // The bounds are scaled by 100 so Random.Next can pick in hundredths. Min 2 and max 4
            // give Next(200, 400), which yields 2.00 to 3.99 because the upper bound is exclusive.
            damage = rnd.Next(Convert.ToInt32(float.Parse(weaponConfig["damage_min"]) * 100), Convert.ToInt32(float.Parse(weaponConfig["damage_max"]) * 100)) / 100.0f;

            // The order is fixed: critical first, then zone modifier, perk multipliers, the perk 8
            // override, and finally rounding to one decimal.
            damage = checkForCriticalDamage(damage);
            damage *= currentEnemy.zonesDamageMods[currentAttackZone];

            if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_3") {
                // Passive perk 3 halves damage in rooms whose name contains "center" and raises it
                // by a quarter elsewhere. Perk 9 scales it by a random 0.01 to 3.00.
                if (Character.getInstance().model.room_name.Contains("center")) {
                    damage *= 0.5f;
                } else {
                    damage *= 1.25f;
                }
            }

            if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_9") {
                damage *= rnd.Next(1, 301) / 100f;
            }

            if (cheat) {
                damage = 1000;
            }
            damage = Convert.ToInt32(damage * 10) / 10.0f;

            currentEnemy.attacked(damage);
            isFirstPunch = false;
        } else {
            // A miss still reports zero damage to the enemy, and the next roll's range shrinks by
            // 15.
            randomCompensation += 15;
            currentEnemy.attacked(0);
        }

        currentAttackZone = 0;
    }

    float checkForCriticalDamage(float currentDamage_in) {
        float result = currentDamage_in;
        int rndNumber = rnd.Next(100);
        float strength = Convert.ToInt32(Character.getInstance().model.specs.getDataValue("strength"));
        float strengthFactor = float.Parse(Character.getInstance().model.specs.getDataValue("strength_factor"));
        float strengthResult = strength * strengthFactor;
        // Critical chance is strength times its factor, read as a percent. Strength 20 with factor
        // 1.5 gives 30, so rolls 0 to 29 multiply damage by 1.5.
        if (rndNumber < strengthResult) {
            result *= 1.5f;
            hero.addInfoText(LanguageManager.Instance.GetTextValue("powerful_blow"), false);
            if(result >= 60)
            {
                AchievementsManager.getI.achievementUnlocked("achievement_34");
            }
        }
        
        return result;
    }

    void enemyAttack(System.Object enemy_in) {
        // The extra turn is rolled only once per enemy round, because enemiesAttack clears the
        // flag. On success the round ends after one second and the enemies' strikes are skipped.
        if (!isCheckedForExtraMove) {
            bool extraMove = checkForExtraMove();
            if (extraMove) {
                hero.addInfoText(LanguageManager.Instance.GetTextValue("extra_turn"), false);
                tempEnemy = enemy_in as BaseEnemy;
                Invoke("endAttackIteration", 1f);

                return;
            }
        } else {
            (enemy_in as BaseEnemy).endAttackItaration();
        }

        StartCoroutine("enemiesAttack");
    }

    void endAttackIteration() {
        tempEnemy.isInAttackNow = false;
        attackIterationIsOver(tempEnemy);
    }

    bool checkForExtraMove() {
        isCheckedForExtraMove = true;
    
        // The chance is speed times its factor, out of rolls from 0 to 99.
        float speed = Convert.ToInt32(Character.getInstance().model.specs.getDataValue("speed"));
        float speedFactor = float.Parse(Character.getInstance().model.specs.getDataValue("speed_factor"));
        float speedResult = speed * speedFactor;
        int rndNumber = rnd.Next(100);
        
        return rndNumber < speedResult;
    }

    void enemyAttackMoment(System.Object enemy_in) {
        float damage = enemieAttackChance() ? (enemy_in as BaseEnemy).damage : 0;
        if (damage != 0) {
            // scatter enemy damage
            int enemyDamageScatter = Convert.ToInt32(RandomGenerationAssistant.getI.getRandomGenerationVar("enemy_scatter"));
            // Scatter is a whole percent either way: damage 10 with scatter 20 picks an offset
            // from -20 to 20 percent, giving 8 to 12 before the difficulty factor, critical and
            // perk 4 apply.
            damage += damage * rnd.Next(-enemyDamageScatter, enemyDamageScatter + 1) / 100.0f;

            damage *= SavesManager.getI.currentDifficultyKoeff;

            if (rnd.Next(0, 101) < float.Parse(RandomGenerationAssistant.getI.getRandomGenerationVar("enemy_crit_percent"))) {
                (enemy_in as BaseEnemy).addInfoText(LanguageManager.Instance.GetTextValue("powerful_blow"));
                damage += damage * float.Parse(RandomGenerationAssistant.getI.getRandomGenerationVar("enemy_crit_koeff"), System.Globalization.CultureInfo.InvariantCulture);
            }

            if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_4") {
                damage *= 1.25f;
            }

            damage = Convert.ToInt32(damage * 10) / 10.0f;
        }

        (enemy_in as BaseEnemy).isMissedLastHit = damage == 0;

        hero.attacked(damage);
    }

    bool enemieAttackChance() {
        bool result = false;

        float dexterity = Convert.ToInt32(Character.getInstance().model.specs.getDataValue("dexterity"));
        float dexterityFactor = float.Parse(Character.getInstance().model.specs.getDataValue("dexterity_factor"));
        float dexterityResult = dexterity * dexterityFactor;
        int rndNumber = rnd.Next(0, 101);
        
        // The hero dodges when the roll from 0 to 100 does not exceed dexterity times its factor.
        // A result of 30 means enemies hit only on 31 to 100.
        return rndNumber > dexterityResult;
    }

    IEnumerator enemiesAttack() {
        isCheckedForExtraMove = false;
        // Enemies able to attack strike one after another, about ten frames apart. The rest are
        // counted as finished at once so the round can still end.
        for (int i = 0; i < currentEnemies.Count; i++) {
            BaseEnemy simpleEnemy = currentEnemies[i] as BaseEnemy;
            if (simpleEnemy.isCanAttackNow) {
                simpleEnemy.attack(true);
                yield return new WaitForSeconds(Time.deltaTime * 10);
            } else {
                hero.afterAttacked();
                enemieAttackIterationIsOver(simpleEnemy);
                simpleEnemy.endAttackItaration();
            }
        }
    }

    void enemyDeathInFight(System.Object enemy_in) {
        DbObject tempCounter = DbManager.instance.getDataFromTable("achievement_vars", "name", "mop_count");
        int value = Convert.ToInt32(tempCounter.getDataValue("value"));
        // Counts consecutive kills with the mop in a stored string. A kill with any other weapon
        // resets it, and reaching 10 unlocks an achievement.
        if (Character.getInstance().weaponsControl.currentWeaponName == "mop") {
            value++;
        } else {
            value = 0;
        }

        if (value >= 10) {
            AchievementsManager.getI.achievementUnlocked("achievement_17");
        }

        tempCounter.setDataValue("value", value.ToString());
        DbManager.instance.save(tempCounter);

        enemieAttackIterationIsOver(enemy_in);

		if (isCheck)
		{
			checkEnemies();
		}
		else
		{
			isCheck = true;
		}
    }

    void checkEnemies() {

        // If enemies remain, the dead one is removed, the first remaining one becomes the target,
        // and the enemies strike again. Otherwise the fight ends and its counters reset.
        if (currentEnemies.Count > 1) {
            numOfEnemies = numOfEnemies + 1;
            currentEnemies.Remove(currentEnemy);
            currentEnemy = currentEnemies[0] as BaseEnemy;
            beginFighting(currentEnemies[0] as BaseEnemy);
            StartCoroutine("enemiesAttack");
        } else {
            numOfEnemies = numOfEnemies + 1;
            // numOfEnemies includes this last kill, so beating two or more enemies in one fight
            // unlocks the achievement.
            if (numOfEnemies >= 2) {
                AchievementsManager.getI.achievementUnlocked("achievement_22");
            }
            numOfEnemies = 0;
            fightingIsBegin = false;
            isFirstPunch = true;
            hero.fightingIsEnded();

            if (hero.model.health < 5) {
                AchievementsManager.getI.achievementUnlocked("achievement_16");
            }

            NotificationCenter.getI.postNotification("showBagButton", this);
        }
    }

    void heroWantToRun(System.Object sender_in) {
        numOfEnemies = 0;
        hero.isLockedForMoving = true;

        // Passive perk 1 lets the hero flee without enemies striking; in that case fightingIsBegin
        // is left unchanged.
        if (SettingsManager.getI.passivePerk == "PASSIVE_PERK_1") {
            return;
        }

        StartCoroutine("enemiesAttack");
        fightingIsBegin = false;
    }

    void enemieAttackIterationIsOver(System.Object enemy_in) {
        if (!(enemy_in as BaseEnemy).isDead)
            (enemy_in as BaseEnemy).idle();

        enemiesWhoEndedFightingIteration++;
        if (enemiesWhoEndedFightingIteration >= currentEnemies.Count)
            attackIterationIsOver(enemy_in as BaseEnemy);
    }

    void attackIterationIsOver(BaseEnemy enemy) {
        fightingIterationIsInProgress = false;

        // Movement stays locked if the enemy that closed the round died, or if it asks to keep the
        // hero locked after its death.
        if (!enemy.isDead && !enemy.toLockHeroAfterDeath)
            hero.isLockedForMoving = false;
    }

    void zonesAttackChanged(System.Object zonesAttack_in) {

        // A UI_PC_AttackZones sender also starts the fight against its chosen enemy, while an
        // AttackZones sender only sets the zone.
        if (zonesAttack_in is AttackZones) {
            AttackZones attackZones = zonesAttack_in as AttackZones;
            currentAttackZone = attackZones.result;
        } else {
            UI_PC_AttackZones attackZones = zonesAttack_in as UI_PC_AttackZones;
            currentAttackZone = attackZones.result;
            beginFighting (attackZones.currentEnemy);
        }
    }
}
