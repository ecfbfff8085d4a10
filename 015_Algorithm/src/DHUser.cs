/*
 * Holds a user name and password and stores them as two child values of a layout XML element
 * through the ExtFun helpers. SaveLayOut and LoadLayOut use the same two tag names, so whatever is
 * saved can be read back.
 */
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    internal class DHUser
    {
        private const string Xml_UserName = "UserName";
        private const string Xml_UserPassword = "UserPassword";
        private string _UserName;

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        private string _UserPassword;

        public string UserPassword
        {
            get { return _UserPassword; }
            set { _UserPassword = value; }
        }

        public void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, Xml_UserName, _UserName);
            ExtFun.AddChild(element, Xml_UserPassword, _UserPassword);
        }

        public void LoadLayOut(XmlNode node)
        {
            // Passing the backing fields by ref lets the helper assign them directly, skipping the
            // property setters.
            ExtFun.GetValue(node, Xml_UserName, ref _UserName);
            ExtFun.GetValue(node, Xml_UserPassword, ref _UserPassword);
        }
    }
}
