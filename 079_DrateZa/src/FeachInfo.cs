/*
 * Pairs an experiment step index with an optional thinning object and stores both in XML.
 * SaveLayOut writes the step index, then a Feach child element that carries the FeachType as an
 * integer attribute and holds the thinning object's own settings. LoadLayOut reads that attribute
 * back, builds a matching object through FeachFactory and lets it load from the same element.
 */
using System.Xml;
using ObdeVio;

namespace DrateZa
{
    public class FeachInfo
    {
        #region 成员变量

        public const string Xml_FeachInfo = "FeachInfo";
        private const string Xml_ExperimentIndex = "ExperimentIndex";

        #endregion

        #region 属性

        /// <summary>
        /// 实验工步序号，从0开始
        /// </summary>
        public int ExperimentIndex { get; set; }
        /// <summary>
        /// 抽稀方式
        /// </summary>
        public BaseFeach Feach { get; set; }

        #endregion

        #region 方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public FeachInfo()
        {
            ExperimentIndex = -1;       //-1表示全工步
            Feach = null;
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns>FeachInfo</returns>
        public FeachInfo Clone()
        {
            FeachInfo res = this.MemberwiseClone() as FeachInfo;
            if (this.Feach != null)
            {
                // The thinning object is cloned as well, so the copies never share one; when Feach
                // is null, both stay null.
                res.Feach = this.Feach.Clone();
            }
            return res;
        }

        /// <summary>
        /// 保存自定义的布局
        /// </summary>
        /// <param name="element">XmlElement</param>
        public void SaveLayOut(XmlElement element)
        {
            element.AddChild(Xml_ExperimentIndex, ExperimentIndex);                //工步序号
            if (Feach != null)
            {
                //Feach
                XmlElement feachElement = element.OwnerDocument.CreateElement(BaseFeach.Xml_Feach);
                element.AppendChild(feachElement);
                {
                    XmlAttribute attribute = feachElement.OwnerDocument.CreateAttribute(BaseFeach.Xml_FeachType);   //抽稀方式类型
                    attribute.Value = ((int)Feach.FeachType).ToString();
                    feachElement.Attributes.Append(attribute);
                }
                Feach.SaveLayOut(feachElement);             //抽稀方式
            }
        }

        /// <summary>
        /// 加载自定义的布局
        /// </summary>
        /// <param name="node">XmlNode</param>
        public void LoadLayOut(XmlNode node)
        {
            //工步序号
            int experimentIndex = 0;
            node.GetValue(Xml_ExperimentIndex, ref experimentIndex);
            // The local starts at 0, so when GetValue fills nothing, the step index becomes 0
            // rather than the constructor's -1.
            ExperimentIndex = experimentIndex;

            //Feach
            XmlNode feachElement = node.SelectSingleNode(BaseFeach.Xml_Feach);
            // A missing Feach element, or a type the factory does not map, leaves the current
            // Feach in place.
            if (feachElement != null)
            {
                // The attribute holds the enum's integer value, as written by SaveLayOut.
                FeachType type = (FeachType)ExtFun.ToInt(feachElement.Attributes[BaseFeach.Xml_FeachType].InnerText);
                BaseFeach feach = FeachFactory.CreateFeach(type);
                if (feach != null)
                {
                    feach.LoadLayOut(feachElement);
                    Feach = feach;
                }
            }
        }

        #endregion
    }
}
