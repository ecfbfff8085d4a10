/*
 * Pairs an experiment step index with an optional jump object and stores both in XML. SaveLayOut
 * writes the step index, then a "Jump" child element that carries the JumpType as an integer
 * attribute and holds the jump's own settings. LoadLayOut reads that attribute back, builds a jump
 * through JumpFactory and lets it load from the same element.
 */
using System.Xml;
using ObdeVio;

namespace DrateZa
{
    public class JumpInfo
    {
        #region 成员变量

        public const string Xml_JumpInfo = "JumpInfo";
        private const string Xml_ExperimentIndex = "ExperimentIndex";

        #endregion

        #region 属性

        /// <summary>
        /// 实验工步序号，从0开始
        /// </summary>
        public int ExperimentIndex { get; set; }
        /// <summary>
        /// 跳转方式
        /// </summary>
        public BaseJump Jump { get; set; }

        #endregion

        #region 方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public JumpInfo()
        {
            ExperimentIndex = -1;       //-1表示全工步
            Jump = null;
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns>JumpInfo</returns>
        public JumpInfo Clone()
        {
            JumpInfo res = this.MemberwiseClone() as JumpInfo;
            if (this.Jump != null)
            {
                // The jump is cloned as well, so the copies never share one; when Jump is null,
                // both stay null.
                res.Jump = this.Jump.Clone();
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
            if (Jump != null)
            {
                //Jump
                XmlElement jumpElement = element.OwnerDocument.CreateElement("Jump");
                element.AppendChild(jumpElement);
                {
                    XmlAttribute attribute = jumpElement.OwnerDocument.CreateAttribute("JumpType");   //跳转类型
                    attribute.Value = ((int)Jump.JumpType).ToString();
                    jumpElement.Attributes.Append(attribute);
                }
                Jump.SaveLayOut(jumpElement);           //跳转方式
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

            //Jump
            XmlNode jumpElement = node.SelectSingleNode("Jump");
            // With no "Jump" element, or a null result from JumpFactory, the current Jump is left
            // in place.
            if (jumpElement != null)
            {
                JumpType type = (JumpType)ExtFun.ToInt(jumpElement.Attributes["JumpType"].InnerText);
                BaseJump jump = JumpFactory.CreateJump(type);
                if (jump != null)
                {
                    jump.LoadLayOut(jumpElement);
                    Jump = jump;
                }
            }
        }

        #endregion
    }
}
