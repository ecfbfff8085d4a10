/*
 * Keeps per-signal calibration parameters for a calibration session and pushes them to the
 * hardware. SetParam stores the hardware, controller and UI parameter objects and maps each analog
 * channel's signal to its channel. BackUp then records, per signal, a clone of the channel to edit
 * and the channel object itself to restore. The SetClone methods copy UI settings onto the clones,
 * SetCalbirateProcessValue feeds them sampled values, and UseOrNotUseDemarcateResult writes
 * accepted results to the hardware while sampling is stopped. SetParam must run before the methods
 * that use the controller, UI parameters or hardware.
 */
using Algorithm;
using Channel;
using Common;
using ObdeVio;
using System.Collections.Generic;
using System.Linq;

namespace DemarcateChat
{
    /// <summary>
    /// 调整前的校准参数的管理
    /// </summary>
    public class CalibrateParamManager
    {
        /// <summary>
        /// Per-signal clones made by BackUp; the SetClone methods, the result write,
        /// SetDemarcateCoief and ReDemarcete change these clones, not the entries of constDicParam.
        /// </summary>
        private Dictionary<Signal, HardChannel> dicParam;
        /// <summary>
        /// The channel objects passed to BackUp, stored as given, so SetOrigionParamToHardChannel
        /// can write their calibration back to the signals.
        /// </summary>
        private Dictionary<Signal, HardChannel> constDicParam;
        private IHardWareCtrl m_IHardWareCtrl;
        /// <summary>
        /// Signal-to-analog-channel map filled by SetParam; GetChannelKey looks up hardware keys
        /// here, and only Dispose clears it, not Reset.
        /// </summary>
        private Dictionary<Signal, HardChannel> dicSignalChannel;
        private AnalysisTime m_AnalysisTime;
        private IMainController m_MainController;
        private WPFDemarcateParam m_WPFDemarcateParam;

        public CalibrateParamManager()
        {
            this.dicParam = new Dictionary<Signal, HardChannel>();
            this.constDicParam = new Dictionary<Signal, HardChannel>();
            this.dicSignalChannel = new Dictionary<Signal, HardChannel>();
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="_IHardWareCtrl"></param>
        public void SetParam(IHardWareCtrl _IHardWareCtrl, IMainController _IMainController, WPFDemarcateParam _WPFDemarcateParam)
        {
            m_IHardWareCtrl = _IHardWareCtrl;
            m_MainController = _IMainController;
            m_WPFDemarcateParam = _WPFDemarcateParam;
            // The analysis time is needed to resolve each hardware channel to its signal below;
            // the as-cast yields null if the returned object is not an AnalysisTime.
            this.m_AnalysisTime = m_MainController.GetOnlineAnalysisTime() as AnalysisTime;

            GroupChannelManage groupManage = m_MainController.GetOnLineGroupChannelManage();
            List<HardChannel> lstHardChannel = groupManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            if (lstHardChannel != null && lstHardChannel.Count > 0)
            {
                Signal signal;
                foreach (var hardChanel in lstHardChannel)
                {
                    signal = m_AnalysisTime.GetSignalBaseHardChannel(hardChanel);
                    if (signal != null)
                    {
                        // If two channels resolve to the same signal, the later one in the list
                        // replaces the earlier mapping; channels with no signal are skipped.
                        if (!this.dicSignalChannel.ContainsKey(signal))
                        {
                            this.dicSignalChannel.Add(signal, hardChanel);
                        }
                        else
                        {
                            this.dicSignalChannel[signal] = hardChanel;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops the backups and clones for a new session but keeps the signal-to-channel map, so
        /// SetParam need not be called again.
        /// </summary>
        public void Reset()
        {
            dicParam.Clear();
            constDicParam.Clear();
        }

        public void Dispose()
        {
            this.dicParam.Clear();
            this.constDicParam.Clear();
            this.dicSignalChannel.Clear();
        }

        /// <summary>
        /// Must be called for a signal before the clone setters, result writes or restore can
        /// affect it; calling it again for the same signal replaces both entries.
        /// </summary>
        public void BackUp(Signal signal, HardChannel hard)
        {
            if (signal == null)
            {
                return;
            }
            object obj1;
            // 获得通道信号的系数类型
            if(signal.GetParamValue("UseCoiefType", null, out obj1))
            {
                byte nUseCoiefType = (byte)obj1;
            }

            // The clone takes the later edits, while hard is stored as passed for
            // SetOrigionParamToHardChannel.
            HardChannel clone = hard.Clone();
            if (this.dicParam.ContainsKey(signal))
            {
                this.dicParam[signal] = clone;
            }
            else
            {
                this.dicParam.Add(signal, clone);
            }

            if (this.constDicParam.ContainsKey(signal))
            {
                this.constDicParam[signal] = hard;
            }
            else
            {
                this.constDicParam.Add(signal, hard);
            }
        }
        #region 改变副本校准参数值
        /// <summary>
        /// 设置副本校准参数的计步器值
        /// </summary>
        /// <param name="m_WPFDemarcateParam"></param>
        public void SetCloneDemarcateParamStepValue(WPFDemarcateParam m_WPFDemarcateParam)
        {
            // Applies the one UI value to every backed-up clone, and does nothing when there are
            // no backups; the next three methods follow the same pattern for journey type, cycle
            // count and standard point count.
            foreach (var key in dicParam.Keys)
            {
                dicParam[key].m_CalibrateParam.SetPedometer(m_WPFDemarcateParam.StepValue);
            }
        }

        public void SetCloneDemarcateParamJourneyType(WPFDemarcateParam m_WPFDemarcateParam)
        {
            foreach (var key in dicParam.Keys)
            {
                dicParam[key].m_CalibrateParam.SetJourneyType(m_WPFDemarcateParam.JourneyType);
            }
        }

        public void SetCloneDemarcateParamCycleCount(WPFDemarcateParam m_WPFDemarcateParam)
        {
            foreach (var key in dicParam.Keys)
            {
                dicParam[key].m_CalibrateParam.SetCycCount(m_WPFDemarcateParam.CycleCount);
            }
        }

        public void SetCloneDemarcateParamStandardPoint (WPFDemarcateParam m_WPFDemarcateParam)
        {
            foreach (var key in dicParam.Keys)
            {
                dicParam[key].m_CalibrateParam.SetCalibrateCount(m_WPFDemarcateParam.StandardPointCount);
            }
        }

        public void SetCloneDemarcateParamFirstValue(Signal signal, float firstValue)
        {
            if (!dicParam.ContainsKey(signal))
            {
                return;
            }
            HardChannel hardChannel = dicParam[signal];
            // Only this signal's clone changes; a signal that was never backed up is ignored.
            hardChannel.m_CalibrateParam.SetFirstValue(firstValue);
        }
        
        #endregion
        #region 设置信号量参数
        /// <summary>
        /// Results with UserResult set get their coefficient type changed, but only those whose
        /// signal was backed up reach the hardware. Sampling is stopped with a tip shown for the
        /// whole loop and resumed afterwards, even when no result applies.
        /// </summary>
        public void UseOrNotUseDemarcateResult(List<CalResult> results)
        {
            if (results == null || results.Count == 0)
            {
                return;
            }
            //设置校准结果时停止采样
            m_MainController.ShowTip(MultiLanguage.GetText(17740), false);
            m_MainController.StopSample(false);
            foreach (var result in results)
            {
                Signal signal = result.m_Signal;
                if (signal != null)
                {
                    if (result.UserResult)
                    {
                        //设置校系数类型是多点校准
                        signal.SetParamValue("UseCoiefType", (int)Define.E_CalCoefType.COEF_BY_FIT);

                        if (dicParam.ContainsKey(signal))
                        {
                            
                            CalibrateParam calibrateParam = dicParam[signal].m_CalibrateParam;
                            calibrateParam.m_bCalibrate = true;
                            
                            calibrateParam.m_bUseResult = true;

                            //设置阶次
                            if (m_WPFDemarcateParam.IsLine)
                            {
                                calibrateParam.m_nCalPower = 1;
                            }
                            else
                            {
                                calibrateParam.m_nCalPower = (byte)m_WPFDemarcateParam.Rank;
                            }
                            // 设置坐标原点的系数值参数
                            if (m_WPFDemarcateParam.IsLine)
                            {
                                if (result.UseBCoief)
                                {
                                    calibrateParam.m_fltCalCoef[0] = result.fltB;
                                }
                                else
                                {
                                    // 不使用B系数时坐标原点的系数为0
                                    calibrateParam.m_fltCalCoef[0] = 0.0f;
                                }
                                
                            }
                            // 设置硬件校准的参数
                            m_IHardWareCtrl.ModifyParam(this.GetChannelKey(signal), calibrateParam, this.dicParam[signal].GetCalbrateProcessValue());
                        }
                    }
                }
            }
            // 开始采样
            m_MainController.ScopSample();
            // 隐藏提示
            m_MainController.HideTip();
        }
        /// <summary>
        /// 取消采取的校准结果
        /// </summary>
        public void ReDemarcete()
        {
            // Only clears the use-result flag on the clones; nothing is written to the signals or
            // the hardware.
            foreach (var signal in this.dicParam.Keys)
            {
                this.dicParam[signal].m_CalibrateParam.m_bUseResult = false;
            }
        }
#endregion

        public void SetDemarcateCoief(Signal siganl, float[] fltCoiefs)
        {
            if (siganl == null || fltCoiefs == null)
            {
                return;
            }
            if (this.dicParam.ContainsKey(siganl))
            {
                // The array is stored by reference, so the index 0 write in
                // UseOrNotUseDemarcateResult for linear fits also changes the caller's array. Null
                // input and signals without a backup are ignored.
                this.dicParam[siganl].m_CalibrateParam.m_fltCalCoef = fltCoiefs;
            }
        }
        /// <summary>
        /// 校准前的参数准备
        /// </summary>
        /// <param name="lstSignal"></param>
        public void ActionBeforeStartDemarcate(List<Signal> lstSignal)
        {
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }

            //进行前停止采样
            m_MainController.StopSample(false);
            // 获得通道校准参数
            object obj1;
            // Works on each signal's own Calibrate parameter, not on the clones: marks it as
            // calibrating, resets the order to 0 and writes it back. Signals without a
            // CalibrateParam are skipped.
            foreach (var signal in lstSignal)
            {
                if (signal != null && signal.GetParamValue("Calibrate", null, out obj1))
                {
                    CalibrateParam calParam = obj1 as CalibrateParam;
                    if(calParam != null)
                    {
                        calParam.m_bCalibrate = true;
                        calParam.m_nCalPower = 0;
                        // 设置系数类型为多点校准
                        signal.SetParamValue("UseCoiefType", (int)Define.E_CalCoefType.COEF_BY_FIT);

                        signal.SetParamValue("Calibrate", calParam);
                    }
                }
            }
            // 继续采样
            m_MainController.ScopSample();
        }
        /// <summary>
        /// 设置原来的硬件参数到最近的一次硬件
        /// </summary>
        /// <param name="lstSignal"></param>
        public void SetOrigionParamToHardChannel(List<Signal> lstSignal)
        {    
            if(lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }

            m_MainController.StopSample(false);
            foreach (var signal in lstSignal)
            {
                if(signal != null && constDicParam.ContainsKey(signal))
                {
                    // Writes back the calibration of the channel kept by BackUp. Signals that were
                    // never backed up keep their current settings.
                    signal.SetParamValue("Calibrate", constDicParam[signal].m_CalibrateParam);
                }
            }
            m_MainController.ScopSample();
        }

        /// <summary>
        /// 设置副本信号用作校准的值
        /// </summary>
        /// <param name="dicIdValue"></param>
        public void SetCalbirateProcessValue(Dictionary<Signal, Dictionary<string, CalibrateValue>> dicIdValue)
        {
            // Returns early when there are no sampled values or no backups; sampled values for
            // signals without a backup are dropped.
            if(dicIdValue == null || dicIdValue.Values == null || dicIdValue.Values.Count == 0)
            {
                return;
            }
            #region  将采样值设置到每个信号中
            if (this.dicParam == null || dicParam.Count == 0)
            {
                return;
            }
            foreach (var key in dicIdValue.Keys)
            {
                if (this.dicParam.ContainsKey(key))
                {
                    // Only the values of each inner dictionary are passed, in its enumeration
                    // order; the string keys are discarded.
                    this.dicParam[key].SetCalbirateProcessValue(dicIdValue[key].Values.ToList());
                }
            }
            #endregion
        }

        /// <summary>
        /// 获得信号对应的通道
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private Channel_Key GetChannelKey(Signal signal)
        {
            // A default-constructed key is returned when the map is empty or the signal is null or
            // unmapped; callers get no error in these cases.
            Channel_Key key = new Channel_Key();
            if (this.dicSignalChannel == null || this.dicSignalChannel.Count == 0 || signal == null)
            {
                return key;
            }
            if (this.dicSignalChannel.ContainsKey(signal))
            {
                var hardChannel =  this.dicSignalChannel[signal];
                key = new Channel_Key(hardChannel);
            }
            return key;
        }

        /// <summary>
        /// 对符合多点校准的通道，设置为多点校准
        /// </summary>
        /// <param name="lstHardChannel"></param>
        public void SetCoiefTypeToCalibrate(List<HardChannel> lstHardChannel)
        {
            if(lstHardChannel == null || lstHardChannel.Count == 0)
            {
                return;
            }
            // Both dependencies come from SetParam; without it the method does nothing.
            if (this.m_MainController == null || m_IHardWareCtrl == null)
            {
                return;
            }
            // 选择系数类型不为多点校准的通道
            List<HardChannel> lstProcess = (from s in lstHardChannel
                                            where s.m_nUseCoiefType != 2
                                            select s).ToList();
            if (lstProcess == null || lstProcess.Count == 0)
            {
                return;
            }
            // 校准过程中弹出提示并暂停采样
            this.m_MainController.ShowTip(MultiLanguage.GetText(17741), false);
            this.m_MainController.StopSample(false);
            foreach (var hardChannel in lstProcess)
            {
                Channel_Key key = new Channel_Key(hardChannel);
                // Each remaining channel's coefficient-type setting is changed through the
                // hardware by a key built from the channel itself, without the signal map;
                // sampling resumes and the tip is hidden after the last one.
                this.m_IHardWareCtrl.ModifyParam(key, ParamShowDefine.SHOW_USECOIEF_TYPE, ((int)Define.E_CalCoefType.COEF_BY_FIT).ToString(), false, true);
            }
            // 继续采样
            this.m_MainController.ScopSample();
            this.m_MainController.HideTip();
        }
        
    }
}
