/*
 * Holds key/value settings read from the item nodes of app.xml in the base directory into one
 * shared instance. Reads are served from memory and give an empty string for unknown keys. Writes
 * update memory first, then reload app.xml and save it with the new value put into the matching
 * nodes.
 */
namespace ObdeVio
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    public sealed class AppCfg
    {
        /// <summary>
        /// Built by the static initializer, so app.xml is read once, on first use of the class.
        /// </summary>
        private static readonly AppCfg singleton = new AppCfg();
        private Dictionary<string, string> items = new Dictionary<string, string>();

        // The settings are read from the same app.xml item nodes that the setter writes.
        private AppCfg()
        {
            XmlDocument document = Utility.NewXmlDoc(Path.Combine(Utility.BaseDir, "app.xml"));
            foreach (XmlNode node in document.SelectNodes("//item"))
            {
                // A later item with the same key overwrites an earlier one, and an item without a
                // key or value attribute stops loading with a NullReferenceException.
                this.items[node.Attributes["key"].Value] = node.Attributes["value"].Value;
            }
        }

        public static AppCfg Setting
        {
            get
            {
                return singleton;
            }
        }

        public string this[string key]
        {
            get
            {
                if (this.items.ContainsKey(key))
                {
                    return this.items[key];
                }
                // An unknown key and a key stored with an empty value both give "".
                return "";
            }
            set
            {
                if (this.items.ContainsKey(key))
                {
                    this.items[key] = value;
                }
                else
                {
                    this.items.Add(key, value);
                }
                // Only existing item nodes with this key get the value, and no node is created for
                // a new key, so a new key exists only in memory.
                XmlDocument document = Utility.NewXmlDoc(Path.Combine(Utility.BaseDir, "app.xml"));
                XmlNodeList childNodes = document.SelectNodes("//item");
                foreach (XmlNode node in childNodes)
                {
                    if (node.Attributes["key"].Value == key)
                    {
                        node.Attributes["value"].Value = value;
                    }
                }
                document.Save(Path.Combine(Utility.BaseDir, "app.xml"));
                childNodes = null;
                document = null;
            }
        }
    }
}
