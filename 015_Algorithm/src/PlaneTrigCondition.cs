/*
 * Holds the settings for how data is collected and triggered, and moves them to and from XML. The
 * settings cover collection mode, trigger event type, averaging, timed-collection interval and
 * count, channel trigger limits, selected MTS channels and sample states. Save writes each setting
 * as a child element of a given node. Load walks a node's children and hands each one to SetValue,
 * which picks the field by element name. ConvertToXML and ConvertToC wrap these around a root
 * element named PlaneTrigCondition, so a string from one can be read back by the other, and Clone
 * gives a copy whose two lists are its own.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Algorithm
{
    public class PlaneTrigCondition
    {
        #region  XML格式定义

        const string XML_PlaneTrigCondition = "PlaneTrigCondition";

        #region 数据采集方式
        /// <summary>
        /// 数据采集方式
        /// </summary>
        public const int CONTINUE_COLLECT_MODE = 0;//持续采集
        public const int TIME_COLLECT_MODE = 1;//定时采集
        public const int EVENT_COLLECT_MODE = 2;//事件触发
        /// <summary>
        /// 事件类型
        /// </summary>
        public const int HANDLE_EVENT_TRIG = 0;//手动触发
        public const int MTS_EVENT_TRIG = 1;//MTS伺服触发
        public const int VALROLOR_EVENT_TRIG = 2;//疲劳触发
        /// <summary>
        /// 数据结果方式
        /// </summary>
        public const int SINGLE_DATA_TYPE = 0;//单点结果
        public const int AVERAGE_DATA_TYPE = 1;//移动平均
        const string XML_COLLECT_DATA_MODE = "CollectDataMode";
        const string XML_EVENT_MODE = "EventMode";
        const string XML_DATA_AVERAGE_TYPE = "DataAverageType";
        const string XML_DATA_AVERAGE_POINT = "DataAveragePoint";
        const string XML_DEL_MINMAX = "DelMinMax";
        /// <summary>
        /// These byte fields each hold one of the int constants above. Save writes them as plain
        /// decimal numbers and SetValue reads them back with Byte.TryParse.
        /// </summary>
        public byte m_CollectDataMode = PlaneTrigCondition.CONTINUE_COLLECT_MODE; //数据采集方式：持续采集    定时采集  事件触发
        public byte m_EventMode = PlaneTrigCondition.HANDLE_EVENT_TRIG; //持续采集时触发方式  MTS触发 和 手动触发  控件和MTS触发 定时采集时触发方式 
        //平均点数,数据结果方式:单点结果  移动平均  
        public byte m_DataAverageType = PlaneTrigCondition.SINGLE_DATA_TYPE; //数据方式：单点值  移动平均
        public bool m_DelMinMax = false;//是否剔除最大最小值
        public int m_DataAveragePoint = 10; 
        #endregion

        #region 定时采集
        const string XML_TIME_INTERVAL = "TimeInterval";
        const string XML_TIMES = "Times";
        const string XML_IS_CYCLE = "IsCycle";
        const string XML_MTS_FILE_PATH = "MTSFilePath";
        const string XML_ENABLE_HANDTRIG = "EnableHandTrig"; // 添加手动触发 20120302 ++
        public float m_TimeInterval = 10; //采集间隔
        public int m_Times = 10;//采集次数
        public bool m_IsCycle = true;//是否循环采集
        public string m_MTSFilePath;//MTS采集文件路径名称
        #endregion

        #region 事件触发

        #region  监听控件触发
        const string XML_USE_TRIG_CHAN = "UseTrigChan";
        const string XML_TRIG_GROUPID = "TrigGroupID";
        const string XML_TRIG_IP = "TrigIP";
        const string XML_TRIG_CHN = "TrigChn";
        const string XML_TRIG_CELLID = "TrigCellID";
        const string XML_TRIG_UPVALUE = "TrigUpValue";
        const string XML_TRIG_LOWVALUE = "TrigLowValue";
        //使用测试通道触发
        public bool m_UseTrigChan = true;

        //通道触发
        public int m_TrigGroupID=0;//通道ID
        public string m_TrigIP="";  //触发前端IP        
        public int m_TrigChn; //触发通道号   
        public int m_TrigCellID; //触发单元ID

        public float m_TrigUpValue = 1000; //触发上限
        public float m_TrigLowValue; //触发下限 

        #endregion
        #endregion

        #region MTS事件触发
        // 使用MTS采样状态 20120303 ++
        const string XML_USE_MTS_SAMPLE_STATUS = "UseMTSSampleStatus";      // 是否启用MTS采样状态        
        //MTS触发
        const string XML_MTS_SIGID = "MTSSIGID";//MTS信号名称            
        public string m_MTSSIGID="";
        #endregion

        #region 疲劳触发

        #endregion
        const string XML_SELMTS_SID = "SelMTSID";
        const string XML_SAMPLE_STATUS = "SampleStatus";
        const string XML_CURRENT_SAMPLE_STATUS = "CurrentSampleStatus";
        public bool m_TongbuMTSEvent = true;     // 是否同步监听MTS事件     
        public bool m_EnableHandTrig = false;
        public bool m_UseMTSSampleStatus = false;  // 是否使用MTS的采样状态，每次采样时都会改变  默认不启用
        /// <summary>
        /// Both lists start as null here and are created in the constructor. Load and SetValue
        /// append to them without a null check, so an instance must come from the constructor or
        /// Clone before it is loaded.
        /// </summary>
        public List<MTSChn> m_SelMTSID=null;
        public List<string> m_lstSampleStatus = null; // 采样状态列表
        public string m_CurSampleStatus = "";
        #endregion

        /// <summary>
        /// Together with the field initializers, this gives every string and list that Save reads a
        /// non-null value, so a new instance can be saved at once.
        /// </summary>
        public PlaneTrigCondition()
        {
            m_SelMTSID = new List<MTSChn>();
            m_MTSFilePath = "";
            m_MTSSIGID = "";
            m_lstSampleStatus = new List<string>(); // 采样状态列表
            m_CurSampleStatus = "";  // 当前采样状态，初始化为"" 保证在第一次采样时一定会采样
        }

        // 克隆
        public PlaneTrigCondition Clone()
        {

            // MemberwiseClone copies each field as it is, so the copy would still share both lists
            // with the original. The lists are replaced below: the channels are cloned one by one
            // and the sample state strings are copied over. After that, clearing or adding on one
            // object, as Load does, leaves the other unchanged.
            PlaneTrigCondition condition = (PlaneTrigCondition)MemberwiseClone();
            condition.m_SelMTSID = new List<MTSChn>();
            for (int i = 0; i < m_SelMTSID.Count; ++i)
            {
                condition.m_SelMTSID.Add(m_SelMTSID[i].Clone());
            }
            condition.m_lstSampleStatus = new List<string>();
            condition.m_lstSampleStatus.AddRange(m_lstSampleStatus);
            return condition;
        }

        //加载
        public void Load(XmlNode node)
        {

            int i = 0;
            // SetValue appends to these lists for each MTSChn and SampleStatus element, so they
            // are emptied first; otherwise loading twice would double the entries. Scalar fields
            // are not reset, so a setting whose element is missing from the node keeps its current
            // value.
            m_SelMTSID.Clear();
            m_lstSampleStatus.Clear(); // 采样状态列表
            for (i = 0; i < node.ChildNodes.Count; i++)
            {
                // The child node itself is passed along because an MTSChn element is loaded from
                // its own content, not from its inner text. Element names that match no case are
                // ignored.
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        public void Save(XmlElement node)
        {
            // Writes one child element per setting in a fixed order, then one MTSChn element per
            // selected channel and one SampleStatus element per list entry. Booleans are written
            // as 1 or 0. The node must belong to a document, since every element is created
            // through its OwnerDocument.
            XmlElement child = default(XmlElement);
            child = node.OwnerDocument.CreateElement(XML_COLLECT_DATA_MODE);
            child.InnerText = m_CollectDataMode.ToString();
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement(XML_EVENT_MODE);
            child.InnerText = m_EventMode.ToString();
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement(XML_DATA_AVERAGE_TYPE);
            child.InnerText = m_DataAverageType.ToString();
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement(XML_DATA_AVERAGE_POINT);
            child.InnerText = m_DataAveragePoint.ToString();
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement(XML_DEL_MINMAX);
            int nDel = m_DelMinMax ? 1 : 0;
            child.InnerText = nDel.ToString();
            node.AppendChild(child);

            //定时采集
            child = node.OwnerDocument.CreateElement(XML_TIME_INTERVAL);
            child.InnerText = m_TimeInterval.ToString();
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement(XML_TIMES);
            child.InnerText = m_Times.ToString();
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement(XML_IS_CYCLE);
            child.InnerText = m_IsCycle ? "1" : "0";
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement(XML_MTS_FILE_PATH);
            // Save calls ToString on the path, IP and signal strings, so these must not be null
            // when saving. The constructor and field initializers set them to empty strings.
            child.InnerText = m_MTSFilePath.ToString();
            node.AppendChild(child);

            // 组ID
            child = node.OwnerDocument.CreateElement(XML_TRIG_GROUPID);
            child.InnerText = m_TrigGroupID.ToString();
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement(XML_TRIG_IP);
            child.InnerText = m_TrigIP.ToString();
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement(XML_TRIG_CHN);
            child.InnerText = m_TrigChn.ToString();
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement(XML_TRIG_CELLID);
            child.InnerText = m_TrigCellID.ToString();
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement(XML_TRIG_UPVALUE);
            child.InnerText = m_TrigUpValue.ToString();
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement(XML_TRIG_LOWVALUE);
            child.InnerText = m_TrigLowValue.ToString();
            node.AppendChild(child);

            // 是否使用MTS采样状态 20120303 ++
            child = node.OwnerDocument.CreateElement(XML_USE_MTS_SAMPLE_STATUS);
            int bUseMTSSampleStatus = m_UseMTSSampleStatus == true ? 1 : 0;
            child.InnerText = bUseMTSSampleStatus.ToString();
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement(XML_MTS_SIGID);
            child.InnerText = m_MTSSIGID.ToString();
            node.AppendChild(child);

            //选择的MTS通道
            for (int i = 0; i < m_SelMTSID.Count; i++)
            {
                // This element name must stay equal to the "MTSChn" case in SetValue, or saved
                // channels will not load back.
                child = node.OwnerDocument.CreateElement("MTSChn");
                m_SelMTSID[i].Save(child);
                node.AppendChild(child);
            }

            for (int i = 0; i < m_lstSampleStatus.Count; i++)
            {
                // The list is saved as repeated elements with the same name, and their order in
                // the file becomes the list order on load.
                child = node.OwnerDocument.CreateElement(XML_SAMPLE_STATUS);
                child.InnerText = m_lstSampleStatus[i];
                node.AppendChild(child);
            }

            child = node.OwnerDocument.CreateElement(XML_CURRENT_SAMPLE_STATUS);
            child.InnerText = m_CurSampleStatus;
            node.AppendChild(child);

            // 使用测试通道触发
            child = node.OwnerDocument.CreateElement(XML_USE_TRIG_CHAN);
            int val = m_UseTrigChan ? 1 : 0;
            child.InnerText = val.ToString();
            node.AppendChild(child);

            // 添加手动触发 20120302 ++
            child = node.OwnerDocument.CreateElement(XML_ENABLE_HANDTRIG);
            int nEnableHandTrig = m_EnableHandTrig ? 1 : 0;
            child.InnerText = nEnableHandTrig.ToString();
            node.AppendChild(child);
        }


        //转化为XML
        public string ConvertToXML()
        {
            // The root is named after XML_PlaneTrigCondition and added to the document, which
            // gives Save an OwnerDocument to create child elements from. Only the root element's
            // outer XML is returned, with no XML declaration.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(XML_PlaneTrigCondition);
            doc.AppendChild(root);
            Save(root);
            return root.OuterXml;
        }

        //从XML中
        public bool ConvertToC(string strXML)
        {
            XmlDocument doc = ObdeVio.ExtFun.ToXmlDoc(strXML);
            XmlNode node = doc.SelectSingleNode(XML_PlaneTrigCondition);
            // If the string's top element has another name, this object is left untouched and
            // false is returned. Nothing here catches an exception from ObdeVio.ExtFun.ToXmlDoc,
            // so any it throws reaches the caller.
            if (node == null)
                return false;
            this.Load(node);
            doc = null;
            return true;
        }

        //从XML载入元素信息
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            // One scratch variable serves every 0/1 flag below. A flag is true for any nonzero
            // number, so "1" and "2" both give true. "0", empty text or non-numeric text give
            // false, because TryParse sets the variable to 0 on failure.
            int val;
            switch (strName)
            {
                case "TrigUpValue":
                    //通道触发
                    float.TryParse(strValue, out m_TrigUpValue);
                    break;
                case "TrigLowValue":
                    float.TryParse(strValue, out m_TrigLowValue);
                    break;

                case XML_DATA_AVERAGE_TYPE:
                    Byte.TryParse(strValue, out m_DataAverageType);
                    break;

                case XML_COLLECT_DATA_MODE:
                    // For example, "2" gives EVENT_COLLECT_MODE. "300" or "x" fail Byte.TryParse
                    // and give 0, which is CONTINUE_COLLECT_MODE.
                    Byte.TryParse(strValue, out m_CollectDataMode);
                    break;

                // 添加手动触发 20120302 ++
                case XML_ENABLE_HANDTRIG:
                    int.TryParse(strValue, out val);
                    this.m_EnableHandTrig = val != 0;
                    break;

                case XML_USE_MTS_SAMPLE_STATUS:
                    int.TryParse(strValue, out val);
                    this.m_UseMTSSampleStatus = val != 0;
                    break;
                case XML_MTS_SIGID:
                    //MTS触发
                    m_MTSSIGID = strValue;
                    break;
                // Each MTSChn element becomes a new channel object, filled from that element and
                // added in file order.
                case "MTSChn":
                    MTSChn chn = new MTSChn();
                    chn.Load(node);
                    m_SelMTSID.Add(chn);
                    break;
                case XML_SAMPLE_STATUS:
                    // Every SampleStatus element adds one entry, duplicates included.
                    m_lstSampleStatus.Add(strValue);
                    break;
                case XML_CURRENT_SAMPLE_STATUS:
                    m_CurSampleStatus = strValue;
                    break;

                case XML_USE_TRIG_CHAN:
                    int.TryParse(strValue, out val);
                    this.m_UseTrigChan = val != 0;
                    break;
                case XML_DEL_MINMAX:
                    int intDel;
                    int.TryParse(strValue, out intDel);
                    this.m_DelMinMax = intDel != 0;
                    break;
                //定时采集
                case XML_TIME_INTERVAL:
                    // Save writes floats with ToString and this reads them with float.TryParse,
                    // both in the current culture. A file therefore reads back as written only
                    // under culture settings with the same number format.
                    float.TryParse(strValue, out m_TimeInterval);
                    break;
                case XML_TIMES:
                    // m_Times and m_DataAveragePoint follow the same rule: unparsable text sets
                    // them to 0, not to their default of 10.
                    int.TryParse(strValue, out m_Times);
                    break;
                case XML_IS_CYCLE:
                    int.TryParse(strValue, out val);
                    this.m_IsCycle = val != 0;
                    break;
                case XML_MTS_FILE_PATH:
                    m_MTSFilePath = strValue;
                    break;

                case XML_EVENT_MODE:
                    Byte.TryParse(strValue, out m_EventMode);
                    break;
                case XML_DATA_AVERAGE_POINT:
                    int.TryParse(strValue, out m_DataAveragePoint);
                    break;
                case XML_TRIG_GROUPID:
                    int.TryParse(strValue, out m_TrigGroupID);
                    break;
                case XML_TRIG_IP:
                    m_TrigIP = strValue;
                    break;
                case XML_TRIG_CHN:
                    int.TryParse(strValue, out m_TrigChn);
                    break;
                case XML_TRIG_CELLID:
                    int.TryParse(strValue, out m_TrigCellID);
                    break;
            }
        }
    }
}
