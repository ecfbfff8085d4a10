/*
 * Extension helpers that read and write XML child elements by name and parse text to int. Writers
 * store each value as the inner text of a new child element. Readers fetch a child's inner text
 * and return an empty string when the child is missing. The typed GetValue overloads parse that
 * text and assign the ref argument only on success, so a caller presets the default it wants to
 * keep.
 */
using System.Xml;

namespace HammerHitTest
{
    public static class ExtFunction
    {
        public static void AddChild(this XmlElement node, string name, object value)
        {
            XmlElement xmlElementChild = node.OwnerDocument.CreateElement(name);
            // A null value becomes an empty element rather than an error.
            xmlElementChild.InnerText = value == null ? "" : value.ToString();
            node.AppendChild(xmlElementChild);
            xmlElementChild = null;
        }

        public static string GetValue(this XmlNode node, string name)
        {
            // SelectSingleNode treats name as an XPath expression, so a plain element name matches
            // a direct child of node.
            XmlNode parameterNode = node.SelectSingleNode(name);
            string value = parameterNode == null ? "" : parameterNode.InnerText;
            parameterNode = null;
            return value;
        }

        public static void GetValue(this XmlNode node, string name, ref string value)
        {
            value = node.GetValue(name);
        }

        public static void GetValue(this XmlNode node, string name, ref bool value)
        {
            bool boolvalue;
            if (bool.TryParse(node.GetValue(name), out boolvalue))
            {
                value = boolvalue;
            }
        }

        public static void GetValue(this XmlNode node, string name, ref long value)
        {
            long longvalue;
            if (long.TryParse(node.GetValue(name), out longvalue))
            {
                value = longvalue;
            }
        }

        /// <summary>
        /// Unlike the other typed overloads, this one also reports whether parsing succeeded.
        /// </summary>
        public static bool GetValue(this XmlNode node, string name, ref int value)
        {
            int intvalue;
            if (int.TryParse(node.GetValue(name), out intvalue))
            {
                value = intvalue;
                return true;
            }
            return false;
        }

        public static void GetValue(this XmlNode node, string name, ref double value)
        {
            double doublevalue;
            // The parse uses the current culture, so text written with one decimal separator may
            // not parse under another culture; value then keeps its previous content.
            if (double.TryParse(node.GetValue(name), out doublevalue))
            {
                value = doublevalue;
            }
        }

        public static void GetValue(this XmlNode node, string name, ref float value)
        {
            float floatvalue;
            if (float.TryParse(node.GetValue(name), out floatvalue))
            {
                value = floatvalue;
            }
        }
        /// <summary>
        /// Returns 0 for null, empty or non-numeric text, so "12abc" gives 0 and a real 0 cannot be
        /// told apart from a failed parse.
        /// </summary>
        public static int ToInt(this string value)
        {
            int nValue = 0;
            int.TryParse(value, out nValue);
            return nValue;
        }
    }
}
