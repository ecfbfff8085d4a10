using System;
using System.Xml;
using ObdeVio;

using FlowDesigner;
namespace Algorithm
{
	/// <summary>
	/// 运算的数据源参数
	/// </summary>dataSource param
	class YBDataSignalDeal
	{
		private const string XML_FILENAME = "FileName";
		/// <summary>
		/// XML信号数据处理
		/// </summary>
		public const string XML_SIGNALDEAL = "SignalDeal";
		private const string XML_ISAVE = "IsAve";

		private const string XML_INDEX = "Index";
		private const string XML_SOURCESERIAL = "SourceSerial";
		private const string XML_SOURCESIGNALTYPE = "SourceSignalType";

		/// <summary>
		/// 数据源信号
		/// </summary>
		public Signal m_SourceSignal;
		/// <summary>
		/// 是否平均
		/// </summary>
		public bool m_IsAvg = false;
		/// <summary>
		/// 索引
		/// </summary>
		public int m_Index = 0;
		/// <summary>
		/// 时间参数
		/// </summary>
		public OverlapBlockData m_BlockData = new OverlapBlockData();//time param
		/// <summary>
		/// 缓存的统计信息
		/// </summary>
		private CalStatInfo m_CalStatInfo = new CalStatInfo();//boffer static info
		/// <summary>
		///  统计平均值
		/// </summary>
		public float m_fltAve = 0;//ave
		private XmlNode m_Node = null;
		/// <summary>
		/// 统计
		/// </summary>
		/// <param name="nStart"></param>
		/// <param name="nEnd"></param>
		/// <param name="data"></param>
		public void CalStat(long nStart, long nEnd, float[] data)
		{
			m_CalStatInfo.CalStat(nStart, nEnd, data);
			// Caches the average of data over nStart to nEnd in m_fltAve; m_CalStatInfo keeps the
			// full statistics.
			m_fltAve = m_CalStatInfo.m_fltValueAve;
		}
		//not save
		/// <summary>
		/// 重置
		/// </summary>
		public void Reset()
		{
			// Clears only the saved settings; m_BlockData, m_fltAve and m_Node are left unchanged.
			m_Index = 0;
			m_SourceSignal = null;
			m_IsAvg = false;
		}
		/// <summary>
		/// 保存参数
		/// </summary>
		/// <param name="element"></param>
		public void SaveParam(XmlElement element)
		{
			// When no signal is set, an empty serial and a type of 0 are written so the node
			// layout stays the same on reload.
			ObdeVio.ExtFun.AddChild(element, YBDataSignalDeal.XML_SOURCESERIAL, m_SourceSignal == null ? "" : m_SourceSignal.GetSerialNumber());
			ObdeVio.ExtFun.AddChild(element, YBDataSignalDeal.XML_SOURCESIGNALTYPE, m_SourceSignal == null ? 0 : m_SourceSignal.GetSignalType());
			ObdeVio.ExtFun.AddChild(element, YBDataSignalDeal.XML_INDEX, m_Index);
			ObdeVio.ExtFun.AddChild(element, YBDataSignalDeal.XML_ISAVE, m_IsAvg);
		}
		/// <summary>
		/// 设置子节点
		/// </summary>
		/// <param name="node"></param>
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
			int nValue = 0;
			// Reads from the node given to SetNode, so SetNode must be called before either
			// LoadSignal overload.
			ObdeVio.ExtFun.GetValue(m_Node, XML_INDEX, ref nValue);
			m_Index = nValue;
			// Negative or missing indexes are clamped to zero, so m_Index is never below zero
			// after loading.
			if (m_Index <= 0) m_Index = 0; 
			bool bValue = false;
			ObdeVio.ExtFun.GetValue(m_Node, XML_ISAVE, ref bValue);
			m_IsAvg = bValue;

			string strValue = "";
			ObdeVio.ExtFun.GetValue(m_Node, XML_SOURCESERIAL, ref strValue);
			int value = 0;
			ObdeVio.ExtFun.GetValue(m_Node, XML_SOURCESIGNALTYPE, ref value);
			// The signal is looked up by its saved type and serial number; an empty serial is what
			// SaveParam writes when no signal was set.
			m_SourceSignal = iLookUpSignal.FindSignal(value, strValue);
		}

		/// <summary>
		/// 加载信号
		/// </summary>
		/// <param name="iLookUpSignal"></param>
		/// <param name="sourceTimeAnalysis"></param>
		/// <param name="desTimeAnalysis"></param>
		public void LoadSignal(ILookupSignal iLookUpSignal, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
		{
			int nValue = 0;
			ObdeVio.ExtFun.GetValue(m_Node, XML_INDEX, ref nValue);
			m_Index = nValue;
			if (m_Index <= 0) m_Index = 0;
			bool bValue = false;
			ObdeVio.ExtFun.GetValue(m_Node, XML_ISAVE, ref bValue);
			m_IsAvg = bValue;

			string strValue = "" ;
			ObdeVio.ExtFun.GetValue(m_Node, XML_SOURCESERIAL, ref strValue);
			int value = 0;
			ObdeVio.ExtFun.GetValue(m_Node, XML_SOURCESIGNALTYPE, ref value);
			// Same as the single-argument overload, but the lookup also receives the source and
			// destination time-analysis queries.
			m_SourceSignal = Signal.FindSignal(value, strValue, iLookUpSignal, sourceTimeAnalysis, desTimeAnalysis);
		}
		/// <summary>
		/// 克隆
		/// </summary>
		/// <returns></returns>
		public YBDataSignalDeal Clone()
		{
			// MemberwiseClone is shallow, so the copy shares m_SourceSignal, m_BlockData, m_Node
			// and the same m_CalStatInfo cache object; a CalStat call on either copy overwrites
			// the statistics seen by both.
			YBDataSignalDeal dataSource = (YBDataSignalDeal)this.MemberwiseClone ();
			return dataSource;
		}
	}
}
