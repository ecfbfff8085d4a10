/*
 * Finds the layout XML files in MultiScreenCfgHelper.MultiScreenConfigFolder, loads each into a
 * LayOutItem, and picks a free numbered file name for a new layout. LayOutMgr only lists and names
 * files. Each LayOutItem holds a parsed document whose ViewForm root other code edits in memory
 * until Save writes it back to the same path or RemoveLayOutFile deletes the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

namespace MilaRix
{
    public class LayOutMgr
    {
        /// <summary>
        /// Builds one item per file in the order Directory.GetFiles returns them, parsing every
        /// file up front; SaveCurrentLayOutToFile treats a position in this list as a layout index.
        /// </summary>
        public static List<LayOutItem> ReadLayOut()
        {
            List<LayOutItem> layOutList = new List<LayOutItem>();
            string[] strArrayFile = GetAllLayOutFile();

            foreach (string strFilePath in strArrayFile)
            {
                LayOutItem item = new LayOutItem(strFilePath);
                layOutList.Add(item);
            }

            return layOutList;
        }

        /// <summary>
        /// Takes the largest positive number at the end of any file name that contains the base
        /// text, and adds one. With files named base+"2" and base+"7" the result is base+"8".xml;
        /// with no matching file it is base+"1".xml.
        /// </summary>
        public static string GetNewLayOutFilePath()
        {
            string strFileName = ObdeVio.MultiLanguage.GetText(27233);
            string[] strArrayFile = GetAllLayOutFile();

            int biggestLabelIndex = 0;
            foreach(string strFilePath in strArrayFile)
            {
                string strFileNameOnly = Path.GetFileNameWithoutExtension(strFilePath);
                if (strFileNameOnly.Contains(strFileName))
                {
                    int digitStart = strFileNameOnly.Length;
                    // Walks back over trailing digits only. A name with none yields an empty
                    // string, and a number too large for int fails TryParse, so both are skipped.
                    while (digitStart > 0 && char.IsDigit(strFileNameOnly[digitStart - 1]))
                    {
                        digitStart--;
                    }
                    string curLabelIndex = strFileNameOnly.Substring(digitStart);
                    int nLabelIndex = 0;
                    if (!string.IsNullOrEmpty(curLabelIndex)
                        && int.TryParse(curLabelIndex, out nLabelIndex)
                        && nLabelIndex > 0)
                    {
                        if (nLabelIndex > biggestLabelIndex)
                        {
                            biggestLabelIndex = nLabelIndex;
                        }
                    }
                }
            }

            return Path.Combine(MultiScreenCfgHelper.MultiScreenConfigFolder, strFileName + (biggestLabelIndex+1).ToString() + ".xml");
        }

        private static string[] GetAllLayOutFile()
        {
            return Directory.GetFiles(MultiScreenCfgHelper.MultiScreenConfigFolder, "*.xml");
        }
    }

    public class LayOutItem
    {
        private string _LayOutName;
        private string _LayOutFilePath;

        public XmlDocument m_Doc;
        public XmlElement m_Root;

        public string LayOutName
        {
            get { return _LayOutName; }
        }

        public string LayOutFilePath
        {
            get { return _LayOutFilePath; }
        }

        public LayOutItem(string layOutFilePath)
        {
            _LayOutName = Path.GetFileNameWithoutExtension(layOutFilePath);
            _LayOutFilePath = layOutFilePath;

            m_Doc = ObdeVio.Utility.NewXmlDoc(layOutFilePath);
            // Null when the document root is not a ViewForm element.
            m_Root = m_Doc.SelectSingleNode("ViewForm") as XmlElement;
        }

        public void RemoveLayOutFile()
        {
            if (string.IsNullOrEmpty(_LayOutFilePath))
            {
                return;
            }

            if(File.Exists(_LayOutFilePath))
            {
                File.Delete(_LayOutFilePath);
            }
        }

        public void Save()
        {
            this.m_Doc.Save(_LayOutFilePath);
        }
    }
}
