/*
 * Describes one processing job: a source signal, a direction and a list of destination statistic
 * signals. CalStat fills five public statistic floats through a CalStatInfo, and GetStatBytes
 * packs them into a 20-byte array. SaveParam writes the job's settings as child elements of an XML
 * element. To restore them, call SetNode with such an element, then either LoadSignal overload,
 * which turns the stored types and serial numbers back into Signal objects. Clone gives a shallow
 * copy with an empty destination list.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 一次数据处理的描述，其中包含有一个原始信号和一个或多个目的信号。
    /// </summary>
    class SignalDeal
    {
        /// <summary>
        /// Names of the XML child elements that SaveParam writes and LoadSignal reads; both methods
        /// must use the same names for a saved job to load again.
        /// </summary>
        private const String XML_FILENAME = "FileName";

        /// <summary>
        /// The only public element name here, so other code can refer to the element that holds a
        /// SignalDeal.
        /// </summary>
        public const String XML_SIGNALDEAL = "SignalDeal";
        private const String XML_DIRECTION = "Direction";
        private const String XML_SOURCESERIAL = "SourceSerial";
        private const String XML_SOURCESIGNALTYPE = "SourceSignalType";
        private const String XML_DESSIGNALS = "DesSignals";
        private const String XML_DESSIGNAL = "DesSignal";
        private const String XML_DESSERIAL = "DesSerial";
        private const String XML_DESSIGNALTYPE = "DesSignalType";

        /// <summary>
        /// 原始数据信号
        /// </summary>
        public Signal m_SourceSignal;

        /// <summary>
        /// 方向
        /// </summary>
        public DirectionEnum m_Direction;

        /// <summary>
        /// 目标信号
        /// </summary>
        public List<ThreeDirectionStatSignal> m_lstDesSignal;

        /// <summary>
        /// 数据块信息
        /// </summary>
        public OverlapBlockData m_BlockData;

        /// <summary>
        /// 数据操作对象
        /// </summary>
        public SourceDataOperator m_DataOperator;

        /// <summary>
        /// 计算使用的临时文件的文件名
        /// </summary>
        public String m_FileName;

        /// <summary>
        /// 统计计算特征值对函数的包装
        /// </summary>
        private CalStatInfo m_CalStatInfo;

        /// <summary>
        /// 统计特征值
        /// </summary>
        public float m_Psp;
        public float m_Vir;
        public float m_Max;
        public float m_Min;
        public float m_Vir1;
        /// <summary>
        /// Scratch buffers reused by GetStatBytes: five floats and their 20 raw bytes (5 ×
        /// sizeof(float) = 5 × 4).
        /// </summary>
        private float[] fltStatValus;
        private byte[] m_StatBytes;

        /// <summary>
        /// Stored by SetNode and read by both LoadSignal overloads, so SetNode must be called
        /// first.
        /// </summary>
        private XmlNode m_Node;

        /// <summary>
        /// 构造函数。
        /// </summary>
        public SignalDeal()
        {
            // A fresh GUID string gives each new instance its own temporary file name; LoadSignal
            // replaces it with the saved name.
            m_FileName = Guid.NewGuid().ToString();
            m_BlockData = new OverlapBlockData();
            fltStatValus = new float[5];
            m_StatBytes = new byte[sizeof(float) * 5];
            m_DataOperator = new SourceDataOperator();
            m_DataOperator.SetFileHeadSize(4096);
            m_lstDesSignal = new List<ThreeDirectionStatSignal>();
            m_CalStatInfo = new CalStatInfo();
        }

        /// <summary>
        /// 计算指定数据的统计特征等信息
        /// </summary>
        /// <param name="nStart">起始值（第0点开始）</param>
        /// <param name="nEnd">终止值</param>
        public void CalStat(long nStart, long nEnd, float[] data)
        {
            // CalStatInfo computes the statistics over the nStart..nEnd range of data, and the
            // five results are then copied into this object's public fields.
            m_CalStatInfo.CalStat(nStart, nEnd, data);
            m_Psp = m_CalStatInfo.m_fltValuePSP;
            m_Vir = m_CalStatInfo.m_fltValueVir;
            m_Max = m_CalStatInfo.m_fltValueMax;
            m_Min = m_CalStatInfo.m_fltValueMin;
            m_Vir1 = m_CalStatInfo.m_fltValueVir1;
        }

        /// <summary>
        /// Clears only the direction, source and destination list; the file name, statistics and
        /// block data keep their values.
        /// </summary>
        public void Reset()
        {
            m_Direction = DirectionEnum.None;
            m_SourceSignal = null;
            m_lstDesSignal.Clear();
        }

        /// <summary>
        /// 获取统计值的字节数组
        /// </summary>
        /// <returns>统计特征值的字节数组</returns>
        public byte[] GetStatBytes()
        {
            // Refreshes the buffer from the current fields on every call, so the order is fixed:
            // Psp, Vir, Max, Min, Vir1 at byte offsets 0, 4, 8, 12, 16.
            fltStatValus[0] = m_Psp;
            fltStatValus[1] = m_Vir;
            fltStatValus[2] = m_Max;
            fltStatValus[3] = m_Min;
            fltStatValus[4] = m_Vir1;
            // BlockCopy copies the floats' raw bytes in the machine's byte order. The same array
            // is returned each time, so a later call overwrites bytes a caller still holds.
            Buffer.BlockCopy(fltStatValus, 0, m_StatBytes, 0, m_StatBytes.Length);
            return m_StatBytes;
        }

        public bool IsStoreData()
        {
            // With no destinations nothing is stored; otherwise the answer is true as soon as any
            // one destination reports that it stores data.
            if (m_lstDesSignal.Count == 0)
                return false;
            foreach (Signal s in m_lstDesSignal)
            {
                if (s.IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 保存到XML元素节点中
        /// </summary>
        /// <param name="element">指定的节点</param>
        public void SaveParam(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_FILENAME, m_FileName);
            ObdeVio.ExtFun.AddChild(element, XML_DIRECTION, (int)m_Direction);
            // A missing source is saved as an empty serial and type 0, the same defaults
            // LoadSignal starts from.
            ObdeVio.ExtFun.AddChild(element, XML_SOURCESERIAL,
                m_SourceSignal == null ? "" : m_SourceSignal.GetSerialNumber());
            ObdeVio.ExtFun.AddChild(element, XML_SOURCESIGNALTYPE, m_SourceSignal == null ? 0 : m_SourceSignal.GetSignalType());
            // The DesSignals container is always written, even when the list is empty, and holds
            // one DesSignal element per destination in list order.
            XmlElement eleDesSignals = element.OwnerDocument.CreateElement(XML_DESSIGNALS);
            element.AppendChild(eleDesSignals);
            foreach (Signal s in m_lstDesSignal)
            {
                XmlElement ele = element.OwnerDocument.CreateElement(XML_DESSIGNAL);
                eleDesSignals.AppendChild(ele);
                ObdeVio.ExtFun.AddChild(ele, XML_DESSERIAL, s.GetSerialNumber());
                ObdeVio.ExtFun.AddChild(ele, XML_DESSIGNALTYPE, s.GetSignalType());
            }
        }

        /// <summary>
        /// 设置XML对象数据节点
        /// </summary>
        /// <param name="node">XML对象数据节点</param>
        public void SetNode(XmlNode node)
        {
            m_Node = node;
        }

        /// <summary>
        /// 加载信号Signal对象
        /// </summary>
        /// <param name="iLookUpSignal">查找信号的接口</param>
        public void LoadSignal(ILookupSignal iLookUpSignal)
        {
            // Replaces the GUID from the constructor with the file name that was saved.
            ObdeVio.ExtFun.GetValue(m_Node, XML_FILENAME, ref m_FileName);
            int direction = 0;
            ObdeVio.ExtFun.GetValue(m_Node, XML_DIRECTION, ref direction);
            m_Direction = (DirectionEnum)direction;
            string sourceSerial = "";
            ObdeVio.ExtFun.GetValue(m_Node, XML_SOURCESERIAL, ref sourceSerial);
            int sourceSignalType = 0;
            ObdeVio.ExtFun.GetValue(m_Node, XML_SOURCESIGNALTYPE, ref sourceSignalType);
            // The source is found by its type number and serial through the lookup interface.
            m_SourceSignal = iLookUpSignal.FindSignal(sourceSignalType, sourceSerial);
            // A missing container or an empty list ends loading early; the destination list stays
            // as it was.
            XmlNode node = m_Node.SelectSingleNode(XML_DESSIGNALS);
            if (node == null)
                return;
            XmlNodeList nodeList = node.SelectNodes(XML_DESSIGNAL);
            if (nodeList == null)
                return;
            if (nodeList.Count <= 0)
                return;
            // Each found destination is appended to whatever the list already holds.
            for (int i = 0; i < nodeList.Count; i++)
            {
                string desSerial = "";
                ObdeVio.ExtFun.GetValue(nodeList[i], XML_DESSERIAL, ref desSerial);
                int desSignalType = 0;
                ObdeVio.ExtFun.GetValue(nodeList[i], XML_DESSIGNALTYPE, ref desSignalType);
                Signal desSignal = iLookUpSignal.FindSignal(desSignalType, desSerial);
                // Only results that are ThreeDirectionStatSignal are kept; a null result or any
                // other Signal type is skipped without notice.
                if (desSignal is ThreeDirectionStatSignal)
                    m_lstDesSignal.Add(desSignal as ThreeDirectionStatSignal);
            }
        }

        /// <summary>
        /// 加载信号Signal对象
        /// </summary>
        /// <param name="iLookUpSignal">查找信号的接口</param>
        /// <param name="sourceTimeAnalysis">源数据的时刻列表</param>
        /// <param name="desTimeAnalysis">目的数据的时刻列表</param>
        public void LoadSignal(ILookupSignal iLookUpSignal, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            ObdeVio.ExtFun.GetValue(m_Node, XML_FILENAME, ref m_FileName);
            int direction = 0;
            ObdeVio.ExtFun.GetValue(m_Node, XML_DIRECTION, ref direction);
            m_Direction = (DirectionEnum)direction;
            string sourceSerial = "";
            ObdeVio.ExtFun.GetValue(m_Node, XML_SOURCESERIAL, ref sourceSerial);
            int sourceSignalType = 0;
            ObdeVio.ExtFun.GetValue(m_Node, XML_SOURCESIGNALTYPE, ref sourceSignalType);
            // Same steps as the other overload, except that signals are resolved by
            // Signal.FindSignal, which also receives the source and destination time-analysis
            // queries.
            m_SourceSignal = Signal.FindSignal( sourceSignalType, sourceSerial, iLookUpSignal,
                sourceTimeAnalysis, desTimeAnalysis);
            XmlNode node = m_Node.SelectSingleNode(XML_DESSIGNALS);
            if (node == null)
                return;
            XmlNodeList nodeList = node.SelectNodes(XML_DESSIGNAL);
            if (nodeList == null)
                return;
            if (nodeList.Count <= 0)
                return;
            for (int i = 0; i < nodeList.Count; i++)
            {
                string desSerial = "";
                ObdeVio.ExtFun.GetValue(nodeList[i], XML_DESSERIAL, ref desSerial);
                int desSignalType = 0;
                ObdeVio.ExtFun.GetValue(nodeList[i], XML_DESSIGNALTYPE, ref desSignalType);
                Signal desSignal = Signal.FindSignal(desSignalType, desSerial, iLookUpSignal,
                    sourceTimeAnalysis, desTimeAnalysis);
                if (desSignal is ThreeDirectionStatSignal)
                    m_lstDesSignal.Add(desSignal as ThreeDirectionStatSignal);
            }
        }

        public SignalDeal Clone()
        {
            // MemberwiseClone is shallow. The copy shares the block data, data operator,
            // CalStatInfo, statistic buffers, XML node and source signal with the original. Only
            // the destination list is replaced, with a new empty list, so adding destinations to
            // the copy does not change the original.
            SignalDeal deal = (SignalDeal)this.MemberwiseClone();
            deal.m_lstDesSignal = new List<ThreeDirectionStatSignal>();
            return deal;
        }
    }
}
