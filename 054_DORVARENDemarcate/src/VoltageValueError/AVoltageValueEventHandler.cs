/*
 * Handles voltage value error calibration: it switches measurement ranges, balances and zeroes
 * channels, reduces sample buffers to averages, and records results through a grid helper.
 * SwitchChannelMeasureScope stops sampling, clears all buffers, writes the new range to the
 * hardware and restarts sampling. AnalyzeDataBuffer turns each signal's buffer into an average,
 * and CalVir turns it into a deviation. FillGrid then copies the current status and template
 * settings onto the shared VoltageValueGridDisplayHelper before delegating to it. A null
 * m_decmarcateStatus makes FillGrid do nothing and makes ReadTestName return the bare storage
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

using System.Runtime.InteropServices;

namespace DORVAREN.Demarcate.VoltageValueError
{
    internal abstract class AVoltageValueEventHandler : ASingleVoltageDemarcateEventHandler
    {   
        #region 扩展参数
        /// <summary>
        /// Supplies precisions and display switches that FillGrid copies onto the grid helper on
        /// every call.
        /// </summary>
        private VoltageExtendTemplate _extendTemplate = new VoltageExtendTemplate();
        public VoltageExtendTemplate ExtendTemplate
        {
            get { return _extendTemplate; }
            set { _extendTemplate = value; }
        }
        private int _completedBatchCount = 0;
        public int CompletedBatchCount
        {
            get { return _completedBatchCount; }
            set { _completedBatchCount = value; }
        }
        #endregion

        /// <summary>
        /// Must be assigned through GridHelper before ClearGrid, ClearDataBuffer or FillGrid runs,
        /// because each of them dereferences it.
        /// </summary>
        private VoltageValueGridDisplayHelper m_gridHelper;
        public VoltageValueGridDisplayHelper GridHelper
        {
            get { return m_gridHelper; }
            set { m_gridHelper = value; }
        }

        /// <summary>
        /// Holds the range, polarity and standard index under calibration. While it is null,
        /// results are not written and test names are not numbered.
        /// </summary>
        protected VoltageValueStatus m_decmarcateStatus;
        /// <summary>
        /// 切换量程，同时载入相应的量程参数
        /// </summary>
        protected void SwitchChannelMeasureScope(int measureScope)
        {

            DemarcateEnv.Instance.WriteLog(ObdeVio.MultiLanguage.GetText(35625) + measureScope);
            Trace.WriteLine("切换量程：" + measureScope);
            // The hardware-set flag comes from parameter 5 of the default instrument's list. It
            // stays false if that parameter is absent.
            bool isNeedHardSet = false;
            int interfaceType = 0;
            int instrumentType = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out interfaceType, out instrumentType);
            List<Channel.ShowParamInfo> showParam = DemarcateEnv.Instance.GetShowParamList(interfaceType, instrumentType, 2);

            foreach (Channel.ShowParamInfo item in showParam)
            {
                if (item.ShowParamID == 5)
                {
                    isNeedHardSet = item.IsNeedHardSet;
                    break;
                }
            }
            StopSample();
            // Buffers are emptied before the range changes, so samples taken at the old range
            // never enter averages for the new one.
            m_DataPos.Clear();
            m_DataBuffer.Clear();
            m_DoBalanceSignals.Clear();
            DemarcateEnv.Instance.HardWare.ModifyParam(SelectedChannel, 5, measureScope.ToString(), isNeedHardSet, true);
            if (CurrentDemarcateItem.Opsonic)
            {
                // Auto-check type 1 is used when DemarcateScope is 0, and 2 otherwise.
                int chktype = DemarcateScope == 0 ? 1 : 2;
                foreach (KeyValuePair<string, Algorithm.Signal> kvp in m_selectedSignals)
                {
                    Algorithm.Signal signal = kvp.Value;
                    PrepairDataBuffer(signal);
                    AnalyzeDataBuffer(signal);
                }

                DemarcateEnv.Instance.HardWare.SelectAutoCheckType(true, chktype, SelectedChannel);
                if (DemarcateEnv.ShowPromptMessage)
                {
                    MessageBox.Show(ObdeVio.MultiLanguage.GetText(35627) + chktype);
                }
            }
            StartSample();
        }
        /// <summary>
        /// A buffer must hold 1.2 times the averaging window plus the delay samples before
        /// statistics are computed.
        /// </summary>
        const float DATA_COUNT_MULTILE = 1.2F;
        private Algorithm.CalStatInfo m_CalStatInfo = new Algorithm.CalStatInfo();
        /// <summary>
        /// Uses AverageValue already stored on the buffer as the mean, and needs at least
        /// AverageBatch values. For AverageBatch 4, values 1,2,3,4 and mean 2.5, the result is
        /// sqrt(5/4) = 1.118.
        /// </summary>
        protected double CalVir(MeasureValueBuffer dataBuffer)
        {
            List<float> measurevalues = dataBuffer.MeasureValues;
            double val = 0;
            int i, pos;
            // Sums squared deviations over the last AverageBatch samples and divides by that same
            // count, then rounds to 3 decimals.
            for (i = measurevalues.Count - CurrentDemarcateItem.AverageBatch, pos = measurevalues.Count - 1; pos >= i; pos--)
            {
                val += (measurevalues[pos] - dataBuffer.AverageValue) * (measurevalues[pos] - dataBuffer.AverageValue);
            }
            return Math.Round(Math.Sqrt(val / CurrentDemarcateItem.AverageBatch), 3);
        }
        /// <summary>
        /// Uses the same numbering scheme as other handlers, but under a subfolder named after the
        /// current range.
        /// </summary>
        protected override string ReadTestName()
        {
            if(m_decmarcateStatus==null)
            {
                return DataStorageFolder;
            }
            string sPath = DataStorageFolder + m_decmarcateStatus.Scope + "\\";
            if (!Directory.Exists(sPath))
            {
                Directory.CreateDirectory(sPath);
            }
            string[] folders = Directory.GetDirectories(sPath);

            return sPath + string.Format("{0}\\{0}.dhproj", folders.Length + 1);
        }
        protected void FillGrid(Algorithm.DataChangedEventArgs e,float measureValue,double vir)
        {
            if (m_decmarcateStatus == null)
            {
                return;
            }
            // All helper properties are set before the FillGrid call, because the helper reads
            // them while writing the row.
            m_gridHelper.IsNegative = m_decmarcateStatus.IsNegative;
            m_gridHelper.DemarcatingScope = m_decmarcateStatus.Scope;
            m_gridHelper.DemarcatingStandard = DemarcatingStandardValue;
            m_gridHelper.ResultPrecision = ExtendTemplate.ResultPrecision;
            m_gridHelper.ErrorPrecision = ExtendTemplate.ErrorPrecision;
            m_gridHelper.AllowReversedDemarcating = ExtendTemplate.ReversedDemarcateEnabled;
            m_gridHelper.StandardDiffVisible = ExtendTemplate.StandardDiffVisible;
            m_gridHelper.DemarcateItem = CurrentDemarcateItem;
            m_gridHelper.StandardCount = m_decmarcateStatus.StandardCount;
            m_gridHelper.StandardIndex = m_decmarcateStatus.StandardIndex;
            m_gridHelper.Vir = vir;
            m_gridHelper.FillGrid(e.datachangesignal, measureValue);
        }

        #region 数据设置

        private List<MeasureRange<int, float>> m_Template;
        public List<MeasureRange<int, float>> Template
        {
            protected get { return m_Template; }
            set { m_Template = value; }
        }
	
        #endregion
        public override void ClearGrid()
        {
            m_gridHelper.ClearGrid();
        }

        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            m_gridHelper.ClearBuffer();
        }
        /// <summary>
        /// After stopping, an internal signal source also receives SwitchInside with a 0.0 value.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Inside)
            {
                SwitchInside(true, 1, 0.0f, false);
            }
        }
        protected override void AnalyzeDataBuffer(Algorithm.Signal signal)
        {
            string serialNumber = signal.GetSerialNumber();
            if (!m_DataBuffer.ContainsKey(serialNumber))
            {
                return;
            }
            MeasureValueBuffer valueBuffer = m_DataBuffer[serialNumber];
            // For AC items the window is AverageBatch multiplied by the hardware sample frequency.
            int validaSize = CurrentDemarcateItem.AverageBatch;
            if (CurrentDemarcateItem.UseAC)
            {
                validaSize *= (int)DemarcateEnv.Instance.HardWare.GetSampleFreq();
            }
            // Converts Delay from milliseconds to samples. For example, with DC, AverageBatch 10,
            // 1000 Hz and 100 ms, the buffer needs 10*1.2 + 100 = 112 samples.
            float vldDelay = CurrentDemarcateItem.Delay * DemarcateEnv.Instance.HardWare.GetSampleFreq() / 1000f;
            float dataLen = validaSize * DATA_COUNT_MULTILE + vldDelay;
            if (validaSize > 1 && valueBuffer.MeasureValues.Count >= dataLen)
            {
                // Statistics cover only the newest validaSize samples. AC items keep the
                // statistic's RMS-type value and DC items keep its mean.
                m_CalStatInfo.CalStat(valueBuffer.MeasureValues.Count - validaSize, valueBuffer.MeasureValues.Count - 1, valueBuffer.MeasureValues.ToArray());
                if (CurrentDemarcateItem.UseAC)
                {
                    valueBuffer.AverageValue = m_CalStatInfo.m_fltValueVir;
                }
                else
                {
                    valueBuffer.AverageValue = m_CalStatInfo.m_fltValueAve;
                }
                valueBuffer.MeasureCount = validaSize;
            }
            else
            {
                // Until enough data exists, or when the window is a single sample, the latest
                // sample stands in as the average. The buffer must therefore hold at least one
                // value.
                valueBuffer.MeasureCount = 1;
                valueBuffer.AverageValue = valueBuffer.MeasureValues[valueBuffer.MeasureValues.Count - 1];
            }
            m_DataBuffer[serialNumber] = valueBuffer;
        }

        /// <summary>
        /// Leaves sampling stopped, so the caller must restart it. Channels that need grounding get
        /// ground balance and clear-zero with true; the others get ordinary balance and clear-zero
        /// with false.
        /// </summary>
        public void BalanceClearZero()
        {
            StopSample();
            DemarcateEnv.Instance.SysMainController.ShowTip(ObdeVio.MultiLanguage.GetText(35321), false);
            bool bGnd = NeedGnd();
            if (bGnd)
            {
                DemarcateEnv.Instance.HardWare.AllChnGNDBalance();//自动平衡
                DemarcateEnv.Instance.HardWare.AllChnClearZero(true);//自动清零
            }
            else
            {
                DemarcateEnv.Instance.HardWare.AllChnBalance();
                DemarcateEnv.Instance.HardWare.AllChnClearZero(false);
            }
            DemarcateEnv.Instance.SysMainController.HideTip();
        }
        /// <summary>
        /// Works the same way as the all-channel version, but acts only on the given channel.
        /// </summary>
        public void BalanceClearZero(Channel.Channel_Key channelKey)
        {
            StopSample();
            DemarcateEnv.Instance.SysMainController.ShowTip(ObdeVio.MultiLanguage.GetText(35321), false);
            bool bGnd = NeedGnd();
            if (bGnd)
            {   
                DemarcateEnv.Instance.HardWare.SingleGNDBalanceOperate(new List<Channel.Channel_Key>() { channelKey });//自动平衡
                DemarcateEnv.Instance.HardWare.SingleClearZero(channelKey);//自动清零
            }
            else
            {
                DemarcateEnv.Instance.HardWare.SingleBalanceOperate(channelKey);
                DemarcateEnv.Instance.HardWare.SingleClearZero(channelKey);
            }
            DemarcateEnv.Instance.SysMainController.HideTip();
        }

        protected List<Channel.Channel_Key> m_DoBalanceSignals = new List<Channel.Channel_Key>();

        /// <summary>
        /// Returns true unless the default instrument info and the amplifier channel type of the
        /// first usable channel match an entry in NotNeedGndItems. It also returns true when there
        /// are no usable channels.
        /// </summary>
        public bool NeedGnd()
        {
            bool needGnd = true;
            int interType, instrType;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out instrType, out interType);
            List<Channel.HardChannel> hardChns = DemarcateEnv.Instance.UsefullChannels(CurrentDemarcateItem.MeasureType);
            if (hardChns.Count == 0)
            {
                return needGnd;
            }
            int ampChannelType = hardChns[0].m_AmplifierInfo.m_nAmpChannelType;
            foreach (NotNeedGndInfo item in DemarcateEnv.NotNeedGndItems)
            {
                if (item.InterfaceType == interType && item.InstrumentType == instrType && item.AmpChannelType == ampChannelType)
                {
                    needGnd = false;
                    break;
                }
            }

            return needGnd;
        }

    }
}
