/*
 * Specializes the layout so that its lines, per-line data and saved XML carry both X and Y values
 * for an XY chart. Factory overrides give the base layout XY-specific line controllers and export
 * data objects. On load, the signal list is read into the XY chart before the base layout loads.
 * On save, it is written before the base layout's own content.
 */
using System.Xml;
using DisplayCommon;

using Algorithm;

namespace Display
{
    /// <summary>
    /// XYLayOut可以直接的建立XY的曲线。和通常的
    /// LayOut的分别是在于使用了XYChat绘图。
    /// </summary>
    public class XYLayOut:LayOut
    {
        protected override BaseLineController CreateLineController()
        {
            // The new controller shares this layout's m_MiddleData reference.
            return new XYLineController(){m_MiddleData=m_MiddleData};
        }
        protected override void RenewDataBuffer(XmlNode node, BaseLineController line,LayOutDataForWord _layoutData)
        {
            XmlNode layOutDataNode = node.SelectSingleNode("LayOutData");
            if (layOutDataNode != null)
            {
                // Y data is loaded with the line's Y-axis condition, then X data with its X-axis
                // condition, both from the same LayOutData node.
                _layoutData.LoadData(layOutDataNode, line.GetOriginDataCondition().m_YAxisDataCondition);
                _layoutData.LoadXData(layOutDataNode, line.GetOriginDataCondition().m_XAxisDataCondition);
            }
        }
        protected override LayOutDataForWord CreateLayOutDataForWord()
        {
            return new XYLayOutDataForWord();
        }

        /// <summary>
        /// 初始化的时候，需要进行处理的是，载入分析数据信号源的信息。
        /// 目的是生成XYChat绘图数据。
        /// </summary>
        /// <param name="node"></param>
        /// <param name="findsignal"></param>
        /// <param name="signalinfoquery"></param>
        public override void SetLayOutXML(XmlNode node, IFindSignal findsignal, ISignalInfoQuery signalinfoquery)
        {
            XmlNode _child = node.SelectSingleNode("LstSignalInfo");
            // Without a LstSignalInfo child, loading stops here, so the base layout is not loaded
            // either.
            if (_child == null)
            {
                return;
            }

            // m_chat must be an XYChat here, because the cast result is used directly.
            XYChat _C = m_chat as XYChat;

            _C.LoadSignalInfo(_child);
            // Base loading runs only after the chat holds its signal info.
            base.SetLayOutXML(node, findsignal, signalinfoquery);
        }
        
        /// <summary>
        /// 为了保存数据，需要把绘图的信号信息转化成为XML,并且记录在数据结构的导出中。
        /// </summary>
        /// <param name="node"></param>
        /// <param name="replaceInfo"></param>
        /// <param name="bSaveData"></param>
        /// <param name="bWordSave"></param>
        public override void GetLayOutXML(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData, bool bWordSave)
        {
            // Nothing is written unless middle data, line controllers and chat are all present.
            if (m_MiddleData == null)
            {
                return;
            }
            if (m_lstSingleLineController == null)
            {
                return;
            }
            if (m_chat == null)
            {
                return;
            }

            XmlElement _child = node.OwnerDocument.CreateElement("LstSignalInfo");
            (m_chat as XYChat).SaveSignalInfo(_child, replaceInfo);
            node.AppendChild(_child);
            base.GetLayOutXML(node, replaceInfo, bSaveData, bWordSave);
        }
    }
}
