// The base of every calibration item's event handler. No file of the first commit holds it; its
// members are those its subclasses and helpers call. It keeps the run state, the signals listened to and the
// readings buffered per signal, and drives the signal sources (Agilent generator, strain/voltage source,
// internal source) through the acquisition hardware (DemarcateEnv.Instance.HardWare).
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using Channel;
using DH.Windows.Forms;

namespace DORVAREN.Demarcate
{
    public abstract class ADemarcateEventHandler
    {
        /// <summary>
        /// Readings buffered per signal serial number.
        /// </summary>
        protected Dictionary<string, MeasureValueBuffer> m_DataBuffer = new Dictionary<string, MeasureValueBuffer>();

        /// <summary>
        /// Position after the last sample read, per signal serial number.
        /// </summary>
        protected Dictionary<string, long> m_DataPos = new Dictionary<string, long>();

        /// <summary>
        /// The signals listened to, by serial number.
        /// </summary>
        protected Dictionary<string, Signal> m_selectedSignals = new Dictionary<string, Signal>();

        protected DemarcateStatusEnum m_status = DemarcateStatusEnum.Stopped;

        private readonly ProcessData m_processData = new ProcessData();
        private List<Signal> m_processSource = new List<Signal>();
        private List<Channel_Key> m_selectedChannel = new List<Channel_Key>();
        private Dictionary<string, List<Channel_Key_Value>> m_channelReviseCoefficient = new Dictionary<string, List<Channel_Key_Value>>();

        public event EventHandler Demarcated;
        public event EventHandler DemarcatePaused;

        public DemarcateStatusEnum Status
        {
            get { return m_status; }
        }

        /// <summary>
        /// Channels to calibrate, in the order the handler visits them.
        /// </summary>
        public List<Channel_Key> SelectedChannel
        {
            get { return m_selectedChannel; }
            set { m_selectedChannel = value ?? new List<Channel_Key>(); }
        }

        public DemarcateItem CurrentDemarcateItem { get; set; }

        public RowMergedGrid DataGrid { get; set; }

        public string DataStorageFolder { get; set; }

        public bool IsHorizontalGrid { get; set; }

        public DemarcateScope DemarcateScope { get; set; }

        public float Precision { get; set; }

        public float AbsPrecision { get; set; }

        public float SourcePrecision { get; set; }

        public bool ShowStat { get; set; }

        /// <summary>
        /// The value the signal source is set to for the current step.
        /// </summary>
        public float DemarcatingStandardValue { get; set; }

        /// <summary>
        /// True while the voltage comes from the acquisition device's own source.
        /// </summary>
        public bool IsInnerVoltage { get; set; }

        public bool IsNegative { get; set; }

        public StrainSourceBridgeType StrainSourceBridgeType { get; set; }

        public StrainSourceMeasureType StrainSourceMeasureType { get; set; }

        /// <summary>
        /// Channel revise coefficients, keyed by the range text.
        /// </summary>
        public Dictionary<string, List<Channel_Key_Value>> ChannelReviseCoefficient
        {
            get { return m_channelReviseCoefficient; }
        }

        #region run control

        public virtual void Start()
        {
            m_status = DemarcateStatusEnum.Running;
        }

        public virtual void Pause()
        {
            m_status = DemarcateStatusEnum.Paused;
        }

        public virtual void Continus()
        {
            m_status = DemarcateStatusEnum.Running;
        }

        public virtual void Stop()
        {
            m_status = DemarcateStatusEnum.Stopped;
            RemoveAllSignal();
        }

        /// <summary>
        /// Back to the state before a run: stopped, with no buffered readings.
        /// </summary>
        public virtual void Reset()
        {
            m_status = DemarcateStatusEnum.Stopped;
            ResetSignalDataBuffer();
        }

        protected virtual void Resume()
        {
            m_status = DemarcateStatusEnum.Running;
        }

        protected virtual void OnDemarcated(EventArgs e)
        {
            if (Demarcated != null)
            {
                Demarcated(this, e);
            }
        }

        /// <summary>
        /// Tells the helper that the run waits on the user (a step the device cannot do by itself).
        /// </summary>
        protected void OnDemarcatePaused()
        {
            if (DemarcatePaused != null)
            {
                DemarcatePaused(this, EventArgs.Empty);
            }
        }

        #endregion

        #region signals

        /// <summary>
        /// Listens to the signal's data changes.
        /// </summary>
        public void AppendSignal(Signal signal)
        {
            if (signal == null)
            {
                return;
            }
            string sn = signal.GetSerialNumber();
            Signal old;
            if (m_selectedSignals.TryGetValue(sn, out old))
            {
                old.EventDataChanged -= OnSignalDataChanged;
            }
            m_selectedSignals[sn] = signal;
            signal.EventDataChanged += OnSignalDataChanged;
        }

        public void RemoveAllSignal()
        {
            foreach (Signal signal in m_selectedSignals.Values)
            {
                signal.EventDataChanged -= OnSignalDataChanged;
            }
            m_selectedSignals.Clear();
            ResetSignalDataBuffer();
        }

        /// <summary>
        /// The signals whose readings are taken together (the reference before the calibrated one).
        /// </summary>
        public void SetProcessSourceSignal(List<Signal> signals)
        {
            m_processSource = signals == null ? new List<Signal>() : new List<Signal>(signals);
            ReSetProcessSource();
        }

        /// <summary>
        /// Reading restarts after the newest sample of each process source signal.
        /// </summary>
        public void ReSetProcessSource()
        {
            foreach (Signal signal in m_processSource)
            {
                DataBuffer buffer = signal.GetDataBuffer();
                if (buffer != null)
                {
                    m_DataPos[signal.GetSerialNumber()] = buffer.GetSerialEndPos();
                }
            }
            m_DataBuffer.Clear();
        }

        /// <summary>
        /// Drops the buffered readings and starts each process source signal's reading sampleCount samples
        /// before its newest one (never before its first).
        /// </summary>
        public void ReSetProcessSource(int sampleCount)
        {
            foreach (Signal signal in m_processSource)
            {
                DataBuffer buffer = signal.GetDataBuffer();
                if (buffer != null)
                {
                    m_DataPos[signal.GetSerialNumber()] = Math.Max(buffer.GetSerialStartDataPos(), buffer.GetSerialEndPos() - sampleCount);
                }
            }
            m_DataBuffer.Clear();
        }

        /// <summary>
        /// Puts the signal source under the program's control for the run.
        /// </summary>
        public void SetSignalHandleSource()
        {
            SignalSourceHelper.SetHandelSignalSource(0);
        }

        /// <summary>
        /// Gives the signal source back to manual control where the run took it over.
        /// </summary>
        public void ResetSignalHandleSource()
        {
            if (SignalSourceHelper.m_IsChangeHandleSource)
            {
                SignalSourceHelper.SetHandelSignalSource(1);
            }
        }

        /// <summary>
        /// A signal counts while the run is going and it is one of those listened to.
        /// </summary>
        protected bool IsLegalSignal(Signal signal)
        {
            return signal != null
                && m_status == DemarcateStatusEnum.Running
                && m_selectedSignals.ContainsKey(signal.GetSerialNumber());
        }

        #endregion

        #region reading buffers

        /// <summary>
        /// Drops every buffered reading and read position.
        /// </summary>
        protected void ResetSignalDataBuffer()
        {
            m_DataBuffer.Clear();
            m_DataPos.Clear();
        }

        protected void ClearDataPosition()
        {
            m_DataPos.Clear();
        }

        /// <summary>
        /// Where the signal's data was reset (its end lies before the position read), its readings and
        /// position are dropped.
        /// </summary>
        protected void ResetSignalBuffer(Signal signal)
        {
            string sn = signal.GetSerialNumber();
            long pos;
            DataBuffer buffer = signal.GetDataBuffer();
            if (buffer != null && m_DataPos.TryGetValue(sn, out pos) && buffer.GetSerialEndPos() < pos)
            {
                m_DataPos.Remove(sn);
                m_DataBuffer.Remove(sn);
            }
        }

        /// <summary>
        /// Appends the samples the signal received since the last read to its buffer and updates the
        /// count and average. False when nothing new was read.
        /// </summary>
        protected bool PrepairDataBuffer(Signal signal)
        {
            string sn = signal.GetSerialNumber();
            DataBuffer dataBuffer = signal.GetDataBuffer();
            if (dataBuffer == null)
            {
                return false;
            }
            long lastPos;
            if (!m_DataPos.TryGetValue(sn, out lastPos))
            {
                lastPos = dataBuffer.GetSerialStartDataPos();
            }
            m_processData.SetPosCount(dataBuffer.GetInstantIndex(), lastPos);
            float[] values = null;
            int instantIndex;
            List<DATAPOS> lstPos;
            bool isContinue;
            if (!m_processData.GetProcessData(signal, ref values, 0, out instantIndex, out lstPos, out isContinue) || lstPos.Count == 0)
            {
                return false;
            }
            DATAPOS last = lstPos[lstPos.Count - 1];
            m_DataPos[sn] = last.nTotalDataPos + last.nPerDataCount;

            int count = 0;
            foreach (DATAPOS pos in lstPos)
            {
                count += (int)pos.nPerDataCount;
            }
            if (values == null || count == 0)
            {
                return false;
            }
            MeasureValueBuffer buffer;
            if (!m_DataBuffer.TryGetValue(sn, out buffer))
            {
                buffer = new MeasureValueBuffer { MeasureValues = new List<float>() };
                m_DataBuffer.Add(sn, buffer);
            }
            for (int i = 0; i < count && i < values.Length; i++)
            {
                buffer.MeasureValues.Add(values[i]);
            }
            buffer.MeasureCount = buffer.MeasureValues.Count;
            buffer.AverageValue = buffer.MeasureValues.Average();
            buffer.DataBufferEndPos = (int)m_DataPos[sn];
            return true;
        }

        /// <summary>
        /// Reads every signal; true only when each had new samples.
        /// </summary>
        protected bool PrepairDataBuffer(List<Signal> signals)
        {
            bool all = true;
            foreach (Signal signal in signals)
            {
                all &= PrepairDataBuffer(signal);
            }
            return all;
        }

        /// <summary>
        /// Reads every signal like PrepairDataBuffer, but is true once each signal holds buffered readings,
        /// whether or not this call found new samples for all of them (the caller reads every signal's buffer).
        /// </summary>
        protected bool PrepairDataBufferEx(List<Signal> signals)
        {
            bool all = signals.Count > 0;
            foreach (Signal signal in signals)
            {
                PrepairDataBuffer(signal);
                all &= m_DataBuffer.ContainsKey(signal.GetSerialNumber());
            }
            return all;
        }

        #endregion

        /// <summary>
        /// Reads the acquisition full-scale (revise) coefficients of the selected channels for the range
        /// now set: each key carries the channel's acquisition gain index in m_bStatus and gets the value
        /// in m_fltValue (as StrainValueReviseCoffieHelper reads them). Null when no channel is found or
        /// the hardware fails the read.
        /// </summary>
        protected List<Channel_Key_Value> ReadChannelReviseCoefficient()
        {
            List<HardChannel> hardChannels = DemarcateEnv.Instance.UsefullChannels();
            List<Channel_Key_Value> list = new List<Channel_Key_Value>();
            foreach (Channel_Key chnKey in SelectedChannel)
            {
                HardChannel target = hardChannels.Find(x => x.m_nMachineID == chnKey.m_nMachineID && x.m_nMacChnID == chnKey.m_nMacChnID);
                if (target != null)
                {
                    Channel_Key_Value value = new Channel_Key_Value(target);
                    value.m_bStatus = target.m_AcquisitionInfo.m_nAcqGainIndex;
                    list.Add(value);
                }
            }
            if (list.Count < 1 || !DemarcateEnv.Instance.HardWare.GetAcqFullCoief(list))
            {
                return null;
            }
            return list;
        }

        /// <summary>
        /// Scrolls the grid so that the row is the first one shown.
        /// </summary>
        protected void SetGridRowIndex(int index)
        {
            DataGrid.FirstDisplayedScrollingRowIndex = index;
        }

        #region acquisition and signal sources

        protected void StartSample()
        {
            DemarcateEnv.Instance.SysMainController.ForceScopeSample();
        }

        protected void StopSample()
        {
            DemarcateEnv.Instance.SysMainController.StopSample(false);
        }

        /// <summary>
        /// Sets the Agilent generator; realValue is the multimeter reading in mV. False unless the
        /// generator took the setting.
        /// </summary>
        protected bool SwitchAglient(AgilentWaveType waveType, float frequence, float voltage, out float realValue)
        {
            AglientConfigResult ret = SignalSourceHelper.ChangeAgilentSource(waveType, frequence, voltage, SourcePrecision, out realValue);
            ResetSignalDataBuffer();
            return ret == AglientConfigResult.Success;
        }

        /// <summary>
        /// Sets the strain source of a channel: a strain value with the bridge type, or a voltage on the
        /// inner positive or negative range by its sign.
        /// </summary>
        protected bool SwitchStrainSourceValue(int machineId, int channelId, float value)
        {
            bool ret;
            if (StrainSourceMeasureType == StrainSourceMeasureType.Strain)
            {
                ret = SignalSourceHelper.ChangeStrainSource(machineId, channelId, StrainSourceBridgeType, (int)Math.Round(value));
            }
            else
            {
                VoltageSourceType type = value < 0 ? VoltageSourceType.InnerNegative : VoltageSourceType.InnerPositive;
                ret = SignalSourceHelper.ChangeVoltageSource(machineId, channelId, type, (int)Math.Round(Math.Abs(value)));
            }
            ResetSignalDataBuffer();
            return ret;
        }

        /// <summary>
        /// Sets the device's internal source: stopped, or the wave type (0 AC, 1 DC) at the value; with
        /// wait the output is given a second to settle.
        /// </summary>
        protected void SwitchInside(bool stop, int waveType, float value, bool wait)
        {
            if (stop)
            {
                DemarcateEnv.Instance.HardWare.StopSignalSource();
                IsInnerVoltage = false;
            }
            else
            {
                DemarcateEnv.Instance.HardWare.Change8301_3SignalSourceInfo(true, waveType, value);
                DemarcateEnv.Instance.HardWare.StartSignalSource();
                IsInnerVoltage = true;
            }
            ResetSignalDataBuffer();
            if (wait)
            {
                System.Threading.Thread.Sleep(1000);
            }
        }

        #endregion

        #region overridables

        public virtual void OnSignalDataChanged(object sender, DataChangedEventArgs e) { }
        public virtual void ClearDataBuffer()
        {
            m_DataBuffer.Clear();
        }
        public virtual void ClearGrid() { }
        protected virtual string ReadTestName() { return string.Empty; }
        public virtual void FillGrid(Signal signal, float measureValue) { }
        public virtual void SwitchDemarcateMode() { }
        public virtual void MarkDecmarcating(int machineId, int channelId) { }
        protected virtual void AnalyzeDataBuffer(Signal signal) { }

        #endregion
    }

    /// <summary>
    /// Base of the strain items: the source gives whole microstrain, so the standard value is an integer.
    /// </summary>
    public abstract class AStrainDemarcateEventHandler : ADemarcateEventHandler
    {
        public new int DemarcatingStandardValue { get; set; }
    }
}
