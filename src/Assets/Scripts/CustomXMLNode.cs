using System.Collections;
using System.Collections.Generic;

public class CustomXMLNode  {
	
	public string nodeName;//this is a node name, for example <manIcon ...
	public Dictionary <string, string> attributes;//attributes of the node
	public ArrayList childNodes; //child nodes list
	
	public void appendChild(CustomXMLNode newNode)
	{
		childNodes.Add(newNode);
	}
	
	/// <summary>
	/// Puts newNode first, where appendChild puts it last; childNodes must be assigned before any
	/// of these calls.
	/// </summary>
	public void insertChild(CustomXMLNode newNode)
	{
		childNodes.Insert(0, newNode);
	}
	
	public void removeChildAt(int index)
	{
		childNodes.RemoveAt(index);
	}
}
