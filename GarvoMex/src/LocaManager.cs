/*
 * Parses localization XML whose root element is language into named groups of strings and answers
 * lookups by dotted keys. LoadFromText decodes the bytes, clears earlier data and passes the
 * document to ReadXML. ReadXML keeps the characterset text and builds one LocaGroup for each other
 * child element. Lookups split a key at its first dot into group and entry names, and GetKeys
 * joins them back the same way.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace GarvoMex
{
    /// <summary>
    /// Holds one group's entries, mapping each child element name to its inner text.
    /// </summary>
    class LocaGroup
    {
        private readonly string        group;
        private Dictionary<string, string> entries = new Dictionary<string, string>();

        public LocaGroup (string group)
        {
            this.group = group;
        }

        /// <summary>
        /// Replaces all entries with this node's element children; a repeated child name makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public void Load(XmlNode xmlNode)
        {
            entries.Clear();
            foreach (XmlNode entry in xmlNode)
            {
                if (entry.NodeType != XmlNodeType.Element)
                    continue;
                entries.Add(entry.Name, entry.InnerText);
            }
        }

        public string this[string key]
        {
            // Returns null rather than throwing when the entry is missing.
            get { string result; if (entries.TryGetValue(key, out result)) { return result; } else { return null; } }
        }

        /// <summary>
        /// Lists entry names without the group prefix, in the dictionary's enumeration order.
        /// </summary>
        public IList<string> GetIDs()
        {
            List<string> result = new List<string>();
            foreach (KeyValuePair<string,string> kvp in entries)
            {
                result.Add(kvp.Key);
            }
            return result;
        }

    }

    class LocaManager : ILocaManager, ILocaEdit
    {
        private string                      currentLocale = null; // The Current Locale ID
        private string                      usedCharacters = null; // list of regular characters
        private Dictionary<string, LocaGroup>   locaGroup = new Dictionary<string, LocaGroup>();

        /// <summary>
        /// Used with a split limit of 2, so any later dots stay inside the entry name.
        /// </summary>
        private static char[] KeySplitter = new char[] { '.' };

        public LocaManager ()
        {
        }

        public override bool LoadFromText(byte[] xmlBytes)
        {
            // Clearing first means an exception from LoadXml leaves no groups from an earlier
            // load.
            locaGroup.Clear();
            usedCharacters = null;
            System.IO.MemoryStream ms = new System.IO.MemoryStream(xmlBytes);
            System.IO.StreamReader sr = new System.IO.StreamReader(ms);
            // StreamReader decodes as UTF-8 unless a byte order mark names another encoding.
            string xmlStr = sr.ReadToEnd();
            sr.Close();
            ms.Close();
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver keeps the document from fetching external resources such as DTDs.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlStr);

            return ReadXML(xmlDoc);


        }

        private bool ReadXML(XmlDocument xmlDoc)
        {
            XmlNode lanNode = xmlDoc.DocumentElement;
            if (lanNode == null)
                return false;
            // Any other root name gives false with the groups still empty.
            if (lanNode.Name.CompareTo("language") != 0)
                return false;

            // A language element without an id attribute makes this line throw
            // NullReferenceException.
            currentLocale = lanNode.Attributes["id"].InnerText;

            foreach (XmlNode node in lanNode.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;
                if (node.Name.CompareTo("characterset") == 0)
                {
                    // If several characterset elements appear, the last one is kept.
                    usedCharacters = node.InnerText;
                }
                else
                {
                    LocaGroup newgroup = new LocaGroup(node.Name);
                    newgroup.Load(node);
                    // Add throws ArgumentException when two groups share an element name.
                    locaGroup.Add(node.Name, newgroup);
                }

                
                
            }
            return true;
        }

        public override string this[string key]
        {
            get { return GetLocaString(key); }
        }

        public override IList<string> GetKeys()
        {
            List<string> strKeys = new List<string>();
            IList<string>     keys;

            foreach (KeyValuePair<string, LocaGroup> kvp in locaGroup)
            {
                keys = kvp.Value.GetIDs();
                foreach (string str in keys)
                {
                    // Joins group and entry names with a dot, the form the indexer splits apart.
                    strKeys.Add(kvp.Key + "." + str);
                }
            }

            return strKeys;
        }

        private string  GetLocaString(string key)
        {
            // Split the string at the first dot;
            string[] splitStrings = key.Split(KeySplitter, 2);

            // A key like menu.file.open splits into menu and file.open, while a key without a dot
            // yields one part and returns null.
            if ((splitStrings != null) && (splitStrings.Length >= 2))
            {
                // First part is group name
                LocaGroup group = null;
                if (!locaGroup.TryGetValue(splitStrings[0], out group))
                {
                    return null;
                }
                if (group != null)
                {
                    return group [splitStrings [1]];
                }
            }
            return null;
        }

    }
}
