/// <summary>
/// Singleton lookup of one object_storage row by its name; RandomRoomGenerator uses it to learn
/// whether an object is unique.
/// </summary>
public class ObjectStorageDataManager {
	static ObjectStorageDataManager mgr = new ObjectStorageDataManager();

	public static ObjectStorageDataManager getI {
		get { return mgr; }
	}

	public DbObject getDataForItemWithName(string name) {
		return DbManager.instance.getDataFromTable("object_storage", "name", name);
	}
}
