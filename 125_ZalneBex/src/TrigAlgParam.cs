/*
 * Holds trigger, averaging, overlap and storage settings as public fields. It compares two setting
 * sets, writes the settings as child elements of an XML node, reads them back, and makes copies.
 * SaveAlgParamEx and ReadAlgParamEx use the same key constants through ExtFun. A new field
 * therefore needs a constant, a line in both methods and a term in IsSameParam.
 */
using Algorithm;
using ObdeVio;
using System.Xml;

namespace ZalneBex
{
    public class TrigAlgParam
    {
        public const string XML_TRIGALGPARMA = "TrigAlgParam";

        /// <summary>
        /// Child element names used for both writing and reading. Renaming one means values saved
        /// under the old name are no longer looked up.
        /// </summary>
        protected const string XML_STORETYPE = "StoreType";
        protected const string XML_TRIGTYPE = "TrigType";
        protected const string XML_SOURCESIGNALTYPE = "SourceSignalType";
        protected const string XML_STRSOURCESIGNALSERIALNUMBER = "strSourceSignalSerialNumber";
        protected const string XML_FLTTRIGLEVEL = "fltTrigLevel";
        protected const string XML_BNEGATIVETRIG = "bNegativeTrig";
        protected const string XML_NDELAYCOUNT = "nDelayCount";
        protected const string XML_BHANDDELDATA = "bHandDelData";
        protected const string XML_BAUTODELDATA = "bAutoDelData";
        protected const string XML_BDBLCLIKDELDATA = "bDblClikDelData";
        protected const string XML_NPPPERCENT = "nPPPercent";
        protected const string XML_AVERAGECOUNT = "nAverageCount";
        protected const string XML_OVERLAP = "nOverlap";
        protected const string XML_ISSAVEBLOCKDATA = "IsSaveBlockData";

        /// <summary>
        /// 存储类型(适用于无触发)
        /// </summary>
        public int m_nStoreType;

        /// <summary>
        /// 触发类型
        /// </summary>
        public int m_nTrigType;

        /// <summary>
        /// 触发源
        /// </summary>
        public int m_nSourceSignalType;

        /// <summary>
        /// 源信号序列号
        /// </summary>
        public string m_strSourceSignalSerialNumber;

        /// <summary>
        /// 触发电平
        /// </summary>
        public float m_fltTrigLevel;

        /// <summary>
        /// 负向触发
        /// </summary>
        public bool m_bNegativeTrig = true;

        /// <summary>
        /// 延时个数
        /// </summary>
        public int m_nDelayCount;

        /// <summary>
        /// 手动删除数据
        /// </summary>
        public bool m_bHandDelData;

        /// <summary>
        /// 自动删除数据
        /// </summary>
        public bool m_bAutoDelData;

        /// <summary>
        /// 双击删除数据
        /// </summary>
        public bool m_bDblClikDelData;

        /// <summary>
        /// 变化警戒阈值
        /// </summary>
        public int m_nPPPercent = 10;

        /// <summary>
        /// 平均阶数
        /// </summary>
        public int m_nAverageCount;

        /// <summary>
        /// 重叠率
        /// </summary>
        public int m_nOverlap;

        /// <summary>
        /// 存储块数据
        /// </summary>
        public bool m_IsSaveBlockData;

        /// <summary>
        /// Leaves the field defaults: negative trigger on, PP percent 10, and the other fields
        /// zero, false or null.
        /// </summary>
        public TrigAlgParam()
        {
        }

        /// <summary>
        /// 判断两组参数是否相同
        /// </summary>
        /// <param name="param">参数</param>
        /// <returns>相同/返回true</returns>
        public bool IsSameParam(TrigAlgParam param)
        {
            // Source signal type and source serial number are not compared, so two sets that
            // differ only there count as the same. The trigger level is compared through
            // SignalAttri.IsValueEqual rather than ==. A null param throws.
            if (m_nStoreType != param.m_nStoreType
                || m_nTrigType != param.m_nTrigType
                || !SignalAttri.IsValueEqual(m_fltTrigLevel, param.m_fltTrigLevel)
                || m_bNegativeTrig != param.m_bNegativeTrig
                || m_nDelayCount != param.m_nDelayCount
                || m_bHandDelData != param.m_bHandDelData
                || m_bAutoDelData != param.m_bAutoDelData
                || m_bDblClikDelData != param.m_bDblClikDelData
                || m_nPPPercent != param.m_nPPPercent
                || m_nAverageCount != param.m_nAverageCount
                || m_nOverlap != param.m_nOverlap
                || m_IsSaveBlockData != param.m_IsSaveBlockData)
            {
                return false;
            }

            return true;
        }

        public void SaveAlgParamEx(XmlElement node)
        {
            // Adds one child per field, 14 in all, each keyed by the matching constant above.
            ExtFun.AddChild(node, XML_NDELAYCOUNT, m_nDelayCount);

            ExtFun.AddChild(node, XML_BAUTODELDATA, m_bAutoDelData);
            ExtFun.AddChild(node, XML_BDBLCLIKDELDATA, m_bDblClikDelData);
            ExtFun.AddChild(node, XML_BHANDDELDATA, m_bHandDelData);
            ExtFun.AddChild(node, XML_BNEGATIVETRIG, m_bNegativeTrig);

            ExtFun.AddChild(node, XML_FLTTRIGLEVEL, m_fltTrigLevel);
            ExtFun.AddChild(node, XML_NPPPERCENT, m_nPPPercent);
            ExtFun.AddChild(node, XML_AVERAGECOUNT, m_nAverageCount);
            ExtFun.AddChild(node, XML_OVERLAP, m_nOverlap);
            ExtFun.AddChild(node, XML_SOURCESIGNALTYPE, m_nSourceSignalType);
            ExtFun.AddChild(node, XML_STORETYPE, m_nStoreType);

            ExtFun.AddChild(node, XML_STRSOURCESIGNALSERIALNUMBER, m_strSourceSignalSerialNumber);
            ExtFun.AddChild(node, XML_TRIGTYPE, m_nTrigType);

            ExtFun.AddChild(node, XML_ISSAVEBLOCKDATA, m_IsSaveBlockData);
        }

        public void ReadAlgParamEx(XmlNode node)
        {
            // Reads the same 14 keys back into the fields by ref.
            ExtFun.GetValue(node, XML_NDELAYCOUNT, ref m_nDelayCount);
            ExtFun.GetValue(node, XML_BAUTODELDATA, ref m_bAutoDelData);
            ExtFun.GetValue(node, XML_BDBLCLIKDELDATA, ref m_bDblClikDelData);
            ExtFun.GetValue(node, XML_BHANDDELDATA, ref m_bHandDelData);
            ExtFun.GetValue(node, XML_BNEGATIVETRIG, ref m_bNegativeTrig);

            ExtFun.GetValue(node, XML_FLTTRIGLEVEL, ref m_fltTrigLevel);
            ExtFun.GetValue(node, XML_NPPPERCENT, ref m_nPPPercent);
            ExtFun.GetValue(node, XML_AVERAGECOUNT, ref m_nAverageCount);
            ExtFun.GetValue(node, XML_OVERLAP, ref m_nOverlap);
            ExtFun.GetValue(node, XML_SOURCESIGNALTYPE, ref m_nSourceSignalType);
            ExtFun.GetValue(node, XML_STORETYPE, ref m_nStoreType);

            ExtFun.GetValue(node, XML_STRSOURCESIGNALSERIALNUMBER, ref m_strSourceSignalSerialNumber);
            ExtFun.GetValue(node, XML_TRIGTYPE, ref m_nTrigType);

            ExtFun.GetValue(node, XML_ISSAVEBLOCKDATA, ref m_IsSaveBlockData);
        }

        public TrigAlgParam Clone()
        {
            // Shallow copy. Every field is a value type or an immutable string, so changing the
            // copy never changes the source.
            return (TrigAlgParam)MemberwiseClone();
        }
    }
}
