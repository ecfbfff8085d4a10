/*
 * Holds the display and loading settings of an experiment view and copies them to and from XML
 * child elements. SaveLayOut appends one child per setting under a given element, grouping the
 * sample statuses inside a SampleStatus element and writing enums as ints. LoadLayOut reads the
 * same element names back, so a name changed in one method must change in the other.
 */
using System.Xml;
using System.Collections.ObjectModel;
using ObdeVio;



namespace ViewControl
{
    public class LoadExperimentParam
    {
        /// <summary>
        /// The only public name constant here; the child element names below are private to this
        /// class.
        /// </summary>
        public const string XML_LoadExperimentParam = "LoadExperimentParam";

        const string XML_SampleStatus = "SampleStatus";
        const string XML_STATUS = "Status";
        const string XML_ISSignleSample = "IsSignleSample";
        const string XML_AveCount = "AveCount";
        const string XML_IsModifyData = "IsModifyData";

        const string XML_NameType = "NameType";

        const string XML_DisplayDataType = "DisplayDataType";

        const string XML_IsSignlePianYBH = "IsSignlePianYBH";

        const string XML_IsShowLine = "IsShowLine";

        const string XML_IsVertical = "IsVertical";
        const string XML_ISSHOWSOURCEDATA = "IsShowSourcData";

        public ObservableCollection<string> m_SampleStatus;
        public bool m_IsSignleSample;
        public int m_AveCount;
        public bool m_IsModifyData;
        public NameType m_NameType;
        public DisplayDataType m_DisplayDataType;
        public bool m_IsSignlePianYBH;
        public bool m_IsShowLine;
        public bool m_IsVertical;
        public bool m_IsShowSourcData;

        /// <summary>
        /// These defaults stay in place until LoadLayOut assigns other values: an empty status
        /// list, an averaging count of 1000, ChannelName, TimeData, and every flag false except
        /// m_IsSignleSample.
        /// </summary>
        public LoadExperimentParam()
        {
            m_SampleStatus = new ObservableCollection<string>();
            m_IsModifyData = false;
            m_NameType = NameType.ChannelName;
            m_IsSignleSample = true;
            m_AveCount = 1000;
            m_DisplayDataType = DisplayDataType.TimeData;
            m_IsSignlePianYBH = false;
            m_IsShowLine = false;
            m_IsVertical = false;
            m_IsShowSourcData = false;
        }

        /// <summary>
        /// Appends children in a fixed order, so element must belong to a document because the
        /// status element is created through its OwnerDocument. An empty status list still writes
        /// an empty SampleStatus element.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            XmlElement modifyStatus = element.OwnerDocument.CreateElement(XML_SampleStatus);
            foreach (string item in m_SampleStatus)
            {
                modifyStatus.AddChild(XML_STATUS, item);
            }
            element.AppendChild(modifyStatus);

            element.AddChild(XML_ISSignleSample, m_IsSignleSample);
            element.AddChild(XML_AveCount, m_AveCount);
            element.AddChild(XML_IsModifyData, m_IsModifyData);

            // Enums are stored by their numeric value, so reordering or renumbering NameType or
            // DisplayDataType changes what existing saved layouts load as.
            element.AddChild(XML_NameType, (int)m_NameType);
            element.AddChild(XML_DisplayDataType, (int)m_DisplayDataType);

            element.AddChild(XML_IsSignlePianYBH, m_IsSignlePianYBH);

            element.AddChild(XML_IsShowLine, m_IsShowLine);

            element.AddChild(XML_IsVertical, m_IsVertical);

            element.AddChild(XML_ISSHOWSOURCEDATA, m_IsShowSourcData);
        }

        /// <summary>
        /// Reads back what SaveLayOut wrote. When there is no SampleStatus element, the current
        /// statuses are kept unchanged rather than cleared.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            // Statuses are looked up under the element name that SaveLayOut writes
            // them under.
            XmlNode status = node.SelectSingleNode(XML_SampleStatus);

            if (status != null)
            {
                XmlNodeList lstChild = status.SelectNodes(XML_STATUS);
                // The saved statuses replace the current ones, so loading the layout again adds no
                // duplicates.
                m_SampleStatus.Clear();

                for (int i = 0; i < lstChild.Count; i++)
                {
                    // Each Status element holds its text directly.
                    string item = lstChild[i].InnerText;
                    m_SampleStatus.Add(item);
                }
            }

            node.GetValue(XML_ISSignleSample, ref m_IsSignleSample);
            node.GetValue(XML_AveCount, ref m_AveCount);
            node.GetValue(XML_IsModifyData, ref m_IsModifyData);

            // The local starts at 0 and is cast afterwards. If GetValue leaves it unchanged, the
            // enum gets its value 0, not the value set in the constructor.
            int nameType = 0;
            node.GetValue(XML_NameType, ref nameType);
            m_NameType = (NameType)nameType;

            int dataType = 0;
            node.GetValue(XML_DisplayDataType, ref dataType);
            m_DisplayDataType = (DisplayDataType)dataType;

            node.GetValue(XML_IsSignlePianYBH, ref m_IsSignlePianYBH);
            node.GetValue(XML_IsShowLine, ref m_IsShowLine);
            node.GetValue(XML_IsVertical, ref m_IsVertical);
            node.GetValue(XML_ISSHOWSOURCEDATA, ref m_IsShowSourcData);
        }  
    }
}
