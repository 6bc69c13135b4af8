/*
 * Copies each attribute of an XML node into a Hashtable mapping attribute name to its string
 * value.
 */
using System;
using System.Xml;
using System.Collections;
using UnityEngine;

public class Converter 
{
	
	public static Hashtable HashtableFromXmlAttributedNode(XmlNode node) 
	{
		Hashtable result = new Hashtable();
		
		for (int c = 0; c < node.Attributes.Count; c++) 
		{
			result.Add(node.Attributes.Item(c).Name, node.Attributes.Item(c).Value);
		}
		
		return result;
	}
	
}
