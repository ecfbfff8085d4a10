/*
 * Holds the bookkeeping for two stored shake results. OctaveSignalDeal tracks a source signal and
 * an octave output signal, while TotalSignalDeal tracks only a total output signal; each owns a
 * generated result file name, a suffix and a data operator. SaveParam writes the file name and
 * each signal's serial number and type as XML children. To restore them, SetNode must be called
 * with the saved node before LoadSignal, which reads the same keys back and resolves the signals
 * by type and serial. An output signal is taken only when the lookup yields the expected class.
 */
using System;
using System.Runtime.InteropServices;
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    //倍频程计算信息
    internal class OctaveSignalDeal
    {
        //保存文件的头
        private const string XML_FILENAME = "FileName";
        private const string XML_FILESUFFIX = "FileSuffix";

        public const string XML_SIGNALDEAL = "OctaveSignalDeal";

        private const string XML_SOURCESERIAL = "SourceSerial";
        private const string XML_SOURCESIGNALTYPE = "SourceSignalType";

        private const string XML_DESSERIAL = "DesSerial";
        private const string XML_DESSIGNALTYPE = "DesSignalType";
        public Signal m_SourceSignal;
        public ShakeOctaveSignal m_DesSignal;

        public OverlapBlockData m_BlockData;

        public SourceDataOperator m_DataOperator;

        public string m_FileName;
        public string m_FileSuffix;
        /// <summary>
        /// 消息头
        /// </summary>
        XmlNode m_Node;
        public OctaveSignalDeal()
        {
            // Each instance starts with a fresh GUID as its file name, so new results get distinct
            // names; LoadSignal reads the saved name into this field.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".octave";
            m_BlockData = new OverlapBlockData();
            m_DataOperator = new SourceDataOperator();
            m_DataOperator.SetFileHeadSize(4096);
        }
        /// <summary>
        /// Only the signal references are cleared; file name, suffix, block data and data operator
        /// are kept.
        /// </summary>
        public void Reset()
        {
            m_SourceSignal = null;
            m_DesSignal = null;
        }
        /// <summary>
        /// 是否要存储计算的信号
        /// </summary>
        /// <returns></returns>
        public bool IsStoreData()
        {
            // Requires m_DesSignal to be set; when it is null, for example right after Reset, this
            // call throws NullReferenceException.
            bool bStoreData = false;

            if (m_DesSignal.IsStoreData())
            {
                bStoreData = true;
            }

            return bStoreData;
        }
        /// <summary>
        /// 保存分析到编辑文件
        /// </summary>
        public void SaveParam(XmlElement element)
        {
            ExtFun.AddChild(element, XML_FILENAME, m_FileName);
            ExtFun.AddChild(element, XML_FILESUFFIX, m_FileSuffix);

            // A missing signal is written as an empty serial and type 0, the same defaults
            // LoadSignal starts from before reading the node.
            ExtFun.AddChild(element, XML_SOURCESERIAL, m_SourceSignal == null ? "" : m_SourceSignal.GetSerialNumber());
            ExtFun.AddChild(element, XML_SOURCESIGNALTYPE, m_SourceSignal == null ? 0 : m_SourceSignal.GetSignalType());

            ExtFun.AddChild(element, XML_DESSERIAL, m_DesSignal == null ? "" : m_DesSignal.GetSerialNumber());
            ExtFun.AddChild(element, XML_DESSIGNALTYPE, m_DesSignal == null ? 0 : m_DesSignal.GetSignalType());
        }
        /// <summary>
        /// 保存消息头
        /// </summary>
        public void SetNode(XmlNode node)
        {
            m_Node = node;
        }
        /// <summary>
        ///  加载信号
        /// </summary>
        /// <param name="iLookUpSignal"></param>
        public void LoadSignal(ILookupSignal iLookUpSignal)
        {
            // m_Node must have been set through SetNode first; the file name and suffix are read
            // from it into the fields the constructor filled.
            ExtFun.GetValue(m_Node, XML_FILENAME, ref m_FileName);
            ExtFun.GetValue(m_Node, XML_FILESUFFIX, ref m_FileSuffix);

            string sourceSerialnunber = "";
            ExtFun.GetValue(m_Node, XML_SOURCESERIAL, ref sourceSerialnunber);

            int sourceSignalType = 0;
            ExtFun.GetValue(m_Node, XML_SOURCESIGNALTYPE, ref sourceSignalType);
            // The source signal is assigned whatever the lookup returns, whereas the destination
            // below is checked by type.
            m_SourceSignal = iLookUpSignal.FindSignal(sourceSignalType, sourceSerialnunber);



            string desSerialnunber = "";
            ExtFun.GetValue(m_Node, XML_DESSERIAL, ref desSerialnunber);

            int desSignalType = 0;
            ExtFun.GetValue(m_Node, XML_DESSIGNALTYPE, ref desSignalType);
            Signal desSignal = iLookUpSignal.FindSignal(desSignalType, desSerialnunber);
            // When the lookup yields no ShakeOctaveSignal, m_DesSignal keeps its previous value
            // rather than being cleared.
            if (desSignal is ShakeOctaveSignal)
            {
                m_DesSignal = desSignal as ShakeOctaveSignal;
            }
        }

        /// <summary>
        ///  加载信号
        /// </summary>
        /// <param name="iLookUpSignal"></param>
        public void LoadSignal(ILookupSignal iLookUpSignal, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            ExtFun.GetValue(m_Node, XML_FILENAME, ref m_FileName);
            ExtFun.GetValue(m_Node, XML_FILESUFFIX, ref m_FileSuffix);

            string sourceSerialnunber = "";
            ExtFun.GetValue(m_Node, XML_SOURCESERIAL, ref sourceSerialnunber);

            int sourceSignalType = 0;
            ExtFun.GetValue(m_Node, XML_SOURCESIGNALTYPE, ref sourceSignalType);
            // This overload resolves both signals through Signal.FindSignal, which also receives
            // the source and destination time-analysis queries; the rest matches the
            // single-argument form.
            m_SourceSignal = Signal.FindSignal(sourceSignalType, sourceSerialnunber, iLookUpSignal, sourceTimeAnalysis, desTimeAnalysis);



            string desSerialnunber = "";
            ExtFun.GetValue(m_Node, XML_DESSERIAL, ref desSerialnunber);

            int desSignalType = 0;
            ExtFun.GetValue(m_Node, XML_DESSIGNALTYPE, ref desSignalType);
            Signal desSignal = Signal.FindSignal(desSignalType, desSerialnunber, iLookUpSignal, sourceTimeAnalysis, desTimeAnalysis);
            if (desSignal is ShakeOctaveSignal)
            {
                m_DesSignal = desSignal as ShakeOctaveSignal;
            }
        }

        public OctaveSignalDeal Clone()
        {
            // MemberwiseClone copies fields only, so the clone shares m_BlockData, m_DataOperator,
            // the signals and m_Node with this instance; changing the operator through one affects
            // both.
            return (OctaveSignalDeal)this.MemberwiseClone();
        }

    }

    //总值计算信息
    internal class TotalSignalDeal
    {
        //保存文件的头
        private const string XML_FILENAME = "FileName";
        /// <summary>
        /// This class stores its suffix under "Suffix" while OctaveSignalDeal uses "FileSuffix", so
        /// the two node formats are not interchangeable.
        /// </summary>
        private const string XML_FILESUFFIX = "Suffix";

        public const string XML_SIGNALDEAL = "TotalSignalDeal";

        private const string XML_DESSERIAL = "DesSerial";
        private const string XML_DESSIGNALTYPE = "DesSignalType";
        public ShakeTotalSignal m_DesSignal;


        public SourceDataOperator m_DataOperator;


        public string m_FileName;
        public string m_FileSuffix;
        /// <summary>
        /// 消息头
        /// </summary>
        XmlNode m_Node;
        public TotalSignalDeal()
        {
            m_FileName = Guid.NewGuid().ToString();
            // Same setup as OctaveSignalDeal but with the ".total" suffix and no block data.
            m_FileSuffix = ".total";
            m_DataOperator = new SourceDataOperator();
            m_DataOperator.SetFileHeadSize(4096);
        }
        public void Reset()
        {
            m_DesSignal = null;
        }
        /// <summary>
        /// 是否要存储计算的信号
        /// </summary>
        /// <returns></returns>
        public bool IsStoreData()
        {
            bool bStoreData = false;

            // Throws NullReferenceException when no destination signal is set, as in
            // OctaveSignalDeal.
            if (m_DesSignal.IsStoreData())
            {
                bStoreData = true;
            }

            return bStoreData;
        }
        /// <summary>
        /// 保存分析到编辑文件
        /// </summary>
        public void SaveParam(XmlElement element)
        {
            ExtFun.AddChild(element, XML_FILENAME, m_FileName);
            ExtFun.AddChild(element, XML_FILESUFFIX, m_FileSuffix);

            string desSerialnunber = "";
            // A null destination is saved as an empty serial and type 0.
            if (m_DesSignal != null)
            {
                desSerialnunber = m_DesSignal.GetSerialNumber();
            }
            ExtFun.AddChild(element, XML_DESSERIAL, desSerialnunber);
            int desSignalType = 0;
            if (m_DesSignal != null)
            {
                desSignalType = m_DesSignal.GetSignalType();
            }
            ExtFun.AddChild(element, XML_DESSIGNALTYPE, desSignalType);
        }
        /// <summary>
        /// 保存消息头
        /// </summary>
        public void SetNode(XmlNode node)
        {
            m_Node = node;
        }
        /// <summary>
        /// 加载信号
        /// </summary>
        /// <param name="iLookUpSignal"></param>
        public void LoadSignal(ILookupSignal iLookUpSignal)
        {
            ExtFun.GetValue(m_Node, XML_FILENAME, ref m_FileName);
            ExtFun.GetValue(m_Node, XML_FILESUFFIX, ref m_FileSuffix);

            string desSerialnunber = "";
            ExtFun.GetValue(m_Node, XML_DESSERIAL, ref desSerialnunber);

            int desSignalType = 0;
            ExtFun.GetValue(m_Node, XML_DESSIGNALTYPE, ref desSignalType);
            Signal desSignal = iLookUpSignal.FindSignal(desSignalType, desSerialnunber);
            // A lookup result that is not a ShakeTotalSignal leaves m_DesSignal unchanged.
            if (desSignal is ShakeTotalSignal)
            {
                m_DesSignal = desSignal as ShakeTotalSignal;
            }
        }
        /// <summary>
        ///  加载信号
        /// </summary>
        /// <param name="iLookUpSignal"></param>
        public void LoadSignal(ILookupSignal iLookUpSignal, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            ExtFun.GetValue(m_Node, XML_FILENAME, ref m_FileName);
            ExtFun.GetValue(m_Node, XML_FILESUFFIX, ref m_FileSuffix);

            string desSerialnunber = "";
            ExtFun.GetValue(m_Node, XML_DESSERIAL, ref desSerialnunber);

            int desSignalType = 0;
            ExtFun.GetValue(m_Node, XML_DESSIGNALTYPE, ref desSignalType);
            // Resolves through Signal.FindSignal with both time-analysis queries, with the same
            // type check as the single-argument form.
            Signal desSignal = Signal.FindSignal(desSignalType, desSerialnunber, iLookUpSignal, sourceTimeAnalysis, desTimeAnalysis);
            if (desSignal is ShakeTotalSignal)
            {
                m_DesSignal = desSignal as ShakeTotalSignal;
            }
        }

        public TotalSignalDeal Clone()
        {
            // Shallow copy: the clone shares m_DataOperator, m_DesSignal and m_Node with this
            // instance.
            return (TotalSignalDeal)this.MemberwiseClone();
        }

    }
}
