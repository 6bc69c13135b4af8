/*
 * Keeps a small XML database of tables in memory and on disk. The schema document lists each
 * table's fields, and the storage document holds the records; both are wrapped in CustomXMLStorage
 * objects that every query and edit goes through. Callers set up a query with addEqualCriteria and
 * setDistinctField, then call fetch, which resets them. Results are DbObjects whose index points
 * back at their record, so save and delete can find it. Edits stay in memory until flush writes
 * them out, and Update then switches the save target so the next flush writes the other of two
 * files.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

public class DbManager
{
	/// <summary>
	/// Field-name to required-value pairs for the next fetch; every pair must match. clear resets
	/// them after each fetch.
	/// </summary>
	private Hashtable _equalCriteriaParams;

	private XmlDocument _storage = new XmlDocument();
	private XmlDocument _scheme = new XmlDocument();

	// SINGLETON
	private static DbManager _instance;

	//custom strorage
	private CustomXMLStorage _customStorage;
	private CustomXMLStorage _customScheme;
	private string _dbFileName = "Db";
	private string _dbSchemeFileName = "DbScheme";
	private string _dbFile;
	private string _schemeFile;
	private bool _isProduction;

	// DISTINCT
	private string _distinctField = string.Empty;

	/// <summary>
	/// Captured once in the constructor; getSavesFolderPath builds the non-Windows save folder from
	/// it.
	/// </summary>
	private string persistentDataPath;

	/// <summary>
	/// Order matters: the path must be set before getSavesFolderPath runs, and clear creates the
	/// criteria table that fetch reads.
	/// </summary>
	public DbManager()
	{
		persistentDataPath = Application.persistentDataPath;
		clear();
		endName = EndName;
		getSavesFolderPath();
		loadDB();
	}

	/// <summary>
	/// Created on first access; creating it loads the database files or seeds them.
	/// </summary>
	public static DbManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DbManager();
			}
			return _instance;
		}
	}

	public XmlDocument storage
	{
		get { return _storage;}
	}

	private string endName = string.Empty;
	/// <summary>
	/// Reads the save-file suffix from PlayerPrefs. Only the exact value "_bak" is kept; anything
	/// else, including a missing key, gives an empty suffix. The two possible data files are
	/// therefore Db.xml and Db_bak.xml.
	/// </summary>
	private string EndName {
		get {
			endName = PlayerPrefs.GetString ("end_save_name");
			if (string.IsNullOrEmpty (endName) || endName != "_bak") {
				endName = string.Empty;
			}
			return endName;
		}

		set {
			endName = value;
			PlayerPrefs.SetString ("end_save_name", endName);
		}
	}

	private void clear ()
	{
		_equalCriteriaParams = new Hashtable ();
		_distinctField = string.Empty;
	}

	/// <summary>
	/// Copies one record into a DbObject in schema field order, and any field the record lacks gets
	/// an empty string. The index is the record's position in its table, which save and delete use
	/// later.
	/// </summary>
	private DbObject createDbObjectFromNode (string tableName, CustomXMLNode recordNode, int index)
	{
		ArrayList fields = getTableFields (tableName);

		Dictionary<string, string> dataRecord = new Dictionary<string, string>();

		foreach (string field in fields)
		{
			string storedValue = string.Empty;

			try
			{
				storedValue = recordNode.attributes[field] != null ? recordNode.attributes[field] : string.Empty;
			}
			catch (KeyNotFoundException)
			{

			}

			dataRecord.Add(field, storedValue);

		}

		return new DbObject(tableName, dataRecord, index);
	}

	/// <summary>
	/// Builds a "record" node with one attribute per schema field; values the object lacks come out
	/// empty through getDataValue.
	/// </summary>
	private CustomXMLNode createNodeFromDbObject(DbObject obj)
	{
		CustomXMLNode newNode = new CustomXMLNode();

		newNode.nodeName = "record";

		newNode.attributes = new Dictionary<string, string>();
		newNode.childNodes = new ArrayList();

		ArrayList fields = getTableFields(obj.tableName);

		Hashtable nodeChildrensList = new Hashtable();

		foreach(string field in fields)
		{
			newNode.attributes.Add(field, obj.getDataValue(field));
		}

		return newNode;
	}

	/// <summary>
	/// While playing, loads the schema and the data file named by the current suffix. If either
	/// file is missing, both are rebuilt from Resources text assets with the same base names and
	/// written to the save folder, so a missing data file also resets the schema copy. The wrappers
	/// are built only when _customStorage is null, which is why callers that reload null it first.
	/// </summary>
	private void loadDB ()
	{
		if (Application.isPlaying)
		{
			if(!System.IO.File.Exists(getSavesFolderPath()))
			{
				System.IO.Directory.CreateDirectory(getSavesFolderPath());
			}

			_dbFile = getSavesFolderPath () + "/" + _dbFileName + EndName + ".xml";
			_schemeFile = getSavesFolderPath () + "/" + _dbSchemeFileName + ".xml";

			if (!System.IO.File.Exists (getSavesFolderPath () + "/" + _dbFileName+ EndName + ".xml")
			    || !System.IO.File.Exists (getSavesFolderPath () + "/" + _dbSchemeFileName + ".xml")) {
				TextAsset td = Resources.Load<TextAsset> (_dbFileName);	
				TextAsset ts = Resources.Load<TextAsset> (_dbSchemeFileName);	

				_storage.LoadXml (td.text);
				_storage.Save (getSavesFolderPath () + "/" + _dbFileName + EndName + ".xml");
				
				_scheme.LoadXml (ts.text);
				_scheme.Save (getSavesFolderPath () + "/" + _dbSchemeFileName + ".xml");
			} else {
				_scheme.Load (_schemeFile);
				_storage.Load (_dbFile);
			}

			_isProduction = true;
		}

		if (_customStorage == null)
		{
			_customStorage = new CustomXMLStorage(_storage);
			_customScheme = new CustomXMLStorage(_scheme);
		}
	}

	public void setDistinctField(string fieldName)
	{
		_distinctField = fieldName;
	}

	/// <summary>
	/// Walks the table's records in order. Distinct filtering runs before the criteria, so the
	/// first record with a given value claims that value even if it then fails the criteria. When
	/// criteria are set, a record is kept only if every key is present and equal, and the criteria
	/// values are cast to string here.
	/// </summary>
	public ArrayList fetch(string fromTable)
	{
		ArrayList tableData = new ArrayList();
		ArrayList distinctStack = new ArrayList();

		if (fromTable != string.Empty)
		{
			//number of records in table from
			ArrayList recordsStack = _customStorage.storage[fromTable].childNodes;

			int recordsCount = recordsStack.Count;
			for(int i = 0; i < recordsCount; i++)
			{
				CustomXMLNode recordNode = recordsStack[i] as CustomXMLNode;

				if (_distinctField != string.Empty)
				{
					string distinctValue = recordNode.attributes.ContainsKey(_distinctField) ? recordNode.attributes[_distinctField] : null;

					if (!distinctStack.Contains(distinctValue))
					{
						distinctStack.Add(distinctValue);
					}
					else
					{
						continue;
					}
				}

				if (_equalCriteriaParams.Count > 0)
				{
					//"match mode" : A record is found when must all of them match.

					ArrayList keys = new ArrayList(_equalCriteriaParams.Keys);

					int matchCounter = 0;

					foreach (string key in keys)
					{
						string currentRecord = recordNode.attributes.ContainsKey(key) ? recordNode.attributes[key] : null;

						if (currentRecord != null && currentRecord == (string)_equalCriteriaParams[key])
						{
							matchCounter++;
						}
					}

					if (matchCounter == _equalCriteriaParams.Count)
					{
						tableData.Add(createDbObjectFromNode(fromTable, recordNode, i));
					}
				}
				else
				{
					tableData.Add(createDbObjectFromNode(fromTable, recordNode, i));
				}
			}
		}

		clear();

		return tableData;
	}

	/// <summary>
	/// Removes the record at obj.index and marks the object as not stored with -1. Later records in
	/// the table move down one place, so the indices held by DbObjects fetched earlier from this
	/// table no longer line up past this point.
	/// </summary>
	public void delete(DbObject obj)
	{
		CustomXMLNode recordsTable = _customStorage.storage[obj.tableName];

		if (recordsTable.childNodes[obj.index] != null)
		{
			recordsTable.removeChildAt(obj.index);

			obj.index = -1;
		}
	}

	//if toEnd == true inserts new record in the end of storage
	public void insert(DbObject obj, bool toEnd = false)
	{
		CustomXMLNode baseNode = _customStorage.storage[obj.tableName];
		int oldChildCount = baseNode.childNodes.Count - 1;


		if(baseNode.childNodes.Count == 0 || toEnd)
		{
			baseNode.appendChild(createNodeFromDbObject(obj));
		}
		else
		{
			baseNode.insertChild(createNodeFromDbObject(obj));
		}

		// The new index equals the record count before insertion. For example, a table with 3
		// records gives index 3, the slot an appended node takes. The index setter accepts this
		// only while obj.index is still negative.
		obj.index = oldChildCount + 1;
	}

	/// <summary>
	/// Needs obj.index from fetch or insert. Writes each schema field into the record, adding any
	/// the record lacks, then strips attributes the schema no longer lists. Changes stay in memory
	/// until flush.
	/// </summary>
	public void save(DbObject obj)
	{
		CustomXMLNode xmlRow = _customStorage.storage[obj.tableName].childNodes[obj.index] as CustomXMLNode;

		if (xmlRow != null)
		{
			ArrayList fields = getTableFields(obj.tableName);

			foreach(string field in fields)
			{
				try
				{
					string t = xmlRow.attributes[field];
					xmlRow.attributes[field] = obj.getDataValue(field);
				}
				catch(KeyNotFoundException)
				{
					xmlRow.attributes.Add(field, obj.getDataValue(field));
				}
			}

			if(xmlRow.attributes.Count > fields.Count)
			{
				foreach (string key in new List<string>(xmlRow.attributes.Keys))
				{
					if(!fields.Contains(key))
					{
						xmlRow.attributes.Remove(key);
					}
				}
			}
		}
	}

	public void addEqualCriteria(string key, object value)
	{
		if (!_equalCriteriaParams.ContainsKey(key))
		{
			_equalCriteriaParams.Add(key, value);
		}
	}

	/// <summary>
	/// Serialises the tables, puts each record on its own indented line and removes lines that hold
	/// only whitespace. When isPlaying is true, the file name comes from the current endName;
	/// otherwise the path chosen at load is used. isSaveEnd then lets the next Update switch the
	/// target file.
	/// </summary>
	public void flush(bool isPlaying)
	{
		_storage = _customStorage.getXML();

		_storage.InnerXml = _storage.InnerXml.Replace("><record", ">\n\t\t<record");

		_storage.InnerXml = System.Text.RegularExpressions.Regex.Replace(_storage.InnerXml, @"^\s+$[\r\n]*", string.Empty, RegexOptions.Multiline);

		if (isPlaying)
		{
			string dbFile = getSavesFolderPath () + "/" + _dbFileName + endName + ".xml";

			_storage.Save(dbFile);
		}
		else
		{
			_storage.Save(_dbFile);
		}

		isSaveEnd = true;
	}

	private bool isSaveEnd = false;

	/// <summary>
	/// An owner must call this after flush. It stores the suffix just written in PlayerPrefs, so
	/// the next load reads that file, and points endName at the other file. For example, after
	/// Db.xml is written the stored suffix is empty and endName becomes "_bak", so a failed later
	/// write leaves the file named in PlayerPrefs untouched.
	/// </summary>
	public void Update()
	{
		if (isSaveEnd) {

			EndName = endName;
			if(EndName == string.Empty) {
				endName = "_bak";
			}
			else {
				endName = string.Empty;
			}

			isSaveEnd = false;
		}
	}

	/// <summary>
	/// Overwrites the current data file with the given XML, then drops the wrappers so loadDB reads
	/// both files from disk again and rebuilds them.
	/// </summary>
	public void loadWithOutsideSaves (string outerXML)
	{
		_storage = new XmlDocument ();
		storage.LoadXml (outerXML);
		//save xml connected to file
		_storage.Save (getSavesFolderPath () + "/" + _dbFileName + EndName + ".xml");
		_customStorage = null;
		loadDB ();
	}

	/// <summary>
	/// Table names come from the schema, not from the data file.
	/// </summary>
	public List<string> getTables()
	{
		return new List<string>(_customScheme.storage.Keys);
	}

	/// <summary>
	/// Each child of a schema table is one field, named by its "name" attribute, and their order
	/// sets the field order for every read and write. An empty table name gives an empty list.
	/// </summary>
	public ArrayList getTableFields(string tableName)
	{
		ArrayList tableFields = new ArrayList();

		if (tableName != string.Empty)
		{
			ArrayList tables = _customScheme.storage[tableName].childNodes;

			foreach (CustomXMLNode table in tables)
			{
				tableFields.Add(table.attributes["name"]);
			}
		}

		return tableFields;
	}

	/// <summary>
	/// Deletes from the last row to the first, so each remaining row's index is still valid when
	/// its turn comes.
	/// </summary>
	public void clearTable(string tableName)
	{
		ArrayList rowsToDelete = fetch(tableName);

		for (int i = rowsToDelete.Count - 1; i >= 0; i--)
		{
			delete(rowsToDelete[i] as DbObject);
		}
	}

	/// <summary>
	/// Deleting the current data file makes loadDB re-seed both files from Resources.
	/// </summary>
	public void deleteAllUserData() {
		System.IO.File.Delete (getSavesFolderPath () + "/" + _dbFileName + EndName + ".xml");
		clear ();
		_customStorage = null;
		loadDB ();
	}

	/// <summary>
	/// Looks up one field value and returns the first match or null; fetch clears the criterion
	/// afterwards.
	/// </summary>
	public DbObject getDataFromTable(string tableName, string fieldName, string fieldValue)
	{
		addEqualCriteria(fieldName, fieldValue);
		ArrayList result = fetch(tableName);
		if (result.Count > 0) {
			return result [0] as DbObject;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Windows players save under the local application data folder; every other platform uses
	/// persistentDataPath plus /Savegames.
	/// </summary>
	string getSavesFolderPath() {
		string targetPath;
		if ( Application.platform == RuntimePlatform.WindowsPlayer ) {
			targetPath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.LocalApplicationData) +
																"/Daedalic Entertainment GmbH/Skyhill/Savegames";
		}
		else {
			targetPath = persistentDataPath + "/Savegames";
		}

		return targetPath;
	}
}
