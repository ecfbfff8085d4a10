/*
 * Holds the settings that end data storage for a channel: a trigger type number, a main time
 * condition, a signal time condition used for the CYCSTOP trigger, level and IO-input trigger
 * lists, and a list of per-group time conditions. Clone makes a copy whose lists and condition
 * objects are separate from the original's. Save writes every setting as child elements of a given
 * XML element. Load empties the lists and hands each child node to SetValue, which matches it by
 * element name. The remaining methods take a TimeCondition chosen by the caller, often through
 * GetTeamCondition, plus a trigger type. They forward the call either to that condition or, for
 * CYCSTOP, to the signal condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Algorithm;

namespace Channel
{
    /// <summary>
    /// 通道记录结束参数
    /// </summary>
    public partial class EndStoreParam
    {
        #region 参数
        //XML中的节点名称定义
        public const string ENDSTOREPARAM = "EndStoreParam";
        /// <summary>
        /// These are element names written by Save and matched by SetValue. Renaming one stops
        /// files saved under the old name from being read back, because SetValue skips unmatched
        /// elements without any error.
        /// </summary>
        public const string TRIGGERTYPE = "TriggerType";
        public const string XML_NEWRUN = "NewRun";

        protected int m_TriggerType; //8(0-时间，1-绝对电平，2-相对电平，3-连续存储，4-系统单触发，5-多级触发，6-时控触发)

        /// <summary>
        /// In the shown code this list is filled only by Load and Clone; the constructor leaves it
        /// empty. Save writes one LevelTrigCondition element per entry.
        /// </summary>
        public List<LevelTrigCondition> m_lstSignalTrig;          //时间，信号电平(1按时间长度结束存储; 2按信号电平结束存储;)    
        public List<IOInputTrigCondition> m_InputTrigSignal;      //硬件扩展IO输入触发条件

        protected TimeCondition m_TimeCondition;                  //正常条件下的时间触发
        /// <summary>
        /// Every method below that takes a trigger type uses this object instead of the caller's
        /// TimeCondition when the trigger type is TRIGSET.CYCSTOP.
        /// </summary>
        protected TimeSignalCondition m_TimeSignalCondition;      //信号触发条件或cycstop触发条件
        public bool m_bNewRun;                                    //是否需要重新启动

        /// <summary>
        /// Indexed by group id. The constructor fills it with seven entries, but GetTeamCondition
        /// never returns entry 0, because id 0 maps to m_TimeCondition.
        /// </summary>
        protected List<TimeCondition> m_TeamTimeCondition;        //组的时间触发条件
        #endregion

        #region 属性
        /// <summary>
        /// Plain accessor with no range check. Any int set here or parsed by Load is stored and
        /// saved as is.
        /// </summary>
        public int TriggerType
        {
            get { return m_TriggerType; }
            set { m_TriggerType = value; }
        }
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public EndStoreParam()
        {
            m_InputTrigSignal = new List<IOInputTrigCondition>();

            m_TeamTimeCondition = new List<TimeCondition>();

            // This call runs after the team list exists but before m_TimeCondition and
            // m_TimeSignalCondition are assigned, so during the call those two fields are still
            // null.
            ResetAllTimeCondition();

            m_TriggerType = 0;
            m_lstSignalTrig = new List<LevelTrigCondition>();

            m_TimeCondition = new TimeCondition();

            m_TimeSignalCondition = new TimeSignalCondition();

            m_bNewRun = false;

            //初始化组时间信号参数
            for (int i = 0; i < 7; i++)
            {
                // Seven default group conditions, ids 0 to 6. Load replaces them only when the XML
                // holds GroupTimeCondition elements.
                TimeCondition condition = new TimeCondition();
                m_TeamTimeCondition.Add(condition);
            }
        }

        /// <summary>复制函数</summary>
        /// <returns>EndStoreParam</returns>
        public EndStoreParam Clone()
        {
            // MemberwiseClone copies m_TriggerType and m_bNewRun by value but leaves every
            // reference field shared with this object, so each reference field is replaced below.
            // A reference field added later needs the same treatment, or the copy and the original
            // will share it.
            EndStoreParam result = (EndStoreParam)this.MemberwiseClone();

            result.m_TimeCondition = m_TimeCondition.Clone();

            result.m_TimeSignalCondition = m_TimeSignalCondition.Clone();

            // The new empty lists are filled with per-element clones, so adding to or removing
            // from the copy's lists leaves the original's lists unchanged.
            result.m_lstSignalTrig = new List<LevelTrigCondition>();
            result.m_InputTrigSignal = new List<IOInputTrigCondition>();

            //Clone组参数
            result.m_TeamTimeCondition = new List<TimeCondition>();

            foreach (LevelTrigCondition condition in m_lstSignalTrig)
            {
                result.m_lstSignalTrig.Add(condition.Clone());
            }

            foreach (IOInputTrigCondition condition in m_InputTrigSignal)
            {
                result.m_InputTrigSignal.Add(condition.Clone());
            }

            foreach (TimeCondition condition in m_TeamTimeCondition)
            {
                result.m_TeamTimeCondition.Add(condition.Clone());
            }

            return result;
        }

        /// <summary> 保存函数 </summary>
        /// <param name="node">XmlNode</param>
        public void Save(XmlElement node)
        {
            XmlElement subnode;

            // Children are written in a fixed order: TriggerType, TimeCondition,
            // TimeSignalCondition, NewRun, then one element per list entry. Load matches elements
            // by name, so the only order it depends on is document order within each list.
            subnode = node.OwnerDocument.CreateElement(TRIGGERTYPE);
            subnode.InnerText = m_TriggerType.ToString();
            node.AppendChild(subnode);

            subnode = node.OwnerDocument.CreateElement("TimeCondition");
            m_TimeCondition.Save(subnode);
            node.AppendChild(subnode);

            XmlElement nChildNode = node.OwnerDocument.CreateElement("TimeSignalCondition");
            m_TimeSignalCondition.Save(nChildNode);
            node.AppendChild(nChildNode);

            XmlElement newRunNode = node.OwnerDocument.CreateElement(XML_NEWRUN);
            // bool.ToString writes True or False, which bool.TryParse in SetValue reads back.
            newRunNode.InnerText = m_bNewRun.ToString();
            node.AppendChild(newRunNode);

            for (int i = 0; i < m_lstSignalTrig.Count; i++)
            {
                subnode = node.OwnerDocument.CreateElement("LevelTrigCondition");
                m_lstSignalTrig[i].Save(subnode);
                node.AppendChild(subnode);
            }

            for (int i = 0; i < m_InputTrigSignal.Count; i++)
            {
                subnode = node.OwnerDocument.CreateElement("IOInputTrigCondition");
                m_InputTrigSignal[i].Save(subnode);
                node.AppendChild(subnode);
            }

            // Every team entry is written, including entry 0, which GetTeamCondition never
            // returns. With the constructor's defaults the file gets seven GroupTimeCondition
            // elements, and Load restores the same count.
            for (int i = 0; i < m_TeamTimeCondition.Count; i++)
            {
                subnode = node.OwnerDocument.CreateElement("GroupTimeCondition");
                m_TeamTimeCondition[i].Save(subnode);
                node.AppendChild(subnode);
            }
        }
        /// <summary> 读取函数 </summary>
        /// <param name="node">XmlNode</param>
        public void Load(XmlNode node)
        {
            // These two lists are emptied before reading. When the node holds GroupTimeCondition
            // elements, m_TeamTimeCondition is emptied as well, so the loaded entries replace the
            // existing ones in document order. TimeCondition and TimeSignalCondition are loaded into
            // the existing objects in place.
            m_lstSignalTrig.Clear();
            m_InputTrigSignal.Clear();
            // SelectSingleNode with a bare name looks only at direct children. If there is no
            // GroupTimeCondition child, the current team list, such as the seven defaults, stays
            // as it is. If there are, say, three, the list ends with three entries and
            // GetTeamCondition falls back to m_TimeCondition for ids 3 and up.
            if (node.SelectSingleNode("GroupTimeCondition") != null)
            {
                m_TeamTimeCondition.Clear();
            }
            // Every child node is passed on, including text and comment nodes. Their names, such
            // as #text, match no case in SetValue and are ignored, as are unknown element names.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        /// <summary>
        /// 读取属性配置文件中存储结束相关参数的值
        /// </summary>
        /// <param name="node">XML节点</param>
        /// <param name="strName">节点名称</param>
        /// <param name="strValue">节点值</param>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case XML_NEWRUN:
                    // TryParse writes false or 0 to the field when the text does not parse. A
                    // malformed value therefore overwrites the previous setting instead of keeping
                    // it.
                    bool.TryParse(strValue, out m_bNewRun);
                    break;
                case TRIGGERTYPE:
                    int.TryParse(strValue, out m_TriggerType);
                    break;
                case "TimeCondition":
                    // Loaded into the existing object rather than a new one, so code already
                    // holding a reference to m_TimeCondition sees the loaded values.
                    m_TimeCondition.Load(node);
                    break;
                case "TimeSignalCondition":
                    m_TimeSignalCondition.Load(node);
                    break;
                case "LevelTrigCondition":
                    {
                        // Each list entry is a new object appended in document order. Load emptied
                        // the list first, so loading twice does not double the entries.
                        LevelTrigCondition levelTrigCondition = new LevelTrigCondition();
                        levelTrigCondition.Load(node);
                        m_lstSignalTrig.Add(levelTrigCondition);
                        break;
                    }
                case "IOInputTrigCondition":
                    {
                        IOInputTrigCondition iOTrigCondition = new IOInputTrigCondition();
                        iOTrigCondition.Load(node);
                        m_InputTrigSignal.Add(iOTrigCondition);
                        break;
                    }
                case "GroupTimeCondition":
                    {
                        TimeCondition timeCondition = new TimeCondition();
                        timeCondition.Load(node);
                        m_TeamTimeCondition.Add(timeCondition);
                        break;
                    }
            }
        }

        #region 触发参数统一接口

        /// <summary>根据组ID得到组触发参数</summary>
        /// <param name="teamID">groupID</param>
        /// <returns>TimeCondition</returns>
        public TimeCondition GetTeamCondition(int teamID)
        {
            // Id 0 and any id past the end of the team list both yield the main m_TimeCondition.
            // With the seven default entries, id 3 returns m_TeamTimeCondition[3] and id 9 returns
            // m_TimeCondition. A negative id passes both checks, and the list indexer throws
            // ArgumentOutOfRangeException.
            if (teamID == 0)
            {
                return m_TimeCondition;
            }

            if (teamID >= m_TeamTimeCondition.Count)
            {
                return m_TimeCondition;
            }

            return m_TeamTimeCondition[teamID];
        }

        #region 定时触发参数

        /// <summary>得到定时触发参数</summary>
        /// <returns>DateTime</returns>
        public DateTime GetEndTrigTime()
        {
            // Always reads the main condition, never a group entry or the signal condition,
            // whatever the trigger type.
            return m_TimeCondition.m_TrigTime;
        }

        /// <summary> 设置定时触发参数 </summary>
        /// <param name="time">DateTime</param>
        public void SetEndTrigTime(DateTime time)
        {
            // Only the main condition changes. Group entries keep their own trigger times.
            m_TimeCondition.m_TrigTime = time;
        }
        #endregion
        #region 时间触发参数
        /// <summary> 获取正常条件下的结束存储触发时间类型 </summary>
        /// <returns>TimeCondition.TIMETYPE_DATE ( = 0)-日期_绝对时间 
        /// TimeCondition.TIMETYPE_TIMEAFTERTRIG( = 1)_Trig之后的时间
        /// TimeCondition.TIMETYPE_RECORDTIME ( = 2)-记录时间 </returns>
        public int GetTimeType()
        {
            // Returns only the main condition's time type. A group's type has to be read from the
            // condition returned by GetTeamCondition.
            return m_TimeCondition.GetTimeType();
        }

        /// <summary> 设置正常条件下的结束存储触发时间类型 </summary>
        /// <param name="nType">TimeCondition.TIMETYPE_DATE ( = 0)-日期_绝对时间 
        /// TimeCondition.TIMETYPE_TIMEAFTERTRIG( = 1)_Trig之后的时间
        /// TimeCondition.TIMETYPE_RECODETIME ( = 2)-记录时间 </param>
        public void SetTimeType(int nType)
        {
            m_TimeCondition.SetTimeType(nType);
        }

        /// <summary> 获取State触发时间的参数 </summary>
        /// <param name="condition"> TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <returns>值 - float</returns>
        public float GetCycStopStoreParamValue(TimeCondition condition, int triggerType)
        {
            // For CYCSTOP the condition argument is never touched, so it may be null. For any
            // other trigger type a null condition throws NullReferenceException. The same rule
            // holds for every method below that takes a condition and a trigger type.
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                return m_TimeSignalCondition.GetValue();
            }

            return condition.GetValue();
        }

        /// <summary> 设置State触发时间的参数 </summary>
        /// <param name="condition"> TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <param name="value"> cycStopStoreValue</param>
        public void SetCycStopStoreValue(TimeCondition condition, int triggerType, float value)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                // A value set under CYCSTOP goes only to the signal condition. Reading it back
                // with another trigger type returns the caller's condition's value instead.
                m_TimeSignalCondition.SetValue(value);
            }
            else
            {
                condition.SetValue(value);
            }
        }

        /// <summary> 获取State触发时间的参数(获得对应的点数) </summary>
        /// <param name="condition"> TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <returns>值 - long</returns>
        public long GetCycStopStoreBlockSize(TimeCondition condition, int triggerType, float sampleFreq)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                // The block size comes from whichever condition is chosen, so the same sampleFreq
                // can give different sizes for CYCSTOP and for other trigger types.
                return m_TimeSignalCondition.GetBlockSize(sampleFreq);
            }

            return condition.GetBlockSize(sampleFreq);
        }

        /// <summary>获得cycStop触发的插值位置值对应的DOT,0-整数，1-20%，2-40%，3-60%，4-80%</summary>
        /// <param name="condition">TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="fltValue">值</param>
        /// <returns>GetSecondeDot</returns>
        public long GetCycStopStoreSecondeDot(TimeCondition condition, int triggerType, float sampleFreq, float fltValue)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                return m_TimeSignalCondition.GetSecondeDot(sampleFreq, fltValue);
            }

            return condition.GetSecondeDot(sampleFreq, fltValue);
        }

        /// <summary> 获得条件的字符串形式 </summary>
        /// <param name="condition"> TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <returns>GetStringBytype</returns>
        public string GetCycStopStoreStringBytype(TimeCondition condition, int triggerType)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                return m_TimeSignalCondition.GetStringBytype();
            }

            return condition.GetStringBytype();
        }

        #endregion

        /// <summary>根据类型计算Stop对应的绝对点数</summary>
        /// <param name="condition">TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <param name="startpos">开始点数(绝对点数)</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="dataCollect">SampleDataCollect(默认为null)</param>
        /// <param name="nInstantIndex">瞬态解码时使用</param>
        /// <returns>计算出来的stop对应的结束点数</returns>
        public long GetStopCount(TimeCondition condition, int triggerType,
            long startpos, float sampleFreq, SampleDataCollect dataCollect, int nInstantIndex)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                // The CYCSTOP path computes from the start position and frequency only.
                // dataCollect and nInstantIndex are not passed on and have no effect there.
                return m_TimeSignalCondition.GetStopCount(startpos, sampleFreq);
            }

            return condition.GetStopCount(startpos, sampleFreq, dataCollect, nInstantIndex);
        }

        /// <summary>根据类型计算通道数据结束存储的绝对点数</summary>
        /// <returns>long</returns>
        /// <param name="condition">TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <param name="startpos">开始点数(绝对点数)</param>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="delayCount">记录延迟</param>
        /// <param name="bNativeDelay">是否是配置文件触发 0-不是 1-是(延迟时间)</param>
        /// <param name="dataCollect">SampleDataCollect(默认为null)</param>
        /// <param name="nInstantIndex">瞬态解码时使用</param>
        public long GetDelayStopCount(TimeCondition condition, int triggerType,
            long startpos, float sampleFreq, int delayCount, bool bNativeDelay,
            SampleDataCollect dataCollect, int nInstantIndex)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                // As in GetStopCount, dataCollect and nInstantIndex are dropped on the CYCSTOP
                // path, while delayCount and bNativeDelay reach both targets.
                return m_TimeSignalCondition.GetDelayStopCount(startpos, sampleFreq, delayCount, bNativeDelay);
            }

            return condition.GetDelayStopCount(startpos, sampleFreq, delayCount, bNativeDelay,
                dataCollect, nInstantIndex);
        }

        #region timecondition Get && Set
        /// <summary>根据类型得到采样时间的单位（us,ns,S...)或采样点数</summary>
        /// <param name="condition"> TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <returns>int</returns>
        public int GetValueType(TimeCondition condition, int triggerType)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                return m_TimeSignalCondition.GetValueType();
            }

            return condition.GetValueType();
        }

        /// <summary> 根据类型设置采样时间的单位（us,ns,S...)或采样点数 </summary>
        /// <param name="condition"> TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <param name="valueType">值</param>
        public void SetValueType(TimeCondition condition, int triggerType, int valueType)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                // Like SetCycStopStoreValue, this updates only one of the two targets, so the main
                // or group condition keeps its old value type while CYCSTOP is in use.
                m_TimeSignalCondition.SetValueType(valueType);
            }
            else
            {
                condition.SetValueType(valueType);
            }
        }

        /// <summary> 根据类型获取当前的Stop/End trigger主要信息</summary>
        /// <param name="condition"> TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <returns>string</returns>
        public string GetTimeStopInfo(TimeCondition condition, int triggerType)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                // The text describes whichever condition the trigger type selects, so switching
                // trigger type changes the info shown even when no setting changed.
                return m_TimeSignalCondition.GetTimeStopInfo();
            }

            return condition.GetTimeStopInfo();
        }

        /// <summary> 配置Stop/End Trigger界面的时间|采样点等
        /// 是否是数值类型的0-Time类型 1-数值类型</summary>
        /// <param name="condition">TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <returns>IsTimeType</returns>
        public bool IsValueTypeTime(TimeCondition condition, int triggerType)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                return m_TimeSignalCondition.IsValueTypeTime();
            }

            return condition.IsValueTypeTime();
        }

        /// <summary> 得到采样类型 0-采样时间 1-采样点个数</summary>
        /// <param name="condition">TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <returns> 返回类型 </returns>
        public string GetValueTypeString(TimeCondition condition, int triggerType)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                return m_TimeSignalCondition.GetValueTypeString();
            }

            return condition.GetValueTypeString();
        }

        /// <summary>根据类型转换数据单位到单位点数(Time:Sample,Cyc:点数)</summary>
        /// <param name="condition">TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <param name="fltSampleFreq">采样频率</param>
        public long TransDataTypeToCount(TimeCondition condition, int triggerType, float fltSampleFreq)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                // Unlike the overload below, this one takes no value argument. What gets converted
                // is decided inside the chosen condition.
                return m_TimeSignalCondition.TransDataTypeToCount(fltSampleFreq);
            }

            return condition.TransDataTypeToCount(fltSampleFreq);
        }

        /// <summary>根据类型转换数据单位到单位点数(Time:Sample,Cyc:点数)</summary>
        /// <param name="condition">TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <param name="fltSampleFreq">采样频率</param>
        /// <param name="fltValue">值</param>
        public long TransDataTypeToCount(TimeCondition condition, int triggerType, float fltSampleFreq, float fltValue)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                return m_TimeSignalCondition.TransDataTypeToCount(fltSampleFreq, fltValue);
            }

            return condition.TransDataTypeToCount(fltSampleFreq, fltValue);
        }

        /// <summary>根据类型转换数据单位到单位点数(Time:Sample,Cyc:点数)</summary>
        /// <param name="condition">TimeCondition 条件(正常,Team)</param>
        /// <param name="triggerType">触发类型(trigger.fChannelTrigType)</param>
        /// <param name="fltSampleFreq">采样频率</param>
        /// <param name="nCount">绝对点数</param>
        /// <returns>t = nCount / sampleFreq;</returns>
        public float TransDataTypeToValue(TimeCondition condition, int triggerType, float fltSampleFreq, long nCount)
        {
            if (triggerType == (int)TRIGSET.CYCSTOP)
            {
                // Use the same trigger type as the matching TransDataTypeToCount call. Otherwise a
                // count taken from one condition is converted back through the other condition's
                // value type.
                return m_TimeSignalCondition.TransDataTypeToValue(fltSampleFreq, nCount);
            }

            return condition.TransDataTypeToValue(fltSampleFreq, nCount);
        }
        #endregion
        #endregion
    }
}
