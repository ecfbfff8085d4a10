// The maker's XML helper (DH.Xml) that the calibration files read and write their settings with;
// no part holds it. A value is the attribute named by the key, as the files' queries find their entries
// ("Template[@Instrument=.. and @Item=..]", "Channel[@Group=..]"); where no such attribute exists the text of
// a child element of that name is read. A missing or unreadable value gives the default.
using System;
using System.Globalization;
using System.Xml;

namespace DH.Xml
{
    public static class XmlNodeExtension
    {
        public static void WriteValue<T>(this XmlNode node, string name, T value)
        {
            XmlAttribute attr = node.Attributes[name];
            if (attr == null)
            {
                attr = node.OwnerDocument.CreateAttribute(name);
                node.Attributes.Append(attr);
            }
            attr.Value = value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static string ReadString(this XmlNode node, string name)
        {
            return ReadString(node, name, string.Empty);
        }

        public static string ReadString(this XmlNode node, string name, string defaultValue)
        {
            if (node == null)
            {
                return defaultValue;
            }
            XmlAttribute attr = node.Attributes == null ? null : node.Attributes[name];
            if (attr != null)
            {
                return attr.Value;
            }
            XmlNode child = node.SelectSingleNode(name);
            return child != null ? child.InnerText : defaultValue;
        }

        public static int ReadInt32(this XmlNode node, string name, int defaultValue)
        {
            int value;
            return int.TryParse(ReadString(node, name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static short ReadInt16(this XmlNode node, string name, short defaultValue)
        {
            short value;
            return short.TryParse(ReadString(node, name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static float ReadSingle(this XmlNode node, string name, float defaultValue)
        {
            float value;
            return float.TryParse(ReadString(node, name, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static bool ReadBoolean(this XmlNode node, string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(ReadString(node, name, null), out value) ? value : defaultValue;
        }

        /// <summary>
        /// False (value set to the default) where the text names no member of T.
        /// </summary>
        public static bool ReadEnum<T>(this XmlNode node, string name, bool ignoreCase, T defaultValue, out T value) where T : struct
        {
            if (Enum.TryParse(ReadString(node, name, null), ignoreCase, out value) && Enum.IsDefined(typeof(T), value))
            {
                return true;
            }
            value = defaultValue;
            return false;
        }
    }
}
