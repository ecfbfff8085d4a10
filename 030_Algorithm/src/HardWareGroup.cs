/*
 * Represents a group of hardware acquisition algorithms. It records which channel group, machine
 * IP and instrument type its data comes from, along with the stored data byte size, the save type
 * and whether it is bound to an instrument. These values are saved to XML, copied on Clone,
 * compared for equality and refreshed from a ChannelGroup in InitHardGroup. Most operations fan
 * out to each member that is a DHHardwareAlgorithm. The data-editing, reading and sizing methods
 * return false, 0 or null for subclasses to override. Loading takes two passes: LoadGroup restores
 * the group fields, then LoadGroupEx hands saved destination-signal settings to the matching
 * algorithms.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using Channel;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 数据采集仪系统算法组
    /// </summary>
    public class HardWareGroup: Group
    {
        public const string XML_GROUPCHANNELID = "GroupChannelID";
        /// <summary>
        /// Saved group files are read by this exact element name. It differs from
        /// DHHardwareAlgorithm.XML_MACHINEIP, so the two constants are not interchangeable.
        /// </summary>
        public const string XML_MACHINEIP = "MacineIP";
        public const string XML_ASSICATEINSTR = "AssicateInstrument";
        protected const string XML_DATABYTESIZE = "DataByteSize";
        protected const string XML_SAVETYPE = "SaveType";
        public const string XML_INSTRUMENTTYPE = "InstrumentType";

        /// <summary>
        /// 本地硬件采集组是否绑定仪器
        /// </summary>
        protected bool m_bAssicateInstr = true;
        /// <summary>
        /// 本地硬件采集一个采集组
        /// </summary>
        protected int m_nChannelGroupID;
        /// <summary>
        /// 硬件采集所在一台机器的IP, 主要用于远程计算
        /// </summary>
        protected string m_strMachineIP;
        /// <summary>
        /// 仪器类型
        /// </summary>
        protected int m_nInstrumentType;

        /// <summary>
        /// Bytes per stored value and storage type code. The constructor defaults are 2 and 0, and
        /// InitHardGroup replaces them with the channel group's GetSaveBytes and GetDataType.
        /// </summary>
        protected int m_nDataByteSize;
        protected int m_nSaveType;

        /// <summary>
        /// m_bAssicateInstr is not reset here and keeps its initializer value of true.
        /// </summary>
        public HardWareGroup()
        {
            m_nDataByteSize = 2;
            m_nSaveType = 0;
            m_nChannelGroupID = 0;
            m_strMachineIP = "";
            m_nInstrumentType = 0;

        }

        public int GetChannelGroupID()
        {
            return m_nChannelGroupID;
        }

        public string GetMachineIP()
        {
            return m_strMachineIP;
        }

        public int GetSaveType()
        {
            return m_nSaveType;
        }

        public bool IsAssicateInstr()
        {
            return m_bAssicateInstr;
        }

        //保存算法到Xml文件中
        public override void SaveGroup(XmlElement node)
        {
            // The base content is written first, then the six group fields as child elements that
            // LoadGroup reads back by the same names.
            base.SaveGroup(node);
            ExtFun.AddChild(node, XML_DATABYTESIZE, m_nDataByteSize);
            ExtFun.AddChild(node, XML_SAVETYPE, m_nSaveType);
            ExtFun.AddChild(node, XML_MACHINEIP, m_strMachineIP);
            ExtFun.AddChild(node, XML_GROUPCHANNELID, m_nChannelGroupID);
            ExtFun.AddChild(node, XML_INSTRUMENTTYPE, m_nInstrumentType);
            ExtFun.AddChild(node, XML_ASSICATEINSTR, m_bAssicateInstr);
        }

        public override void LoadGroup(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Unlike DHHardwareAlgorithm.LoadDHAlgorithm, the base loader runs first here and the
            // group fields are read afterwards.
            base.LoadGroup(node, strDirectory, bNew, bOnLine);

            ExtFun.GetValue(node, XML_MACHINEIP, ref m_strMachineIP);
            ExtFun.GetValue(node, XML_SAVETYPE, ref m_nSaveType);
            ExtFun.GetValue(node, XML_DATABYTESIZE, ref m_nDataByteSize);
            ExtFun.GetValue(node, XML_GROUPCHANNELID, ref m_nChannelGroupID);
            ExtFun.GetValue(node, XML_INSTRUMENTTYPE, ref m_nInstrumentType);
            ExtFun.GetValue(node, XML_ASSICATEINSTR, ref m_bAssicateInstr);
        }

        //由于把设置类全部转换为按通道绑定，一个算法的多个源信号可能属于不同通道
        public void LoadGroupEx(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Only algorithm elements with the type attribute and the channel ID, group ID and IP
            // elements are used. Each is matched to an existing algorithm by algorithm type and
            // channel ID alone, and elements with no match are skipped. The algorithms and their
            // signals must already exist, as after LoadGroup, or nothing is matched.
            XmlNode childnode = null;
            //如果能找到信号对象
            for (int i = 0; i < node.ChildNodes.Count; ++i)
            {
                childnode = node.ChildNodes[i];
                if (childnode.Name != XML_ALGORITHM)
                {
                    continue;
                }
                XmlNode xmlNode_AlgType = childnode.Attributes.GetNamedItem(DHAlgorithm.XML_ALG_TYPE);
                XmlNode xmlNode_ChannelID = childnode.SelectSingleNode(DHHardwareAlgorithm.XML_CHANNELID);
                XmlNode xmlNode_GroupID = childnode.SelectSingleNode(DHHardwareAlgorithm.XML_CHANGROUPID);
                XmlNode xmlNode_IP = childnode.SelectSingleNode(DHHardwareAlgorithm.XML_MACHINEIP);
                if (xmlNode_AlgType != null && xmlNode_ChannelID != null
                    && xmlNode_GroupID != null && xmlNode_IP != null)
                {
                    int nAlgType = ExtFun.ToInt(xmlNode_AlgType.InnerText);
                    int nChannelGroupID = ExtFun.ToInt(xmlNode_GroupID.InnerText);
                    int nChannelID = ExtFun.ToInt(xmlNode_ChannelID.InnerText);
                    string strNewIP = xmlNode_IP.InnerText;
                    DHHardwareAlgorithm calg = FindHardwareAlgorithm(nAlgType, nChannelID);
                    if (calg != null)
                    {
                        calg.LoadDHAlgorithmEx(childnode, strDirectory, bNew, bOnLine);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first algorithm in list order that has the given type and is a
        /// DHHardwareAlgorithm on the given channel, or null.
        /// </summary>
        protected DHHardwareAlgorithm FindHardwareAlgorithm(int nAlgType, int nChannelID)
        {
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                if (m_Algorithms[i].GetAlgorithmType() == nAlgType)
                {
                    DHHardwareAlgorithm calg = m_Algorithms[i] as DHHardwareAlgorithm;
                    if (calg != null)
                    {
                        if (calg.GetChannelID() == nChannelID)
                        {
                            return calg;
                        }
                    }
                }
            }
            return null;
        }

        //克隆组
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // After the base clone, the six group fields are copied so the clone keeps the same
            // hardware binding and storage settings.
            HardWareGroup cloneGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as HardWareGroup;

            cloneGroup.m_nChannelGroupID = this.m_nChannelGroupID;
            cloneGroup.m_strMachineIP = this.m_strMachineIP;
            cloneGroup.m_nDataByteSize = this.m_nDataByteSize;
            cloneGroup.m_nSaveType = this.m_nSaveType;
            cloneGroup.m_nInstrumentType = this.m_nInstrumentType;
            cloneGroup.m_bAssicateInstr = this.m_bAssicateInstr;

            return cloneGroup;
        }

        public virtual void InitHardGroup(ChannelGroup channelgroup)
        {
            // Copies identity and storage settings from the channel group. Each hardware algorithm
            // then re-applies the group's sampling parameters to its destination signals through
            // ReSetSampleParam.
            this.m_bAssicateInstr = channelgroup.IsAssicateInstrument();
            this.m_nChannelGroupID = channelgroup.GetChannelGroupID();
            this.m_strMachineIP = channelgroup.GetMachineIP();
            this.m_nInstrumentType = channelgroup.GetInstrumentType();
            this.m_nDataByteSize = channelgroup.GetSaveBytes();
            this.m_nSaveType = channelgroup.GetDataType();

            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                DHHardwareAlgorithm calg = m_Algorithms[i] as DHHardwareAlgorithm;
                if (calg != null)
                {
                    calg.ReSetSampleParam(channelgroup);
                }
            }
        }
        //更改通道组ID，数据存到另一个文件里
        public virtual bool ChangeChannelGroupID(int nOldChannelGroupID, string strIP,int nNewChannelGroupID, string strNewIP)
        {
            //如果是非绑定仪器的组，那么不需要更改
            if (!this.m_bAssicateInstr)
            {
                return false;
            }
            // The old group ID and the old IP must both match. Example: a group with ID 3 moves to
            // nNewChannelGroupID only when nOldChannelGroupID is 3 and strIP equals its current
            // IP; otherwise false is returned and nothing changes.
            if(this.m_nChannelGroupID == nOldChannelGroupID && strIP == this.m_strMachineIP)
            {
                // The group and its algorithms take both the new ID and strNewIP.
                this.m_nChannelGroupID = nNewChannelGroupID;
                this.m_strMachineIP = strNewIP;

                for (int i = 0; i < m_Algorithms.Count; i++)
                {
                    DHHardwareAlgorithm calg = m_Algorithms[i] as DHHardwareAlgorithm;
                    if(calg != null)
                    {
                        calg.ChangeChannelGroupID(nNewChannelGroupID, strNewIP);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The remaining virtual operations are placeholders at this level. Reading returns 0,
        /// processing and event firing do nothing, CreateDHAlgorithm returns null, and the
        /// intercept, resample, delete and combine operations return false. Subclasses such as
        /// WiFiGroup override the ones they support.
        /// </summary>
        public virtual int ReadSampleDataFromFile(int teamID, int nIndex, int nInstantIndex, long nStart, int nCount, ref SampleData sampledata)
        {
            return 0;
        }

        public virtual void CalProcessData()
        {

        }


        public virtual void FireAllAlgDataChangeEvent()
        {

        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            return null;
        }
        //截取数据
        public virtual bool Intercept(int nInstantIndex, double dbStart, double dbEnd, bool bInner, 
            Action<string> eventstring)
        {
            return false;
        }

        public virtual bool IntercepteOwnData(float fltSampleFreq, List<DATAPOS> lstPos, 
            Action<string> eventstring)
        {
            return false;
        }

        //在通道采样率改变或窗口最大化后，自动从新采样
        public virtual bool ResampleData(float fltSourFreq, float fltReSampleFreq, int nInstantIndex, 
            double dbStart, double dbEnd, bool bAllInstant,bool bContinueSample, Action<string> eventstring)
        {
            return false;
        }

        public virtual bool DeleteData(float fltSampleFreq, double dbStart, double dbEnd, 
            Action<string> eventstring)
        {
            return false;
        }

        public virtual bool DeleteOwnData(float fltSampleFreq, double dbStart, double dbEnd, 
            Action<string> eventstring)
        {
            return false;
        }

        public virtual bool DeleteData(float fltSampleFreq, List<Start_End> lstStartEnd,  
            Action<string> eventstring)
        {
            return false;
        }

        public virtual bool CombineData(Group combineGroup, long saveStartPos)
        {
            return false;
        }

        public virtual void PrePareRebackData(bool bKeepSample)
        { 
            // Forwards to each member that is a DHHardwareAlgorithm. RebackDataEnd below ends the
            // same sequence and, unlike this method, cannot be overridden.
            for(int i = 0 ; i < m_Algorithms.Count ; ++ i)
            {
                DHHardwareAlgorithm calg = m_Algorithms[i] as DHHardwareAlgorithm;
                if(calg != null)
                {
                    calg.PrePareRebackData(bKeepSample);
                }
            }
        }

        public void RebackDataEnd()
        {
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                DHHardwareAlgorithm calg = m_Algorithms[i] as DHHardwareAlgorithm;
                if (calg != null)
                {
                    calg.RebackDataEnd();
                }
            }
        }

        public override bool IsSameParamGroup(Group group)
        {
            // Adds the group fields to the base comparison. The group type is not checked here,
            // unlike in IsSameGroup.
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            HardWareGroup hardgroup = group as HardWareGroup;
            if(hardgroup == null)
            {
                return false;
            }
            if (hardgroup.m_bAssicateInstr != this.m_bAssicateInstr
                || hardgroup.m_nChannelGroupID != this.m_nChannelGroupID
                || hardgroup.m_strMachineIP != this.m_strMachineIP
                || hardgroup.m_nInstrumentType != this.m_nInstrumentType)
            {
                return false;
            }
            return true;
        }

        public bool IsSameGroup(HardWareGroup hardgroup)
        {
            // Compares binding, group ID, IP, instrument type and group type, without the base
            // comparison. hardgroup must not be null, since its fields are read directly.
            if (hardgroup.m_bAssicateInstr != this.m_bAssicateInstr
                || hardgroup.m_nChannelGroupID != this.m_nChannelGroupID
                || hardgroup.m_strMachineIP != this.m_strMachineIP
                || hardgroup.m_nInstrumentType != this.m_nInstrumentType
                || hardgroup.GroupType != m_GroupType)
            {
                return false;
            }
            return true;
        }

        public void OneInstantSampleEnd()
        {
            // Forwards the end-of-sample notification to each hardware algorithm in list order.
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                DHHardwareAlgorithm calg = m_Algorithms[i] as DHHardwareAlgorithm;
                if (calg != null)
                {
                    calg.OneInstantSampleEnd();
                }
            }
        }

        /// <summary>
        /// Empty at this level. DHHardwareAlgorithm.SaveFileHeader delegates here, so subclasses
        /// decide what a header save does.
        /// </summary>
        public virtual void SaveFileHeader(int bCorectSaveFlag)
        {
        }

        /// <summary>
        /// Base defaults: every group is valid and needs 0 bytes per second of saving until a
        /// subclass overrides these methods.
        /// </summary>
        public virtual bool IsValid()
        {
            return true;
        }

        public virtual Int64 GetOneSecondNeedSaveBytes()
        {
            return 0;
        }
    }
}
