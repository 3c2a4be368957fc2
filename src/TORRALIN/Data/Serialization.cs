/*
 * Converts node trees to and from text. Plain strings go through CSV, which fills a node's
 * children by position. XML reading walks elements recursively: value nodes take their inner text,
 * simple children take attributes, node sets are filled from repeated elements with ids, and
 * 'include' elements load further Documents. XML writing mirrors that layout and emits only nodes
 * updated at least a given number of times.
 */
using System;
using System.Xml;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace TORRALIN.Data
{
	/// <summary>
	/// Object that provides functions to serialize and deserialize node objects as strings.
	/// </summary>
	public sealed class Serialization
	{
		#region Members

		#region Local
		public const char WhiteSpaceSeparator = ' ';
		public const char TabSeparator = '\t';
		public const char DigitMinValue = '0';
		public const char DigitMaxValue = '9';
		public const char LetterMinValue = 'A';
		public const char LetterMaxValue = 'z';
		public static char[] Separators = new char[] { ' ', '\t'};
		#endregion

		#region Properties
		#endregion
		#endregion

		public sealed class XML
		{

		}

		public sealed class JSON
		{
			public const char DefinitionSeparator = ':';
			public const char ValueSeparator = ',';
		}

		public sealed class CSV
		{
			public const char ValueSeparator = ',';

			public static void Deserialize(Node node, string text)
			{
				// Children are copied into a list first so each field can be matched to a child by
				// its position.
				List<Node> InnerNodes = new List<Node>();
				foreach (Node InnerNode in node)
					InnerNodes.Add(InnerNode);

				// Spaces after the last value are dropped, so the last character ends the last field.
				text = text.TrimEnd(Serialization.WhiteSpaceSeparator);
				int Iterator = 0;
				string Builder = "";
				char Character;
				int InnerNodeIndex = 0;
				Node FieldNode;
				while (Iterator < text.Length)
				{
					Character = text[Iterator++];
					FieldNode = InnerNodes[InnerNodeIndex];

					if (Character == Serialization.WhiteSpaceSeparator)
					{
						// Skip white space.
						continue;
					}
					else if (Character == CSV.ValueSeparator || Iterator == text.Length)
					{
						// Append last character of text.
						if (Iterator == text.Length)
							Builder += Character;

						// Fields go to Text, Number or Boolean children by type; a child of any
						// other type gets nothing but still uses up its position. For example '1,
						// 0.5, 0' on a Color sets r=1, g=0.5 and b=0.
						if (FieldNode is Text)
							(FieldNode as Text).Value = Builder;
						else if (FieldNode is Number)
							(FieldNode as Number).Value = float.Parse(Builder, CultureInfo.InvariantCulture);
						else if (FieldNode is Boolean)
							(FieldNode as Boolean).Value = bool.Parse(Builder);

						Builder = "";

						InnerNodeIndex++;
					}
					else
						Builder += Character;
				}
			}
		}

		#region Local

		#endregion

		#region Static Members

		/// <summary>
		/// Only ASCII '0' to '9' count as digits, while IsLetter accepts any Unicode letter.
		/// </summary>
		public static bool IsDigit(char character)
		{
			return character >= Serialization.DigitMinValue && character <= Serialization.DigitMaxValue;
		}

		public static bool IsLetter(char character)
		{
			return Char.IsLetter(character);
		}

		public static bool IsLetterOrDigit(char character)
		{
			return Serialization.IsDigit(character) || Serialization.IsLetter(character);
		}

		public static bool IsSeparator(char character, char[] separators = null)
		{
			// Without a list, space and tab are the separators.
			if (separators == null)
				separators = Serialization.Separators;

			foreach (char SeparatorCharacter in separators)
			{
				if (character == SeparatorCharacter)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Parses the specified text into a node.
		/// </summary>
		/// <param name="node">The parent node of the new child after parsing.</param>
		/// <param name="text">The text to parse.</param>
		public static void Deserialize(Node node, string text)
		{
			Serialization.CSV.Deserialize(node, text);
		}

		/// <summary>
		/// Reads one XML element into node, then recurses into matching child elements. Elements
		/// that match no child and are not an include are passed over.
		/// </summary>
		public static void Deserialize(Node node, XmlNode xmlNode)
		{
			// First Inner Element
			if (node is Text)
				(node as Text).Value = xmlNode.InnerText;
			else if (node is Boolean)
				(node as Boolean).Value = bool.Parse(xmlNode.InnerText);
			else if (node is Index)
				(node as Index).Value = int.Parse(xmlNode.InnerText);
			else if (node is Number)
				(node as Number).Value = float.Parse(xmlNode.InnerText, CultureInfo.InvariantCulture);

			// An attribute counts only when node has a child of that name, and that child parses
			// the attribute text itself.
			foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
			{
				if (node.Contains(xmlAttribute.Name))
					node[xmlAttribute.Name].FromString(xmlAttribute.InnerText);
			}

			foreach (XmlNode xmlInnerNode in xmlNode.ChildNodes)
			{
				if (xmlInnerNode.Name == "#comment")
				{

				}
				else if (xmlInnerNode.Name == "include")
				{
					// An include without href throws before anything is loaded.
					if (xmlInnerNode.Attributes.GetNamedItem("href") == null)
						throw new System.Exception("HREF undefined");
					if (xmlInnerNode.Attributes.GetNamedItem("locale") != null)
					{
						// Locale specified within node.
						string ExplicitLocale = xmlInnerNode.Attributes.GetNamedItem("locale").InnerText;
						string CurrentLocale = CultureInfo.CurrentCulture.Name;

						Debug.Log("Culture: " + CurrentLocale);
					}

					// Finds the nearest ancestor (the node itself at the top) that owns a document, so
					// href resolves relative to that document's file directory, or stands alone
					// where no node owns one.
					Node RootNode = node.Parent ?? node;
					while (RootNode.Document == null && RootNode.Parent != null)
						RootNode = RootNode.Parent;
					Document RootDocument = RootNode.Document;

					string newInnerDocumentHref = xmlInnerNode.Attributes.GetNamedItem("href").InnerText;
					string newInnerDocumentPath = RootDocument == null ? newInnerDocumentHref : Path.GetDirectoryName(RootDocument.FilePath) + "/" + newInnerDocumentHref;
					Document newInnerDocument = new Document(newInnerDocumentPath, node, RootDocument);
					newInnerDocument.Deserialize();
				}
				else if (node.Contains(xmlInnerNode.Name))
				{
					Node InnerNode = node[xmlInnerNode.Name];

					// Only generic children, such as node sets, accept repeated elements; a
					// matching name on any other child throws.
					if (InnerNode.GetType().IsGenericType)
					{
						string id = null;

						if (xmlInnerNode.Attributes["id"] != null)
							id = xmlInnerNode.Attributes["id"].InnerText;

						// A missing, empty or already used id falls back to element name plus
						// count, e.g. the fourth "item" without an id becomes "item3", or plus the
						// next count that no child uses yet.
						for (int count = InnerNode.ChildCount; id == null || id.Length == 0 || InnerNode.Contains(id); count++)
							id = xmlInnerNode.Name + count;

						// For a NodeSet, Add(id) creates the child with the set as its parent; the
						// element then fills it.
						Node NewNode = InnerNode.Add(id);

						Deserialize(NewNode, xmlInnerNode);
					}
					else
						throw new System.Exception("Invalid node name '" + xmlInnerNode.Name + "' for " + node.Name);
				}
			}
		}

		/// <summary>
		/// Returns null when node has been updated fewer than timesUpdated times, so untouched
		/// nodes are left out. The default of 1 keeps any node changed at least once.
		/// </summary>
		public static XmlNode Serialize(Node node, XmlDocument document, float timesUpdated = 1)
		{
			if (node.TimesUpdated >= timesUpdated)
			{
				XmlElement xmlElement;

				string NodeName = "";
				// An item of a set takes the set's name as its element name and keeps its own name
				// in the id attribute, which is the layout Deserialize reads back.
				if (node.Parent != null && node.Parent.GetType().IsGenericType)
					NodeName = node.Parent.Name;
				else
					NodeName = node.Name;

				xmlElement = document.CreateElement(NodeName);

				if (node is Text || node is Boolean || node is Index || node is Number)
					xmlElement.InnerText = node.ToString();

				// Set children expand into nested elements. Every other child becomes an attribute
				// holding its ToString text, whatever its update count.
				foreach (Node childNode in node)
				{
					if (childNode.GetType().IsGenericType)
					{
						foreach (Node innerChildNode in childNode)
						{
							// Skipping here keeps a null result from reaching Attributes.Append.
							if (innerChildNode.TimesUpdated < timesUpdated)
								continue;

							XmlNode innerChildXmlNode = Serialize(innerChildNode, document, timesUpdated);

							XmlAttribute idNodeAttribute = document.CreateAttribute("id");
							idNodeAttribute.InnerText = innerChildNode.Name;
							innerChildXmlNode.Attributes.Append(idNodeAttribute);

							xmlElement.AppendChild(innerChildXmlNode);
						}
					}
					else
					{
						XmlAttribute innerChildNodeAttribute = document.CreateAttribute(childNode.Name);
						innerChildNodeAttribute.InnerText = childNode.ToString();
						xmlElement.Attributes.Append(innerChildNodeAttribute);
					}
				}

				return xmlElement;
			}

			return null;
		}
		#endregion

		#region Constructor & Destructor

		public Serialization()
		{

		}

		#endregion

		#region Interface

		#endregion
	}
}
