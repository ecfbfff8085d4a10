using System.ComponentModel;
using System.Globalization;
using System.Xml;

namespace ViewControl
{
    /// <summary>
    /// 通道的一个取值：值、取值点(位置与秒)、样本状态、取值时间，及是否为平均值(平均点数)；
    /// m_BackUpValue 存回归前的值
    /// </summary>
    public class SignalValue : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private float m_Value;
        public float Value
        {
            get { return m_Value; }
            set
            {
                m_Value = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                }
            }
        }

        public float m_XValue;
        public long m_DataPos;
        public float m_BackUpValue;
        public string SampleStatus { get; set; }
        public string GetValueTime { get; set; }
        public bool m_IsAve;
        public long m_AveCount;

        public void SaveLayOut(XmlElement node)
        {
            node.SetAttribute("Value", Value.ToString("R", CultureInfo.InvariantCulture));
            node.SetAttribute("XValue", m_XValue.ToString("R", CultureInfo.InvariantCulture));
            node.SetAttribute("DataPos", m_DataPos.ToString(CultureInfo.InvariantCulture));
            node.SetAttribute("BackUpValue", m_BackUpValue.ToString("R", CultureInfo.InvariantCulture));
            node.SetAttribute("SampleStatus", SampleStatus ?? "");
            node.SetAttribute("GetValueTime", GetValueTime ?? "");
            node.SetAttribute("IsAve", m_IsAve ? "1" : "0");
            node.SetAttribute("AveCount", m_AveCount.ToString(CultureInfo.InvariantCulture));
        }

        public void LoadLayOut(XmlNode node)
        {
            XmlElement element = node as XmlElement;
            if (element == null)
            {
                return;
            }
            float f;
            long l;
            if (float.TryParse(element.GetAttribute("Value"), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                Value = f;
            if (float.TryParse(element.GetAttribute("XValue"), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                m_XValue = f;
            if (long.TryParse(element.GetAttribute("DataPos"), NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                m_DataPos = l;
            if (float.TryParse(element.GetAttribute("BackUpValue"), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                m_BackUpValue = f;
            SampleStatus = element.GetAttribute("SampleStatus");
            GetValueTime = element.GetAttribute("GetValueTime");
            m_IsAve = element.GetAttribute("IsAve") == "1";
            if (long.TryParse(element.GetAttribute("AveCount"), NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                m_AveCount = l;
        }
    }
}
