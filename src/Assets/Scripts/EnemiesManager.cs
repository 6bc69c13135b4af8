/*
 * Caches the rows of the database table "enemies" in a Hashtable keyed by their "name" value. The
 * cache is filled on first read of enemiesData, and getEnemyDataByName serves lookups from it. The
 * constructor makes the newest instance the static mgr.
 */
using System.Collections;
using UnityEngine;

public class EnemiesManager : MonoBehaviour
{
	private static EnemiesManager mgr = new EnemiesManager();
	public static EnemiesManager getI
	{
		get
		{
			return mgr;
		}
	}
    private Hashtable _enemiesData = null;
    private Hashtable enemiesData
    {
        get
        {
            // loadData assigns _enemiesData before its loop, so the enemiesData read inside that
            // loop does not reload.
            if (_enemiesData == null)
            {
                loadData();
            }
            return _enemiesData;
        }
    }
	public EnemiesManager()
	{
		mgr = this;
	}
    public DbObject getEnemyDataByName(string enemyName)
    {
        // An unknown name gives null, because the Hashtable indexer returns null for a missing
        // key.
        return enemiesData[enemyName] as DbObject;
    }
    private void loadData()
    {
        ArrayList enemies = DbManager.instance.fetch("enemies");
        _enemiesData = new Hashtable();
        foreach (DbObject data in enemies)
        {
            // Hashtable.Add throws on a duplicate key, so two enemies with the same name stop the
            // load.
            enemiesData.Add(data.getDataValue("name"), data);
        }
    }
    public float currentGameplaySpeed = 1.0f;
}
