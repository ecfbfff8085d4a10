/*
 * Keeps a per-folder XML log of signal-name and file-name pairs in a file under an Items root.
 * AddRecord creates the file with an empty root when it is absent, appends an Item element
 * carrying SignalName and FileName attributes, and saves. IsExistRecord reports whether any stored
 * pair matches both values exactly. Once the item count reaches MaxRecordCount, AddRecord instead
 * shifts every entry up by one and writes the new pair into the last slot, dropping the oldest.
 */
namespace MilaRix
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;

    using ObdeVio;

    internal class RecordHelper
    {
        private const int MaxRecordCount = int.MaxValue;
        private const string RecordFileName = "RecordFile.xml";
        private const string XML_ITEMS = "Items";
        private const string XML_Item = "Item";
        private const string XML_SIGNALNAME = "SignalName";
        private const string XML_FILENAME = "FileName";

        /// <summary>
        /// 创建文件
        /// </summary>
        private static void CreateFile(string m_RecordFilePath)
        {
            // An existing file is left as it is, so earlier records are kept.
            if (File.Exists(m_RecordFilePath))
            {
                return;
            }
            XmlElement root;
            XmlDocument xmlDocument = Utility.NewXmlDoc(XML_ITEMS, out root);
            xmlDocument.Save(m_RecordFilePath);
        }

        /// <summary>
        /// 取得记录文件的路径
        /// </summary>
        /// <param name="fileFolder"></param>
        /// <returns></returns>
        private static string GetRecordFilePath(string fileFolder)
        {
            string m_RecordFilePath = Path.Combine(fileFolder, RecordFileName);
            return m_RecordFilePath;
        }

        /// <summary>
        /// 添加记录 
        /// </summary>
        /// <param name="signalName"></param>
        /// <param name="fileName"></param>
        public static void AddRecord(string fileFolder, string signalName, string fileName)
        {
            string m_RecordFilePath = GetRecordFilePath(fileFolder);
            CreateFile(m_RecordFilePath);
            // A null Items node means nothing is written and the file is left unchanged.
            var itemsNode = Utility.GetXmlNode(m_RecordFilePath, XML_ITEMS);
            if (itemsNode == null)
            {
                return;
            }
            var items = itemsNode.SelectNodes(XML_Item);
            // Rolling branch: items 1 through Max-1 are collected, skipping the oldest at index 0,
            // the new pair is appended, and the same Max nodes are rewritten in place. With a cap
            // of 3, A,B,C plus D becomes B,C,D.
            if (items != null && items.Count >= MaxRecordCount)
            {
                List<string> signalList = new List<string>();
                List<string> fileList = new List<string>();
                for (int i = 1; i <= MaxRecordCount - 1; i++)
                {
                    string _signalName = items[i].Attributes[XML_SIGNALNAME].InnerText;
                    signalList.Add(_signalName);
                    string _fileName = items[i].Attributes[XML_FILENAME].InnerText;
                    fileList.Add(_fileName);
                }
                signalList.Add(signalName);
                fileList.Add(fileName);

                for (int i = 0; i <= MaxRecordCount - 1; i++)
                {
                    items[i].Attributes[XML_SIGNALNAME].InnerText = signalList[i];
                    items[i].Attributes[XML_FILENAME].InnerText = fileList[i];
                }
            }
            else
            {
                // Elements and attributes are created from the document that owns the Items node,
                // so they can be appended to it.
                XmlElement item = itemsNode.OwnerDocument.CreateElement(XML_Item);

                XmlAttribute attribute = itemsNode.OwnerDocument.CreateAttribute(XML_SIGNALNAME);
                attribute.InnerText = signalName;
                item.Attributes.Append(attribute);

                attribute = itemsNode.OwnerDocument.CreateAttribute(XML_FILENAME);
                attribute.InnerText = fileName;
                item.Attributes.Append(attribute);

                itemsNode.AppendChild(item);
            }
            // Both branches save the whole document back to the same path.
            itemsNode.OwnerDocument.Save(m_RecordFilePath);
        }

        /// <summary>
        /// 判断是否存在记录
        /// </summary>
        /// <param name="signalName"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsExistRecord(string fileFolder, string signalName, string fileName)
        {
            string m_RecordFilePath = GetRecordFilePath(fileFolder);
            // Unlike AddRecord, this does not create the file; a null Items node returns false.
            var itemsNode = Utility.GetXmlNode(m_RecordFilePath, XML_ITEMS);
            if (itemsNode != null)
            {
                var items = itemsNode.SelectNodes(XML_Item);
                if (items != null && items.Count > 0)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        XmlNode item = items[i];
                        string _signalName = item.Attributes[XML_SIGNALNAME].InnerText;
                        string _fileName = item.Attributes[XML_FILENAME].InnerText;
                        // Both names must match with case-sensitive ordinal string equality.
                        if ((_signalName == signalName) && (_fileName == fileName))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
