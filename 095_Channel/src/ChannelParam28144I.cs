using System;
using System.Xml;

namespace Channel
{
    /**
    @class   ChannelParam28144I
    @brief   功能：28144电阻全桥通道参数数据类
    @date    2016/9/27 19:16:08
    @version V1.0.0 2016/9/27
    */
    public class ChannelParam28144I : ChannelParam28144V
    {
        #region *** 成员变量与成员属性 ***

        /// <summary>
        /// These tag names are shared by Save and SetValue, so renaming one stops sheets written
        /// earlier from loading that value.
        /// </summary>
        private const string XML_GAGERES = "GageRes";
        private const string XML_GAGEFACTOR = "GageFactor";
        private const string XML_MODULUS = "Modulus";
        private const string XML_ACTUALVOLTAGE = "ActualVoltage";
        private const string XML_LOOPRES = "LoopRes";

        /// <summary>
        /// 桥路电阻
        /// </summary>
        public Single m_fltGageRes = 0;        
        /// <summary>
        /// 桥路系数
        /// </summary>
        public Single m_fltGageFactor = 0;
        /// <summary>
        /// 国标中应变电平与输出电压的标定系数
        /// </summary>
        public Single m_fltModulus = 0;
        /// <summary>
        /// 实际电压值
        /// </summary>
        public Single m_fltActualVoltage = 0;
        /// <summary>
        /// 回路电阻
        /// </summary>
        public Single m_fltLoopRes = 0;
        
        #endregion

        #region *** 成员函数 ***
        	
        //复位
        /**
        @brief   功能：28144E通道参数数据复位
        @param   [in]
        @param   [out]
        @return  none
        @date    2016/9/27 19:34:25
        @version V1.0.0 2016/9/27
        @warning 
        */
        public override void Reset()
        {
            // The base fields are cleared first, so a Load that starts with Reset leaves nothing
            // from the base class behind either.
            base.Reset();
            m_fltGageRes = 0;
            m_fltGageFactor = 0;
            m_fltModulus = 0;
            m_fltActualVoltage = 0;
            m_fltLoopRes = 0;
        }
        
        //保存
        /**
        @brief   功能：保存28144通道任务单参数
        @param   [in] node：该由28144E通道参数组成的xml文档的根节点 
        @param   [out]  none
        @return  无
        @date    2016/9/27 19:38:56
        @version V1.0.0 2016/9/27
        @warning 
        */
        public override void Save(XmlElement node)
        {
            XmlElement eleSub = null;

            // The base elements are written before these five. Load matches children by name, so
            // the order is not needed for reading back.
            base.Save(node);

            eleSub = node.OwnerDocument.CreateElement(XML_GAGERES);
            // ToString and Single.TryParse both use the current culture. A sheet saved where the
            // decimal separator is a comma reads back correctly only under the same separator.
            eleSub.InnerText = m_fltGageRes.ToString();
            node.AppendChild(eleSub);

            eleSub = node.OwnerDocument.CreateElement(XML_GAGEFACTOR);
            eleSub.InnerText = m_fltGageFactor.ToString();
            node.AppendChild(eleSub);

            eleSub = node.OwnerDocument.CreateElement(XML_MODULUS);
            eleSub.InnerText = m_fltModulus.ToString();
            node.AppendChild(eleSub);

            eleSub = node.OwnerDocument.CreateElement(XML_ACTUALVOLTAGE);
            eleSub.InnerText = m_fltActualVoltage.ToString();
            node.AppendChild(eleSub);

            eleSub = node.OwnerDocument.CreateElement(XML_LOOPRES);
            eleSub.InnerText = m_fltLoopRes.ToString();
            node.AppendChild(eleSub);
        }

        //载入
        /**
        @brief   功能：载入28144通道参数
        @param   [in] node：以28144通道参数结构为节点的Xml文档的根节点（它应该被从外部限制为XmlDocument或XmlNode）
        @param   [out]  none
        @return  无
        @date    2016/9/27 20:37:25
        @version V1.0.0 2016/9/27
        @warning 
        */
        public override void Load(XmlNode node)
        {
            // Clearing first means any tag missing from the sheet stays 0 instead of keeping a
            // previous value.
            Reset();
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        //属性设置函数
        /**
        @brief   功能：通道任务单节点"Param"下的某项属性（eg:"Dec","Range","Couple"）的设置操作；
        @param   [in] node：以"Param"为节点的Xml文档的根节点
        @param   [in] strName：Param节点下的项的名称属性
        @param   [in] strValue：该项属性的值
        @param   [out]  none
        @return  无
        @date    2016/9/27 20:39:55
        @version V1.0.0 2016/9/27
        @warning 
        */
        protected override void SetValue(XmlNode node, string strName, string strValue)
        {
            // The base class handles its own tag names. Names matched by neither class are
            // ignored.
            base.SetValue(node, strName, strValue);

            switch (strName)
            {
                case XML_GAGERES:
                    // A failed parse still assigns 0 through the out parameter, so a bad value
                    // becomes 0 instead of raising an error. If a tag appears more than once, the
                    // last one wins.
                    Single.TryParse(strValue, out m_fltGageRes);
                    break;
                case XML_GAGEFACTOR:
                    Single.TryParse(strValue, out m_fltGageFactor);
                    break;
                case XML_MODULUS:
                    Single.TryParse(strValue, out m_fltModulus);
                    break;
                case XML_ACTUALVOLTAGE:
                    Single.TryParse(strValue, out m_fltActualVoltage);
                    break;
                case XML_LOOPRES:
                    Single.TryParse(strValue, out m_fltLoopRes);
                    break;
            }
        }                           
        #endregion
    }
}
