/*
 * Reads a display-parameter list from an XML string into ShowParamInfo objects. ConvertXMLToC
 * turns the string into an XmlDocument, finds the Root element, and builds one instance per
 * ShowParamInfo child. Load passes each child element's name and inner text to SetValue, which
 * writes the matching property. Constructor defaults stay in place for any element the XML omits,
 * and CategoryName and Description are never filled from XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Channel
{
    public class ShowParamInfo
    {
        /// <summary>
        /// Values for ShowType; SetValue stores whatever integer the XML holds, so values other
        /// than these two can still arrive.
        /// </summary>
        public const int SHOW_TYPE_EDIT = 0;
        public const int SHOW_TYPE_COMBOX = 1;

        /// <summary>
        /// Element names that SetValue matches exactly and case-sensitively against child element
        /// names.
        /// </summary>
        protected const string XML_SHOWPARAM = "ShowParamInfo";
        protected const string XML_SHOWPARAMNAME = "ShowParamName";
        protected const string XML_SHOWPARAMID = "ShowParamID";
        protected const string XML_SHOWTYPE = "ShowType";
        protected const string XML_CANEDIT = "IsCanEdit";
        protected const string XML_NEEDHARDSET = "IsNeedHardSet";
        protected const string XML_REFRESH = "IsRefresh";
        protected const string XML_OPENEDIT = "IsOpenEdit";

        private string _strCategoryName;
        private string _strShowParamName;
        private string _strDescription;
        private int _iShowParamID;
        private int _iShowType;
        private bool _bCanEditValue;
        private bool _bIsNeedHardSet;
        private bool _bIsRefresh;
        private bool _bIsOpenEdit;

        public string CategoryName
        {
            get { return _strCategoryName; }
            set { _strCategoryName = value; }
        }
        public string ShowParamName
        {
            get { return _strShowParamName; }
            set { _strShowParamName = value; }
        }
        public string Description
        {
            get { return _strDescription; }
            set { _strDescription = value; }
        }
        public int ShowParamID
        {
            get { return _iShowParamID; }
            set { _iShowParamID = value; }
        }
        public int ShowType
        {
            get { return _iShowType; }
            set { _iShowType = value; }
        }
        public bool CanEditParam
        {
            get { return _bCanEditValue; }
            set { _bCanEditValue = value; }
        }
        public bool IsNeedHardSet
        {
            get { return _bIsNeedHardSet; }
            set { _bIsNeedHardSet = value; }
        }
        public bool IsRefresh
        {
            get { return _bIsRefresh; }
            set { _bIsRefresh = value; }
        }
        public bool IsOpenEdit
        {
            get { return _bIsOpenEdit; }
            set { _bIsOpenEdit = value; }
        }

        /// <summary>
        /// Defaults survive when the XML omits the element: a missing IsRefresh stays true, while
        /// IsOpenEdit stays false.
        /// </summary>
        public ShowParamInfo()
        {
            IsRefresh = true;
            IsNeedHardSet = true;
            CanEditParam = true;
            ShowType = ShowParamInfo.SHOW_TYPE_EDIT;
        }

        /// <summary>
        /// The out list is always non-null; false is returned only when the document has no Root
        /// element, and the list is then empty.
        /// </summary>
        public static bool ConvertXMLToC(string strXML, out List<ShowParamInfo> lstChnKey)
        {
            lstChnKey = new List<ShowParamInfo>();

            XmlDocument doc = ExtFun.ToXmlDoc(strXML);
            XmlNode xml = doc.SelectSingleNode("Root");
            if (xml == null)
            {
                return false;
            }

            // Only direct children of Root named ShowParamInfo are matched; zero matches returns
            // an empty list with true.
            IEnumerator enumerator = xml.SelectNodes(XML_SHOWPARAM).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode node = (XmlNode)enumerator.Current;
                    ShowParamInfo chnKeyInfo = new ShowParamInfo();
                    chnKeyInfo.Load(node);
                    lstChnKey.Add(chnKeyInfo);
                }
            }
            finally
            {
                // Disposes the enumerator if it supports it, the same cleanup a foreach loop would
                // do.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Every child node is passed on, including text and comment nodes, whose names match no
        /// case. If an element repeats, the last occurrence wins.
        /// </summary>
        public void Load(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; ++i)
            {
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        protected void SetValue(string strName, string strValue)
        {
            // TryParse writes 0 on failure, so non-numeric text yields ID 0 or a false flag; for
            // flags "1" or "2" give true, while "0" or "abc" give false.
            int iValue = 0;
            switch (strName)
            {
                case XML_SHOWPARAMNAME:
                    ShowParamName = strValue;
                    break;
                case XML_SHOWPARAMID:
                    int.TryParse(strValue, out iValue);
                    ShowParamID = iValue;
                    break;
                case XML_SHOWTYPE:
                    int.TryParse(strValue, out iValue);
                    ShowType = iValue;
                    break;
                case XML_CANEDIT:
                    int.TryParse(strValue, out iValue);
                    CanEditParam = iValue != 0;
                    break;
                case XML_NEEDHARDSET:
                    int.TryParse(strValue, out iValue);
                    IsNeedHardSet = iValue != 0;
                    break;
                case XML_REFRESH:
                    int.TryParse(strValue, out iValue);
                    IsRefresh = iValue != 0;
                    break;
                case XML_OPENEDIT:
                    int.TryParse(strValue, out iValue);
                    IsOpenEdit = iValue != 0;
                    break;
                // Unrecognized element names are ignored, leaving the property at its current
                // value.
                default:
                    break;
            }
        }
    }
}
