/*
 * Holds a channel's software acquisition settings and keeps them consistent with each other: store
 * type, trigger count, start and stop store conditions, cycle sampling tasks, trigger-output flags
 * and delay settings. Delay settings exist once as scalar fields and again as seven-entry per-team
 * lists, and every delay accessor sends team 0 and out-of-range teams to the scalars and other
 * teams to the lists. The Check and ReSet methods read delay and instant counts in sample points
 * and correct them against storage limits or 1024-point alignment. They write the results back
 * through SetDelayCount and SetInstantCount and return the ENUM_SOFTSETTINGSTRING_TYPE codes of
 * what changed, which GetShowInfo can turn into localized text. The mode predicates feed
 * IsAllowNewRun and IsNewRun, which decide whether another acquisition run starts. Save and Load
 * map the settings to and from XML child elements, and Clone builds a copy with its own lists and
 * condition objects.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;
using ObdeVio;


//软采样参数
namespace Channel
{
    //软采样参数
    public partial class SoftSampleParam
    {
        //软采样参数
        public const string SOFTSAMPLEPARAM = "SoftSampleParam";
        /// <summary>
        /// XML element names written by Save and matched by SetValue when loading; changing a value
        /// stops previously saved XML from filling that field.
        /// </summary>
        public const string STORETYPE = "StoreType";
        public const string AUTOSTORE = "AutoStore";  //轮上存
        public const string ALLOWMULTITRIG = "AllowMultiTrig";//允许多次触发
        public const string TRIGCOUNT = "TrigCount";

        /// <summary>
        /// Tag for m_bSingleExtraTrig, stored as 1 or 0.
        /// </summary>
        public const string XML_SINGLETRIG = "SingleTrig";
        //外触发输出高电平有效
        //对于分组
        public const string OUTHIGH = "OutHigh";
        /// <summary>
        /// Unlike the other flags, OutHigh and UseTrig are written with bool.ToString and read back
        /// with bool.TryParse, so their text is True or False rather than 1 or 0.
        /// </summary>
        public const string USETRIG = "UseTrig";
        /// <summary>
        /// Tag for m_bSaveData, stored as 1 or 0.
        /// </summary>
        public const string STORE_DATA = "StoreData";
        //前置延迟
        public const string USEDELAYTIME = "UseDelayTime";
        /// <summary>
        /// DelayDataType, DelayValue and UseDelayTime hold the scalar delay fields, the ones used
        /// for team 0.
        /// </summary>
        public const string DELAYDATATYPE = "DelayDataType";//前置延迟数据类型
        public const string DELAYVALUE = "DelayValue";//前置延迟值

        /// <summary>
        /// Group tags are written once per entry of the matching per-team list, so a saved node
        /// carries repeated elements with the same name; Load appends them in document order, which
        /// restores the list indexes.
        /// </summary>
        public const string GROUP_USEDELAYTIME = "GroupUseDelayTime";
        public const string GROUP_DELAYDATATYPE = "GroupDelayDataType";//前置延迟数据类型
        public const string GROUP_DELAYVALUE = "GroupDelayValue";//前置延迟

        //存储类型
        protected int m_nStoreType;//板卡作废，高速板卡，多波形模式的存储类型
        public bool m_bAutoStore;//轮回存储，复触发才有效,触发条件里也有改参数

        /// <summary>
        /// Together with m_nTrigCount, decides in IsNewRun whether a further run is permitted; with
        /// multi-trigger on, a count of 0 means no limit.
        /// </summary>
        public bool m_bAllowMultiTrig;//允许多次触发
        public int m_nTrigCount;  //触发次数

        public bool m_bSingleExtraTrig;//是否单次extra

        public byte m_SourceSaveType;//存储方式 byte  
        /////////////////////////////////////////////////////////////////////////////
        public StartStoreParam m_StartStoreParam;//触发参数
        /// <summary>
        /// Holds the per-team time conditions through which instant counts are converted between
        /// sample points and stored values.
        /// </summary>
        public EndStoreParam m_StopStoreParam;//终止参数
        /// <summary>
        /// Each task pairs a sample time (m_fltTime) with a cycle value (m_fltCycValue). The
        /// cycle-task methods keep the cycle longer than the sample block, and IsNewRun treats the
        /// list length as the number of cycle runs.
        /// </summary>
        public List<CycleSampleTask> m_lstCycSample;//循环采样状态的修改
        /////////////////////////////////////////////////////////////////////////////
        //IO输出参数
        public bool m_OutHigh;//假输出高电平有效,当前系统默认是高有效
        public bool m_bUseTrigOut;//是否启用触发输出

        public bool m_bSaveData;//保存文件标志位

        //触发延时参数
        protected bool m_bUseNegativeDelay;//是否启用负延时
        protected int m_DelayDataType;//延时的类型
        protected float m_fltDelayValue;//负延时点数
        ////////////////////////////////////////////////////////////////////////////
        protected List<bool> m_lstUseNegativeDelay;
        protected List<int> m_lstDelayDataType;
        protected List<float> m_lstDelayValue;


        /////////////////////////////////////////////////////////////////////////////		
        /////////////////////////////////////////////////////////////////////////////
        //构造函数
        public SoftSampleParam()
        {
            // Defaults: store type 0, single trigger, trigger output on, saving on, negative-delay
            // flag set, and a time-typed delay of 0.
            m_nStoreType = 0;
            m_bAutoStore = false;

            m_bAllowMultiTrig = false;
            m_nTrigCount = 0;

            m_StartStoreParam = new StartStoreParam();

            m_StopStoreParam = new EndStoreParam();

            m_lstCycSample = new List<CycleSampleTask>();

            //IO输出参数
            m_OutHigh = true;//假输出高电平有效,当前系统默认是高有效
            m_bUseTrigOut = true;//是否启用触发输出

            m_bSaveData = true;//默认是保存文件的

            //触发延时参数
            m_bUseNegativeDelay = true;//是否启用负延时
            m_DelayDataType = (int)ENUM_SEGMENT_VALUE_TYPE.SEGMENT_VALUE_TIME;//延时的类型
            m_fltDelayValue = 0;//负延时点数
            ////////////////////////////////////////////////////////////////////////////
            m_lstUseNegativeDelay = new List<bool>();
            m_lstDelayValue = new List<float>();
            m_lstDelayDataType = new List<int>();
            // Seven entries per list give teams 1 to 6 their own delay settings; Load pads to the
            // same length, and the accessors' Count test sends larger team numbers to the scalar
            // fields.
            for (int iLoop = 0; iLoop < 7; iLoop++)
            {
                m_lstUseNegativeDelay.Add(true);
                m_lstDelayDataType.Add((int)ENUM_SEGMENT_VALUE_TYPE.SEGMENT_VALUE_TIME);
                m_lstDelayValue.Add(0);
            }
        }

        /// <summary>
        /// 判断获取正负延时，多延时判断
        /// 这里提供判断
        /// </summary>
        public bool IsUseNegativeDelay(int teamID)
        {
            // Team 0 and teams past the list read the scalar flag. Example: with seven entries,
            // teamID 3 reads list index 3, while teamID 7 or 12 reads m_bUseNegativeDelay. A
            // negative teamID passes this test and reaches the list indexer, which throws
            // ArgumentOutOfRangeException.
            if (teamID == 0 || teamID >= m_lstUseNegativeDelay.Count)//不支持多延时
            {
                return m_bUseNegativeDelay;
            }
            else
            {
                return m_lstUseNegativeDelay[teamID];
            }
        }

        //改变负延时的标志
        public void ChangeUseNegativeDelay(int teamID, bool bUseNegativeDelay)
        {
            // Same routing as IsUseNegativeDelay, so a write for team 9 changes the value that
            // team 0 and every other out-of-range team read.
            if (teamID == 0 || teamID >= m_lstUseNegativeDelay.Count)//不支持多延时
            {
                m_bUseNegativeDelay = bUseNegativeDelay;
            }
            else//支持多延时
            {
                m_lstUseNegativeDelay[teamID] = bUseNegativeDelay;
            }
        }
        //获取延时类型
        public int GetDelayDataType(int teamID)
        {
            // Routing matches the other delay accessors. The type defaults to SEGMENT_VALUE_TIME,
            // and GetDelayPointCount and SetDelayCount convert between value and points with it.
            if (teamID == 0 || teamID >= m_lstDelayDataType.Count)//不支持多延时
            {
                return m_DelayDataType;
            }
            else
            {
                return m_lstDelayDataType[teamID];
            }
        }

        //改变负延时数据格式
        public void ChangeDelayDataType(int teamID, int delayDataType)
        {
            // Changing only the type leaves the stored delay number as is, so afterwards that
            // number is read in the new unit; to keep the same point count, call SetDelayCount
            // after this.
            if (teamID == 0 || teamID >= m_lstDelayDataType.Count)//不支持多延时
            {
                m_DelayDataType = delayDataType;
            }
            else//支持多延时
            {
                m_lstDelayDataType[teamID] = delayDataType;
            }
        }

        //获取延时数值
        public float GetDelayValue(int teamID)
        {
            // Returns the delay in its stored unit, not in points; GetDelayPointCount does the
            // conversion.
            if (teamID == 0 || teamID >= m_lstDelayValue.Count)//不支持多延时
            {
                return m_fltDelayValue;
            }
            else
            {
                return m_lstDelayValue[teamID];
            }
        }
        //改变负延时数值
        public void ChangeDelayValue(int teamID, float delayValue)
        {
            // Raw store with no range check; SetDelayCount is the point-based path and reports
            // whether anything changed.
            if (teamID == 0 || teamID >= m_lstDelayValue.Count)//不支持多延时
            {
                m_fltDelayValue = delayValue;
            }
            else//支持多延时
            {
                m_lstDelayValue[teamID] = delayValue;
            }
        }

        //获取某个触发条件的触发类型
        public byte GetExtraType(int teamID)
        {
            // Forwards to the start condition's extra condition, which does the team lookup.
            return m_StartStoreParam.m_ExtraCondition.GetExtraType(teamID);
        }

        public void ChangeExtraType(int teamID, byte extraType)
        {
            m_StartStoreParam.m_ExtraCondition.ChangeExtraType(teamID, extraType);
        }

        //根据采集参数，更新软触发参数
        public void UpdateParamFromSampleParam(int teamID, SampleParam sampleparam)
        {
            // The output flags are copied before the continuous-sampling check, so they update in
            // every mode; everything after that check is skipped for continuous sampling.
            m_OutHigh = sampleparam.m_OutHigh;
            //使用输出
            m_bUseTrigOut = sampleparam.m_bUseTrigOut;

            //连采不更新
            if (sampleparam.IsContinueSample())
            {
                return;
            }

            //判断正负延时
            if (!sampleparam.m_bPositive)
            {
                // A SampleParam that is not positive sets the negative-delay flag, and a positive
                // one clears it.
                ChangeUseNegativeDelay(teamID, true);
            }
            else
            {
                ChangeUseNegativeDelay(teamID, false);
            }

            //更新终止参数
            m_StopStoreParam.SetValueType(m_StopStoreParam.GetTeamCondition(teamID),
                (int)ENUM_NEXT_TRIG_CONDITION.BLOCK_COUNT_TERMINAL,
                sampleparam.m_nBlockType);
            //支持类型转换
            ChangeDelayDataType(teamID, sampleparam.m_DelayType);
            // The delay data type is set before SetDelayCount below, because SetDelayCount
            // converts points to a value with GetDelayDataType. The stop condition's value type is
            // likewise set first, for the BLOCK_COUNT_TERMINAL trigger type that SetInstantCount
            // then converts through.
            float fltSampleFreq = sampleparam.GetSampleFreq();

            //触发参数
            SetInstantCount(teamID, (int)ENUM_NEXT_TRIG_CONDITION.BLOCK_COUNT_TERMINAL, fltSampleFreq, sampleparam.m_nSampleBlockSize);
            // Delay points from SampleParam are converted into the team's delay unit; the bool
            // result is not needed here.
            SetDelayCount(teamID, fltSampleFreq, sampleparam.GetDelayPoints());

            //采集总次数
            if (sampleparam.m_nSampleTimes == 1)
            {
                // A sample count of 1 means a single run. Any other value, 0 included, turns
                // multi-trigger on with that count, and IsNewRun treats a count of 0 as unlimited.
                m_bAllowMultiTrig = false;
                m_nTrigCount = 1;
            }
            else
            {
                m_bAllowMultiTrig = true;
                m_nTrigCount = sampleparam.m_nSampleTimes;
            }
        }

        //启动采集的触发条件
        public int GetStartTrigType(int teamID)
        {
            return m_StartStoreParam.GetTeamTrigType(teamID);
        }
        public void ChangeStoreType(int type)
        {
            m_nStoreType = type;
        }

        public int GetStoreType()
        {
            return m_nStoreType;
        }
        //是否允许轮回存储的判断
        public bool IsAllowNewRun()
        {
            // A new run first needs the stop condition's new-run flag; only then is the trigger
            // mode checked.
            if (!m_StopStoreParam.m_bNewRun)//先判断终止条件是否轮回
            {
                return false;//初始条件为false的直接返回
            }
            return IsAllShowTrigNewRun();
        }
        /////////////////////////////////////////////////////////
        //全部触发条件的轮回
        public bool IsAllShowTrigNewRun()
        {
            //循环存储不允许轮回
            if (m_StartStoreParam.GetTeamTrigType(0) == (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_CYC_STORE)
            {
                // A team-0 start trigger of CYC_STORE refuses new runs here even though
                // IsCycleTrigMode counts it as cycle mode, so in this method cycle mode can only
                // come from the time-trigger path.
                return false;
            }

            //连采模式
            if (IsCycleTrigMode())
            {
                return true;
            }

            if (IsSignalTrigMode())
            {
                return true;
            }

            //IO触发
            return IsIOTrigMode();
        }

        ///////////////////////////////////////////////////////////
        //是否是循环触发
        public bool IsCycleTrigMode()
        {
            // Cycle mode needs store type IOMULTI and either a CYC_STORE start trigger, or a TIME
            // start trigger with a TIME stop trigger and m_bCycTrig set on the start time
            // condition; every other combination returns false.
            if (GetStoreType() != (int)ENUM_STORE_TYPE.STORE_TYPE_IOMULTI)
            {
                return false;
            }
            else if (m_StartStoreParam.GetTeamTrigType(0) ==
                (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_CYC_STORE)
            {
                return true;
            }
            else if (m_StartStoreParam.GetTeamTrigType(0) ==
                (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_TIME)
            {
                //连采
                if (m_StopStoreParam.TriggerType ==
                    (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_TIME)
                {
                    if (m_StartStoreParam.m_TimeCondition.m_bCycTrig)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        //是否是IO触发
        protected bool IsIOTrigMode()
        {
            //采集起始用了"采集开始脉冲"
            if (GetStoreType() != (int)ENUM_STORE_TYPE.STORE_TYPE_RECALL)
            {
                // IO mode needs store type RECALL and at least one start IO input signal. The stop
                // side must be TIME, or INPUT_SIGNAL with at least one stop input signal.
                return false;
            }

            if (m_StartStoreParam.m_IOInputSignalTrig.Count == 0)
            {
                return false;
            }

            //"采集终止脉冲"
            if (m_StopStoreParam.TriggerType == (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_TIME)
            {
                return true;
            }
            else if (m_StopStoreParam.TriggerType ==
                (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_INPUT_SIGNAL)
            {
                if (m_StopStoreParam.m_InputTrigSignal.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        //是否是信号触发
        protected bool IsSignalTrigMode()
        {
            // Signal mode needs store type IOMULTI, a team-0 start trigger of CYC and a stop
            // trigger of TIME.
            if (GetStoreType() == (int)ENUM_STORE_TYPE.STORE_TYPE_IOMULTI)
            {
                if (m_StartStoreParam.GetTeamTrigType(0) == (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_CYC)
                {
                    if (m_StopStoreParam.TriggerType == (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_TIME)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //轮回条件
        public bool IsNewRun(int taskIndex, int taskTrigCount)
        {
            // taskIndex is checked against the cycle task list in cycle mode, and taskTrigCount,
            // the number of runs done so far, is compared with m_nTrigCount.
            if (!IsAllowNewRun())
            {
                return false;
            }

            //循环采样
            if (IsCycleTrigMode())
            {
                // With cycle tasks defined, each task gives one run: with three tasks, indexes 0
                // to 2 return true and 3 returns false, and the trigger count is not consulted. An
                // empty task list falls through to the trigger-count checks.
                if (m_lstCycSample.Count != 0)
                {
                    if (taskIndex >= m_lstCycSample.Count)
                    {
                        return false;
                    }

                    return true;
                }
            }
            else if (!IsSignalTrigMode() && !IsIOTrigMode())
            {
                return false;
            }

            // Example: m_nTrigCount 3 gives true for taskTrigCount 0, 1 and 2 and false from 3 on;
            // a count of 0 means no limit.
            if (!m_bAllowMultiTrig)
            {
                return false;
            }

            if (m_nTrigCount == 0)
            {
                return true;
            }

            if (taskTrigCount >= m_nTrigCount)
            {
                return false;
            }

            return true;
        }

        //是否允许是否快照
        //本版本不支持重叠参数快照
        public bool IsAllowKeepSample()
        {
            // Only the MULTI and IOMULTI store types allow keeping samples.
            if (GetStoreType() == (int)ENUM_STORE_TYPE.STORE_TYPE_MULTI)
            {
                return true;
            }
            else if (GetStoreType() == (int)ENUM_STORE_TYPE.STORE_TYPE_IOMULTI)
            {
                return true;
            }

            return false;
        }

        //是否保存到同一个文件里面
        //返回值为0:表示存到两个文件里面,返回值为1,表示存到一个文件里面
        //1:连续采样保存1个文件
        //0:单次采样保存多个文件
        public int IsKeepContinueSameParam(SoftSampleParam param)
        {
            // Returns 1 only when the store type, the team-0 start trigger type and the stop
            // trigger type all match param, otherwise 0; delays, counts and other settings are not
            // compared.
            if (GetStoreType() == param.GetStoreType())
            {
                if (GetStartTrigType(0) == param.GetStartTrigType(0))
                {
                    if (m_StopStoreParam.TriggerType == param.m_StopStoreParam.TriggerType)
                    {
                        return 1;
                    }
                }
            }

            return 0;
        }

        //////////////////////////////////////////////////////////////////////////////
        //检测触发条件，如果为信号触发，将触发条件中改为交叉信号触发
        //如果没有触发条件，添加触发条件
        public List<int> CheckTeamLevelOrExtraTrig(int teamID, int bxistHardTrig)
        {
            // The returned list holds one ENUM_SOFTSETTINGSTRING_TYPE code for each setting this
            // call changed; an empty list means nothing changed.
            List<int> lstEditType = new List<int>();
            //检测触发条件
            int nStartTrigType = m_StartStoreParam.GetTeamTrigType(teamID);

            // Only the value 1 counts as a hardware trigger. With it, CYC and SIGNAL start
            // triggers are kept and any other becomes SIGNAL; without it, anything but SIGNAL, CYC
            // included, becomes SIGNAL.
            if (bxistHardTrig == 1)
            {
                if (nStartTrigType != (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_CYC &&
                    nStartTrigType != (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_SIGNAL)
                {
                    //改为信号触发(采集启动触发)
                    m_StartStoreParam.ChangeTeamTrigType(teamID, (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_SIGNAL);
                    lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_STARTTYPE);
                }
            }
            else
            {
                if (nStartTrigType != (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_SIGNAL)
                {
                    //改为信号触发(采集启动触发)
                    m_StartStoreParam.ChangeTeamTrigType(teamID, (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_SIGNAL);
                    lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_STARTTYPE);
                }
            }
            //检测终止条件

            if (m_StopStoreParam.TriggerType != (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_TIME)
            {
                // The stop side is always forced to a TIME trigger with a TIME time type, and each
                // change is reported by its own code.
                m_StopStoreParam.TriggerType = (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_TIME;
                lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_TERMINAL_TRIG_TYPE);
            }

            //检测终止条件触发类型为时间
            if (m_StopStoreParam.GetTimeType() != (int)ENUM_TYPE.TIME)
            {
                m_StopStoreParam.SetTimeType((int)ENUM_TYPE.TIME);
                //终止条件，触发类型
                lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_TERMINAL_TIMETYPE);
            }


            return lstEditType;
        }

        //检测延时点数和瞬采个数
        //如果瞬采个数不对，就修改瞬采个数
        public List<int> CheckDelayAndInstantCount(int teamID, int triggerType, int nMaxSampleSize,
        int nReversalCount, int nEditParamType, float fltSampleFreq)
        {
            // Both counts are in sample points at fltSampleFreq. nEditParamType names the setting
            // just edited: for the delay point count or delay data type the delay is kept and the
            // instant count yields, otherwise the instant count is kept and the delay yields.
            // nReversalCount bounds delay plus instant count in the branches where the flag is
            // clear, and nMaxSampleSize caps the instant count.
            List<int> lstEditType = new List<int>();
            //延时个数(实际点数)
            long nDelayCount = GetDelayPointCount(teamID, fltSampleFreq);
            //瞬态个数
            long nInstantCount = GetInstantCount(teamID, triggerType, fltSampleFreq);

            // bPositive holds IsUseNegativeDelay, so the branches commented as positive delay run
            // when that flag is set.
            bool bPositive = IsUseNegativeDelay(teamID);
            //锁定延时为前置延迟
            if (nEditParamType == (int)ENUM_PARAM_TYPE.PARAM_TYPE_DELAY_POINT ||
                nEditParamType == (int)ENUM_PARAM_TYPE.PARAM_TYPE_DELAY_DATATYPE)
            {
                //延时和瞬采个数总和超长了，修改瞬采个数
                if (bPositive)
                {
                    //延时个数大于等于瞬采个数
                    //修改瞬采个数，使延时个数小于瞬采个数
                    //前置触发，按2倍延时修改瞬采个数
                    if (nDelayCount >= nInstantCount)
                    {
                        // Delay kept: when the delay reaches the instant count, the instant count
                        // becomes twice the delay. Example: delay 3000 and instant 2048 give
                        // instant 6000. The code is added only when SetInstantCount reports a
                        // changed stored value.
                        if (SetInstantCount(teamID, triggerType, fltSampleFreq, nDelayCount * 2))
                        {
                            lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_INSTANCOUNT);
                        }
                    }
                }
                else//负延时
                {
                    //延时个数与瞬采个数之和超过存储深度
                    if (nDelayCount + nInstantCount > nReversalCount)
                    {
                        // Flag clear and delay plus instant above nReversalCount. If the delay
                        // alone reaches the limit, it is cut to the limit minus the instant count,
                        // floored at 0: limit 8192, delay 9000 and instant 4096 give delay 4096.
                        if (nDelayCount >= nReversalCount)
                        {
                            nDelayCount = nReversalCount - nInstantCount;
                            if (nDelayCount < 0)
                            {
                                nDelayCount = 0;
                            }

                            if (SetDelayCount(teamID, fltSampleFreq, nDelayCount))
                            {
                                lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SET_TERMINAL_DELAYPOINT);
                            }
                        }
                        else
                        {
                            // Otherwise the instant count takes what is left, capped at
                            // nMaxSampleSize: limit 8192, delay 6000 and instant 4096 give instant
                            // 2192.
                            nInstantCount = nReversalCount - nDelayCount;

                            if (nInstantCount > nMaxSampleSize)
                            {
                                nInstantCount = nMaxSampleSize;
                            }

                            if (SetInstantCount(teamID, triggerType, fltSampleFreq, nInstantCount))
                            {
                                lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_INSTANCOUNT);
                            }
                        }
                    }
                }
            }
            else//锁定瞬采时，负延时不能超过瞬采，正延时工作正常
            {
                if (bPositive)
                {
                    //如果延时个数大于瞬采个数，修正为一半的长度
                    if (nInstantCount <= nDelayCount)
                    {
                        // Instant count kept with the flag set: a delay at or above the instant
                        // count becomes half of it, so instant 4096 and delay 5000 give delay
                        // 2048.
                        if (SetDelayCount(teamID, fltSampleFreq, nInstantCount / 2))
                        {
                            lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SET_TERMINAL_DELAYPOINT);
                        }
                    }
                }
                else//负延时
                {
                    //最大样本个数由触发域决定
                    if (nInstantCount > nMaxSampleSize)
                    {
                        // Flag clear: the instant count is capped at nMaxSampleSize first, and the
                        // capped value enters the sum check below, so it is the delay that shrinks
                        // to fit nReversalCount.
                        nInstantCount = nMaxSampleSize;
                        if (SetInstantCount(teamID, triggerType, fltSampleFreq, nInstantCount))
                        {
                            lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_INSTANCOUNT);
                        }
                    }

                    //加锁预采样，修改成使得存储深度小于预采样+瞬态采样
                    if (nDelayCount + nInstantCount > nReversalCount)
                    {
                        // Example: limit 8192, instant 6000 and delay 4000 give delay 2192; an
                        // instant count above the limit floors the delay at 0.
                        nDelayCount = nReversalCount - nInstantCount;
                        if (nDelayCount < 0)
                        {
                            nDelayCount = 0;
                        }

                        if (SetDelayCount(teamID, fltSampleFreq, nDelayCount))
                        {
                            lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SET_TERMINAL_DELAYPOINT);
                        }
                    }
                }
            }

            return lstEditType;
        }

        //重置瞬采个数与延时点数
        public List<int> ReSetInsantCountAndDelayCount(int teamID, int triggerType, int bxistHardTrig,
            int bSupportSetPoint, int nMaxSampleSize, float fltSampleFreq)
        {
            //延时个数(实际点数)
            long nDelayCount = GetDelayPointCount(teamID, fltSampleFreq);
            //瞬态个数
            long nInstantCount = GetInstantCount(teamID, triggerType, fltSampleFreq);
            //终止条件：是否是计时
            bool bEndValueTypeTime = m_StopStoreParam.IsValueTypeTime(m_StopStoreParam.GetTeamCondition(teamID), triggerType);
            // Whether the stop value and the delay are time-typed sets the alignment tolerance
            // below: time-typed counts may sit one point to either side of a multiple of 1024,
            // while other types must be exact multiples.
            bool bDelayTypeTime = TimeCondition.IsValueTypeTime(GetDelayDataType(teamID));

            bool bPositive = IsUseNegativeDelay(teamID);


            // Order matters: the instant count is settled first (zero, alignment, cap), because
            // the delay checks afterwards compare against its final value.
            List<int> lstEditType = new List<int>();
            //判断采样格式长度
            //如果采样长度为0
            //硬触发，并且模式不是设置点数，需要满足1024的倍数
            if (bxistHardTrig == 1 && bSupportSetPoint == 0)
            {
                // With a hardware trigger and no point-setting support, an empty instant count
                // becomes 1024 before the alignment check.
                if (nInstantCount == 0)
                {
                    nInstantCount = 1024;
                    if (SetInstantCount(teamID, triggerType, fltSampleFreq, 1024))
                    {
                        lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_INSTANCOUNT);
                    }
                }

                bool bEditInstant = false;
                if (bEndValueTypeTime)
                {
                    // Example with a time-typed stop value: 2047 and 1025 are accepted, being one
                    // point from 2048 and 1024, while 3000 is not.
                    if (nInstantCount % 1024 != 0 && (nInstantCount + 1) % 1024 != 0 && (nInstantCount - 1) % 1024 != 0)
                    {
                        bEditInstant = true;
                    }
                }
                else
                {
                    if (nInstantCount % 1024 != 0)
                    {
                        bEditInstant = true;
                    }
                }

                if (bEditInstant)
                {
                    // Rounds up to the next multiple of 1024, so 3000 becomes 3072, then caps at
                    // nMaxSampleSize; a maximum that is not a multiple of 1024 leaves the result
                    // unaligned.
                    nInstantCount = (nInstantCount / 1024 + 1) * 1024;
                    if (nInstantCount > nMaxSampleSize)
                    {
                        nInstantCount = nMaxSampleSize;
                    }
                    //读卡前修改(没下载)
                    if (SetInstantCount(teamID, triggerType, fltSampleFreq, nInstantCount))
                    {
                        lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_INSTANCOUNT);
                    }
                }
            }

            //如果采样长度为0
            if (nInstantCount == 0)
            {
                //改为每通道1024点
                nInstantCount = 1024;
                // This applies on every path: an instant count still at 0 becomes 1024 points.
                if (SetInstantCount(teamID, triggerType, fltSampleFreq, nInstantCount))
                {
                    lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_INSTANCOUNT);
                }
            }


            // The local count is lowered to the cap even when SetInstantCount reports no change,
            // so the delay checks below use the capped value.
            if (nInstantCount > nMaxSampleSize)
            {
                // 如果瞬采个数大于最大触发域，修改瞬采数据
                if (SetInstantCount(teamID, triggerType, fltSampleFreq, nMaxSampleSize))
                {
                    lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_INSTANCOUNT);
                }
                nInstantCount = nMaxSampleSize;
            }

            //硬触发,并且模式不是设置点数
            if (bxistHardTrig == 1 && bSupportSetPoint == 0)
            {
                //判断延时个数
                //如果延时个数不满足1024的倍数
                //修改延时点数(软优化)
                bool bEditDelay = false;
                if (bDelayTypeTime)
                {
                    // Same one-point tolerance as for the instant count; a delay of 0 is already a
                    // multiple and is left alone.
                    if (nDelayCount % 1024 != 0 && (nDelayCount + 1) % 1024 != 0 && (nDelayCount - 1) % 1024 != 0)
                    {
                        bEditDelay = true;
                    }
                }
                else
                {
                    if (nDelayCount % 1024 != 0)
                    {
                        bEditDelay = true;
                    }
                }

                if (bEditDelay)
                {
                    // Rounded up to the next multiple of 1024, so 1500 becomes 2048; with the flag
                    // set, a rounded delay larger than the instant count drops to 0.
                    nDelayCount = (nDelayCount / 1024 + 1) * 1024;
                    if (bPositive)
                    {
                        //如果延时大于样本个数
                        if (nDelayCount > nInstantCount)
                        {
                            nDelayCount = 0;
                        }
                    }

                    if (SetDelayCount(teamID, fltSampleFreq, nDelayCount))
                    {
                        lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SET_TERMINAL_DELAYPOINT);
                    }
                }

                //判断前触发
                if (bPositive)
                {
                    //前触发
                    if (nDelayCount >= nInstantCount)
                    {
                        // With the flag set, the delay must stay below the instant count, so an
                        // equal value, such as a rounded delay of 4096 against 4096 points, is
                        // reset to 0.
                        if (SetDelayCount(teamID, fltSampleFreq, 0))
                        {
                            lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SET_TERMINAL_DELAYPOINT);
                        }
                    }
                }
            }
            else
            {
                //延时不能超过样本个数，超过则修正为1/2
                if (bPositive)
                {
                    // Without the hardware alignment rules, a delay at or above the instant count
                    // is set to half of it instead: instant 3000 and delay 3500 give delay 1500.
                    if (nDelayCount >= nInstantCount)
                    {
                        if (SetDelayCount(teamID, fltSampleFreq, nInstantCount / 2))
                        {
                            lstEditType.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SET_TERMINAL_DELAYPOINT);
                        }
                    }
                }
            }

            return lstEditType;
        }

        /// <summary>
        /// 修改延时点数与瞬时采样
        /// </summary>
        /// <param name="nMaxSize">最大存储大小</param>
        /// <param name="bPositive">是否是正延时</param>
        /// <param name="nDelayCount">延时个数</param>
        /// <param name="nInstantCount">瞬采个数</param>
        public static void CheckDelayInstantCount(int nMaxSize, bool bPositive, ref long nDelayCount, ref long nInstantCount)
        {
            //延时与1024对齐
            if (nDelayCount % 1024 != 0)
            {
                // Delay alignment: a value one below or one above a multiple of 1024 snaps to it,
                // so 1023 and 1025 both become 1024; any other unaligned value rounds down, so
                // 3000 becomes 2048.
                if ((nDelayCount + 1) % 1024 == 0)
                {
                    nDelayCount = nDelayCount + 1;
                }
                else if ((nDelayCount - 1) % 1024 == 0)
                {
                    nDelayCount = nDelayCount - 1;
                }
                else
                {
                    nDelayCount = nDelayCount / 1024 * 1024;
                }

                // Rounding down can reach 0, as from 500 or from 1 snapped down, and such a delay
                // is raised to 1024. A delay already 0 on entry stays 0, because this check sits
                // inside the unaligned branch.
                if (nDelayCount == 0)
                {
                    nDelayCount = 1024;
                }
            }

            //瞬采个数与1024对齐
            if (nInstantCount % 1024 != 0)
            {
                // Instant alignment snaps by one point like the delay but rounds other values up,
                // so 3000 becomes 3072, and then caps at nMaxSize.
                if ((nInstantCount + 1) % 1024 == 0)
                {
                    nInstantCount += 1;
                }
                else if ((nInstantCount - 1) % 1024 == 0)
                {
                    nInstantCount -= 1;
                }
                else//都不满足1024整数倍
                {
                    nInstantCount = nInstantCount / 1024 * 1024 + 1024;
                }

                if (nInstantCount > nMaxSize)
                {
                    nInstantCount = nMaxSize;
                }
            }

            // A zero instant count, including 1 snapped down to 0, is replaced by nMaxSize.
            if (nInstantCount == 0)
            {
                nInstantCount = nMaxSize;
            }

            //负延时，nDelayCount不能等于nInstantCount
            if (!bPositive)
            {
                // With bPositive false, a delay equal to the instant count is cleared to 0.
                if (nDelayCount == nInstantCount)
                {
                    nDelayCount = 0;
                }
            }

            // Logs the final counts and their size in whole K (integer division by 1024) to the
            // Trace listeners.
            Trace.WriteLine("nInstantCount: " + nInstantCount.ToString() + " " + (nInstantCount / 1024).ToString() +
                "K nDelayCount " + nDelayCount.ToString() + " " + (nDelayCount / 1024).ToString() + "K");
        }

        //判断延时是否属于时间延时
        public bool IsDelayValueTypeTime(int teamID)
        {
            // Tests the team's delay data type with SAMPLE_CONDITION, while
            // ReSetInsantCountAndDelayCount tests it with TimeCondition.
            return SAMPLE_CONDITION.IsValueTypeTime(GetDelayDataType(teamID));
        }

        //按照顺序获取显示的信息
        public List<string> GetShowInfo(float fltSampleFreq, List<int> lstParamID)
        {
            // Builds one string per requested code, in the same order. A code without a case
            // yields an empty string, so the result always has lstParamID.Count entries and
            // positions line up.
            List<string> lstInfo = new List<string>();
            for (int iLoop = 0; iLoop < lstParamID.Count; iLoop++)
            {
                string strInfo = "";
                switch (lstParamID[iLoop])
                {
                    //采样率
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_SAMPLEFREQ:
                        {
                            // Each case prefixes a MultiLanguage text to the current value; every
                            // value is read for team 0.
                            strInfo = ObdeVio.MultiLanguage.GetText(1343) + fltSampleFreq.ToString() + " Hz";
                        }
                        break;
                    //终止条件的触发方式
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_TERMINAL_TRIG_TYPE:
                        {
                            strInfo = ObdeVio.MultiLanguage.GetText(1344) + GetTriggerTypeName(m_StopStoreParam.TriggerType);
                        }
                        break;
                    //无采样块
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SET_TERMINAL_INSTVALUE:
                        strInfo = ObdeVio.MultiLanguage.GetText(1345) + m_StopStoreParam.GetCycStopStoreParamValue(
                        m_StopStoreParam.GetTeamCondition(0), (int)SET_TYPE.SET_TERMINAL_POINT_COUNT);
                        break;
                    //有采样块
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_INSTANCOUNT:
                        // The instant-count code shows the team-0 stop condition value read with
                        // SET_TERMINAL_TIMEVALUE as key, under the same label text as the
                        // point-count case above.
                        strInfo = ObdeVio.MultiLanguage.GetText(1345) + m_StopStoreParam.GetCycStopStoreParamValue(
                        m_StopStoreParam.GetTeamCondition(0), (int)SET_TYPE.SET_TERMINAL_TIMEVALUE);
                        break;
                    //时间触发
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_TERMINAL_TIMEVALUE:
                        strInfo = ObdeVio.MultiLanguage.GetText(1346) + m_StopStoreParam.GetValueTypeString(
                            m_StopStoreParam.GetTeamCondition(0), (int)SET_TYPE.SET_TERMINAL_TIMEVALUE);
                        break;
                    //点数
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SET_TERMINAL_POINT_COUNT:
                        strInfo = ObdeVio.MultiLanguage.GetText(1346) + m_StopStoreParam.GetValueTypeString(
                            m_StopStoreParam.GetTeamCondition(0), (int)SET_TYPE.SET_TERMINAL_POINT_COUNT);
                        break;
                    //信号触发
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SET_TERMINAL_SIGNAL_TYPE:
                        strInfo = ObdeVio.MultiLanguage.GetText(1402);
                        break;
                    //终止条件延时时间
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_TERMINAL_DELAY_TIME:
                        strInfo = ObdeVio.MultiLanguage.GetText(1347) + m_StopStoreParam.GetEndTrigTime();
                        break;
                    //终止条件计时或计数
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_TERMINAL_TIMETYPE:
                        // Only the COUNT time type gets the first text; every other type gets the
                        // second.
                        if (m_StopStoreParam.GetTimeType() == (int)ENUM_COUNT_TYPE.COUNT)
                        {
                            strInfo = ObdeVio.MultiLanguage.GetText(1348);
                        }
                        else
                        {
                            strInfo = ObdeVio.MultiLanguage.GetText(1349);
                        }
                        break;
                    //记录起始时间
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_STARTTIME:
                        strInfo = ObdeVio.MultiLanguage.GetText(1350) + m_StartStoreParam.m_TimeCondition.GetValue();
                        break;
                    //时间触发的触发时间
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_TIMEVALUE:
                        strInfo = ObdeVio.MultiLanguage.GetText(1351) + m_StartStoreParam.m_TimeCondition.m_TrigTime;
                        break;
                    //开始条件的触发方式
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_STARTTYPE:
                        string strInfoString = GetTriggerTypeName(m_StartStoreParam.GetTeamTrigType(0));
                        strInfo = ObdeVio.MultiLanguage.GetText(1352) + strInfoString;
                        break;
                    //负延迟点数
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SET_TERMINAL_DELAYPOINT:
                        // Shows the stored team-0 delay value in its own unit, not converted to
                        // points.
                        strInfo = ObdeVio.MultiLanguage.GetText(1353) + GetDelayValue(0).ToString();
                        break;
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SET_TERMINAL_DELAYDATATYPE:
                        strInfo = ObdeVio.MultiLanguage.GetText(1354) + TimeCondition.GetValueTypeString(GetDelayDataType(0));
                        break;
                    //负延时
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SET_TERMINAL_NEGATIVE:
                        string strInfotemp;
                        if (IsUseNegativeDelay(0))
                        {
                            strInfotemp = ObdeVio.MultiLanguage.GetText(1355);
                        }
                        else
                        {
                            strInfotemp = ObdeVio.MultiLanguage.GetText(1356);
                        }
                        strInfo = strInfotemp;
                        break;
                    //保存类型
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STORETYPE:
                        string strName;
                        // Only STORE_TYPE_MULTI gets the first name; every other store type,
                        // IOMULTI included, shows the second.
                        if (GetStoreType() == (int)ENUM_STORE_TYPE.STORE_TYPE_MULTI)
                        {
                            strName = ObdeVio.MultiLanguage.GetText(1357);
                        }
                        else
                        {
                            strName = ObdeVio.MultiLanguage.GetText(1358);
                        }

                        strInfo = strName;
                        break;
                    //允许多次触发
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_ISMULTITRIG:
                        // These two cases show only a label, without the flag or the count.
                        strInfo = ObdeVio.MultiLanguage.GetText(1359);
                        break;
                    //触发次数
                    case (int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_TRIGCOUNT:
                        strInfo = ObdeVio.MultiLanguage.GetText(1382);
                        break;
                }
                lstInfo.Add(strInfo);
            }
            return lstInfo;
        }

        private String GetTriggerTypeName(int nTriggerType)
        {
            string strName = "";
            // Trigger types other than the five listed return an empty string.
            switch (nTriggerType)
            {
                case (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_TIME://时间触发
                    strName = MultiLanguage.GetText(1362);
                    break;
                case (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_INSTANT://瞬态触发
                    strName = MultiLanguage.GetText(1360);
                    break;
                case (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_CYC://循环触发
                    strName = MultiLanguage.GetText(1361);
                    break;
                case (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_SIGNAL://信号触发
                    strName = MultiLanguage.GetText(1363);
                    break;
                case (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_IO://IO信号输入
                    strName = MultiLanguage.GetText(1364);
                    break;
            }

            return strName;
        }
        //获取采样通道的延迟个数（是负延迟算出来的实际点数）
        public long GetDelayPointCount(int teamID, float fltSampleFreq)
        {
            // Converts the stored delay value and its data type into sample points at
            // fltSampleFreq; teamID picks the scalar or list entry as in GetDelayValue.
            long nDelayCount = TimeCondition.TransDataTypeToCount(fltSampleFreq, GetDelayDataType(teamID),
                GetDelayValue(teamID));
            return nDelayCount;
        }

        //获取采样通道采多少个点数停
        //触发参数，点数获取实际点数(需要调用time条件)
        public long GetInstantCount(int teamID, int triggerType, float fltSampleFreq)
        {
            long nCount = 0;
            // triggerType selects which stored value of the team's stop condition is converted
            // into a point count.
            TimeCondition cond = m_StopStoreParam.GetTeamCondition(teamID);
            nCount = m_StopStoreParam.TransDataTypeToCount(cond, triggerType, fltSampleFreq);

            return nCount;
        }


        //设置采样通道采集样本个数,设置瞬采个数
        //触发参数，点数设置实际点数(需要调用time条件)
        public bool SetInstantCount(int teamID, int triggerType, float fltSampleFreq, long nCount)
        {
            bool bSetValue = false;
            TimeCondition cond = m_StopStoreParam.GetTeamCondition(teamID);

            // Converts the point count back into the stored unit and writes it only when it
            // differs, so the return value tells callers whether to report an edit. The comparison
            // is exact float equality.
            float fltValue = m_StopStoreParam.TransDataTypeToValue(
                cond, triggerType, fltSampleFreq, nCount);

            if (fltValue != m_StopStoreParam.GetCycStopStoreParamValue(cond, triggerType))
            {
                m_StopStoreParam.SetCycStopStoreValue(cond, triggerType, fltValue);

                bSetValue = true;
            }
            //设置完后判断
            return bSetValue;
        }

        //获取循环计时触发的循环个数
        public long GetCycleCount(float fltSampleFreq)
        {
            // Converts the start time condition's cycle value into points at fltSampleFreq.
            long nCount = m_StartStoreParam.m_TimeCondition.TransDataTypeToCount(fltSampleFreq);
            return nCount;
        }
        //设置循环计时触发的循环时间
        public void SetCycleCount(float fltSampleFreq, long nCount)
        {
            // Points are converted into the start time condition's unit before they are stored.
            float fltSetValue = m_StartStoreParam.m_TimeCondition.TransDataTypeToValue(fltSampleFreq, nCount);
            m_StartStoreParam.m_TimeCondition.SetValue(fltSetValue);
        }

        //创建一个循环采样任务
        public CycleSampleTask AddCycleSampleTask()
        {
            CycleSampleTask newTask = new CycleSampleTask();

            // A new task starts from the team-0 stop value, read with the team-0 start trigger
            // type as key, and from the start time condition's cycle value; it is appended and
            // returned for the caller to edit.
            newTask.m_fltTime = m_StopStoreParam.GetCycStopStoreParamValue(m_StopStoreParam.GetTeamCondition(0),
            m_StartStoreParam.GetTeamTrigType(0));
            newTask.m_fltCycValue = m_StartStoreParam.m_TimeCondition.GetValue();

            m_lstCycSample.Add(newTask);
            return newTask;
        }

        //移除一个循环采样任务
        public void RemoveCycleSampleTask(CycleSampleTask task)
        {
            // List.Remove drops the first entry equal to task; a task not in the list leaves it
            // unchanged.
            m_lstCycSample.Remove(task);
        }

        //改变循环采样任务 改变循环周期的
        public void ChangeCycleSampleTaskInfoCyc(int triggerType, CycleSampleTask task, float fltSampleFreq, float fltCycInfo)
        {
            //采样块的点数
            long nSampleCount = m_StopStoreParam.TransDataTypeToCount(m_StopStoreParam.GetTeamCondition(0),
             triggerType, fltSampleFreq, task.m_fltTime);

            //周期的点数
            long nCycCount = m_StartStoreParam.m_TimeCondition.TransDataTypeToCount(fltSampleFreq, fltCycInfo);

            //修改触发参数域
            if (nCycCount <= 1)
            {
                // A cycle of one point or less is ignored, and the task stays untouched.
                return;
            }
            task.m_fltCycValue = fltCycInfo;

            //周期不大于采样块的话，采样块修正为周期的一半
            if (nCycCount <= nSampleCount)
            {
                // When the new cycle is no longer than the sample block, the block shrinks to half
                // the cycle: a 1000-point cycle and a 1500-point block give a 500-point block.
                task.m_fltTime = m_StopStoreParam.TransDataTypeToValue(m_StopStoreParam.GetTeamCondition(0),
                triggerType, fltSampleFreq, nCycCount / 2);
            }
        }

        //改变循环采样任务 改变采样时间的
        public void ChangeCycSampleTaskInfoTime(int triggerType, CycleSampleTask task, float fltSampleFreq, float fltTime)
        {
            //是否采样块加一个数比周期大的话，就进行修正

            //计数
            long nSampleCount = m_StopStoreParam.TransDataTypeToCount(m_StopStoreParam.GetTeamCondition(0),
            triggerType, fltSampleFreq, fltTime);

            //修改采样参数信息
            if (nSampleCount <= 0)
            {
                // A sample time of zero points or less is rejected without changing the task.
                return;
            }

            task.m_fltTime = fltTime;
            //修改时间参数
            long nCycCount = m_StartStoreParam.m_TimeCondition.TransDataTypeToCount(fltSampleFreq, task.m_fltCycValue);
            //修改触发参数域
            if (nCycCount <= nSampleCount)
            {
                //点数*2
                nCycCount = nSampleCount * 2;
                // The reverse correction of ChangeCycleSampleTaskInfoCyc: the block is kept and
                // the cycle grows to twice its length, so a 600-point block against a 500-point
                // cycle gives a 1200-point cycle.
                task.m_fltCycValue = m_StartStoreParam.m_TimeCondition.TransDataTypeToValue(fltSampleFreq, nCycCount);
            }
        }
        //循环采样任务到采样信息更新
        //采样任务数发生改变时候需要调用
        public void CheckCycSampleTask(int triggerType, float fltSampleFreq, bool bEditCyc)
        {
            // Re-checks every task, for instance after the sample frequency or trigger type
            // changes. bEditCyc picks the side to keep: false keeps the sample time and sets the
            // cycle to twice it, true keeps the cycle and sets the sample time to half of it.
            for (int iLoop = 0; iLoop < m_lstCycSample.Count; iLoop++)
            {
                //是否采样块加一个数比周期大的话，就进行修正
                long nCycCount = m_StartStoreParam.m_TimeCondition.TransDataTypeToCount(fltSampleFreq,
                    m_lstCycSample[iLoop].m_fltCycValue);

                //修改时间参数
                long nTimeCount = m_StopStoreParam.TransDataTypeToCount(m_StopStoreParam.GetTeamCondition(0),
                triggerType, fltSampleFreq,
                m_lstCycSample[iLoop].m_fltTime);
                // Only tasks whose cycle is not longer than the block change; a cycle and a block
                // of 800 points each give a cycle of 1600 or a block of 400.
                if (nCycCount <= nTimeCount)
                {
                    if (!bEditCyc)
                    {
                        m_lstCycSample[iLoop].m_fltCycValue = m_StartStoreParam.m_TimeCondition.TransDataTypeToValue(
                        fltSampleFreq,
                        nTimeCount * 2);
                    }
                    else
                    {
                        m_lstCycSample[iLoop].m_fltTime = m_StopStoreParam.TransDataTypeToValue(m_StopStoreParam.GetTeamCondition(0),
                            triggerType, fltSampleFreq,
                            nCycCount / 2);
                    }
                }
            }


        }

        //设置采样通道负延迟值
        // 瞬采，触发参数，点数设置实际点数(需要调用time条件)
        public bool SetDelayCount(int teamID, float fltSampleFreq, long nCount)
        {
            // Converts points into the team's delay data type, so that type must be set before the
            // call; returns true only when the stored value changes.
            float value = TimeCondition.TransDataTypeToValue(fltSampleFreq, GetDelayDataType(teamID), nCount);

            if (GetDelayValue(teamID) != value)
            {
                ChangeDelayValue(teamID, value);
                return true;
            }

            return false;
        }


        //复制采样参数
        public SoftSampleParam Clone()
        {
            //原始参数
            SoftSampleParam param = (SoftSampleParam)this.MemberwiseClone();
            // MemberwiseClone copies value fields but shares references, so each list and both
            // condition objects are rebuilt; the copy gets its own task list, filled with each
            // task's Clone result.
            param.m_lstCycSample = new List<CycleSampleTask>();
            for (int iLoop = 0; iLoop < m_lstCycSample.Count; iLoop++)
            {
                param.m_lstCycSample.Add(this.m_lstCycSample[iLoop].Clone());
            }

            // The delay lists hold value types, so copying the elements is enough to give the copy
            // independent lists.
            param.m_lstUseNegativeDelay = new List<bool>();
            for (int iLoop = 0; iLoop < m_lstUseNegativeDelay.Count; iLoop++)
            {
                param.m_lstUseNegativeDelay.Add(m_lstUseNegativeDelay[iLoop]);
            }

            param.m_lstDelayDataType = new List<int>();
            for (int iLoop = 0; iLoop < m_lstDelayDataType.Count; iLoop++)
            {
                param.m_lstDelayDataType.Add(m_lstDelayDataType[iLoop]);
            }

            param.m_lstDelayValue = new List<float>();
            for (int iLoop = 0; iLoop < m_lstDelayValue.Count; iLoop++)
            {
                param.m_lstDelayValue.Add(m_lstDelayValue[iLoop]);
            }
            param.m_StartStoreParam = m_StartStoreParam.Clone();
            param.m_StopStoreParam = m_StopStoreParam.Clone();

            return param;
        }

        //修改采集参数
        public List<int> UpdateSoftParamOnlyInstantSample(int teamID, SampleParam sampleparam)
        {
            List<int> lstEdit = new List<int>();
            // Only SAMPLE_MODE_NORMAL is handled; any other mode returns an empty list and changes
            // nothing.
            if (sampleparam.m_nSampleMode != (int)ENUM_SAMPLE_MODE.SAMPLE_MODE_NORMAL)
            {
                return lstEdit;
            }


            //更新为轮上存储
            float fltSampleFreq = sampleparam.GetSampleFreq();
            int nTrigMode = sampleparam.m_nSampleTrigMode;//采集模式
            int nSampleLength = sampleparam.m_nSampleBlockSize;//采样长度
            int nPreSampleLength = sampleparam.GetDelayPoints();//负触发点
            // The store type is forced to IOMULTI, and the change is reported.
            if (GetStoreType() != (int)ENUM_STORE_TYPE.STORE_TYPE_IOMULTI)
            {
                ChangeStoreType((int)ENUM_STORE_TYPE.STORE_TYPE_IOMULTI);
                lstEdit.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STORETYPE);
            }

            // For an INSTANT trigger mode the delay is left alone. Otherwise the delay points from
            // SampleParam replace the current delay when the point counts differ, and the code is
            // added whenever they differed, whatever SetDelayCount returns.
            if (nTrigMode != (int)ENUM_SEGMENT_TRIG_MODE.SEGMENT_TRIG_INSTANT)
            {
                //负触发点
                long nPrepoint = GetDelayPointCount(teamID, fltSampleFreq);
                if (nPrepoint != nPreSampleLength)
                {
                    SetDelayCount(teamID, fltSampleFreq, nPreSampleLength);
                    lstEdit.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SET_TERMINAL_DELAYPOINT);
                }
            }


            // The instant count is read and written with STAR_CONDITION_INSTANT_LENGTH as trigger
            // type and replaced by the block size when the two differ.
            long nInstantCount = GetInstantCount(teamID, (int)ENUM_STAT_CONDITION.STAR_CONDITION_INSTANT_LENGTH,
            fltSampleFreq);
            if (nInstantCount != nSampleLength)
            {
                SetInstantCount(teamID, (int)ENUM_STAT_CONDITION.STAR_CONDITION_INSTANT_LENGTH,
                fltSampleFreq, nSampleLength);
                lstEdit.Add((int)ENUM_SOFTSETTINGSTRING_TYPE.SOFTSETTINGSTRING_STARTSTORE_INSTANCOUNT);
            }

            return lstEdit;
        }
        /// --------------------------------分割线------------------------------
        /// /////////////////////////////////////////////////////////////////////////////
        /// --------------------------------保存&加载------------------------------

        //存储参数到XML
        public string SaveSoftParamToXML()
        {
            // Wraps the element in a SoftParam root and returns the root's InnerXml, so the string
            // is the SoftSampleParam element itself, which is what LoadSoftParamFromXML selects.
            XmlDocument doc = new XmlDocument();

            XmlElement xmlRoot = doc.CreateElement("SoftParam");
            doc.AppendChild(xmlRoot);

            XmlElement xmlSampleParam = xmlRoot.OwnerDocument.CreateElement(SOFTSAMPLEPARAM);

            Save(xmlSampleParam);

            xmlRoot.AppendChild(xmlSampleParam);

            return xmlRoot.InnerXml;
        }
        //读取XML文件到参数
        public void LoadSoftParamFromXML(string xml)
        {
            // SelectSingleNode with this name on the document matches only a document element
            // named SoftSampleParam; when it is absent the method returns and every field keeps
            // its value.
            XmlDocument doc = ObdeVio.ExtFun.ToXmlDoc(xml);
            XmlNode node = doc.SelectSingleNode(SOFTSAMPLEPARAM);

            if (node == null)
            {
                return;
            }
            Load(node);

        }

        //存储到XML
        /// --------------------------------保存参数------------------------------
        //存储参数到XML， 
        public void Save(XmlElement node)
        {
            // Appends one child element per field to node, which must belong to a document. Load
            // does not depend on element order, except that repeated Group and CycleSampleInfo
            // elements come back in the order written here.
            XmlElement xmlElement;

            xmlElement = node.OwnerDocument.CreateElement(STORETYPE);
            xmlElement.InnerText = GetStoreType().ToString();
            node.AppendChild(xmlElement);

            xmlElement = node.OwnerDocument.CreateElement(AUTOSTORE);
            // Boolean fields are written as 1 or 0, and SetValue reads any non-zero integer back
            // as true.
            xmlElement.InnerText = (m_bAutoStore == true ? 1 : 0).ToString();
            node.AppendChild(xmlElement);

            //前置触发
            xmlElement = node.OwnerDocument.CreateElement(USEDELAYTIME);
            xmlElement.InnerText = (m_bUseNegativeDelay == true ? 1 : 0).ToString();
            node.AppendChild(xmlElement);

            xmlElement = node.OwnerDocument.CreateElement(DELAYDATATYPE);
            xmlElement.InnerText = m_DelayDataType.ToString();
            node.AppendChild(xmlElement);

            xmlElement = node.OwnerDocument.CreateElement(DELAYVALUE);
            xmlElement.InnerText = m_fltDelayValue.ToString();
            node.AppendChild(xmlElement);

            xmlElement = node.OwnerDocument.CreateElement(ALLOWMULTITRIG);
            xmlElement.InnerText = (m_bAllowMultiTrig == true ? 1 : 0).ToString();
            node.AppendChild(xmlElement);

            xmlElement = node.OwnerDocument.CreateElement(XML_SINGLETRIG);
            xmlElement.InnerText = (m_bSingleExtraTrig == true ? 1 : 0).ToString();
            node.AppendChild(xmlElement);

            xmlElement = node.OwnerDocument.CreateElement(STORE_DATA);
            xmlElement.InnerText = (m_bSaveData == true ? 1 : 0).ToString();
            node.AppendChild(xmlElement);

            xmlElement = node.OwnerDocument.CreateElement(TRIGCOUNT);
            xmlElement.InnerText = m_nTrigCount.ToString();
            node.AppendChild(xmlElement);

            // The start and stop conditions serialize themselves into their own child elements.
            xmlElement = node.OwnerDocument.CreateElement("StartStoreParam");
            m_StartStoreParam.Save(xmlElement);
            node.AppendChild(xmlElement);

            xmlElement = node.OwnerDocument.CreateElement("EndStoreParam");
            m_StopStoreParam.Save(xmlElement);
            node.AppendChild(xmlElement);

            //循环采样信息
            for (int iLoop = 0; iLoop < m_lstCycSample.Count; iLoop++)
            {
                // One CycleSampleInfo element is written per task, and Load creates one task for
                // each.
                xmlElement = node.OwnerDocument.CreateElement("CycleSampleInfo");
                m_lstCycSample[iLoop].Save(xmlElement);
                node.AppendChild(xmlElement);
            }

            xmlElement = node.OwnerDocument.CreateElement(OUTHIGH);
            xmlElement.InnerText = m_OutHigh.ToString();
            node.AppendChild(xmlElement);

            xmlElement = node.OwnerDocument.CreateElement(USETRIG);
            xmlElement.InnerText = m_bUseTrigOut.ToString();
            node.AppendChild(xmlElement);

            //多延时参数
            foreach (var v in m_lstDelayDataType)
            {
                // Each list is written as a run of repeated elements, one per entry, index 0
                // included.
                xmlElement = node.OwnerDocument.CreateElement(GROUP_DELAYDATATYPE);
                xmlElement.InnerText = v.ToString();
                node.AppendChild(xmlElement);
            }
            foreach (var v in m_lstDelayValue)
            {
                xmlElement = node.OwnerDocument.CreateElement(GROUP_DELAYVALUE);
                xmlElement.InnerText = v.ToString();
                node.AppendChild(xmlElement);
            }
            foreach (var v in m_lstUseNegativeDelay)
            {
                xmlElement = node.OwnerDocument.CreateElement(GROUP_USEDELAYTIME);
                xmlElement.InnerText = (v == true ? 1 : 0).ToString();
                node.AppendChild(xmlElement);
            }
        }

        //xml转化为类
        public void Load(XmlNode node)
        {
            // The lists are cleared first because the repeated elements append to them; scalar
            // fields are not reset, so a tag absent from the XML leaves the current value in
            // place.
            m_lstCycSample.Clear();
            m_lstUseNegativeDelay.Clear();
            m_lstDelayValue.Clear();
            m_lstDelayDataType.Clear();

            for (int iLoop = 0; iLoop < node.ChildNodes.Count; iLoop++)
            {
                // Each child is dispatched by element name, and unknown names are ignored.
                SetValue(node.ChildNodes[iLoop], node.ChildNodes[iLoop].Name,
                    node.ChildNodes[iLoop].InnerText);
            }


            //补齐多延时参数
            int nLen = 7 - m_lstUseNegativeDelay.Count;
            // Pads each delay list to seven entries with the constructor defaults, so a node saved
            // without Group elements still gives teams 1 to 6 their own settings. A list already
            // longer than seven keeps its extra entries, because nLen is negative and the loop
            // does not run.
            for (int iLoop = 0; iLoop < nLen; iLoop++)
            {
                m_lstUseNegativeDelay.Add(true);
            }

            nLen = 7 - m_lstDelayDataType.Count;
            for (int iLoop = 0; iLoop < nLen; iLoop++)
            {
                m_lstDelayDataType.Add((int)ENUM_SEGMENT_VALUE_TYPE.SEGMENT_VALUE_TIME);
            }

            nLen = 7 - m_lstDelayValue.Count;
            for (int iLoop = 0; iLoop < nLen; iLoop++)
            {
                m_lstDelayValue.Add(0);
            }
        }

        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            // When a parse fails, TryParse sets its out target to 0 or false, so malformed text
            // overwrites the field instead of keeping the old value.
            switch (strName)
            {
                case DELAYVALUE:
                    float.TryParse(strValue, out m_fltDelayValue);
                    break;
                case DELAYDATATYPE:
                    int.TryParse(strValue, out m_DelayDataType);
                    break;
                case USETRIG:
                    bool.TryParse(strValue, out m_bUseTrigOut);
                    break;
                case OUTHIGH:
                    bool.TryParse(strValue, out m_OutHigh);
                    break;


                case TRIGCOUNT:
                    int.TryParse(strValue, out m_nTrigCount);
                    break;
                case ALLOWMULTITRIG:
                    int nSingleExtraTrig = 0;
                    int.TryParse(strValue, out nSingleExtraTrig);
                    m_bAllowMultiTrig = (nSingleExtraTrig != 0);
                    break;
                case XML_SINGLETRIG:
                    int nSingleTrig = 0;
                    int.TryParse(strValue, out nSingleTrig);
                    m_bSingleExtraTrig = (nSingleTrig != 0);
                    break;

                // The new task is added to the list before its content is loaded from the same
                // node.
                case "CycleSampleInfo":
                    CycleSampleTask task = new CycleSampleTask();
                    m_lstCycSample.Add(task);
                    task.Load(node);
                    break;
                case "StartStoreParam":
                    // The start and stop conditions load into their existing objects instead of
                    // new ones.
                    m_StartStoreParam.Load(node);
                    break;
                case "EndStoreParam":
                    m_StopStoreParam.Load(node);
                    break;
                //2层结构 		
                case STORE_DATA:
                    int nSaveData = 0;
                    int.TryParse(strValue, out nSaveData);
                    m_bSaveData = (nSaveData != 0);
                    break;
                case STORETYPE:
                    int.TryParse(strValue, out m_nStoreType);
                    break;

                case AUTOSTORE:
                    int autoStore = 0;
                    int.TryParse(strValue, out autoStore);
                    m_bAutoStore = (autoStore != 0);
                    break;


                case USEDELAYTIME:
                    //前置触发 
                    int nNegativeDelay = 0;
                    int.TryParse(strValue, out nNegativeDelay);
                    m_bUseNegativeDelay = (nNegativeDelay != 0);
                    break;
                // Group values append in element order, which rebuilds the list indexes as they
                // were saved.
                case GROUP_USEDELAYTIME:
                    int bnegativeDelay2 = 0;
                    int.TryParse(strValue, out bnegativeDelay2);

                    bool bUseNegativeDelay2 = (bnegativeDelay2 != 0);
                    m_lstUseNegativeDelay.Add(bUseNegativeDelay2);
                    break;
                case GROUP_DELAYDATATYPE:
                    int nnDelayDataType2 = 0;
                    int.TryParse(strValue, out nnDelayDataType2);
                    m_lstDelayDataType.Add(nnDelayDataType2);
                    break;
                case GROUP_DELAYVALUE:
                    float fltValue;
                    fltValue = 0;
                    float.TryParse(strValue, out fltValue);
                    m_lstDelayValue.Add(fltValue);
                    break;


            }
        }
    }
}
