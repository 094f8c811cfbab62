/*
 * A dictionary that XmlSerializer can read and write as a list of item elements. Each item holds a
 * key element and a value element, written by serializers for their own types. WriteXml emits only
 * the items, because the caller writes the enclosing element, but ReadXml consumes the enclosing
 * start and end tags as well.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

[XmlRoot("dictionary")]
public class SerializableDictionary<TKey, TValue>
	: Dictionary<TKey, TValue>, IXmlSerializable
{
	#region Interface IXmlSerializable
	
	public XmlSchema GetSchema()
	{
		return null;
	}
	
	public void ReadXml(XmlReader reader)
	{
		XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
		XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

		// An empty wrapper such as <dictionary/> has no end tag, so after stepping past it there
		// is nothing more to read.
		bool wasEmpty = reader.IsEmptyElement;
		reader.Read();
		
		if(wasEmpty)
			return;
		
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.ReadStartElement("item");
			
			reader.ReadStartElement("key");
			TKey key = (TKey)keySerializer.Deserialize(reader);
			reader.ReadEndElement();
			
			reader.ReadStartElement("value");
			TValue value = (TValue)valueSerializer.Deserialize(reader);
			reader.ReadEndElement();
			
			// Add throws if the input repeats a key.
			this.Add(key, value);
			
			reader.ReadEndElement();
			reader.MoveToContent();
		}
		
		reader.ReadEndElement();
	}
	
	public void WriteXml(XmlWriter writer)
	{
		XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
		XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
		
		foreach (TKey key in this.Keys)
		{
			writer.WriteStartElement("item");
			
			writer.WriteStartElement("key");
			keySerializer.Serialize(writer, key);
			writer.WriteEndElement();
			
			writer.WriteStartElement("value");
			TValue value = this[key];
			valueSerializer.Serialize(writer, value);
			writer.WriteEndElement();
			
			writer.WriteEndElement();
		}
	}
	
	#endregion
}
