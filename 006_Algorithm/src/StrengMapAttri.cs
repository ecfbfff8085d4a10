/*
 * Signal attributes of a strength-map rectangle: row count, column count and test distance. These
 * are read from and written to child XML nodes under fixed names, and loading and saving then hand
 * the same node to the base class.
 */
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 矩形面属性
    /// </summary>
    public class StrengMapAttri : SignalAttri
    {

        #region 成员

        private const string XML_RowCount = "RowCount";
        /// <summary>
        /// 行数
        /// </summary>
        public int RowCount { get; set; }

        private const string XML_ColumnCount = "ColumnCount";
        /// <summary>
        /// 列数
        /// </summary>
        public int ColumnCount { get; set; }

        private const string XML_TestDistance = "TestDistance";
        /// <summary>
        /// 测试距离
        /// </summary>
        public double TestDistance { get; set; }

        #endregion

        #region 方法

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public override SignalAttri Clone()
        {
            // A shallow copy; the three properties here are value types, so the clone does not
            // share them with the original.
            return this.MemberwiseClone() as StrengMapAttri;
        }

        /// <summary>
        /// 加载算法节点
        /// </summary>
        /// <param name="node"></param>
        public override void LoadSignalAttri(XmlNode node)
        {
            // Reads the three child values by name and converts them, then lets the base class
            // load its own part of the same node.
            RowCount = node.GetValue(XML_RowCount).ToInt();
            ColumnCount = node.GetValue(XML_ColumnCount).ToInt();
            TestDistance = node.GetValue(XML_TestDistance).ToDouble();
            base.LoadSignalAttri(node);
        }
        /// <summary>
        /// 保存算法节点
        /// </summary>
        /// <param name="node"></param>
        public override void SaveSignalAttri(XmlElement node)
        {
            // Writes this class's three children before the base class writes its part.
            node.AddChild(XML_RowCount, RowCount);
            node.AddChild(XML_ColumnCount, ColumnCount);
            node.AddChild(XML_TestDistance, TestDistance);
            base.SaveSignalAttri(node);
        }

        #endregion
    }
}
