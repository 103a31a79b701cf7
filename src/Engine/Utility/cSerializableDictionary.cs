using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Globalization;
using System.Runtime.Serialization;

namespace MeldeRix.Engine.Utility
{
    /// <summary>
    /// A Dictionary that supports the ability to serialize its content.
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TVal"></typeparam>
    [Serializable]
    public class cSerializableDictionary<TKey,TVal> : Dictionary<TKey,TVal>, IXmlSerializable, ISerializable
    {
        /// <summary>
        /// These serializers are not written by GetObjectData. The properties below create them on
        /// first use.
        /// </summary>
        private XmlSerializer keySerializer;
        private XmlSerializer valueSerializer;
    
        #region Constructors
    
        /// <summary>
        /// Initializes a new cSerializableDictionary
        /// </summary>
        public cSerializableDictionary():base()
        {
        }
    
        /// <param name="dictionary"></param>
        /// <summary>
        /// Initializes a new cSerializableDictionary with the given IDictionary.
        /// </summary>
        public cSerializableDictionary(IDictionary<TKey, TVal> dictionary):base(dictionary)
        {
            // Intentionally Left blank
        }
    
        /// <param name="comparer"></param>
        /// <summary>
        /// Initializes a new cSerializableDictionary with the given IEqualityComparer
        /// </summary>
        public cSerializableDictionary(IEqualityComparer<TKey> comparer):base(comparer)
        {
            // Intentionally Left blank
        }
    
        /// <param name="capacity"></param>
        /// <summary>
        /// Initializes a new cSerializableDictionary with the given Capacity
        /// </summary>
        public cSerializableDictionary(int capacity):base(capacity)
        {
            // Intentionally Left blank
        }
    
        /// <param name="dictionary"></param>
        /// <param name="comparer"></param>
        /// <summary>
        /// Initializes a new cSerializableDictionary with the given IDictionary and IEqualityComparer
        /// </summary>
        public cSerializableDictionary(IDictionary<TKey, TVal> dictionary, IEqualityComparer<TKey> comparer) : base(dictionary, comparer)
        {
            // Intentionally Left blank
        }
    
        /// <param name="capacity"></param>
        /// <param name="comparer"></param>
        /// <summary>
        /// Initializes a new cSerializeableDictionary with the given capacity and IEqualityComparer
        /// </summary>
        public cSerializableDictionary(int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer)
        {
            // Intentionally Left blank
        }
    #endregion
    
    #region ISerializable Members
    
        /// <param name="info"></param>
        /// <param name="context"></param>
        /// <summary>
        /// Process the given SerializationInfo adding the information to the class instance.
        /// </summary>
        protected cSerializableDictionary(SerializationInfo info, StreamingContext context)
        {
            // Reads back the ItemCount entry and the Item0 through Item{n-1} entries written by
            // GetObjectData. For example, 3 entries are stored as "Item0", "Item1" and "Item2". No
            // comparer is stored, so the restored dictionary uses the default key comparer. Add
            // throws on a duplicate key.
            int itemCount = info.GetInt32("ItemCount");
            for (int i = 0; i < itemCount; i++)
            {
                KeyValuePair<TKey, TVal> kvp = (KeyValuePair<TKey, TVal>)info.GetValue(String.Format(CultureInfo.InvariantCulture, "Item{0}", i), typeof(KeyValuePair<TKey, TVal>));
                this.Add(kvp.Key, kvp.Value);
            }
        }
    
        /// <param name="info"></param>
        /// <param name="context"></param>
        /// <summary>
        /// Fills the given SerializationInfo with the relevant state information for this object.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Invariant culture keeps the entry names identical on every machine, so they match
            // the names the deserializing constructor builds.
            info.AddValue("ItemCount", this.Count);
            int itemIdx = 0;
            foreach (KeyValuePair<TKey,TVal> kvp in this)
            {
                info.AddValue(String.Format(CultureInfo.InvariantCulture, "Item{0}", itemIdx), kvp, typeof(KeyValuePair<TKey, TVal>));
                itemIdx++;
            }
        }
    
    #endregion
    
    #region IXmlSerializable Members
    
        /// <param name="writer"></param>
        /// <summary>
        /// Writes each entry as an Item element holding a Key and a Value element.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // The empty prefix and namespace pair stops XmlSerializer from adding xsi and xsd
            // namespace declarations to every key and value element.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add(string.Empty, string.Empty);
            foreach (KeyValuePair<TKey, TVal> kvp in this)
            {
                // Each entry is written as Item holding Key and then Value. An empty dictionary
                // writes nothing inside the wrapper element.
                writer.WriteStartElement("Item");
                writer.WriteStartElement("Key");
                KeySerializer.Serialize(writer, kvp.Key, ns);
                writer.WriteEndElement();
                writer.WriteStartElement("Value");
                ValueSerializer.Serialize(writer, kvp.Value, ns);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    
        /// <param name="reader"></param>
        /// <summary>
        /// Reads the Item elements written by WriteXml and adds each Key and Value to the dictionary.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // An empty wrapper element holds no entries, so nothing is added.
            if (reader.IsEmptyElement)
            {
                return;
            }
    
            // Moves past the wrapper's start tag onto the first Item.
            if (!reader.Read())
            {
                throw new XmlException("Error in Deserialization of Dictionary");
            }
    
            // Loops until the wrapper's end tag, reading one Item per pass. MoveToContent skips
            // whitespace so the NodeType check sees the next element or the end tag. Add throws on
            // a duplicate key.
            while(reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("Item");
                reader.ReadStartElement("Key");
                TKey key = (TKey) KeySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("Value");
                TVal value = (TVal)ValueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                this.Add(key, value);
                reader.MoveToContent();
            }
            // Consumes the wrapper's end tag, so the reader is left after this dictionary.
            reader.ReadEndElement();
        }

        /// <summary>
        /// this method is reserved and can't be used as per
        /// see https://msdn.microsoft.com/en-us/library/system.xml.serialization.ixmlserializable.getschema(v=vs.110).aspx
        /// You can return NULL (Nothing in Visual Basic) from this method, and instead, use the ReadXml method to manually specify how to serialize your object.
        /// </summary>
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }
    #endregion

    #region Member Variables
    
        /// <summary>
        /// Returns the XmlSerializer for the dictionary value type, creating it on first use.
        /// </summary>
        protected XmlSerializer ValueSerializer
        {
            get
            {
                if (this.valueSerializer == null)
                {
                    this.valueSerializer = new XmlSerializer(typeof(TVal));
                }
                return this.valueSerializer;
            }
        }
    
        /// <summary>
        /// Returns the XmlSerializer for the dictionary key type, creating it on first use.
        /// </summary>
        private XmlSerializer KeySerializer
        {
            get
            {
                if (this.keySerializer == null)
                {
                    this.keySerializer = new XmlSerializer(typeof(TKey));
                }
                return this.keySerializer;
            }
        }
        #endregion
    }
}
