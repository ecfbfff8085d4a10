/*
 * Adapts the base layout to polar charts, where each line carries X and Y data. Its line
 * controller is an XYLineController that shares the layout's m_MiddleData. Its Word layout data is
 * an XYLayOutDataForWord, so both axes can be reloaded from a LayOutData node. On load, the
 * chart's signal info is read before the base settings; on save, a LstSignalInfo element is
 * appended before the base output.
 */
using System.Windows.Forms;
using System.Xml;

namespace Display
{
    class PolarLayOut : LayOut
    {

        protected override BaseLineController CreateLineController()
        {
            XYLineController pResult = new XYLineController();
            pResult.m_MiddleData = m_MiddleData;
            return pResult;
        }

        protected override void RenewDataBuffer(XmlNode node, BaseLineController line, LayOutDataForWord _layoutData)
        {

            XmlNode pLayOutDataNode;
            pLayOutDataNode = node.SelectSingleNode("LayOutData");
            if (pLayOutDataNode != null)
            {
                // Both axes read the same LayOutData node, each with its own axis condition.
                _layoutData.LoadData(pLayOutDataNode, line.GetOriginDataCondition().m_YAxisDataCondition);
                _layoutData.LoadXData(pLayOutDataNode, line.GetOriginDataCondition().m_XAxisDataCondition);
            }
        }

        protected override LayOutDataForWord CreateLayOutDataForWord()
        {
            LayOutDataForWord pResult = new XYLayOutDataForWord();
            return pResult;
        }

        public override void SetLayOutXML(XmlNode node, Algorithm.IFindSignal findsignal, Algorithm.ISignalInfoQuery signalinfoquery)
        {
            XmlNode pNodeSignalInfo;
            pNodeSignalInfo = node.SelectSingleNode("LstSignalInfo");
            // Without this node the base settings are skipped as well.
            if (pNodeSignalInfo == null) return;
            ((PolarChat)m_chat).LoadSignalInfo(pNodeSignalInfo);
            base.SetLayOutXML(node, findsignal, signalinfoquery);
        }

        public override void GetLayOutXML(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bSaveData, bool bWordSave)
        {
            XmlElement pNodeSignalInfo;
            // Nothing is written unless middle data, line controllers and chart all exist.
            if (m_MiddleData == null) return;
            if (m_lstSingleLineController == null) return;
            if (m_chat == null) return;
            pNodeSignalInfo = node.OwnerDocument.CreateElement("LstSignalInfo");
            ((PolarChat)m_chat).SaveSignalInfo(pNodeSignalInfo, replaceInfo);
            node.AppendChild(pNodeSignalInfo);
            base.GetLayOutXML(node, replaceInfo, bSaveData, bWordSave);
        }
    }
}
