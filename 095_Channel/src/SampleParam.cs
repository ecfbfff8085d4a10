using System;
using System.Xml;
using ObdeVio;

namespace Channel
{
    /// <summary>
    /// 通道组(仪器)的硬件采样参数：采样频率、采样方式、触发方式、块大小、延迟点数等
    /// 与仪器之间以"SampleParam"节点的xml串交换
    /// </summary>
    public class SampleParam
    {
        public const string SAMPLEPARAM = "SampleParam";
        private const string XML_SAMPLEFREQ = "SampleFreq";
        private const string XML_SAMPLEMODE = "SampleMode";
        private const string XML_SAMPLETRIGMODE = "SampleTrigMode";
        private const string XML_EXTRATRIGTYPE = "ExtraTrigType";
        private const string XML_BLOCKSIZE = "SampleBlockSize";
        private const string XML_BLOCKTYPE = "BlockType";
        private const string XML_SAMPLETIMES = "SampleTimes";
        private const string XML_DELAYPOINTS = "DelayPoints";
        private const string XML_DELAYTYPE = "DelayType";
        private const string XML_POSITIVE = "Positive";
        private const string XML_FREQUENCYMODE = "FrequencyMode";
        private const string XML_SAMPLECLKMODE = "SampleClkMode";
        private const string XML_USEHIGHSAMPLEFREQ = "UseHighSampleFreq";
        private const string XML_SAMPLEWAVEDATA = "SampleWaveData";
        private const string XML_OUTHIGH = "OutHigh";
        private const string XML_USETRIGOUT = "UseTrigOut";
        private const string XML_OUTTRIGBYMAC = "OutTrigByMac";
        private const string XML_SINGLETRIG = "SingleTrig";
        private const string XML_VALROLORJUMP = "ValrolorJump";
        private const string XML_JUMPCOUNT = "JumpCount";
        private const string XML_SAMPLEINTERVAL = "SampleInterval";

        protected float m_fltSampleFreq;      //采样频率
        protected int m_nDelayPoints;         //延迟点数

        public byte m_nSampleMode = (byte)enumSampleMode.MODE_CONTINUE;            //采样方式 1-瞬态 2-连续
        public byte m_nSampleTrigMode;        //采集触发方式
        public byte m_nExtraTrigType;         //外触发类型
        public int m_nSampleBlockSize;        //瞬态采样块大小
        public byte m_nBlockType;             //块大小的数值类型
        public int m_nSampleTimes;            //采样次数
        public byte m_DelayType;              //延迟的数值类型
        public bool m_bPositive;              //正延迟
        public byte m_nFrequencyMode;         //分析频率方式
        public byte m_nSampleClkMode;         //采样时钟方式
        public bool m_IsUseHighSampleFreq;    //使用高采样频率
        public bool m_bSampleWaveData;        //采集波形数据
        public bool m_OutHigh;                //外触发输出高电平有效
        public bool m_bUseTrigOut;            //启用触发输出
        public bool m_IsOutTrigByMac;         //由仪器输出触发
        public bool m_bSingleTrig;            //单次外触发
        public bool m_bValrolorJump;          //舵机跳变触发
        public int m_nJumpCount;              //跳变次数
        public int m_nSampleInterval;         //非波形采样时的采样间隔(秒)
        public float m_HighSampleFreq;        //高速采样频率
        public float m_HighTime;              //高速采样时长(秒)
        public float m_HighDelayTime;         //高速采样的延迟时间(秒)
        public float m_TrigTime;              //触发时间(秒)
        public bool m_bCheckAllTrigChn;       //所有通道都参与触发条件判断

        public SampleParam()
        {
            m_fltSampleFreq = 1000;
            m_nSampleBlockSize = 1024;
            m_nSampleTimes = 1;
            m_bPositive = true;
            m_OutHigh = true;
            m_bUseTrigOut = true;
            m_bSampleWaveData = true;
        }

        public float GetSampleFreq()
        {
            return m_fltSampleFreq;
        }

        public void SetSampleFreq(float fltSampleFreq)
        {
            m_fltSampleFreq = fltSampleFreq;
        }

        //瞬态采样所用的频率：使用高速采样时为高速采样频率
        public float GetInstantSampleFreq()
        {
            return m_IsUseHighSampleFreq ? m_HighSampleFreq : m_fltSampleFreq;
        }

        public int GetDelayPoints()
        {
            return m_nDelayPoints;
        }

        public void SetDelayPoints(int nDelayPoints)
        {
            m_nDelayPoints = nDelayPoints;
        }

        public void SetSampleMode(int nSampleMode)
        {
            m_nSampleMode = (byte)nSampleMode;
        }

        public void SetSampleTrigMode(int nTrigMode)
        {
            m_nSampleTrigMode = (byte)nTrigMode;
        }

        //是否连续采样
        public bool IsContinueSample()
        {
            return m_nSampleMode == (int)enumSampleMode.MODE_CONTINUE;
        }

        public SampleParam Clone()
        {
            return (SampleParam)MemberwiseClone();
        }

        public void Save(XmlElement node)
        {
            AddChild(node, XML_SAMPLEFREQ, m_fltSampleFreq.ToString());
            AddChild(node, XML_SAMPLEMODE, m_nSampleMode.ToString());
            AddChild(node, XML_SAMPLETRIGMODE, m_nSampleTrigMode.ToString());
            AddChild(node, XML_EXTRATRIGTYPE, m_nExtraTrigType.ToString());
            AddChild(node, XML_BLOCKSIZE, m_nSampleBlockSize.ToString());
            AddChild(node, XML_BLOCKTYPE, m_nBlockType.ToString());
            AddChild(node, XML_SAMPLETIMES, m_nSampleTimes.ToString());
            AddChild(node, XML_DELAYPOINTS, m_nDelayPoints.ToString());
            AddChild(node, XML_DELAYTYPE, m_DelayType.ToString());
            AddChild(node, XML_POSITIVE, m_bPositive.ToString());
            AddChild(node, XML_FREQUENCYMODE, m_nFrequencyMode.ToString());
            AddChild(node, XML_SAMPLECLKMODE, m_nSampleClkMode.ToString());
            AddChild(node, XML_USEHIGHSAMPLEFREQ, m_IsUseHighSampleFreq.ToString());
            AddChild(node, XML_SAMPLEWAVEDATA, m_bSampleWaveData.ToString());
            AddChild(node, XML_OUTHIGH, m_OutHigh.ToString());
            AddChild(node, XML_USETRIGOUT, m_bUseTrigOut.ToString());
            AddChild(node, XML_OUTTRIGBYMAC, m_IsOutTrigByMac.ToString());
            AddChild(node, XML_SINGLETRIG, m_bSingleTrig.ToString());
            AddChild(node, XML_VALROLORJUMP, m_bValrolorJump.ToString());
            AddChild(node, XML_JUMPCOUNT, m_nJumpCount.ToString());
            AddChild(node, XML_SAMPLEINTERVAL, m_nSampleInterval.ToString());
        }

        public void Load(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        protected void SetValue(string strName, string strValue)
        {
            switch (strName)
            {
                case XML_SAMPLEFREQ: Single.TryParse(strValue, out m_fltSampleFreq); break;
                case XML_SAMPLEMODE: Byte.TryParse(strValue, out m_nSampleMode); break;
                case XML_SAMPLETRIGMODE: Byte.TryParse(strValue, out m_nSampleTrigMode); break;
                case XML_EXTRATRIGTYPE: Byte.TryParse(strValue, out m_nExtraTrigType); break;
                case XML_BLOCKSIZE: Int32.TryParse(strValue, out m_nSampleBlockSize); break;
                case XML_BLOCKTYPE: Byte.TryParse(strValue, out m_nBlockType); break;
                case XML_SAMPLETIMES: Int32.TryParse(strValue, out m_nSampleTimes); break;
                case XML_DELAYPOINTS: Int32.TryParse(strValue, out m_nDelayPoints); break;
                case XML_DELAYTYPE: Byte.TryParse(strValue, out m_DelayType); break;
                case XML_POSITIVE: Boolean.TryParse(strValue, out m_bPositive); break;
                case XML_FREQUENCYMODE: Byte.TryParse(strValue, out m_nFrequencyMode); break;
                case XML_SAMPLECLKMODE: Byte.TryParse(strValue, out m_nSampleClkMode); break;
                case XML_USEHIGHSAMPLEFREQ: Boolean.TryParse(strValue, out m_IsUseHighSampleFreq); break;
                case XML_SAMPLEWAVEDATA: Boolean.TryParse(strValue, out m_bSampleWaveData); break;
                case XML_OUTHIGH: Boolean.TryParse(strValue, out m_OutHigh); break;
                case XML_USETRIGOUT: Boolean.TryParse(strValue, out m_bUseTrigOut); break;
                case XML_OUTTRIGBYMAC: Boolean.TryParse(strValue, out m_IsOutTrigByMac); break;
                case XML_SINGLETRIG: Boolean.TryParse(strValue, out m_bSingleTrig); break;
                case XML_VALROLORJUMP: Boolean.TryParse(strValue, out m_bValrolorJump); break;
                case XML_JUMPCOUNT: Int32.TryParse(strValue, out m_nJumpCount); break;
                case XML_SAMPLEINTERVAL: Int32.TryParse(strValue, out m_nSampleInterval); break;
            }
        }

        //转换为xml串
        public string ConvertToXML()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(SAMPLEPARAM);
            doc.AppendChild(root);
            Save(root);
            return root.OuterXml;
        }

        //由xml串装载，没有SampleParam节点时返回false
        public bool LoadXML(string strXML)
        {
            XmlNode root = ExtFun.ToXmlDoc(strXML).SelectSingleNode(SAMPLEPARAM);
            if (root == null)
                return false;
            Load(root);
            return true;
        }

        private static void AddChild(XmlElement node, string strName, string strValue)
        {
            XmlElement ele = node.OwnerDocument.CreateElement(strName);
            ele.InnerText = strValue;
            node.AppendChild(ele);
        }
    }
}
