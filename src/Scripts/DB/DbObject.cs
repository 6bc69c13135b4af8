/*
 * Holds one database record as string fields, together with its table name and its position in
 * that table. An index of -1 means the object is not stored: DbManager sets the index on fetch or
 * insert and resets it to -1 on delete.
 */
using System.Collections.Generic;
using UnityEngine;

public class DbObject
{
	protected Dictionary<string, string> _data;

	protected string _tableName;
	protected int _index;

	public DbObject(string table, Dictionary<string, string> inData, int inIndex)
	{
		_tableName = table;
		_data = inData;
		_index = inIndex;
	}

	public DbObject(string table)
	{
		_tableName = table;
		_data = new Dictionary<string, string>();
		_index = -1;
	}

	public Dictionary<string, string> data
	{
		get { return _data; }

		set { _data = value; }
	}

	public string tableName
	{
		get { return _tableName; }
	}

	public int index
	{
		get { return _index; }

		// Assigns only when the new value is negative or the object has no index yet. Re-indexing
		// a stored object logs an error and keeps the old index.
		set
		{
			if (value < 0 || _index < 0)
			{ _index = value; }
			else
				Debug.LogError("WARNING! Attempt to set unsigned integer index of an existing DbObject.");
		}
	}

	public virtual string getDataValue(string key)
	{
		if (_data.ContainsKey(key))
		{
			return _data[key];
		}

		return string.Empty;
	}

	public virtual void setDataValue(string key, object newValue)
	{ _data[key] = newValue.ToString(); }

}
