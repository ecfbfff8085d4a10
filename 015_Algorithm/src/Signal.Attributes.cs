/*
 * Reads and writes the per-signal settings held in m_SignalAttri, which covers name, validity,
 * status, colour, sampling, units, data length and multi-point (modal) parameters. Many setters
 * also copy the value into m_Header. Most setters remember the old value and raise their change
 * event only when the stored value actually differs. The modal setters and the sample, clock and
 * trigger mode setters notify on every call instead. Overloads taking signalType or signalSerial
 * ignore those arguments and delegate to the parameterless versions. Frequency and clock-mode
 * changes rerun InitSignalDelta after storing the new value.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    ///  定义特征信号类，里面存储着相关参数
    /// </summary>
    public partial class Signal : ISignalInfoQuery
    {
        /// <summary>
        ///  改变信号名称
        /// </summary>
        /// <param name="newName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ChangeSignalName(string newName)
        {
            string oldName = "";

            // A null name is rejected with false and nothing changes. An empty string is accepted
            // and stored like any other name.
            if (newName == null)
            {
                return false;
            }
            // The old name is read before SetSignalName so the event can carry it. Setting the
            // same name again still returns true but raises no event.
            oldName = GetName();
            m_SignalAttri.SetSignalName(newName);
            if (oldName != newName)
            {
                // With no subscribers the delegate is null, so the check avoids invoking a null
                // event.
                if (EventSignalNameChanged != null)
                {
                    EventSignalNameChanged(this, new SignalInfoChangeEventArgs(this, oldName));
                }
            }

            return true;
        }

        /// <summary>
        /// 数据是否有效
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSignalValid()
        {
            // Validity is stored inverted: 0 means valid and any nonzero state means invalid.
            return m_SignalAttri.m_StateValid == 0;
        }

        /// <summary>
        /// 设置信号的有效性
        /// </summary>
        /// <param name="isValid"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValid(int isValid)
        {
            byte value;
            value = m_SignalAttri.m_StateValid;
            // The int is cast to byte, so only its low 8 bits are stored. The change test compares
            // the previous byte with the int argument as passed.
            m_SignalAttri.m_StateValid = (byte)isValid;
            if (value != isValid)
            {
                if (EventValidChanged != null)
                {
                    EventValidChanged(this, new SignalEventArgs(this));
                }
            }
        }
        
        /// <summary>
        /// 是否存储数据
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsStoreData()
        {
            return m_SignalAttri.m_IsStoreData;
        }

        /// <summary>
        /// 设置是否存储数据
        /// </summary>
        /// <param name="isStoreData"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStoreData(bool isStoreData)
        {
            bool value;
            value = this.m_SignalAttri.m_IsStoreData;
            // A change of the store-data flag is reported through EventStatusChanged, the same
            // event used by SetSignalStatus and SetSignalUse.
            m_SignalAttri.m_IsStoreData = isStoreData;
            if (isStoreData != value)
            {
                if (EventStatusChanged != null)
                {
                    EventStatusChanged(this, new SignalEventArgs(this));
                }
            }
        }

        /// <summary>
        /// 获取通道报警状态：报警，跳闸等。
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSignalStatus()
        {
            return this.m_SignalAttri.m_Status;
        }

        /// <summary>
        /// 设置通道报警状态：报警，跳闸等。
        /// </summary>
        /// <param name="signalStatus"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetSignalStatus(int signalStatus)
        {
            int state;
            state = this.m_SignalAttri.m_Status;
            // Status is kept as a byte although it is read and written as int. The event fires
            // only when the previous value differs from the argument.
            this.m_SignalAttri.m_Status = (byte)signalStatus;
            if (state != signalStatus)
            {
                if (this.EventStatusChanged != null)
                {
                    this.EventStatusChanged(this, new SignalEventArgs(this));
                }
            }
        }

        /// <summary>
        /// 设置信通道是否使用
        /// </summary>
        /// <param name="isUse"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSignalUse(bool isUse)
        {
            bool valueStat;
            valueStat = m_SignalAttri.m_IsSignalUse;
            // Toggling channel use also raises EventStatusChanged, and only on an actual change.
            m_SignalAttri.m_IsSignalUse = isUse;
            if (isUse != valueStat)
            {
                if (EventStatusChanged != null)
                {
                    EventStatusChanged(this, new SignalEventArgs(this));
                }
            }
        }

        /// <summary>
        /// 获取颜色属性值
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetColor()
        {
            return m_SignalAttri.m_Color;
        }

        /// <summary>
        /// 设置颜色属性值
        /// </summary>
        /// <param name="signalSerial">通道的Serial</param>
        /// <param name="color">颜色</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetColor(string signalSerial, int color)
        {
            // The serial argument is ignored and the colour is applied to this signal.
            SetColor(color);
        }

        /// <summary>
        /// 获取颜色属性值
        /// </summary>
        /// <returns>颜色属性值</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetColor(int signalType, string signalSerial)
        {
            // Both arguments are ignored, and the colour of this signal is returned.
            return GetColor();
        }

        /// <summary>
        /// 设置颜色属性值
        /// </summary>
        /// <param name="color">颜色属性值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetColor(int color)
        {
            int last;
            last = m_SignalAttri.m_Color;
            // The colour is stored as a packed ARGB int. FireBaseInfoChanged runs only when the
            // value changes.
            m_SignalAttri.m_Color = color;
            if (last != color)
            {
                FireBaseInfoChanged();
            }
        }

        /// <summary>
        /// 改变颜色属性值
        /// </summary>
        /// <param name="color">颜色属性值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeColor(System.Windows.Media.Color color)
        {
            int last;
            {
                last = m_SignalAttri.m_Color;

                // The WPF colour is converted to a System.Drawing packed ARGB int so it matches
                // the storage used by SetColor(int). For example, A=255, R=0, G=0, B=255 packs to
                // 0xFF0000FF, which is -16776961 as an int.
                m_SignalAttri.m_Color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B).ToArgb();
                if (last != m_SignalAttri.m_Color)
                {
                    FireBaseInfoChanged();
                }
            }
        }

        /// <summary>
        /// 获得采样比
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSampleRate()
        {
            int sampleRate;

            sampleRate = GetAttri().m_SampleRate;

            // Any stored rate of 1 or below, including 0 and negatives, is reported as 1. The
            // result is therefore always at least 1.
            if (sampleRate <= 1)
            {
                return 1;
            }

            // When m_bDisNewVersion is set and the measure type is 61, the rate is forced to 1
            // whatever value is stored.
            if (m_SignalAttri.m_bDisNewVersion && (m_SignalAttri.m_MeasureType == 61))
            {
                return 1;
            }

            return sampleRate;
        }

        /// <summary>
        /// 获取硬件采样率
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetHardSampleFreq()
        {
            return m_SignalAttri.GetHardSampleFreq();
        }

        /// <summary>
        /// 获得采样频率 即 1024线时一秒采样多少频率
        /// </summary>
        /// <returns>获得采样频率</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetSampleFreq()
        {
            return m_SignalAttri.GetSampleFreq();
        }

        /// <summary>
        /// 获得分析频率 即 频谱能分析的最大频率
        /// 这里取采样频率的 1/2.56
        /// </summary>
        /// <returns>获得分析频率</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetAnalysisFreq()
        {
            float sampleFreq = m_SignalAttri.GetSampleFreq();
            // The analysis frequency is the sample frequency divided by 2.56. For example, a 2560
            // Hz sample frequency gives 1000 Hz.
            return sampleFreq / 2.56f;
        }

        /// <summary>
        /// 获得采样频率 即 1024线时一秒采样多少频率
        /// </summary>
        /// <returns>获得采样频率</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetSampleFreq(int signalType, string signalSerial)
        {
            // Both arguments are ignored, and this signal's sample frequency is returned.
            return GetSampleFreq();
        }

        /// <summary>
        /// 设置采样频率
        /// </summary>
        /// <param name="sampleFreq">采样频率</param>
        /// <param name="sampleRate">采样比</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSampleFreq(float sampleFreq, int sampleRate = 1)
        {
            float lastSampleFreq;
            float sampleFreqNew;
            // The previous frequency is captured first so a change can be detected after the new
            // rate and frequency are applied.
            lastSampleFreq = m_SignalAttri.GetSampleFreq();
            if (sampleRate <= 0)
            {
                // A rate of 0 or below is replaced with 1 before it is stored.
                sampleRate = 1;
            }
            m_SignalAttri.m_SampleRate = sampleRate;
            m_SignalAttri.SetSampleFreq(sampleFreq);
            // The header receives the frequency read back through GetSampleFreq, not the raw
            // argument. The change test also uses that read-back value.
            sampleFreqNew = GetSampleFreq();
            m_Header.m_SampleFrequency = sampleFreqNew;
            // Deltas are recomputed after the new frequency is stored, so they reflect the updated
            // sampling parameters.
            InitSignalDelta();
            if (lastSampleFreq != sampleFreqNew)
            {
                this.FireFreqChanged();
            }
        }

        /// <summary>
        /// 获取通道采样触发参数中的采样模式
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSampleMode()
        {
            return m_SignalAttri.m_SampleMode;
        }

        /// <summary>
        /// 获取通道采样触发参数中的时钟模式
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSampleClockMode()
        {
            return m_SignalAttri.m_ClockMode;
        }

        /// <summary>
        /// 获取通道采样触发参数中的时钟模式
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSampleClockMode(int signalType, string signalSerial)
        {
            return GetSampleClockMode();
        }

        /// <summary>
        /// 设置通道的采样模式
        /// </summary>
        /// <param name="sampleMode"></param>
        /// <param name="isFireEvent"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSampleMode(int sampleMode, bool isFireEvent = true)
        {
            // The mode is kept as a byte in the attributes but as a full int in the header.
            // Passing isFireEvent false suppresses the notification. When true,
            // FireSampleParamChange runs even if the mode did not change.
            m_SignalAttri.m_SampleMode = (byte)sampleMode;
            m_Header.m_SampleMode = sampleMode;
            if (isFireEvent)
            {
                FireSampleParamChange();
            }
        }

        /// <summary>
        /// 设置通道的时钟模式
        /// </summary>
        /// <param name="clockMode"></param>
        /// <param name="isFireEvent"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetClockMode(int clockMode, bool isFireEvent = true)
        {
            // Clock mode is written only to the attributes, not the header. InitSignalDelta is
            // rerun because deltas follow the clock mode.
            m_SignalAttri.m_ClockMode = (byte)clockMode;
            InitSignalDelta();
            if (isFireEvent)
            {
                FireSampleParamChange();
            }
        }

        /// <summary>
        /// 获取采样触发参数中的触发方式
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetTrigMode()
        {
            return m_SignalAttri.m_TrigMode;
        }

        /// <summary>
        /// 设置通道的采样触发模式
        /// </summary>
        /// <param name="trigMode"></param>
        /// <param name="isFireEvent"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTrigMode(int trigMode, bool isFireEvent = true)
        {
            // Trigger mode is mirrored to the header as m_SampleTrigMode. Notification follows the
            // same isFireEvent rule as SetSampleMode.
            m_SignalAttri.m_TrigMode = (byte)trigMode;
            m_Header.m_SampleTrigMode = trigMode;
            if (isFireEvent)
            {
                FireSampleParamChange();
            }
        }

        /// <summary>
        /// 是否设置为正延时
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPostiveDelay()
        {
            return m_SignalAttri.m_IsPositive;
        }

        /// <summary>
        /// 是否设置为正延时
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPostiveDelay(int signalType, string signalSerial)
        {
            // Both arguments are ignored, and the delay direction of this signal is returned.
            return IsPostiveDelay();
        }

        /// <summary>
        /// 获取设置的延时深度
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetTrigDelayCount()
        {
            // A delay depth is reported only in non-continuous sampling with a nonzero trigger
            // mode. Continuous sampling, or trigger mode 0, yields 0 regardless of m_DelayDepth.
            if (!IsContinueSampleMode())
            {
                if (0 != GetTrigMode())
                {
                    return m_SignalAttri.m_DelayDepth;
                }
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// 设置采样开始时间
        /// </summary>
        /// <param name="sampleTime"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSampleTime(long sampleTime)
        {
            // Attributes and header are updated and FirSampleTimeChanged is raised only when the
            // start time differs. Repeating the same time does nothing.
            if (m_SignalAttri.m_SampleStartTime != sampleTime)
            {
                m_SignalAttri.m_SampleStartTime = sampleTime;
                m_Header.m_SampleStartTime = sampleTime;
                FirSampleTimeChanged();
            }
        }

        /// <summary>
        /// 设置X坐标的单位
        /// </summary>
        /// <param name="xUnit"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetXUnit(string xUnit)
        {
            // The X unit is stored only in the attributes. No header copy is made and no event is
            // raised.
            m_SignalAttri.m_XUnit = xUnit;
        }

        /// <summary>
        /// 设置Y坐标单位
        /// </summary>
        /// <param name="yUnit">数据单位</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetUnit(string yUnit)
        {
            string lastUnit = "";

            // The previous unit comes from GetUnit, so the change test compares against what
            // GetUnit returned, not the raw field.
            lastUnit = this.GetUnit();
            // A superscript two is rewritten as "^2", so "m/s²" is stored as "m/s^2". The header
            // receives the rewritten text. A null unit is not accepted because Contains throws on
            // null.
            if (yUnit.Contains("²"))
            {
                m_SignalAttri.m_DataUnit = yUnit.Replace("²", "^2");
                m_Header.m_EngUnit = m_SignalAttri.m_DataUnit;
            }
            else
            {
                m_SignalAttri.m_DataUnit = yUnit;
                m_Header.m_EngUnit = yUnit;
            }

            // The comparison uses the rewritten unit. Passing "m/s²" while "m/s^2" is already
            // reported therefore raises no FireUnitChanged.
            if (lastUnit != m_SignalAttri.m_DataUnit)
            {
                FireUnitChanged(lastUnit); 
            }
        }

        /// <summary>
        /// 获取设置的 Y坐标的单位
        /// </summary>
        /// <returns>Y坐标的单位</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string GetUnit()
        {
            return m_SignalAttri.GetUnit();
        }

        /// <summary>
        /// 获取设置的 X坐标的单位
        /// </summary>
        /// <returns>X坐标的单位</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string GetXUnit()
        {
            return m_SignalAttri.m_XUnit;
        }

        /// <summary>
        /// 获得信号数据长度
        /// </summary>
        /// <returns>信号数据长度</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual long GetTotalDataCount()
        {
            // For real-time signals the count comes from the associated signal when one is set,
            // otherwise from the stored value.
            if (IsRealTime())
            {
                if (null != this.m_AssciateSignal)
                {
                    return m_AssciateSignal.GetTotalDataCount();
                }
                return this.m_SignalAttri.m_TotalDataCount;
            }
            if (m_SampleDataCollect != null)
            {
                // For non-real-time signals with a sample collection, the count is computed by the
                // collection from this signal's sample frequency and machine ID. The stored value
                // is used only when there is no collection.
                return m_SampleDataCollect.GetTotalDataCount(GetSampleFreq(), this.GetAttri().m_MachineID);
            }
            return this.m_SignalAttri.m_TotalDataCount;
        }

        /// <summary>
        /// 设置信号数据长度
        /// </summary>
        /// <param name="totalDataCount"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTotalDataCount(long totalDataCount)
        {
            // Header and attributes are both set. No event is raised, and the real-time and
            // collection paths of GetTotalDataCount can still return a different count.
            m_Header.m_TotalDataCount = totalDataCount;
            m_SignalAttri.m_TotalDataCount = totalDataCount;
        }

        /// <summary>
        /// 获取多测点是否参考
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsModalRef()
        {
            return m_SignalAttri.m_ModalParam.IsRef;
        }

        /// <summary>
        /// 设置多测点参考选项
        /// </summary>
        /// <param name="isRef"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetModalRef(bool isRef)
        {
            // Each modal setter writes the same value to both the attributes and the header.
            // FireModalParamChanged runs on every call, even when the value is unchanged.
            m_SignalAttri.m_ModalParam.SetRef(isRef);
            m_Header.m_ModalParam.SetRef(isRef);
            FireModalParamChanged();
        }

        /// <summary>
        /// 获取多测点节点ID
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetMeaNodeID()
        {
            // The node ID is read from the attribute copy only. The header copy is kept in step by
            // SetMeaNodeID.
            return m_SignalAttri.m_ModalParam.GetMeaNodeID();
        }

        /// <summary>
        /// 设置多测点节点ID
        /// </summary>
        /// <param name="meaNodeID"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMeaNodeID(int meaNodeID)
        {
            // As with the other modal setters, the ID goes to both copies and notification is
            // unconditional.
            m_SignalAttri.m_ModalParam.SetMeaNodeID(meaNodeID);
            m_Header.m_ModalParam.SetMeaNodeID(meaNodeID);
            FireModalParamChanged();
        }

        /// <summary>
        /// 获取多测点节点坐标
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetCoordinate()
        {
            return m_SignalAttri.m_ModalParam.GetCoordinate();
        }

        /// <summary>
        /// 设置多测点节点坐标
        /// </summary>
        /// <param name="coordinate"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCoordinate(int coordinate)
        {
            // The coordinate is mirrored to the header and always notifies, like the other modal
            // setters.
            m_SignalAttri.m_ModalParam.SetCoordinate(coordinate);
            m_Header.m_ModalParam.SetCoordinate(coordinate);
            FireModalParamChanged();
        }

        /// <summary>
        /// 设置多测点方向
        /// </summary>
        /// <param name="direction"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDirection(int direction)
        {
            // Direction is assigned through the property rather than a setter method, but it still
            // goes to both the attributes and the header.
            m_SignalAttri.m_ModalParam.Direction = direction;
            m_Header.m_ModalParam.Direction = direction;
            FireModalParamChanged();
        }

        /// <summary>
        /// 获取多测点方向
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetDirection()
        {
            return m_SignalAttri.m_ModalParam.Direction;
        }

        /// <summary>
        /// 获取任务测点号
        /// </summary>
        /// <returns>返回应为一个非负整数，若为负数说明为获取失败</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetMeasureNo()
        {
            // The measure number comes from the attribute copy of the modal parameters.
            return m_SignalAttri.m_ModalParam.GetMeasureNo();
        }
    }
}
