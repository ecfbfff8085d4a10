using ObdeVio;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 声阵列信号属性：阵列的行列数与测量区域的高、宽
    /// </summary>
    public class MatrixSignalAttri : SignalAttri
    {
        private const string XML_RowCount = "RowCount";
        private const string XML_ColumnCount = "ColumnCount";
        private const string XML_AreaHeight = "AreaHeight";
        private const string XML_AreaWidth = "AreaWidth";

        public int RowCount { get; set; }

        public int ColumnCount { get; set; }

        public float AreaHeight { get; set; }

        public float AreaWidth { get; set; }

        public override SignalAttri Clone()
        {
            return MemberwiseClone() as MatrixSignalAttri;
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            RowCount = node.GetValue(XML_RowCount).ToInt();
            ColumnCount = node.GetValue(XML_ColumnCount).ToInt();
            AreaHeight = (float)node.GetValue(XML_AreaHeight).ToDouble();
            AreaWidth = (float)node.GetValue(XML_AreaWidth).ToDouble();
            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            node.AddChild(XML_RowCount, RowCount);
            node.AddChild(XML_ColumnCount, ColumnCount);
            node.AddChild(XML_AreaHeight, AreaHeight);
            node.AddChild(XML_AreaWidth, AreaWidth);
            base.SaveSignalAttri(node);
        }
    }
}
