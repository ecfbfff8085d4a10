/*
 * Keeps one cursor record per channel for heat-flow, temperature and pressure signals. It answers
 * lookups and filtered subsets over that list, saves it to XML and loads it back, and manages
 * result selection. It turns stored cursor positions into the two-line or four-line CursorInfo the
 * chart draws, and rescales positions when the chart's sample rate differs from a signal's. It
 * also drives the inverse heat-flow run. CalHeatFlow prepares each algorithm, shows a progress
 * window, runs one task per channel and waits for them. The window is created on its own STA
 * thread by CreateShowProcess. The tasks share the stop and force flags and the progress counters.
 */
using System;
using System.Collections.Generic;
using PreviewControl;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Windows;
using System.Threading.Tasks;
using ObdeVio;
namespace HeatFlowAnalysis
{
    public class CursorInfoManage
    {
        /// <summary>
        /// Progress window, created on the thread started by CreateShowProcess and null until that
        /// thread has run. It belongs to that thread, so other threads reach it only through its
        /// Dispatcher. CalHeatFlow uses it without a null check, so it must be set before a run
        /// starts.
        /// </summary>
        public ShowProcess m_Process;

        /// <summary>
        /// When false, CalHeatTask skips records whose m_bCalHeat is already true and counts them
        /// as done. Set from the caller at the start of each CalHeatFlow run.
        /// </summary>
        private bool m_bForceCal;

        /// <summary>
        /// Reset to false at the start of each CalHeatFlow run. A task that starts after StopCal
        /// has set it returns without computing.
        /// </summary>
        private bool m_bStopCal;

        /// <summary>
        /// Records of the most recent CalHeatFlow run, kept so StopCal can reach their algorithms.
        /// Null until the first run.
        /// </summary>
        private List<ChannelCursorInfo> m_lstCal;

        /// <summary>
        /// List order matters: every lookup returns the first match, and
        /// SetSelectStatusFromOneToAnother selects by position in this list.
        /// </summary>
        protected List<ChannelCursorInfo> m_lstCursorInfo = new List<ChannelCursorInfo>();

        /// <summary>
        /// Raised with Interlocked by each task, because tasks finish on different threads. Divided
        /// by m_nNeedCalCount for the percentage shown.
        /// </summary>
        private int m_nCalCount;

        /// <summary>
        /// Number of records in the current run. For example, 3 of 4 done shows 75.
        /// </summary>
        private int m_nNeedCalCount;

        /// <summary>
        /// Signal types that GetPosInfo matches to a record through m_Signal. Types equal to
        /// HeatFlowSignalType are matched through m_HeatSignal instead.
        /// </summary>
        public static readonly List<int> ConsiderAlgorithmSignalId =
            new List<int>();

        public static readonly List<int> ConsiderTimeSignalId =
            new List<int>();

        public static readonly int HeatFlowSignalType = 58;

        public static readonly List<int> HEAT_FLOW = new List<int>();

        public static readonly List<int> HEAT_TEMP = new List<int>();

        public static readonly List<int> PRESSURE_TEST = new List<int>();

        public static readonly List<int> INTERNAL_DA = new List<int>();

        /// <summary>
        /// Fills the static lists once, before the class is first used. The fields are readonly
        /// references, but the list contents stay mutable.
        /// </summary>
        static CursorInfoManage()
        {
            ConsiderAlgorithmSignalId.Add(2);
            ConsiderAlgorithmSignalId.Add(9);
            ConsiderTimeSignalId.Add(1);
            ConsiderTimeSignalId.Add(74);
            HEAT_FLOW.Add(20);
            HEAT_FLOW.Add(153);
            HEAT_TEMP.Add(35);
            HEAT_TEMP.Add(154);
            PRESSURE_TEST.Add(18);
            PRESSURE_TEST.Add(152);
            PRESSURE_TEST.Add(155);
            PRESSURE_TEST.Add(157);
            PRESSURE_TEST.Add(156);
            INTERNAL_DA.Add(0);
            INTERNAL_DA.Add(151);
        }
        /// <summary>
        /// True when the type appears in either heat list. For example, 153 gives true and 18 gives
        /// false.
        /// </summary>
        public static bool IsHeat(int nMeasureType)
        {
            if (HEAT_FLOW.Contains(nMeasureType) || HEAT_TEMP.Contains(nMeasureType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the type is in PRESSURE_TEST or INTERNAL_DA. For example, 0 and 157 both give
        /// true.
        /// </summary>
        public static bool IsPress(int nMeasureType)
        {
            if (PRESSURE_TEST.Contains(nMeasureType) || INTERNAL_DA.Contains(nMeasureType))
            {
                return true;
            }
            return false;
        }
        //显示进度
        public void CreateShowProcess()
        {
            // A WPF window needs an STA thread. IsBackground keeps this thread from holding the
            // process open at exit. The method returns before the window exists, so m_Process can
            // still be null right after the call.
            Thread thread = new Thread(this.ShowScheduleThread);
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        //停止计算
        public void StopCal()
        {
            // Setting the flag first makes tasks that have not yet begun return early. Work that
            // is already running is asked to end through each algorithm's own StopCal.
            m_bStopCal = true;

            if (m_lstCal != null)
            {
                for (int i = 0; i < m_lstCal.Count; i++)
                {
                    m_lstCal[i].m_HeatAlg.StopCal();
                }
            }
        }

        private void ShowScheduleThread()
        {
            // The window is built on this thread, so its dispatcher is this thread's. It is not
            // shown here; CalHeatFlow shows and hides it.
            m_Process = new ShowProcess();
            m_Process.m_CursorInfoManage = this;
            m_Process.Topmost = true;
            // Blocks for the life of the thread, pumping the window's messages.
            System.Windows.Threading.Dispatcher.Run();
        }

        public void Add(ChannelCursorInfo info)
        {
            m_lstCursorInfo.Add(info);
        }

        //清空所有通道光标信息
        public void Clear()
        {
            m_lstCursorInfo.Clear();
        }

        //删除指定运行序号的光标信息
        public void Remove(string runSerial)
        {
            // Matches are gathered first and removed afterwards. Removing from m_lstCursorInfo
            // while enumerating it with foreach would throw InvalidOperationException.
            List<ChannelCursorInfo> lst = new List<ChannelCursorInfo>();
            foreach (ChannelCursorInfo info in m_lstCursorInfo)
            {
                if (info.m_strRunSerial == runSerial)
                {
                    lst.Add(info);
                }
            }
            foreach (ChannelCursorInfo info in lst)
            {
                m_lstCursorInfo.Remove(info);
            }
        }

        public void Remove(List<Algorithm.Signal> lstRemoveSignal)
        {
            List<ChannelCursorInfo> lst = new List<ChannelCursorInfo>();
            // For each signal, only the first matching record is removed because of the break. The
            // removal is again deferred until enumeration ends.
            foreach (Algorithm.Signal signal in lstRemoveSignal)
            {
                foreach (ChannelCursorInfo info in m_lstCursorInfo)
                {
                    if (info.m_Signal == signal)
                    {
                        lst.Add(info);
                        break;
                    }
                }
            }
            foreach (ChannelCursorInfo info in lst)
            {
                m_lstCursorInfo.Remove(info);
            }
        }

        public bool IsUseMvCoief
        {
            get
            {
                bool bUseMvCoief = false;
                // Returns the value reported by the first record whose signal has the parameter.
                // Returns false when the list is empty or no signal reports it. The value is cast
                // to bool.
                foreach (ChannelCursorInfo info in m_lstCursorInfo)
                {
                    string strDesc = null;
                    object outvalue;
                    if (info.m_Signal.GetParamValue("UseMvCoief", strDesc, out outvalue))
                    {
                        bUseMvCoief = (bool)outvalue;
                        break;
                    }
                }
                return bUseMvCoief;
            }
        }

        public void SetUseMvCoief(bool isUse)
        {
            // Writes the same flag to every record's signal, so IsUseMvCoief reads it back
            // consistently afterwards.
            foreach (ChannelCursorInfo info in m_lstCursorInfo)
            {
                info.m_Signal.SetParamValue("UseMvCoief", isUse);
            }
        }

        //重新计算所有光标信息结果
        public void ResetResult()
        {
            foreach (ChannelCursorInfo info in m_lstCursorInfo)
            {
                info.ResetResult();
            }
        }

        //载入所有光标信息 参数分别是通道信息、文件路径
        public static void LoadCursorInfo(List<ChannelCursorInfo> infos, string strFileInfo)
        {
            // Static: fills the caller's records, not m_lstCursorInfo. A missing file, an empty
            // list or a missing root node all return quietly.
            if (!System.IO.File.Exists(strFileInfo))
            {
                return;
            }
            if (infos == null || infos.Count == 0)
            {
                return;
            }
            XmlNode rootnode = ObdeVio.Utility.GetXmlNode(strFileInfo, "CursorInfo");

            if (rootnode == null)
            {
                return;
            }

            XmlNodeList chncursorinfonodelist = rootnode.SelectNodes("ChnCursorInfo");
            // Each ChnCursorInfo node is handed to the first record whose signal serial equals its
            // SignalSerial text. Nodes without that child, or without a matching record, are
            // ignored.
            foreach (XmlNode chncursornode in chncursorinfonodelist)
            {
                XmlNode signalserialnode = chncursornode.SelectSingleNode("SignalSerial");
                if (signalserialnode != null)
                {
                    string strSignalSerialNumber = signalserialnode.InnerText;
                    foreach (ChannelCursorInfo info in infos)
                    {
                        if (info.m_Signal.GetSerialNumber() == strSignalSerialNumber)
                        {
                            info.Load(chncursornode);
                            break;
                        }
                    }
                }
            }
        }

        public ChannelCursorInfo FindCursorInfo(Algorithm.Signal signal)
        {
            return FindCursorInfo(signal.GetSerialNumber());
        }

        //查找通道信息
        public ChannelCursorInfo FindCursorInfo(string strSerialNumber)
        {
            // Returns null when no record's m_Signal has the serial.
            return m_lstCursorInfo.FirstOrDefault(F => F.m_Signal.GetSerialNumber() == strSerialNumber);
        }

        public ChannelCursorInfo FindCursorInfo(bool isNiChannel, 
            int nMacID, 
            int nChnID)
        {
            ChannelCursorInfo info = null;
            foreach (ChannelCursorInfo info2 in m_lstCursorInfo)
            {
                // The two sides are split by comparing the time signal's type with 74. Only
                // records on the requested side go on to the machine and channel test.
                bool bIsNiChannel = info2.TimeSignal.GetSignalType() == 74;
                // 内部通道和外部通道
                if (bIsNiChannel == isNiChannel)
                {
                    if (MSOffice.MeasureTempChanInfo.IsFeachMachineIdChannelId(isNiChannel, nMacID, nChnID, info2.TimeSignal.GetMachineID(), info2.TimeSignal.GetMacChnID()))
                    {
                        info = info2;
                        break;
                    }
                }
            }
            return info;
        }

        public ChannelCursorInfo FindHeatFlowSignalCursorInfo(string strSerialNumber, bool isBoMo)
        {
            // Records with no heat signal are skipped. The result must also match the requested
            // m_bBoMo group. Returns the first match or null.
            return m_lstCursorInfo.Where<ChannelCursorInfo>(t => t.m_HeatSignal != null && t.m_bBoMo == isBoMo && t.m_HeatSignal.GetSerialNumber() == strSerialNumber).FirstOrDefault<ChannelCursorInfo>();
        }
        //保存通道光标信息
        public void SaveCursorInfo(string strFileInfo)
        {
            // An empty list or empty path does nothing, so an existing file is left unchanged.
            if ((m_lstCursorInfo.Count == 0) || string.IsNullOrEmpty(strFileInfo))
            {
                return;
            }

            //创建根节点
            XmlElement root;
            XmlDocument doc = ObdeVio.Utility.NewXmlDoc("CursorInfo", out root);

            //创建子节点
            foreach (ChannelCursorInfo cursorInfo in m_lstCursorInfo)
            {
                // Each record writes its own element. doc.Save then overwrites the whole file.
                XmlElement ChnCursorInfonode = doc.CreateElement("ChnCursorInfo");
                cursorInfo.Save(ChnCursorInfonode);
                root.AppendChild(ChnCursorInfonode);
            }
            doc.Save(strFileInfo);
        }
        //获取所有包模积分信息
        public List<ChannelCursorInfo> GetAllBoMoIntergralInfos()
        {
            // FindAll returns a new list. Callers may add to it or remove from it without changing
            // m_lstCursorInfo, though the records themselves are shared.
            List<ChannelCursorInfo> lstCursorInfo = m_lstCursorInfo.FindAll(F => F.m_bBoMo && F.m_bIntergral);
            if (lstCursorInfo == null)
            {
                return new List<ChannelCursorInfo>();
            }
            return lstCursorInfo;
        }
        //获取所有包模非积分信息
        public List<ChannelCursorInfo> GetAllBoMoNonIntegerInfos()
        {
            List<ChannelCursorInfo> lstCursorInfo = m_lstCursorInfo.FindAll(F => F.m_bBoMo && !F.m_bIntergral);
            if (lstCursorInfo == null)
            {
                return new List<ChannelCursorInfo>();
            }
            return lstCursorInfo;
        }

        public List<ChannelCursorInfo> GetAllPressInfos()
        {
            List<ChannelCursorInfo> lstCursorInfo = m_lstCursorInfo.FindAll(F => F.m_bPress);
            if (lstCursorInfo == null)
            {
                return new List<ChannelCursorInfo>();
            }
            return lstCursorInfo;
        }

        //获取温度积分信息
        public List<ChannelCursorInfo> GetAllTempeThermoIntegerInfos()
        {
            List<ChannelCursorInfo> lstCursorInfo = m_lstCursorInfo.FindAll(F => F.m_bTempeThermo && F.m_bIntergral);
            if (lstCursorInfo == null)
            {
                return new List<ChannelCursorInfo>();
            }
            return lstCursorInfo;
        }
        //获取温度非积分信息
        public List<ChannelCursorInfo> GetAllTempeThermoNonIntegerInfos()
        {
            List<ChannelCursorInfo> lstCursorInfo = m_lstCursorInfo.FindAll(F => F.m_bTempeThermo && !F.m_bIntergral);
            if (lstCursorInfo == null)
            {
                return new List<ChannelCursorInfo>();
            }
            return lstCursorInfo;
        }

        //获取反问热流中非积分信息
        public List<ChannelCursorInfo> GetAllNonIntegerInfos()
        {
            // Uses IsCalHeat, so this picks non-integral records from both the BoMo and
            // temperature groups.
            List<ChannelCursorInfo> lstCursorInfo = m_lstCursorInfo.FindAll(F => F.IsCalHeat() && !F.m_bIntergral);
            if (lstCursorInfo == null)
            {
                return new List<ChannelCursorInfo>();
            }
            return lstCursorInfo;
        }

        //反算时候，用两条竖线选择的时候，改变游标的位置
        public void ChangeHeatFlowSelectPos(Display.Chat chat, bool isBoMo)
        {
            // Query 0 fills m_wParam with the chart's list of SignalInfo, which is cast directly.
            Display.QueryCommand query = new Display.QueryCommand(0);
            if (!chat.Query(query))
            {
                return;
            }

            List<Algorithm.SignalInfo> lstInfo = (List<Algorithm.SignalInfo>)query.m_wParam;
            if (lstInfo.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < lstInfo.Count; i++)
            {
                // The isBoMo flag picks either the BoMo or the temperature group. Only
                // non-integral records with a heat signal whose serial matches the chart entry are
                // used.
                ChannelCursorInfo info = m_lstCursorInfo.FirstOrDefault(F => (isBoMo ? F.m_bBoMo : F.m_bTempeThermo) && !F.m_bIntergral && F.m_HeatSignal != null && F.m_HeatSignal.GetSerialNumber() == lstInfo[i].SerialNumber);
                if (info != null)
                {
                    // isSetCursor is false, so the cursor comes from the record's stored data or a
                    // computed default rather than the passed default.
                    CursorInfo cursorInfo = GetPosInfo(info.m_HeatSignal, info, false, CommonChartControl.DefaultFourCursorInfo);
                    CommonChart.ChangeSingleLineCursorSelectPos(chat, info.m_HeatSignal.GetSerialNumber(), cursorInfo);
                }
            }
        }
        //计算所有光标信息
        public void CalAll(int xDigitalCount, int yDigitalCount)
        {
            Cal(m_lstCursorInfo, xDigitalCount, yDigitalCount);
        }
        //计算列表中光标信息(lstCursorInfo不一定就是全部的光标信息)
        public void Cal(List<ChannelCursorInfo> lstCursorInfo, 
                                int xDigitalCount, 
                                int yDigitalCount)
        {
            // 没有通道，或者传进来就为空
            if (lstCursorInfo == null || lstCursorInfo.Count == 0)
            {
                return;
            }

            // 添加了显示信息到状态栏，提示程序正在计算中
            HFGlobal.MainCtrl.ShowTip(ObdeVio.MultiLanguage.GetText(18135), false);

             // Runs synchronously between showing and hiding the status tip. A non-empty returned
             // message is shown as an error box.
             string szMessage =  Algorithm.HeatFlowAlgorithm.CalData(lstCursorInfo, xDigitalCount, yDigitalCount, true);
            
             HFGlobal.MainCtrl.HideTip();
            
             if (!string.IsNullOrEmpty(szMessage))
             {
                 FenbeVel.WpfUtil.WinMsgBox(szMessage, FenbeVel.DHMsgBoxIcon.Error);
             }
        }

        private bool GetIsForceCal(
                ClickButton thisTimeClickButton, 
                ClickButton lastTimeClickButton)
        {
            // True when either this click or the previous one was CalCurrent. For example, a
            // CalCurrent click followed by another button still gives true.
            bool bForce = false;

            if (thisTimeClickButton == ClickButton.CalCurrent)
            {
                bForce = true;
            }
            else if (lastTimeClickButton == ClickButton.CalCurrent)
            {
                bForce = true;
            }
            return bForce;
        }
        //获取反算非积分的热流
        public List<ChannelCursorInfo> GetHeatFlowNotIntergral(bool isBoMo)
        {
            List<ChannelCursorInfo> lst = new List<ChannelCursorInfo>();
            foreach (ChannelCursorInfo cursorInfo in m_lstCursorInfo)
            {
                // The m_HeatAlg check keeps out records that CalHeatTask would skip without
                // counting. This keeps m_nNeedCalCount equal to the work actually done.
                if ((!cursorInfo.m_bIntergral) // 是微分通道
                    && (cursorInfo.m_bBoMo == isBoMo)  
                    && cursorInfo.m_HeatAlg != null)
                {
                    lst.Add(cursorInfo);
                }
            }
            return lst;
        }
        //判断是否存在没有计算过的信号。
        public bool IsExistNotCalSignal()
        {
            foreach (ChannelCursorInfo cursorInfo in this.m_lstCursorInfo)
            {
                // Returns true at the first record not yet computed. An empty list gives false.
                if (!cursorInfo.m_CalResult.m_bCal)
                {
                    return true;
                }
            }
            return false;
        }
        //是否存在包模积分通道,确保光标信息集合中最少存在着一个包模并且已经是积分的通道
        public bool IsExistBoMoInteger()
        {
            return m_lstCursorInfo.Exists(F => F.m_bBoMo && F.m_bIntergral);
        }
        //是否存在包模非积分通道,确保光标信息集合中最少存在着一个包模并且已经是不是积分的通道
        public bool IsExistBoMoNonIntergral()
        {
            return m_lstCursorInfo.Exists(F => F.m_bBoMo && !F.m_bIntergral);
        }
        //是否存在温度积分的通道
        public bool IsExistTempeThermoInteger()
        {
            return m_lstCursorInfo.Exists(F => F.m_bTempeThermo && F.m_bIntergral);
        }
        //是否存在温度非积分的通道
        public bool IsExistTempeThermoNonInteger()
        {
            return m_lstCursorInfo.Exists(F => F.m_bTempeThermo && !F.m_bIntergral);
        }
        //是否存在压力信号
        public bool IsExistPress()
        {
            return m_lstCursorInfo.Exists(F => F.m_bPress);
        }

        public bool IsExistAlgSignal()
        {
            // True when any record's result is not marked as time-based.
            return m_lstCursorInfo.Exists(F => !F.m_CalResult.m_bTime);
        }

        public List<MSOffice.CalcResult> GetTemResults()
        {
            // Returns the CalcResult objects themselves, in list order. Only computed, valid
            // results with at least one data row are included.
            return m_lstCursorInfo.Where(t =>
                                    (t.m_bBoMo ||
                                    t.m_bTempeThermo) &&
                                    t.m_CalResult.m_bCal &&
                                    t.IsValid() &&
                                    t.m_CalResult.m_lstResultData.Count > 0).Select(t => t.m_CalResult).ToList();
        }

        public List<MSOffice.CalcResult> GetPressResults()
        {
            return m_lstCursorInfo.Where(t =>
                                    t.m_bPress &&
                                    t.m_CalResult.m_bCal &&
                                    t.IsValid() &&
                                    t.m_CalResult.m_lstResultData.Count > 0).Select(t => t.m_CalResult).ToList();
        }

        //选择光标的时候改变位置
        public void ChangecursorSelectPos(Display.Chat chat, List<Algorithm.SignalInfo> lstInfo)
        {
            CursorInfo info2;
            foreach (Algorithm.SignalInfo info in lstInfo)
            {
                // Matches by m_Signal serial. isSetCursor is false, so the passed two-cursor
                // default is not used.
                ChannelCursorInfo info3 = m_lstCursorInfo.FirstOrDefault(F => F.m_Signal.GetSerialNumber() == info.SerialNumber);
                if (info3 != null)
                {
                    info2 = GetPosInfo(info3.m_Signal, info3, false, CommonChartControl.DefaultTwoCursorInfo);
                    CommonChart.ChangeSingleLineCursorSelectPos(chat, info3.m_Signal.GetSerialNumber(), info2);
                }
            }
        }

        //设置通道的相比系数校正系数属性为不使用
        public void SetIsUseOuterCoiefToFalse()
        {
            foreach (ChannelCursorInfo info in m_lstCursorInfo)
            {
                // Turns the parameter off on every record; nothing here turns it back on.
                info.m_Signal.SetParamValue("UseOutCoief", false);
            }
        }

        public ChannelCursorInfo GetCursorInfo(Algorithm.Signal signal)
        {
            // Matches the record's m_Signal itself, not its serial. Returns null when nothing
            // matches.
            return m_lstCursorInfo.Find(F => F.m_Signal == signal);
        }

        public ChannelCursorInfo GetHeatCursorInfo(Algorithm.Signal signal)
        {
            return m_lstCursorInfo.Find(F => F.m_HeatSignal == signal);
        }

        //获取光标信息
        public CursorInfo GetPosInfo(Algorithm.Signal signal, 
            bool isSetCursor, CursorInfo setCursorInfo)
        {
            // A null signal gets a default CursorInfo with no record lookup.
            if (signal == null)
            {
                // 全部默认
                return new CursorInfo();
            }
            ChannelCursorInfo info = null;
            // Time and algorithm types are found through m_Signal, and the heat-flow type through
            // m_HeatSignal. Any other type leaves info null, which makes the overload return a
            // default CursorInfo.
            if (ConsiderTimeSignalId.Contains(signal.GetSignalType()) 
                || ConsiderAlgorithmSignalId.Contains(signal.GetSignalType()))
            {
                info = GetCursorInfo(signal);
            }
            // 热流信号
            else if (signal.GetSignalType() == HeatFlowSignalType)
            {
                info = GetHeatCursorInfo(signal);
            }
            return GetPosInfo(signal, info, isSetCursor, setCursorInfo);
        }

        public CursorInfo GetPosInfo(Algorithm.Signal signal, ChannelCursorInfo chncursorinfo, bool isSetCursor, CursorInfo setCursorInfo)
        {

            if (signal == null || chncursorinfo == null)
            {
                return new CursorInfo();
            }
            
            // For time and algorithm types, a heat record gives four lines when integral and two
            // otherwise. A pressure record gives four lines. A record that is neither falls
            // through to the default at the end.
            if (ConsiderTimeSignalId.Contains(signal.GetSignalType()) 
                || ConsiderAlgorithmSignalId.Contains(signal.GetSignalType()))
            {
                if (chncursorinfo.IsCalHeat())
                {
                    //  积分，显示为四线
                    if (chncursorinfo.m_bIntergral)
                    {
                        return GetCaledOrDefaultFourCursor(signal, 
                            isSetCursor, setCursorInfo);
                    }
                    else
                    {
                        //  微分，显示为二线
                        return GetCaledOrDefaultTwoCursor(signal, 
                            isSetCursor, setCursorInfo);
                    }
                }
                if (chncursorinfo.m_bPress)
                {
                    return GetCaledOrDefaultFourCursor(signal, isSetCursor, setCursorInfo);
                }
            }
            //热流信号：显示为四线
            else if (signal.GetSignalType() == HeatFlowSignalType)
            {
                // Heat-flow signals use the record's second cursor set.
                return GetHeatFourCursor(chncursorinfo, isSetCursor, setCursorInfo);
            }
            return new CursorInfo();
        }

        private CursorInfo GetCaledOrDefaultTwoCursor(Algorithm.Signal signal,
            bool isSetCursor, CursorInfo setCursorInfo)
        {
            if (signal == null)
            {
                return CommonChartControl.DefaultTwoCursorInfo;
            }

            // 捞出当前显示通道的通道光标信息
            ChannelCursorInfo chncursorinfo = this.FindCursorInfo(signal);
            // Order of preference: stored first cursor data, then the caller's cursor when
            // isSetCursor is true, then a default built for the signal.
            if (chncursorinfo != null && chncursorinfo.IsSetFirstCursorData())
            {
                CursorInfo resultcursorinfo = new CursorInfo();
                resultcursorinfo.cursortype = 2;
                CursorData cursordata = chncursorinfo.GetCursorData();
                resultcursorinfo.nLeft1 = cursordata.Left;
                resultcursorinfo.nRight1 = cursordata.Right;
                // Chart select positions are absolute: the screen-relative offset plus
                // ScreenStartPos. For example, Left 100 with ScreenStartPos 2000 gives 2100.
                resultcursorinfo.nSelectLeft1 = cursordata.Left + cursordata.ScreenStartPos;
                resultcursorinfo.nSelectRight1 = cursordata.Right + cursordata.ScreenStartPos;

                resultcursorinfo.bUserSelect = true;
                return resultcursorinfo;
            }

            if (isSetCursor)
            {
                return setCursorInfo;
            }
            else
            {
                return CursorData.GetDefaultTwoCursor(signal);
            }
        }

        private CursorInfo GetCaledOrDefaultFourCursor(
                Algorithm.Signal signal,
                bool isSetCursor,
                CursorInfo setCursorInfo)
        {
            if (signal == null)
            {
                return CommonChartControl.DefaultFourCursorInfo;
            }
            ChannelCursorInfo info = this.FindCursorInfo(signal);
            // Same preference order as the two-line version, but all four lines are copied and
            // each one is shifted by ScreenStartPos.
            if (info != null && info.IsSetFirstCursorData())
            {
                CursorInfo info2 = new CursorInfo();
                info2.cursortype = 4;
                CursorData data = info.GetCursorData();
                info2.nLeft1 = data.Left1;
                info2.nRight1 = data.Right1;
                info2.nLeft2 = data.Left2;
                info2.nRight2 = data.Right2;
                info2.nSelectLeft1 = data.Left1 + data.ScreenStartPos;
                info2.nSelectRight1 = data.Right1 + data.ScreenStartPos;
                info2.nSelectLeft2 = data.Left2 + data.ScreenStartPos;
                info2.nSelectRight2 = data.Right2 + data.ScreenStartPos;
                info2.bUserSelect = true;
                return info2;
            }
            if (isSetCursor)
            {
                return setCursorInfo;
            }
            return CursorData.GetDefaultFourCursor(signal);
        }
        
        public CursorInfo GetHeatFourCursor(
                ChannelCursorInfo info,
                bool isSetCursor,
                CursorInfo setCursorInfo)
        {
            if (info == null)
            {
                return CommonChartControl.DefaultFourCursorInfo;
            }
            CursorInfo info2;
            CursorData data;
            // Stored data is used only when both sets are present, and only the second set is read
            // from it.
            if (info.IsSetFirstCursorData() && info.IsSetSecondCursorData())
            {
                info2 = new CursorInfo();
                info2.cursortype = 4;
                data = info.GetCursorData();
                info2.nLeft1 = data.nSecondLeft1;
                info2.nRight1 = data.nSecondRight1;
                info2.nLeft2 = data.nSecondLeft2;
                info2.nRight2 = data.nSecondRight2;
                info2.nSelectLeft1 = data.nSecondLeft1 + data.nSecondScreenStartPos;
                info2.nSelectRight1 = data.nSecondRight1 + data.nSecondScreenStartPos;
                info2.nSelectLeft2 = data.nSecondLeft2 + data.nSecondScreenStartPos;
                info2.nSelectRight2 = data.nSecondRight2 + data.nSecondScreenStartPos;
                info2.bUserSelect = true;
                return info2;
            }

            if (isSetCursor)
            {
                return setCursorInfo;
            }
            // With no second set and no caller cursor, a default four-line layout is sized to the
            // first cursor's span. Without a first cursor, the signal's default count is used.
            long nCount = 0L;
            if (info.IsSetFirstCursorData())
            {
                data = info.GetCursorData();

                long nLeft = data.Left;
                long nRight = data.Right;
                // The span works with cursors dragged in either order. For example, Left 500 and
                // Right 200 are swapped, giving a count of 500 - 200 + 1 = 301.
                if (nLeft > nRight)
                {
                    // 交换
                    long nTemp = nLeft;
                    nLeft = nRight;
                    nRight = nTemp;
                }
                nCount = (nRight - nLeft) + 1L;
            }
            else
            {
                nCount = CursorData.GetDefaultCount(info.m_Signal);
            }
            CursorInfo info3 = CursorData.GetDefaultFourCursor(nCount);
            return info3;
        }

        public List<ChannelCursorInfo> GetSignalCursorInfos(List<Algorithm.Signal> signals)
        {
            if (signals == null || signals.Count == 0)
            {
                return new List<ChannelCursorInfo>();
            }

            // Keeps the order of signals. Signals without a record are dropped, and a signal
            // matching several records yields each of them.
            return signals.Join(m_lstCursorInfo, s => s, t => t.m_Signal, (s, t) => t).ToList();
        }

        public CursorData GetTwoCursorDataBySampleFreq(Display.Chat chat, Algorithm.Signal signal, CursorData currCursorInfo)
        {
            CursorData defData = CursorData.GetDefaultFourCursorData(signal);
            if (signal == null)
            {
                return defData;
            }
            // Query 0x1f returns the chart's sample rate as a float in m_wParam.
            Display.QueryCommand qry = new Display.QueryCommand(0x1f);

            if (!chat.Query(qry))
            {
                return defData;
            }
            float fltSampleFreq = (float)qry.m_wParam;

            if (currCursorInfo == null)
            {
                return defData;
            }

            // Equal rates need no conversion. A chart rate of 0 would make the division below
            // meaningless, so a clone is returned instead.
            if (signal.GetSampleFreq() == fltSampleFreq || fltSampleFreq == 0)
            {
                return currCursorInfo.Clone();
            }
            //计算光标在内存中的位置
            double pos1 = (currCursorInfo.Left1 + currCursorInfo.ScreenStartPos) / fltSampleFreq;
            double pos2 = (currCursorInfo.Right1 + currCursorInfo.ScreenStartPos) / fltSampleFreq;

            double screenstarttime = currCursorInfo.ScreenStartTime;
            long ScreenStartPos = (long)(screenstarttime * signal.GetSampleFreq());
            defData.InstantIndex = currCursorInfo.InstantIndex;
            defData.ScreenStartTime = screenstarttime;
            defData.ScreenStartPos = ScreenStartPos;
            defData.NowDataTime = currCursorInfo.NowDataTime;
            // Math.Abs turns a cursor before the screen start into a positive distance. The long
            // cast truncates. Only Left1 and Right1 are converted; the other fields keep their
            // default values.
            defData.Left1 = (long)(Math.Abs(pos1 * signal.GetSampleFreq() - ScreenStartPos));
            defData.Right1 = (long)(Math.Abs(pos2 * signal.GetSampleFreq() - ScreenStartPos));

            return defData;
        }

        public CursorData GetFourCursorDataBySampleFreq(Display.Chat chat, Algorithm.Signal sinal, CursorData currCursorData)
        {
            CursorData defdata = CursorData.GetDefaultFourCursorData(sinal);

            if (sinal == null)
            {
                return defdata;
            }

            Display.QueryCommand qry = new Display.QueryCommand(0x1f);

            if (!chat.Query(qry))
            {
                return defdata;
            }
            float fltsamplefreq = (float)qry.m_wParam;
            float fltdatasamplefreq = sinal.GetSampleFreq();
            if (currCursorData == null)
            {
                return defdata;
            }
            if (sinal.GetSampleFreq() == fltsamplefreq || fltsamplefreq == 0)
            {
                return currCursorData.Clone();
            }
            // The first four-line set is rescaled exactly as in GetTwoCursorDataBySampleFreq,
            // against ScreenStartTime.
            double pos1 = (currCursorData.Left1 + currCursorData.ScreenStartPos) / fltsamplefreq;
            double pos2 = (currCursorData.Right1 + currCursorData.ScreenStartPos) / fltsamplefreq;
            double pos3 = (currCursorData.Left2 + currCursorData.ScreenStartPos) / fltsamplefreq;
            double pos4 = (currCursorData.Right2 + currCursorData.ScreenStartPos) / fltsamplefreq;

            double screenstarttime = currCursorData.ScreenStartTime;
            long ScreenStartPos = (long)(screenstarttime * fltdatasamplefreq);
            defdata.InstantIndex = currCursorData.InstantIndex;
            defdata.ScreenStartTime = screenstarttime;
            defdata.ScreenStartPos = ScreenStartPos;
            defdata.NowDataTime = currCursorData.NowDataTime;
            defdata.Left1 = (long)(Math.Abs(pos1 * fltdatasamplefreq - ScreenStartPos));
            defdata.Right1 = (long)(Math.Abs(pos2 * fltdatasamplefreq - ScreenStartPos));
            defdata.Left2 = (long)(Math.Abs(pos3 * fltdatasamplefreq - ScreenStartPos));
            defdata.Right2 = (long)(Math.Abs(pos4 * fltdatasamplefreq - ScreenStartPos));

            // The second set is rescaled the same way, using its own start position and
            // dbSecondScreenStartTime.
            double pos11 = (currCursorData.nSecondLeft1 + currCursorData.nSecondScreenStartPos) / fltsamplefreq;
            double pos22 = (currCursorData.nSecondRight1 + currCursorData.nSecondScreenStartPos) / fltsamplefreq;
            double pos33 = (currCursorData.nSecondLeft2 + currCursorData.nSecondScreenStartPos) / fltsamplefreq;
            double pos44 = (currCursorData.nSecondRight2 + currCursorData.nSecondScreenStartPos) / fltsamplefreq;

            double screenstarttime1 = currCursorData.dbSecondScreenStartTime;
            long ScreenStartPos1 = (long)(screenstarttime1 * fltdatasamplefreq);
            defdata.nSecondInstantIndex = currCursorData.InstantIndex;
            defdata.dbSecondScreenStartTime = screenstarttime1;
            defdata.nSecondScreenStartPos = ScreenStartPos1;
            defdata.dbSecondNowDataTime = currCursorData.NowDataTime;
            defdata.nSecondLeft1 = (long)(Math.Abs(pos11 * fltdatasamplefreq - ScreenStartPos1));
            defdata.nSecondRight1 = (long)(Math.Abs(pos22 * fltdatasamplefreq - ScreenStartPos1));
            defdata.nSecondLeft2 = (long)(Math.Abs(pos33 * fltdatasamplefreq - ScreenStartPos1));
            defdata.nSecondRight2 = (long)(Math.Abs(pos44 * fltdatasamplefreq - ScreenStartPos1));

            return defdata;
        }

        public static CursorData GetCursorData(Display.Chat chat)
        {
            // If the chart read fails, the fresh CursorData is returned with whatever defaults its
            // constructor sets.
            CursorData data = new CursorData();
            int nInstantIndex;
            double dbScreenStartTime;
            double dbNowDataTime;
            long nScreenStartPos;
            long nLeft;
            long nRight;
            long nLeft2;
            long nRight2;
            Display.CURSOR_TYPE CursorType;
            if (CommonChart.GetCursorData(chat,
                                        out nInstantIndex,
                                        out dbScreenStartTime,
                                        out dbNowDataTime,
                                        out nScreenStartPos,
                                        out nLeft,
                                        out nRight,
                                        out nLeft2,
                                        out nRight2,
                                        out CursorType))
            {
                data.InstantIndex = nInstantIndex;
                data.ScreenStartTime = dbScreenStartTime;
                data.NowDataTime = dbNowDataTime;
                data.ScreenStartPos = nScreenStartPos;
                data.Left1 = nLeft;
                data.Right1 = nRight;
                data.Left2 = nLeft2;
                data.Right2 = nRight2;
                // One reading fills the two-line pair, the first four-line set and the second set.
                // A freshly read cursor therefore has identical first and second sets.
                data.Left = nLeft;
                data.Right = nRight;
                data.nSecondInstantIndex = nInstantIndex;
                data.dbSecondScreenStartTime = dbScreenStartTime;
                data.dbSecondNowDataTime = dbNowDataTime;
                data.nSecondScreenStartPos = nScreenStartPos;
                data.nSecondLeft1 = nLeft;
                data.nSecondRight1 = nRight;
                data.nSecondLeft2 = nLeft2;
                data.nSecondRight2 = nRight2;
            }
            return data;
        }

        //根据图表当前光标位置，更新各热流信号的第二组光标信息
        public void CalHeatFlowSignal(Display.Chat chat, 
            List<ChannelCursorInfo> lstCursorInfo, bool isBoMo)
        {
            // The chart cursor is read once and reused for every record.
            CursorData currCursorInfo = GetCursorData(chat);
            CursorData cal_Cursor;
            CursorData newData;
            foreach (ChannelCursorInfo info in lstCursorInfo)
            {
                // Records with no first cursor data are left unchanged.
                if (info.IsSetFirstCursorData())
                {
                    cal_Cursor = info.GetCursorData();
                    // Rescales the chart cursor to the heat signal's rate and stores it as the
                    // record's second set. The first set stays as it was.
                    newData = GetFourCursorDataBySampleFreq(chat, 
                        info.m_HeatSignal, currCursorInfo);
                    cal_Cursor.CopySecondFourCursorData(newData);
                    info.SetSecondCursorData(cal_Cursor);
                }
            }
            
            // Redraws the selection for the group so the chart shows the new second sets.
            ChangeHeatFlowSelectPos(chat, isBoMo);
        }

        //计算单个通道的热流
        private void CalHeatTask(object obj)
        {
            // Runs on a thread-pool task, one per record, so it touches shared state only through
            // the flags and Interlocked.
            ChannelCursorInfo info = (ChannelCursorInfo)obj;
            if (m_bStopCal || info.m_HeatAlg == null)
            {
                return;
            }

            // An unforced run skips records already computed but still counts them, so the
            // percentage still moves.
            if (this.m_bForceCal == false && info.m_bCalHeat)
            {
                Interlocked.Increment(ref this.m_nCalCount);
                return;
            }
            CursorData data = info.GetCursorData();
            // The range is converted from sample positions to seconds at the signal's rate. For
            // example, ScreenStartPos 1000, Left 500, Right 0 at 1000 Hz gives 1.5 and 1.0, which
            // are swapped to 1.0 to 1.5.
            double dbStart = (data.ScreenStartPos + data.Left) / info.m_Signal.GetSampleFreq();
            double dbEnd = (data.ScreenStartPos + data.Right) / info.m_Signal.GetSampleFreq();
            if (dbStart > dbEnd)
            {
                double dbTemp = dbEnd;
                dbEnd = dbStart;
                dbStart = dbTemp;
            }
            info.m_HeatAlg.CalRange(data.InstantIndex, dbStart, dbEnd, 0.0);
            info.m_bCalHeat = true;
            Interlocked.Increment(ref this.m_nCalCount);
            // The float cast keeps the percentage from truncating to 0 in integer division. For
            // example, 1 of 4 gives 25.
            string strShow = string.Format(ObdeVio.MultiLanguage.GetText(18136), 
                (this.m_nCalCount / ((float)this.m_nNeedCalCount)) * 100f);
            if (this.m_Process != null)
            {
                // BeginInvoke posts the update without waiting, so a task never blocks on the
                // window's thread.
                this.m_Process.Dispatcher.BeginInvoke(new Action(() =>
                                                        {
                                                            m_Process.SetProcessInfo(strShow);
                                                        }));
            }
        }
        //计算热流的因果（反问热流）
        public void CalHeatFlow(bool isBoMo, bool bForceCal)
        {
            List<ChannelCursorInfo> lstCal = this.GetHeatFlowNotIntergral(isBoMo);
            this.CalHeatFlow(lstCal, bForceCal);
        }
        //设置热流的重采样频率(使用重采样，会先重采样数据，再使用去因果算法，结果数据较为平滑，但耗时)
        public void SetHeatFlowReSampleFreq(bool isBoMo, float fltSampleFreq)
        {
            // Only stores the rate on each record. CalHeatFlow applies it to the algorithm as its
            // ReSample parameter at the next run.
            List<ChannelCursorInfo> lstCal = this.GetHeatFlowNotIntergral(isBoMo);
            for (int i = 0; i < lstCal.Count; i++)
            {
                lstCal[i].SetResampleFreq(fltSampleFreq);
            }
        }
        //计算反算热流
        public void CalHeatFlow(List<ChannelCursorInfo> lstCal, bool bForceCal)
        {
            // 不存在非积分的热流信号则直接退出
            if ((lstCal == null) || (lstCal.Count == 0))
            {
                return;
            }

            // Shared state is set before any task starts, because the tasks read it. Replacing
            // m_lstCal points StopCal at this run.
            this.m_bStopCal = false;
            this.m_bForceCal = bForceCal;
            this.m_nCalCount = 0;
            this.m_nNeedCalCount = lstCal.Count;
            this.m_lstCal = lstCal;

            Algorithm.Sample_Info sample = new Algorithm.Sample_Info();
            // 不持续采样
            sample.m_IsKeepSample = false;
            sample.m_IsSaveData = true;
            // 0x100000 is 1048576 bytes, the size each algorithm is asked to map.
            sample.m_NumberOfBytesToMap = 0x100000;

            //每个信号的热流算法依次执行PrepareSample和设置重采样频率
            foreach (ChannelCursorInfo info in lstCal)
            {
                if (info.m_HeatAlg != null)
                {
                    info.m_HeatAlg.PrepareSample(sample);
                    float fltsamplefreq;
                    // The ReSample parameter is set only when the record reports a rate.
                    if (info.GetResampleFreq(out fltsamplefreq))
                    {
                        info.m_HeatAlg.SetParamValue("ReSample", fltsamplefreq);
                    }
                }
            }
            //显示的进度条
            this.m_Process.Dispatcher.Invoke(new Action(() =>
                                            {
                                                this.m_Process.SetProcessInfo(string.Format(ObdeVio.MultiLanguage.GetText(18136), 0));
                                                this.m_Process.Show();
                                            }));

            Task[] tasks = new Task[lstCal.Count];
            for (int i = 0; i < lstCal.Count; i++)
            {
                Action<object> action = new Action<object>(this.CalHeatTask);
                tasks[i] = new Task(action, lstCal[i]);
                tasks[i].Start();
            }

            // Blocks the calling thread until every task ends. An exception thrown in a task
            // surfaces here as an AggregateException.
            Task.WaitAll(tasks);
            this.m_Process.Dispatcher.Invoke(new Action(() =>
                                        {
                                            this.m_Process.Hide();
                                        }));
            //依次结束
            foreach (ChannelCursorInfo info in lstCal)
            {
                info.m_HeatAlg.StopSample();
            }
        }

        //获取所有的信号对象
        public List<Algorithm.Signal> GetAllSignals()
        {
            List<Algorithm.Signal> signals = new List<Algorithm.Signal>();
            if ((this.m_lstCursorInfo == null) || (this.m_lstCursorInfo.Count == 0))
            {
                return signals;
            }
            // 在光标信息集合中捞出所有信号
            signals.AddRange(from s in this.m_lstCursorInfo
                             where s.m_Signal != null
                             select s.m_Signal);
            // 在光标信息集合中捞出所有热流信号
            signals.AddRange(from s in this.m_lstCursorInfo
                             where s.m_HeatSignal != null
                             select s.m_HeatSignal);
            return signals;
        }

        //处理指定的数据
        public void DealResultData(List<MSOffice.ResultData> lstSelectResult)
        {
            foreach (MSOffice.ResultData rd in lstSelectResult)
            {
                // Each entry is offered to the records in order until one reports that it handled
                // it. Entries no record handles are skipped.
                for (int i = 0; i < m_lstCursorInfo.Count; i++)
                {
                    ChannelCursorInfo info = m_lstCursorInfo[i];

                    bool bDealed = info.m_CalResult.DealResultData(rd);

                    if (bDealed)
                    {
                        break;
                    }
                }
            }
        }
        //从指定的结果集合中删除所选择的数据
        public void DelSelectedResultData()
        {
            if (this.m_lstCursorInfo == null || this.m_lstCursorInfo.Count == 0)
            {
                return;
            }
            foreach (ChannelCursorInfo info in this.m_lstCursorInfo)
            {
                // Null records or results are skipped, here and in the two methods below.
                if (info != null && info.m_CalResult != null)
                {
                    info.m_CalResult.DelSelectedResultData();
                }
            }
        }

        //清空所有计算结果
        public void DelAllCalResult()
        {
            if (this.m_lstCursorInfo == null || this.m_lstCursorInfo.Count == 0)
            {
                return;
            }
            foreach (ChannelCursorInfo info in this.m_lstCursorInfo)
            {
                if (info != null && info.m_CalResult != null)
                {
                    info.m_CalResult.CleatAllResultData();
                }
            }
        }
        //设置所有计算结果数据的选中状态
        public void SetAllResultDataSelectStatus(bool isSelect)
        {
            if (this.m_lstCursorInfo == null || this.m_lstCursorInfo.Count == 0)
            {
                return;
            }
            foreach (ChannelCursorInfo info in m_lstCursorInfo)
            {
                if (info != null && info.m_CalResult != null)
                {
                    info.m_CalResult.SetAllResultDataSelectStatus(isSelect);
                }
            }
        }

        //查找第一个处于结果数据全选状态的计算结果对象
        public MSOffice.CalcResult FindFirstCalResult_ResultDataAllSelect()
        {
            MSOffice.CalcResult calResult = null;
            if ((this.m_lstCursorInfo != null) && (this.m_lstCursorInfo.Count > 0))
            {
                foreach (ChannelCursorInfo info in this.m_lstCursorInfo)
                {
                    // Returns the first result whose rows are all selected, or null when none are.
                    if ((info != null) && (info.m_CalResult != null) && info.m_CalResult.IsAllSelect())
                    {
                        calResult = info.m_CalResult;
                        break;
                    }
                }
            }
            return calResult;
        }

        //选中两个计算结果之间（含两端）的所有结果数据
        public void SetSelectStatusFromOneToAnother(MSOffice.CalcResult calResult1, MSOffice.CalcResult calResult2)
        {
            // Clears every selection first, so the early returns below leave nothing selected.
            this.SetAllResultDataSelectStatus(false);
            if ((calResult1 == null) || (calResult2 == null) || (calResult1 == calResult2))
            {
                return;
            }
            int index = -1;
            int secondIndex = -1;
            
            if ((this.m_lstCursorInfo == null) || (this.m_lstCursorInfo.Count == 0))
            {
                return;
            }

            for (int i = 0; i < this.m_lstCursorInfo.Count; i++)
            {
                ChannelCursorInfo info = this.m_lstCursorInfo[i];
                if ((info != null) && (info.m_CalResult != null))
                {
                    // Keeps the first position of each result. Both results are expected to belong
                    // to records in this list.
                    if ((index == -1) && (info.m_CalResult == calResult1))
                    {
                        index = i;
                    }

                    if ((secondIndex == -1) && (info.m_CalResult == calResult2))
                    {
                        secondIndex = i;
                    }

                    if ((index != -1) && (secondIndex != -1))
                    {
                        break;
                    }
                }
            }
            // Orders the two positions so the loop below runs forward. For example, positions 5
            // and 2 are swapped, and the records at 2 through 5, four in all, are selected.
            if (index > secondIndex)
            {
                int temp = index;
                index = secondIndex;
                secondIndex = temp;
            }

            for (int j = index; j <= secondIndex; j++)
            {
                ChannelCursorInfo info2 = this.m_lstCursorInfo[j];
                if ((info2 != null) && (info2.m_CalResult != null))
                {
                    info2.m_CalResult.SetAllResultDataSelectStatus(true);
                }
            }
        }
    }
}
