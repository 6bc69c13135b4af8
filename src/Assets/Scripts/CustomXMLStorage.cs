/*
 * Converts an XmlDocument into a tree of CustomXMLNode objects and back again. The constructor
 * stores each direct child of the root element in storage, keyed by element name, and parseNode
 * recurses to copy attributes and children. getXML builds a new document under a fresh root,
 * writing each stored top-level node itself and leaving all deeper levels to createNode.
 */
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using UnityEngine;


public class CustomXMLStorage 
{
	
	public Dictionary <string /*nodeName*/, CustomXMLNode> storage;

	
	public CustomXMLStorage(XmlDocument sourceXML)
	{
		this.parseXMLDocument(sourceXML);
	}
	
	
	 private void parseXMLDocument(XmlDocument sourceXML)
	{
		this.storage = new Dictionary<string, CustomXMLNode>();
		// SelectSingleNode returns null when no root element exists, and reading ChildNodes then
		// throws.
		for(int c = 0; c < sourceXML.SelectSingleNode("//root").ChildNodes.Count; c++)
		{
			// Dictionary.Add throws ArgumentException on a repeated key, so each top-level element
			// name must be unique.
			this.storage.Add(sourceXML.SelectSingleNode("//root").ChildNodes[c].Name, this.parseNode(sourceXML.SelectSingleNode("//root").ChildNodes[c]));		
		}
		
	}
	
	
	 private CustomXMLNode parseNode(XmlNode node)
	{
		CustomXMLNode result = new CustomXMLNode();
		result.nodeName = node.Name;
		
		Dictionary<string, string> at = new Dictionary<string, string>();
		// Every node reached here must be an element, because text and comment nodes return null
		// for Attributes.
		for( int i=0; i < node.Attributes.Count; i++) 
		{
			at.Add(node.Attributes[i].Name, node.Attributes[i].Value);
		}		
		result.attributes = at;
		
		//child elements
		ArrayList nch = new ArrayList();
		for( int b=0; b < node.ChildNodes.Count; b++) 
		{
			nch.Add(this.parseNode(node.ChildNodes[b]));
		}
		result.childNodes = nch;
		
		return result;
	}

	
	public XmlDocument getXML()
	{
		XmlDocument newXmlDoc = new XmlDocument();
		newXmlDoc.LoadXml("<root />");
		XmlNode root = newXmlDoc.SelectSingleNode("//root");

		List<string> keys = new List<string>(this.storage.Keys);
		foreach(string key in keys)
		{						
			// The storage key becomes the element name, so nodes keep their original tag names.
			XmlNode tmpNode = newXmlDoc.CreateNode(XmlNodeType.Element, key, string.Empty);
			root.AppendChild(tmpNode);
			
			List<string> akeys = new List<string>(this.storage[key].attributes.Keys); 
			
			//set attibutes					
			foreach(string akey in akeys)
			{				
				XmlAttribute attr = newXmlDoc.CreateAttribute(akey);
				tmpNode.Attributes.Append(attr);
				attr.Value = this.storage[key].attributes[akey];
			}
	
			//set child nodes
			foreach(CustomXMLNode startCN in this.storage[key].childNodes)
			{				
				createNode(newXmlDoc, startCN, tmpNode);
			}
								
		}		
		return newXmlDoc;
	}
	
	
	private void createNode(XmlDocument xmlDoc, CustomXMLNode node, XmlNode parentNode)
	{
		             
		// Does for one descendant what getXML does for a top-level node, then recurses so children
		// come out in list order.
		XmlNode tmpNode = xmlDoc.CreateNode(XmlNodeType.Element, node.nodeName, string.Empty);
		parentNode.AppendChild(tmpNode);
		
		List<string> keys = new List<string>(node.attributes.Keys); 			
		foreach(string akey in keys)
		{				
			XmlAttribute attr = xmlDoc.CreateAttribute(akey);
			tmpNode.Attributes.Append(attr);
			attr.Value = node.attributes[akey];
		}
		
		foreach(CustomXMLNode childNode in node.childNodes)
		{				
			createNode(xmlDoc, childNode, tmpNode);
		}
	}
	
}
