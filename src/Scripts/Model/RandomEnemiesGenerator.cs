/*
 * Decides for each room whether an enemy appears. The chance grows after every room without an
 * enemy and drops back to its base after a spawn, and one chance value is shared by every room and
 * floor of a run. The base chance and its growth come from the first "random_generation_enemies"
 * row, scaled by the difficulty factor.
 */
using UnityEngine;
using System.Collections;

public class RandomEnemiesGenerator {
	static RandomEnemiesGenerator mgr = new RandomEnemiesGenerator();
	
	public RandomEnemiesGenerator()
	{
		mgr = this;
	}
	
	public static RandomEnemiesGenerator getI
	{
		get
		{
			if (mgr == null)
			{
				 mgr = new RandomEnemiesGenerator();
			}
			return mgr;
		}
	}

	private System.Random rnd = new System.Random();


	private float enemyChance;

	private float baseEnemyChance;

	private float enemyChanceCompensation;

	public ArrayList getEnemiesForRoom(int floorNum,int roomMode)
	{
		ArrayList enemiesList = new ArrayList();
		if(floorNum == 99)
		{
			return enemiesList;
		}

		// Zero is read as "not loaded yet", so syncronizeData runs on first use, and again
		// whenever the chance is zero.
		if(enemyChance == 0)
		{
			syncronizeData();
		}


		// Example: with base 30, compensation 10 and difficulty 1, three empty rooms raise the
		// chance to 60, and a center room tests against 80. The roll covers 0..100 with <=, so a
		// chance of 100 or more always spawns.
		float centerItemBonusKoeff = roomMode == 2?20*SavesManager.getI.currentDifficultyKoeff:0;

		if(rnd.Next(0,101) <= enemyChance+centerItemBonusKoeff)
		{
			enemiesList.Add(getRandomEnemy(floorNum,roomMode));

			enemyChance = baseEnemyChance;
		}
		else
		{

			enemyChance += enemyChanceCompensation;
		}

		return enemiesList;
	}


	private string getRandomEnemy(int floorNum,int roomMode)
	{
		string result;
		string categoryName = RandomGenerationAssistant.getI.categoryNameByFloorID(floorNum);
		DbObject tempDbItem = RandomGenerationAssistant.getI.getRandomItemFromCategory("enemies",categoryName);

		DbObject enemyData = EnemiesManager.getI.getEnemyDataByName(tempDbItem.getDataValue("enemy_name"));

		// Draws again recursively until the enemy's can_be_in_center is not "False".
		if(roomMode == 2 && enemyData.getDataValue("can_be_in_center") == "False")
		{
			result = getRandomEnemy(floorNum,roomMode);
		}
		else
		{
			result = enemyData.getDataValue("name");
		}

		return result;
	}


	private void syncronizeData()
	{
		DbObject genDbEnemy = (DbObject)DbManager.instance.fetch("random_generation_enemies")[0];		
		baseEnemyChance = float.Parse(genDbEnemy.getDataValue("base_chance"))*SavesManager.getI.currentDifficultyKoeff;
		enemyChance = baseEnemyChance;
		enemyChanceCompensation = float.Parse(genDbEnemy.getDataValue("chance_compensation"))*SavesManager.getI.currentDifficultyKoeff;
	}
}
