/*
 * Wraps one measured channel for display. A non-MTS channel follows its Signal's events to keep
 * its name, unit and validity current, while an MTS channel is fed directly through AddMTSValue.
 * Incoming samples become SignalValue entries whose text is rounded to the channel's digit count.
 * SignalValues works as a rolling buffer in live mode and grows without limit in analysis mode,
 * and RealValue holds the latest value. Name, unit and validity changes are announced through
 * SignalInfoChanged. Load signals are built from the source Signal and released by
 * ClearLoadSignal, ClearData or Dispose, and YBHChannel reformats the display name and uses a
 * fixed digit count.
 */
using System;
using System.Collections.Generic;
using Algorithm;
using System.Windows;

namespace ViewControl
{
    public class BaseChannel
    {
        //波形的下标
        public int m_Index;
        //是否为MTS波形
        public bool m_IsMTS = false;
        //波形的名称,DH波形所需信号源
        protected Signal m_Signal;
        //MTS加载后信号源
        private LoadSignal m_LoadSignal;
        //计算时备用信号源
        private LoadSignal m_LoadSignal2;

        /// <summary>
        /// Set true by the constructor and cleared by the source signal's delete, close or
        /// valid-change events, or by a status or measure-type change while the status is not ON;
        /// nothing in this class sets it back to true.
        /// </summary>
        public bool m_bIsValid;
        /// <summary>
        /// True when the source signal's measure type is 2; left false for MTS channels, which have
        /// no Signal here.
        /// </summary>
        public bool m_bIsStrain;
        public bool m_bIsAnalysis;

        /// <summary>
        /// Live-mode buffer limit checked by the Add methods; it stays 0 until SetMaxBuffCount is
        /// called.
        /// </summary>
        private int m_nMaxBuffCount;
        //保存波形的数据

        public List<SignalValue> SignalValues { get; set; }
        /// <summary>
        /// Raised after a new unit or name has been applied, and when the channel turns invalid.
        /// </summary>
        public event Action SignalInfoChanged;
        //显示的波形名称
        public string DisplayName;
        //波形单位
        public string ChannelUnit;
        //当前值
        public SignalValue RealValue;

        //导出数据临时存储
        public List<float> ExportData { get; set; }

        /// <summary>
        /// 数据保留的位数，默认3位
        /// </summary>
        private int m_DigitalCount = 3;

        /// <summary>
        /// For MTS channels no Signal is kept, so m_Signal stays null, DisplayName and ChannelUnit
        /// are not set here, and the digit count keeps its default of 3; m_Index always starts at
        /// -1.
        /// </summary>
        public BaseChannel(Signal signal,bool _IsMTS,bool _IsAnalysis)
        {
            m_IsMTS = _IsMTS;
            m_bIsAnalysis = _IsAnalysis;
            if (!_IsMTS)
            {
                // Detaches this instance's handlers before attaching them, so AddEvent leaves each
                // handler subscribed once.
                RemoveEvent(signal);
                m_Signal = signal;
                // This virtual call runs a subclass override, such as YBHChannel's, before that
                // subclass's constructor body has run.
                ChangeDisplayName();
                ChannelUnit = signal.GetUnit();
                m_bIsStrain = (2 == signal.GetMeasureType());
                AddEvent(signal);
            }
            m_bIsValid = true;
            SetDigitalCount();
            SignalValues = new List<SignalValue>();
            RealValue = new SignalValue();
            ExportData = new List<float>();
            
            m_Index = -1;
        }

        /// <summary>
        /// 设置通道数据保留的位数
        /// </summary>
        private void SetDigitalCount()
        {
            // MTS channels have no Signal, so the default of 3 places stays.
            if (m_Signal == null)
            {
                return;
            }
            // When the measure type has no entry, TryGetValue writes 0 into the out field, so
            // values are rounded to zero places rather than keeping 3.
            CommonDefine.m_DicDigital.TryGetValue(m_Signal.GetMeasureType(), out m_DigitalCount);
        }

        public void SetDigitalCount(int count)
        {
            m_DigitalCount = count;
        }

        public void SetMaxBuffCount(int count)
        {
            m_nMaxBuffCount = count;
        }

        protected virtual void ChangeDisplayName()
        {
            DisplayName = m_Signal.GetName();
        }

        /// <summary>
        /// The X range spans the first to the last sample Index plus one: indexes 5 through 9 give
        /// min 5 and max 10. With no samples it falls back to 0 to 10.
        /// </summary>
        public void GetXMaxMin(out float min, out float max)
        {
            if (SignalValues.Count > 0)
            {
                min = SignalValues[0].Index;
                max = SignalValues[SignalValues.Count - 1].Index + 1;
                return;
            }
            min = 0;
            max = 10;
        }

        //有数据
        public bool IsExistData()
        {
            return (SignalValues.Count > 0);
        }

        //添加事件
        private void AddEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                signal.EventSignalClosed += new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                signal.EventValidChanged += new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                signal.EventStatusChanged += new EventHandler<SignalEventArgs>(SourceSignal_EventValidSignal);
                signal.EventMeasureTypeChanged += new EventHandler<SignalEventArgs>(SourceSignal_EventValidSignal);

                signal.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>(SignalNameChangedEvent);
                signal.EventUnitChanged += new EventHandler<SignalInfoChangeEventArgs>(SignalUnitChangedEvent);
            }
        }

        //删除事件
        private void RemoveEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                signal.EventValidChanged -= new EventHandler<SignalEventArgs>(SourceSignal_EventDelSignal);
                signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(SourceSignal_EventValidSignal);
                signal.EventMeasureTypeChanged -= new EventHandler<SignalEventArgs>(SourceSignal_EventValidSignal);

                signal.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>(SignalNameChangedEvent);
                signal.EventUnitChanged -= new EventHandler<SignalInfoChangeEventArgs>(SignalUnitChangedEvent);
            }
        }

        private void SignalUnitChangedEvent(object sender, SignalInfoChangeEventArgs e)
        {
            this.ChannelUnit = e.datachangesignal.GetUnit();
            if (SignalInfoChanged != null)
            {
                SignalInfoChanged();
            }
        }

        private void SignalNameChangedEvent(object sender, SignalInfoChangeEventArgs e)
        {
            ChangeDisplayName();
            if (SignalInfoChanged != null)
            {
                SignalInfoChanged();
            }
        }

        /// <summary>
        /// Status and measure-type changes invalidate the channel only when the signal's status is
        /// no longer ON.
        /// </summary>
        protected void SourceSignal_EventValidSignal(object sender, SignalEventArgs e)
        {
            if (e.datachangesignal.IsSignalStatusON())
            {
                return;
            }
            SourceSignal_EventDelSignal(sender, e);
        }

        protected void SourceSignal_EventDelSignal(object sender, SignalEventArgs e)
        {
            m_bIsValid = false;
            if (SignalInfoChanged != null)
            {
                SignalInfoChanged();
            }
        }

        /// <summary>
        /// MTS values arrive as text and are stored as given, with no rounding and no Index set.
        /// </summary>
        public void AddMTSValue(CMTSSampleStatus m_SampleStatus, string value)
        {
            SignalValue MTSData = new SignalValue();
            MTSData.Value = value;
            // m_Time holds a binary DateTime, decoded with DateTime.FromBinary and formatted with
            // CommonDefine.TimeFormat, the same as in the other Add methods.
            MTSData.ValueTime = DateTime.FromBinary(m_SampleStatus.m_Time).ToString(CommonDefine.TimeFormat);
            MTSData.SampleStatus = m_SampleStatus.m_Status;
            if (!m_bIsAnalysis)
            {
                // Live mode drops the oldest entry before appending once the list holds more than
                // m_nMaxBuffCount items, so it levels off at m_nMaxBuffCount + 1; with a limit of
                // 100, a list of 101 loses one and gains one. Analysis mode keeps every sample.
                if (SignalValues.Count > m_nMaxBuffCount)
                {
                    SignalValues.RemoveAt(0);
                }
            }
            SignalValues.Add(MTSData);
        }

        public void AddSignalValue(CMTSSampleStatus m_SampleStatus, float value, int Pos)
        {
            SignalValue tmpSignalData = new SignalValue();
            // The raw float is kept next to the rounded text that the grid shows.
            tmpSignalData.m_BackUpValue = value;
            tmpSignalData.Value = GetValue(value);
            tmpSignalData.ValueTime = DateTime.FromBinary(m_SampleStatus.m_Time).ToString(CommonDefine.TimeFormat);
            tmpSignalData.SampleStatus = m_SampleStatus.m_Status;
            tmpSignalData.Index = Pos;
            if (!m_bIsAnalysis)
            {
                if (SignalValues.Count > m_nMaxBuffCount)
                {
                    SignalValues.RemoveAt(0);
                }
            }
            SignalValues.Add(tmpSignalData);
        }

        /// <summary>
        /// Strain variant: each sample carries two readings, each stored both raw and rounded, with
        /// the same trimming rule as AddSignalValue.
        /// </summary>
        public void AddStrainSignalValue(CMTSSampleStatus m_SampleStatus, float value1,float value2, int Pos)
        {
            SignalValue tmpSignalData = new SignalValue();
            tmpSignalData.m_BackUpValue = value1;
            tmpSignalData.m_BackUpValue2 = value2;
            tmpSignalData.Value = GetValue(value1);
            tmpSignalData.Value2 = GetValue(value2);
            tmpSignalData.ValueTime = DateTime.FromBinary(m_SampleStatus.m_Time).ToString(CommonDefine.TimeFormat);
            tmpSignalData.SampleStatus = m_SampleStatus.m_Status;
            tmpSignalData.Index = Pos;
            if (!m_bIsAnalysis)
            {
                if (SignalValues.Count > m_nMaxBuffCount)
                {
                    SignalValues.RemoveAt(0);
                }
            }
            SignalValues.Add(tmpSignalData);
        }

        public void SetRealValue(float val)
        {
            RealValue.Value = GetValue(val);
        }

        /// <summary>
        /// Strain channels show two live readings, both rounded like the buffered samples.
        /// </summary>
        public void SetRealValue(float val1,float val2)
        {
            RealValue.Value = GetValue(val1);
            RealValue.Value2 = GetValue(val2);
        }

        public Signal GetSourceSignal()
        {
            return m_Signal;
        }

        public Signal GetLoadSignal()
        {
            return m_LoadSignal;
        }

        public Signal GetLoadSignal2()
        {
            return m_LoadSignal2;
        }

        /// <summary>
        /// Builds from m_Signal, which is null for MTS channels; any earlier load signal is
        /// replaced without its buffer being reset.
        /// </summary>
        public void CreateLoadSignal(AnalysisMTS analysisMTS)
        {
            m_LoadSignal = LoadSignal.CreateLoadSignal(m_Signal, analysisMTS);
        }

        public void CreateLoadSignal2(AnalysisMTS analysisMTS)
        {
            m_LoadSignal2 = LoadSignal.CreateLoadSignal(m_Signal, analysisMTS);
        }

        /// <summary>
        /// Every displayed value passes through here, so a new m_DigitalCount affects only samples
        /// added later; entries already in SignalValues keep their old text.
        /// </summary>
        public string GetValue(float val)
        {
            return ObdeVio.ExtFun.Round(val, m_DigitalCount).ToString();
        }

        /// <summary>
        /// Same rounding as GetValue, but returned as a boxed number for callers that need a
        /// numeric cell.
        /// </summary>
        public object GetObjectValue(float val)
        {
            object ret = ObdeVio.ExtFun.Round(val, m_DigitalCount);
            return ret;
        }

        public void ClearData()
        {
            ExportData.Clear();
            SignalValues.Clear();
            ClearLoadSignal();
        }

        /// <summary>
        /// Each load signal's buffer is reset before the reference is dropped, so a later
        /// CreateLoadSignal starts from an empty one.
        /// </summary>
        public void ClearLoadSignal()
        {
            if (m_LoadSignal != null)
            {
                m_LoadSignal.ResetBuffer();
                m_LoadSignal = null;
            }
            if (m_LoadSignal2 != null)
            {
                m_LoadSignal2.ResetBuffer();
                m_LoadSignal2 = null;
            }
        }

        /// <summary>
        /// Clears data and then detaches from the source signal, after which the channel no longer
        /// reacts to its events.
        /// </summary>
        public void Dispose()
        {
            ClearData();
            RemoveEvent(m_Signal);

        }
    }

    class YBHChannel:BaseChannel
    {
        public YBHChannel(Signal signal, bool _isMTS, bool _IsAnalysis)
            : base(signal, _isMTS, _IsAnalysis)
        {
            // DataType becomes "type(unit)" when the signal has a YBHDataType parameter, otherwise
            // it stays empty.
            DataType = "";
            object objYBHType;
            if (signal.GetParamValue("YBHDataType", null, out objYBHType))
            {
                DataType = objYBHType.ToString()+"("+signal.GetUnit()+")";
            }
            // Replaces the digit count the base constructor took from the measure type with
            // CommonDefine.YBHDigitalCount.
            SetDigitalCount(CommonDefine.YBHDigitalCount);
        }

        protected override void ChangeDisplayName()
        {
            // Runs from the base constructor, before DataType is set. It keeps the text before the
            // last underscore, so "P1_03" becomes "P1", then appends "(type)" when a YBHType
            // parameter exists; the name is expected to contain an underscore.
            string name = m_Signal.GetName().Substring(0, m_Signal.GetName().LastIndexOf('_'));
            object YBHTypeObj;
            if (m_Signal.GetParamValue("YBHType",null,out YBHTypeObj))
            {
                name += "(";
                name += YBHTypeObj.ToString();
                name += ")";
            }
            DisplayName = name;
        }

        public string DataType { get; set; }

    }

}
