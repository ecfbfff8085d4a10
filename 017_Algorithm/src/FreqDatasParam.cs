/*
 * Keeps an integer ID and a float value as bindable properties, raising PropertyChanged only when
 * either one actually changes, and moves both to and from XML. SaveParam appends one child element
 * per value to a given element, and LoadAlgParam reads the same child names back. The element
 * names come from the shared XML_ constants, which also serve as the names sent in change
 * notifications.
 */
using System.Xml;
using System.ComponentModel;
using System.Globalization;

namespace Algorithm
{
    /// <summary>
    /// 通用算法的参数类
    /// 这里需要派生自INotifyPropertyChanged接口，这样当属性发生改变时可以更新界面。
    /// </summary>
    public class FreqDatasParam : INotifyPropertyChanged
    {
        /// <summary>
        /// 保存算法参数的XML节点名称常量
        /// </summary>
        #region XML
        protected const string XML_ID				= "ID";
        /// <summary>
        /// These constants name the XML elements and the PropertyChanged notifications, and they
        /// equal the property names ID and FreqData, so renaming one side breaks either bindings or
        /// the stored files.
        /// </summary>
        protected const string XML_FREQDATA			= "FreqData";
        
        #endregion
        #region Member

        private int id;

        [System.ComponentModel.Category("线性分析法控制"),
        System.ComponentModel.ReadOnly(false),
        System.ComponentModel.Description("\t输入该整数")]
        public int ID
        {
            get { return id; }
            // Assigning the current value raises nothing, so reloading unchanged data causes no
            // view updates.
            set { if (id != value) { id = value; OnPropertyChanged(XML_ID); } }
        }

        private float freqData;
        /// <summary>
        /// DefaultValue only tells designers which value to treat as the default; it does not set
        /// the field, which starts at 0.
        /// </summary>
        [System.ComponentModel.Category("线性分析法控制"),
        System.ComponentModel.ReadOnly(false),
        System.ComponentModel.Description("\t输入该参数"),System.ComponentModel.DefaultValue(-1.0f)]
        public float FreqData
        {
            get { return freqData; }
            set { if (freqData != value) { freqData = value; OnPropertyChanged(XML_FREQDATA); } }
        }

        #endregion

        #region INotifyPropertyChanged派生
        private void OnPropertyChanged(string name)
        {
            // With no subscribers the event is null and the change goes unreported.
            if (PropertyChanged != null)
            {
                 PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region 保存和加载算法参数
        /// <summary>
        /// 保存参数(将成员属性保存到XML中)
        /// </summary>
        /// <param name="node">保存到属性节点</param>
        public void SaveParam(XmlElement node)
        {
            XmlElement id;
            // Elements are created through the target's OwnerDocument because an XmlElement can
            // only be appended within the document that created it.
            id = node.OwnerDocument.CreateElement(XML_ID);
            id.InnerText = ID.ToString();
            node.AppendChild(id);

            XmlElement freqData;
            freqData = node.OwnerDocument.CreateElement(XML_FREQDATA);
            // The value is written with the invariant culture, the one LoadAlgParam reads it with.
            freqData.InnerText = FreqData.ToString(CultureInfo.InvariantCulture);
            node.AppendChild(freqData);

        }

        /// <summary>
        /// 加载参数(从XML中加载到成员属性值中)
        /// </summary>
        /// <param name="node">要加载的属性节点</param>
        public void LoadAlgParam(XmlNode node)
        {
            XmlNode id;
            id = node.SelectSingleNode(XML_ID);
            // A missing ID child leaves the current value untouched; a present but unparsable one
            // sets ID to 0, because TryParse outputs 0 on failure and the result is assigned
            // anyway.
            if (id != null)
            {
                int nId;
                int.TryParse(id.InnerText, out nId);
                ID = nId;
            }
            XmlNode freqData;
            freqData = node.SelectSingleNode(XML_FREQDATA);
            // Loading goes through the properties, so bound views are told about loaded values; a
            // failed parse sets the value to 0.
            if (freqData != null)
            {
                float fltFreqData;
                float.TryParse(freqData.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out fltFreqData);
                FreqData = fltFreqData;
            }

        }
        #endregion
    }
}
