/*
 * Persists the four averaging settings as named XML child elements next to the base signal
 * attribute data. Save and Load use the same element names, so a saved node loads back into the
 * same fields.
 */
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    public class ShearWaveAveCountAttri : SignalAttri
    {
        public const string XML_AVECOUNT = "AveCount";
        public const string XML_CANREBACK = "CanReBack";
        public const string XML_HANDDELDATA = "HandData";
        public const string XML_STORETYPE = "StoreType";
        /// <summary>
        /// 平均次数
        /// </summary>
        public int m_nAveCount;
        /// <summary>
        /// 是否能撤退
        /// </summary>
        public bool m_bCanReBack;

        public bool m_bHandDelData;
        /// <summary>
        /// 平均类型  线性平均 指数平均
        /// </summary>
        public int m_nStoreType;
        public override void SaveSignalAttri(XmlElement node)
        {
            ExtFun.AddChild(node, XML_AVECOUNT, m_nAveCount);
            ExtFun.AddChild(node, XML_CANREBACK, m_bCanReBack);
            ExtFun.AddChild(node, XML_HANDDELDATA, m_bHandDelData);
            ExtFun.AddChild(node, XML_STORETYPE, m_nStoreType);
            // The base class writes its own data after the four averaging elements.
            base.SaveSignalAttri(node);
        }
        public override void LoadSignalAttri(XmlNode node)
        {
            ExtFun.GetValue(node, XML_AVECOUNT, ref m_nAveCount);
            ExtFun.GetValue(node, XML_CANREBACK, ref m_bCanReBack);
            ExtFun.GetValue(node, XML_HANDDELDATA, ref m_bHandDelData);
            ExtFun.GetValue(node, XML_STORETYPE, ref m_nStoreType);

            // Base attribute data is read after the averaging fields, mirroring the save order.
            base.LoadSignalAttri(node);
        }
    }
}
