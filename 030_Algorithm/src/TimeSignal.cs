/*
 * Represents a time-domain hardware channel signal. It converts raw AD samples into engineering
 * values in ProcessData, using either the channel attribute's own conversion or an external
 * coefficient set (gain, slope, intercept, millivolt mode and Y unit) that arrives through
 * SetParamValue. Stored data is read through a reader core that GetReadChnCore picks from the
 * measure type and storage layout, and rewires to this signal on every read. UpdateSignalAttri
 * copies a hardware channel's setup into the attribute and header, then raises one
 * sample-parameter event. Absolute times come from the parent analysis, and the base class answers
 * whenever that lookup fails.
 */
using System;
using System.Collections.Generic;

using System.Xml;

using Channel;



namespace Algorithm
{
    public class TimeSignal : HardWareSignal
    {
        /// <summary>
        /// Strain display type passed straight to ProcessADData. It starts at 0xff and is changed
        /// only through the "StrainType" parameter.
        /// </summary>
        public byte m_nTmpStrainShowType = 0xff;
        /// <summary>
        /// Public default for the correction switch. ProcessData takes its own bUseCorrection
        /// argument and does not read this field.
        /// </summary>
        public bool m_bUseCorrection = true;
        /// <summary>
        /// Companion signal whose measure type selects the repair type in ProcessData.
        /// GetReadChnCore hands it to the reader core on each call.
        /// </summary>
        public TimeSignal m_RepairSignal = null;
        /// <summary>
        /// When true, the external gain, slope and intercept replace the attribute's built-in
        /// conversion, and GetUnit reports m_YUnit.
        /// </summary>
        private bool m_bUseOutCoief;
        /// <summary>
        /// Millivolt mode of the external coefficients: the output is AD × ADtoMV × gain, with no
        /// slope or intercept applied.
        /// </summary>
        private bool m_bGetmv;
        private float m_fltOutIntercept;
        private string m_YUnit;
        /// <summary>
        /// Index of this signal's stored data. It is passed to the reader core, to the original
        /// jump-data read and to SaveJumpData.
        /// </summary>
        public short m_nFileReadIndex;
        /// <summary>
        /// Selects FileReadCore_MultiJumpChn (true) or FileReadCore_MultiChn (false) as the reader
        /// core's file reader.
        /// </summary>
        public bool m_bMultiFreqChnStore;
        /// <summary>
        /// Created lazily and replaced by GetReadChnCore whenever its concrete type no longer
        /// matches the measure type.
        /// </summary>
        protected ReadChnDataCore m_ReadDataCore;
        /// <summary>
        /// External amplifier gain. It multiplies ADtoMV in the current and common conversions, and
        /// it scales the source samples in place in the default branch.
        /// </summary>
        private double m_dbOutAmpCoief = 1d;
        /// <summary>
        /// Divisor of the external linear conversion. GetOutSlope substitutes 1 when this is near
        /// zero.
        /// </summary>
        private float m_fltOutSlope = 1f;

        /// <summary>
        /// Builds a time-type attribute and header and gives both the same signal type. The data
        /// buffer starts empty, and InitMemoryBufferCount sizes it later.
        /// </summary>
        public TimeSignal()
        {
            m_nFileReadIndex = 0;
            m_SignalAttri = new TimeChnAttri();
            m_Header = new TimeHeader();

            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_TIME;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_DataBuffer = new DataBuffer(0);
        }

        public void SetRepairSignal(TimeSignal signal)
        {
            m_RepairSignal = signal;

        }

        public TimeSignal GetRepairSignal()
        {
            return m_RepairSignal;
        }

        public TimeChnAttri GetTimeAttri()
        {
            return ((TimeChnAttri)m_SignalAttri);
        }

        public TimeHeader GetTimeHeader()
        {
            return ((TimeHeader)m_Header);
        }

        /// <summary>
        /// An internal sample clock gives seconds on the X axis. Any other clock mode returns a
        /// localized text looked up by string index.
        /// </summary>
        public override string GetXUnit()
        {
            if (GetSampleClockMode() == (int)SAMPLE_CLOCKMODE.SAMPLE_INTERNAL)
            {
                return "s";
            }
            else
            {
                return ObdeVio.MultiLanguage.GetText((int)StringIndexCommon.BURST);
            }
        }

        /// <summary>
        /// When true, ProcessData applies only UseCalCoief to the source and leaves the destination
        /// array unwritten. It is set through the "ADValue" parameter.
        /// </summary>
        private bool m_bGetADValue = false;
        /// <summary>
        /// The attribute's own unit is returned unless external coefficients are on and millivolt
        /// mode is off. Otherwise the angle and temperature cases return a fixed degrees-Celsius
        /// string, every other case returns m_YUnit, and a null or empty unit becomes "".
        /// </summary>
        public override string GetUnit()
        {
            if (!m_bUseOutCoief)
            {
                return m_SignalAttri.GetUnit();
            }
            if (m_bGetmv)
            {
                return m_SignalAttri.GetUnit();
            }
            string strUnit = "";
            int nType = GetMeasureType();
            switch (nType)
            {
                case (int)MEASURETYPE.MEA_VALUE:
                    {
                        strUnit = m_YUnit;
                        break;
                    }
                case (int)MEASURETYPE.MEA_ACC:
                    {
                        strUnit = m_YUnit;
                        break;
                    }
                case (int)MEASURETYPE.MEA_SPEED:
                    {
                        strUnit = m_YUnit;
                        break;
                    }

                case (int)MEASURETYPE.MEA_ANGLE:
                    {
                        strUnit = "℃";
                        break;
                    }

                case (int)MEASURETYPE.MEA_TEMP:
                    {
                        strUnit = "℃";
                        break;
                    }

                case (int)MEASURETYPE.MEA_TEMPWAVE:
                    {
                        strUnit = "℃";
                        break;
                    }

                case (int)MEASURETYPE.MEA_STRAIN:
                    {
                        strUnit = m_YUnit;
                        break;
                    }

                case (int)MEASURETYPE.MEA_STRESS:
                    {
                        strUnit = m_YUnit;
                        break;
                    }

                case (int)MEASURETYPE.MEA_DIS:
                    {
                        strUnit = m_YUnit;
                        break;
                    }

                case (int)MEASURETYPE.MEA_REFER_ACC:
                    {
                        strUnit = m_YUnit;
                        break;
                    }

                case (int)MEASURETYPE.MEA_LOAD:
                    {
                        strUnit = m_YUnit;
                        break;
                    }

                case (int)MEASURETYPE.MEA_MOMENT:
                    {
                        strUnit = m_YUnit;
                        break;
                    }

                default:
                    {
                        strUnit = m_YUnit;
                        break;
                    }
            }

            if (string.IsNullOrEmpty(strUnit))
            {
                return "";
            }

            return strUnit;
        }
        /// <summary>
        /// Returns a reader core matched to this signal, reusing the existing one when its type
        /// still fits. Measure types 56 and 57 need ReadChnDataCore_NTP and all others need
        /// ReadChnDataCore_Common. A core of the wrong type is replaced, which also drops its file
        /// reader, so the file reader is then recreated below.
        /// </summary>
        protected ReadChnDataCore GetReadChnCore()
        {
            switch (GetMeasureType())
            {
                case 56://NTP
                case 57://NTP
                    if (m_ReadDataCore == null)
                    {
                        m_ReadDataCore = new ReadChnDataCore_NTP();
                    }
                    else
                    {
                        var pcore = m_ReadDataCore as ReadChnDataCore_NTP;

                        if (pcore == null)
                        {
                            m_ReadDataCore = new ReadChnDataCore_NTP();
                        }
                    }
                    break;
                default:
                    if (m_ReadDataCore == null)
                    {
                        m_ReadDataCore = new ReadChnDataCore_Common();
                    }
                    else
                    {
                        var pcore = m_ReadDataCore as ReadChnDataCore_Common;

                        if (pcore == null)
                        {
                            m_ReadDataCore = new ReadChnDataCore_Common();
                        }
                    }
                    break;
            }
            // freadcore stays null when the current file reader already has the type that
            // m_bMultiFreqChnStore asks for, so that reader is kept.
            FileReadCore freadcore = null;
            if (m_bMultiFreqChnStore)
            {
                if (m_ReadDataCore.m_FileReadCore == null)
                {
                    freadcore = new FileReadCore_MultiJumpChn();
                }
                else
                {
                    var pcore = m_ReadDataCore.m_FileReadCore as FileReadCore_MultiJumpChn;
                    if (pcore == null)
                    {
                        freadcore = new FileReadCore_MultiJumpChn();
                    }
                }
            }
            else
            {
                if (m_ReadDataCore.m_FileReadCore == null)
                {
                    freadcore = new FileReadCore_MultiChn();
                }
                else
                {
                    var pcore = m_ReadDataCore.m_FileReadCore as FileReadCore_MultiChn;
                    if (pcore == null)
                    {
                        freadcore = new FileReadCore_MultiChn();
                    }
                }
            }
            if (freadcore != null)
            {
                m_ReadDataCore.m_FileReadCore = freadcore;
            }

            // These links are rewritten on every call, so a change to m_nFileReadIndex,
            // m_RepairSignal or m_DataOperator takes effect on the next read without rebuilding
            // the core.
            m_ReadDataCore.m_FileReadCore.m_TimeSignal = this;
            m_ReadDataCore.m_FileReadCore.m_DataOperator = this.m_DataOperator;
            m_ReadDataCore.m_nFileReadIndex = m_nFileReadIndex;
            m_ReadDataCore.m_RepairSignal = m_RepairSignal;
            m_ReadDataCore.m_TimeSignal = this;

            return this.m_ReadDataCore;
        }
        /// <summary>
        /// Buffer size comes from the query's serial buffer count, rounded down to a multiple of
        /// sizeof(float) with a floor of 1024. For example, 1030 gives 257 × 4 = 1028, while 1000
        /// stays 1000 and is then raised to 1024. Without a query the size is 1024.
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            int nMinBufferCount = 1024;
            if (m_Query != null)
            {
                nMinBufferCount = m_Query.GetSerialBufferCount();
            }
            nMinBufferCount = (nMinBufferCount / sizeof(float)) * sizeof(float);
            if (nMinBufferCount < 1024)
            {
                nMinBufferCount = 1024;
            }
            m_DataBuffer.SetSerialBufferSize(nMinBufferCount, GetTimeAttri().GetSerialDataType(), false);
        }

        /// <summary>
        /// After the base clone, the buffer type check runs on this instance.
        /// </summary>
        public override Signal Clone(PassParam passParam)
        {
            Signal newSignal = base.Clone(passParam);

            CheckChangeBufferSerialDataType();
            return newSignal;
        }

        /// <summary>
        /// After the base load sets the attributes, the buffer data type is brought into line with
        /// the loaded serial data type.
        /// </summary>
        public override void LoadSignal(XmlNode node, string directory, bool isNew, bool isOnLine)
        {

            base.LoadSignal(node, directory, isNew, isOnLine);

            CheckChangeBufferSerialDataType();

        }

        /// <summary>
        /// Any serial data type other than short switches the data buffer to float storage. Short
        /// data keeps whatever buffer type is already set.
        /// </summary>
        protected void CheckChangeBufferSerialDataType()
        {
            if (GetTimeAttri().GetSerialDataType() != (int)SAMPLE_SERIALDATATYPE.DATATYPE_SHORT)
            {
                GetDataBuffer().SetBufferDataType((int)SAMPLE_SERIALDATATYPE.DATATYPE_FLOAT, false);
            }
        }

        /// <summary>
        /// uSecond starts as the microseconds inside the current millisecond of value. For example,
        /// 12.345678 s gives 345.678 ms and then about 678 µs. A successful GPS lookup replaces
        /// both the time and uSecond. In PC-time mode, pos is recomputed as sample frequency ×
        /// value before the lookup. Whenever no lookup succeeds, the base class computes the time.
        /// </summary>
        public override DateTime GetValueTime(long time, double value, int nAbType, out int uSecond, long pos)
        {
            var anal = GetParentAnalysis();
            double dblUsec = (value - ((long)value)) * 1000;
            uSecond = (int)((dblUsec - ((long)dblUsec)) * 1000);

            bool bRe = false;
            object timeRe = null;

            if (anal != null && nAbType == (int)Channel.ANALYSISABTIME_TYPE.ANALYSISABTIME_GPS)
            {
                bRe = anal.Query("GPSTime", out timeRe, time, value);
                if (bRe)
                {
                    uSecond = (timeRe as GpsTime).us;
                    timeRe = (timeRe as GpsTime).time;
                }
            }

            if (anal != null && nAbType == (int)Channel.ANALYSISABTIME_TYPE.ANALYSISABTIME_PC)
            {
                pos = (long)(base.GetSampleFreq() * value);
                bRe = anal.Query("ComputerTime", out timeRe, pos, base.GetSampleFreq());
            }
            if (bRe)
            {
                return (DateTime)timeRe;
            }
            else
            {
                return base.GetValueTime(time, value, nAbType, out uSecond, pos);
            }
        }

        /// <summary>
        /// Same lookup as the overload above. The sample position list is used only in the
        /// base-class fallback.
        /// </summary>
        public override DateTime GetValueTime(List<SUPERADD_SAMPLEPOS> lstpos, long time, double value, int nAbType, out int uSecond, long pos)
        {
            var anal = GetParentAnalysis();
            double dblUsec = (value - ((long)value)) * 1000;
            uSecond = (int)((dblUsec - ((long)dblUsec)) * 1000);

            bool bRe = false;
            object timeRe = null;

            if (anal != null && nAbType == (int)Channel.ANALYSISABTIME_TYPE.ANALYSISABTIME_GPS)
            {
                bRe = anal.Query("GPSTime", out timeRe, time, value);
                if (bRe)
                {
                    uSecond = (timeRe as GpsTime).us;
                    timeRe = (timeRe as GpsTime).time;
                }
            }

            if (anal != null && nAbType == (int)Channel.ANALYSISABTIME_TYPE.ANALYSISABTIME_PC)
            {
                pos = (long)(base.GetSampleFreq() * value);
                bRe = anal.Query("ComputerTime", out timeRe, pos, base.GetSampleFreq());
            }
            if (bRe)
            {
                return (DateTime)timeRe;
            }
            else
            {
                return base.GetValueTime(lstpos, time, value, nAbType, out uSecond, pos);
            }
        }

        /// <summary>
        /// Asks the parent analysis for the time relative to a GPS time. The base class answers
        /// when there is no analysis or the query fails, so dValue is set either way.
        /// </summary>
        public override bool GetGPSRelativelyTime(long lGPSTime, out double dValue)
        {
            dValue = 0;
            var anal = GetParentAnalysis();
            bool bRe = false;
            object value = null;
            if (anal != null)
            {
                bRe = anal.Query("GPSRelatively", out value, lGPSTime);
            }
            if (bRe)
            {
                dValue = (double)value;
                return true;
            }
            else
            {
                return base.GetGPSRelativelyTime(lGPSTime, out dValue);
            }
        }

        /// <summary>
        /// The base class gets the first chance to answer; only names it does not handle reach the
        /// switch. An unknown name returns false with Value null. The strain-material names succeed
        /// only when m_StrainParam exists.
        /// </summary>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            if (base.GetParamValue(strParamName, param, out Value))
            {
                return true;
            }
            bool bRe = false;
            Value = null;

            switch (strParamName)
            {

                case "ArmForce":
                    bRe = true;
                    Value = GetTimeAttri().m_fltCoolTemperature;
                    break;
                // Converts one raw float through ProcessData with m_ZeroValue temporarily set to
                // 0, then restores it. The result is the converted value without the stored zero.
                // A param that is not a float leaves bRe false.
                case "ZeroValue":
                    {
                        if (param is float)
                        {
                            double[] lstSource = new double[1];
                            lstSource[0] = (float)param;
                            float[] lstdest = new float[1];
                            var attri = GetTimeAttri();
                            float fltTmp = attri.m_ZeroValue;
                            attri.m_ZeroValue = 0;
                            ProcessData(lstSource, lstdest, 0, null, 1, true, null);
                            attri.m_ZeroValue = fltTmp;
                            Value = lstdest[0];
                            bRe = true;
                        }
                        break;
                    }

                case "Resample":
                    {
                        bRe = true;
                        Value = GetTimeAttri().m_bResample;
                    }
                    break;

                case "OrderLimit":
                    {
                        bRe = true;
                        Value = (int)(GetTimeAttri().m_OrderUpLimit);
                    }
                    break;
                case "CycCount":
                    {
                        bRe = true;
                        Value = (int)(GetTimeAttri().m_CycCount);
                    }
                    break;
                // Defaults to false and stays false when there is no parent analysis or its
                // ExistGPS query fails, so this name always reports success.
                case "ExistGPS":
                    {
                        bRe = true;
                        Value = false;
                        var anal = GetParentAnalysis();
                        if (anal != null)
                        {
                            if (!anal.Query("ExistGPS", out Value))
                            {
                                Value = false;
                            }
                        }
                    }
                    break;

                case "UseCoiefType":
                    {
                        bRe = true;
                        Value = GetTimeAttri().m_nUseCoiefType;
                    }
                    break;

                case "TransFactor":
                    {
                        bRe = true;
                        Value = (float)(GetTimeAttri().m_fltTransFactor);
                    }
                    break;

                case "Setup":
                    {
                        bRe = true;
                        Value = (Channel.SetupParam)(GetTimeAttri().m_cSetup);
                    }
                    break;

                case "Sort":
                    {
                        bRe = true;
                        Value = (Channel.SortParam)(GetTimeAttri().m_cSort);
                    }
                    break;

                case "Calibrate":
                    {
                        bRe = true;
                        Value = GetTimeAttri().m_CalibrateParam;
                    }
                    break;

                case "CalibrateCoief":
                    {
                        bRe = true;
                        Value = GetTimeAttri().m_CalibrateCoief;
                    }
                    break;

                case "FullVoltage":
                    {
                        bRe = true;
                        Value = GetTimeAttri().m_fltFullVoltage;
                    }
                    break;
                case "FullValue":
                    {
                        bRe = true;
                        Value = GetTimeAttri().m_fltFullValue;
                    }
                    break;
                case "Posion":
                    {
                        var param1 = GetTimeAttri().m_StrainParam;
                        if (param1 != null)
                        {
                            bRe = true;
                            Value = (double)param1.m_fltPosion;
                        }
                    }
                    break;
                case "Elasticity":
                    {
                        var param1 = GetTimeAttri().m_StrainParam;
                        if (param1 != null)
                        {
                            bRe = true;
                            Value = (double)param1.m_fltElasticity;
                        }
                    }
                    break;
                case "Diameter":
                    {
                        var param1 = GetTimeAttri().m_StrainParam;
                        if (param1 != null)
                        {
                            bRe = true;
                            Value = (double)param1.m_fltDiameter;
                        }
                    }
                    break;
                case "MaterialType":
                    {
                        var param1 = GetTimeAttri().m_StrainParam;
                        if (param1 != null)
                        {
                            bRe = true;
                            Value = param1.m_nMaterialType;
                        }
                    }
                    break;
                case "UseMvCoief":
                    {
                        bRe = true;
                        Value = m_bGetmv;
                    }
                    break;
                // Reports ADtoEU × integral-unit coefficient. For example, 2.0 × 0.5 gives 1.0.
                case "CoiefValue":
                    {
                        bRe = true;
                        var attri = GetTimeAttri();
                        double dA = attri.m_fltADtoEUCoef;
                        double dB = attri.m_fltIntegralUnitCoief;
                        double dbCoief = dA * dB;
                        Value = dbCoief;
                    }
                    break;
                // Runs the stored zero value through ProcessADData as a strain sample with the
                // current strain display type. It then scales the result by the attribute's
                // coefficient for the unit GetUnit reports.
                case "DH5682_Zero":
                    {
                        bRe = true;
                        var attri = GetTimeAttri();
                        double[] lstdata = new double[1];
                        float[] lstTmpData = new float[1];
                        lstdata[0] = attri.m_ZeroValue;
                        attri.ProcessADData(m_nTmpStrainShowType, (int)MEASURETYPE.MEA_STRAIN, lstdata, lstTmpData, 0, null, 1, true, null);
                        Value = lstTmpData[0] * GetTimeAttri().GetCoief(GetUnit());
                    }
                    break;
                // Returns the reciprocal of the attribute coefficient for the current unit. For
                // example, a coefficient of 4 gives 0.25.
                case "DH5682_COIEF":
                    {
                        bRe = true;
                        double dblCoief = GetTimeAttri().GetCoief(GetUnit());
                        dblCoief = 1 / dblCoief;
                        Value = dblCoief;
                    }
                    break;
                case "SensorType":
                    {
                        bRe = true;
                        Value = GetTimeAttri().m_nSensorType;
                    }
                    break;

                case "IntegralType":
                    {
                        bRe = true;
                        Value = GetTimeAttri().m_nIntegralType;
                    }
                    break;

                // Reports a constant 1.0f; it does not read m_dbOutAmpCoief.
                case "AmpGainValue":
                    {
                        bRe = true;
                        float fltAmpGain = 1.0f;
                        Value = fltAmpGain;
                    }
                    break;
            }
            return bRe;
        }

        /// <summary>
        /// Each name accepts only one runtime type. A value of any other type changes nothing and
        /// returns false. Unknown names also return false.
        /// </summary>
        public override bool SetParamValue(string strParamName, object Value)
        {
            bool bRe = false;
            switch (strParamName)
            {

                case "StrainType":
                    {
                        // The short is narrowed to byte for the strain display type. This case
                        // leaves bRe false even when the value is stored.
                        if (Value is short)
                        {
                            m_nTmpStrainShowType = (byte)(short)Value;
                        }
                        break;
                    }
                case "ADValue":
                    {
                        if (Value is bool)
                        {
                            m_bGetADValue = (bool)Value;
                            bRe = true;
                        }
                        break;
                    }
                case "UseCoiefType":
                    {
                        if (Value is int)
                        {
                            GetTimeAttri().m_nUseCoiefType = (byte)(int)Value;
                            bRe = true;
                        }
                        break;
                    }

                // Stores a clone, so later changes to the caller's object do not reach the
                // attribute.
                case "Calibrate":
                    {
                        if (Value is Channel.CalibrateParam)
                        {
                            var param = Value as Channel.CalibrateParam;
                            GetTimeAttri().m_CalibrateParam = param.Clone();
                            bRe = true;
                        }
                        break;
                    }
                case "UseOutCoief":
                    {
                        if (Value is bool)
                        {
                            var param = (bool)Value;
                            m_bUseOutCoief = param;
                            bRe = true;
                        }
                        break;
                    }
                case "YUnit":
                    {
                        if (Value is string)
                        {
                            m_YUnit = (string)Value;
                            bRe = true;
                        }
                        break;
                    }
                case "UseMvCoief":
                    {
                        if (Value is bool)
                        {
                            var bResult = (bool)Value;
                            m_bGetmv = bResult;
                            bRe = true;
                        }
                        break;
                    }

                case "AmpGainValue":
                    {
                        if (Value is float)
                        {
                            var param = (float)Value;
                            m_dbOutAmpCoief = param;
                            bRe = true;
                        }
                        break;
                    }
                case "Slope":
                    {
                        if (Value is float)
                        {
                            var param = (float)Value;
                            m_fltOutSlope = param;
                            bRe = true;
                        }
                        break;
                    }
                case "Intercept":
                    {
                        if (Value is float)
                        {
                            var param = (float)Value;
                            m_fltOutIntercept = param;
                            bRe = true;
                        }
                        break;
                    }
            }
            return bRe;
        }

        /// <summary>
        /// strName and nColor come from the attribute's machine and channel IDs as they stand
        /// before InitHardAttri and Update run. Later they show whether the user kept the generated
        /// name or default color, which decides whether to replace them.
        /// </summary>
        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup groupchannel, bool bUpdate = true)
        {
            //仪器attribute传递,用于判断数据值是否超出量程范围
            base.UpdateSignalAttri(channel, groupchannel, bUpdate);

            TimeChnAttri attri = GetTimeAttri();
            TimeHeader header = GetTimeHeader();

            var strName = channel.GetSignalName(this.m_DHQuery, attri.m_MachineID, attri.m_MacChnID);
            // Serial position of the channel across cases. For example, 16 channels per case,
            // machine 2 and channel 3 give 2 × 16 + 3 = 35.
            int nSerialID = groupchannel.GetChannelPerCase() * attri.m_MachineID + attri.m_MacChnID;
            var nColor = SignalAttri.GetDefaultColor(nSerialID);

            attri.InitHardAttri(channel, groupchannel.GetDataType());
            header.InitHardHeader(channel, groupchannel.GetDataType(), groupchannel.GetClientSN());
            attri.m_bUseZeroValueAndRectCoief = groupchannel.IsUseCoiefAndZero();
            attri.Update(channel);

            header.m_nADBase = channel.m_nADBase;
            header.m_fltVoltageBase = channel.m_fltVoltageBase;
            header.m_fltFullVoltage = channel.m_fltFullVoltage;

            header.UpdateHeader(attri);

            // A measurement name set on the hardware channel always wins. Otherwise a new signal
            // (bUpdate false) takes the generated name. An updated signal takes it only if its
            // current name still equals the generated name for its old IDs.
            if ((channel.m_cMeaName != null) && (channel.m_cMeaName != ""))
            {
                ChangeSignalName(channel.m_cMeaName);
            }
            else
            {
                if (!bUpdate)
                {
                    ChangeSignalName(channel.GetSignalName(m_DHQuery, channel.m_nMachineID, channel.m_nMacChnID));
                }
                else if (strName == GetName())
                {
                    ChangeSignalName(channel.GetSignalName(m_DHQuery, channel.m_nMachineID, channel.m_nMacChnID));
                }
            }
            // The chosen name is written back so the hardware channel and this signal agree.
            channel.m_cMeaName = GetName();

            //默认颜色为0，使用新的自生成颜色

            if (channel.m_Color != 0)
            {
                // A nonzero hardware color wins. Otherwise a new signal gets the default color for
                // its new serial ID. An updated signal is recolored only if its color still equals
                // the old default.
                attri.m_Color = channel.m_Color;
            }
            else if (!bUpdate)
            {
                nSerialID = groupchannel.GetChannelPerCase() * channel.m_nMachineID + channel.m_nMacChnID;
                attri.m_Color = SignalAttri.GetDefaultColor(nSerialID);

            }
            else if (nColor == attri.m_Color)
            {
                nSerialID = groupchannel.GetChannelPerCase() * channel.m_nMachineID + channel.m_nMacChnID;
                attri.m_Color = SignalAttri.GetDefaultColor(nSerialID); 
            }

            //存数设置要放到最外层
            attri.m_IsStoreData = true;

            //仪器attribute传递
            double fltMaxValue = 0.0f;
            double fltMinValue = 0.0f;
            channel.GetShowMaxMin(out fltMaxValue, out fltMinValue);

            // The display range for the coordinates comes from the hardware channel's show max and
            // min.
            UpdateMaxMinCoordValue(fltMinValue, fltMaxValue);
            UpdateMeasureInfo(channel, false);
            // The signal is marked used and valid only when the channel is used and its group is
            // linked; in every other case it is marked detached.
            if ((channel.IsChannelUsed()) && (groupchannel.IsLink()))
            {
                SetSignalUse(true); SetValid((int)SIGNALVALID.SIGNALVALID_OK);
            }
            else
            {
                SetSignalUse(false); SetValid((int)SIGNALVALID.SIGNALVALID_DETACH);
            };

            // Non-analog channels count as inside. TryToChangeInsideStatus forces voltage-type
            // measures to inside regardless.
            bool bInside = false;
            if (!channel.IsAnalogChn())//是数字通道
            {
                bInside = true;
            }
            TryToChangeInsideStatus(bInside);

            SampleParam sample = groupchannel.GetSampleParam();
            SetUnit(channel.GetUnit());
            SetSignalDetail(channel.GetDetail());
            m_SignalAttri.m_AnalysisBlockSize = 1024;
            m_Header.m_AnalysisBlockSize = 1024;

            // For INSTRUMENT_WIAT and INSTRUMENT_WIAT_DC when waveform sampling is off, the rate
            // is 1 / sample interval. For example, an interval of 2 gives 0.5, and an interval of
            // 0 keeps 1. All other cases take the hardware frequency and sample rate.
            int nInstrumentType = groupchannel.GetInstrumentType();
            //波形采样模式时不读仪器配置的波形采样率
            if (!sample.m_bSampleWaveData && (nInstrumentType == (int)INSTRUMENT_TYPE.INSTRUMENT_WIAT || nInstrumentType == (int)INSTRUMENT_TYPE.INSTRUMENT_WIAT_DC))
            {
                float fltWaveFreq = 1;
                if (sample.m_nSampleInterval != 0)
                {
                    fltWaveFreq = (float)(1.0 / sample.m_nSampleInterval);
                }
                SetSampleFreq(fltWaveFreq, 1);
            }
            else
            {
                SetSampleFreq(channel.GetHardSampleFreq(), channel.GetSampleRate());
            }
            

            SetMeasureType(channel.MeasureType, channel.m_nMeterageType);

            // The setters here receive false. The buffer type is synced and one
            // FireSampleParamChange is raised once all parameters are in place.
            SetSampleBlockSize(sample.m_nSampleBlockSize, false);
            SetSampleMode(sample.m_nSampleMode, false);
            SetClockMode(sample.m_nSampleClkMode, false);
            SetTrigMode(sample.m_nSampleTrigMode, false);
            SetDelayPoints(sample.GetDelayPoints(), sample.m_bPositive, false);

            int nBufferType = GetTimeAttri().GetSerialDataType();
            GetDataBuffer().SetBufferDataType(nBufferType, false);
            FireSampleParamChange();
        }

        /// <summary>
        /// The header's measure info is derived from the attribute, so the attribute must be
        /// updated first. UpdateSignalAttri passes false and fires the event itself at the end.
        /// </summary>
        public void UpdateMeasureInfo(HardChannel channel, bool isFirstParamChangeEvent)
        {
            TimeChnAttri attri = GetTimeAttri();
            TimeHeader header = GetTimeHeader();

            attri.UpdateMeasureInfo(channel);
            header.UpdateMeasureInfo(attri);
            if (isFirstParamChangeEvent)
            {
                FireSampleParamChange();
            }
        }

        /// <summary>
        /// The four voltage-type measures are always inside. Every other measure takes the caller's
        /// bInside.
        /// </summary>
        public void TryToChangeInsideStatus(bool bInside)
        {
            int nMeasureType = GetMeasureType();
            if (nMeasureType == (int)MEASURETYPE.MEA_VD ||
                 nMeasureType == (int)MEASURETYPE.MEA_VOLTAGE ||
                 nMeasureType == (int)MEASURETYPE.MEA_VGTOUCHWAVE ||
                 nMeasureType == (int)MEASURETYPE.MEA_VOLTAGEWAVE)
            {
                GetTimeAttri().m_IsInside = true;
            }
            else
            {
                GetTimeAttri().m_IsInside = bInside;
            }
        }

        /// <summary>
        /// Each file read goes through GetReadChnCore so the reader matches the current measure
        /// type and storage layout.
        /// </summary>
        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] fltData, ref float[] pXData, bool bNeedX)
        {
            return GetReadChnCore().ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref fltData, ref pXData, bNeedX);
        }

        public override long ReadSerialDataFromFile(int instantIndex, long start, long count, ref double[] lstYData, ref double[] lstXData, bool isNeedX = false)
        {
            return GetReadChnCore().ReadSerialDataFromFile(instantIndex, start, count, ref lstYData, ref lstXData, isNeedX);
        }

        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            return GetReadChnCore().ReadSerialDataFromFileEx(nInstantIndex, iStart, iCount, out lstPOS, ref lstYData, ref lstXData, bNeedX);
        }

        /// <summary>
        /// Real-time signals read jump data through the base path. Stored signals read the original
        /// jump data of m_nFileReadIndex.
        /// </summary>
        public override long ReadJumpDataFromFile(int nInstantIndex, long iStart, long iCount, out JUMPDATA[] aData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadJumpDataFromFile(nInstantIndex, iStart, iCount, out aData);
            }
            else
            {
                return base.ReadJumpOriginData(m_nFileReadIndex, nInstantIndex, iStart, iCount, out aData);
            }
        }

        /// <summary>
        /// Extracts jump points from nLength samples of lstdata starting at nOffset. An empty
        /// result returns without buffering or saving. Otherwise the points go to the signal's
        /// buffer and, when a data operator is given, are also saved under m_nFileReadIndex.
        /// </summary>
        public void CalJumpData(SourceDataOperator dataoperator, int nInstantIndex, long nTotalDataPos, int nLength, float[] lstdata, int nOffset)
        {
            JUMPDATA[] aData = base.GetJumpData().PickJumpData(nInstantIndex, nTotalDataPos, nLength, lstdata, nOffset, base.GetSampleFreq());
            if (aData.Length == 0)
            {
                return;
            }
            base.SaveJumpDataToBuffer(aData);
            if (dataoperator != null)
            {
                dataoperator.SaveJumpData(aData, m_nFileReadIndex);
            }
        }

        /// <summary>
        /// Converts nDataCount samples. The source is read from index 0 and the destination is
        /// written from nOffset, so lstDesData needs at least nOffset + nDataCount elements.
        /// UseCalCoief always runs first on the source, which is then converted by a branch chosen
        /// from the attribute's measure type.
        /// </summary>
        public void ProcessData(double[] lstSourceData,
                float[] lstDesData, int nOffset,
                float[] lstRepairChnData,
                long nDataCount, bool bUseCorrection = true,
            RepairChnparam param = null)
        {
            TimeChnAttri attri = this.GetTimeAttri();
            attri.UseCalCoief(lstSourceData, 0, nDataCount);
            if (!m_bGetADValue)
            {
                var nType = attri.m_MeasureType;
                switch (nType)
                {

                    case (int)MEASURETYPE.MEA_CURRENT:
                    case (int)MEASURETYPE.MEA_AC_CURRENT:
                    case (int)MEASURETYPE.MEA_DC_CURRENT:
                        {
                            // For INSTRUMENT_WIAT the current values are copied unscaled, with no
                            // offset step.
                            if (base.GetInstrumentType() == (int)Channel.INSTRUMENT_TYPE.INSTRUMENT_WIAT)
                            {
                                for (long i = nOffset; i < (nDataCount + nOffset); i++)
                                {
                                    lstDesData[i] = (float)(lstSourceData[i - nOffset]);
                                }
                                break;
                            }
                            // With external coefficients, millivolt mode gives AD × ADtoMV × gain.
                            // Otherwise the value is (AD × ADtoMV × gain − intercept) / slope.
                            // Without external coefficients it is AD × ADtoMV. CalOffsetValue then
                            // runs on the written range.
                            long lEnd = nDataCount + nOffset;
                            double dblParam = attri.m_fltADtoMVCoef * m_dbOutAmpCoief;
                            if (m_bUseOutCoief)
                            {
                                if (m_bGetmv)
                                {
                                    for (long i = nOffset; i < lEnd; i++)
                                    {
                                        lstDesData[i] = (float)(lstSourceData[i - nOffset] * dblParam);
                                    }

                                }
                                else
                                {
                                    float fltSlope = GetOutSlope();
                                    for (long i = nOffset; i < lEnd; i++)
                                    {
                                        lstDesData[i] = (float)((lstSourceData[i - nOffset] * dblParam - m_fltOutIntercept) / fltSlope);
                                    }
                                }
                            }
                            else
                            {
                                for (long i = nOffset; i < lEnd; i++)
                                {
                                    lstDesData[i] = (float)(lstSourceData[i - nOffset] * attri.m_fltADtoMVCoef);
                                }

                            }
                            attri.CalOffsetValue(lstDesData, nOffset, nDataCount);

                            break;
                        }
                    case (int)MEASURETYPE.MEA_KEY_SINGLE:
                        {
                            if (base.GetInstrumentType() == (int)Channel.INSTRUMENT_TYPE.INSTRUMENT_WIAT)
                            {
                                for (long i = nOffset; i < (nDataCount + nOffset); i++)
                                {
                                    lstDesData[i] = (float)(lstSourceData[i - nOffset]);
                                }
                                break;
                            }
                            else
                            {

                                CalCommonMeasureTypeValue(lstSourceData, lstDesData, nOffset, nDataCount);
                                break;
                            }

                        }
                    // Apart from the INSTRUMENT_WIAT copy, this case uses the same common
                    // conversion as the single-key case.
                    case (int)MEASURETYPE.MEA_SUPERADD:
                        {
                            if (base.GetInstrumentType() == (int)Channel.INSTRUMENT_TYPE.INSTRUMENT_WIAT)
                            {
                                for (long i = nOffset; i < (nDataCount + nOffset); i++)
                                {
                                    lstDesData[i] = (float)(lstSourceData[i - nOffset]);
                                }
                                break;
                            }
                            else
                            {

                                CalCommonMeasureTypeValue(lstSourceData, lstDesData, nOffset, nDataCount);
                                break;
                            }

                        }
                    // These two measure types ignore every coefficient and divide each sample by
                    // 100000. For example, 250000 becomes 2.5.
                    case (int)MEASURETYPE.MEA_1024HZ:
                    case (int)MEASURETYPE.MEA_SINGLECYCLE:
                            {
                                for (long i = 0; i < nDataCount; i++)
                                {
                                    lstDesData[i + nOffset] = (float)(lstSourceData[i] / 100000);
                                }

                                break;
                            }
                    default:
                        {
                            // The external gain is applied in place to lstSourceData, so callers
                            // see their source array scaled after the call.
                            if (m_bUseOutCoief&& base.GetInstrumentType() != (int)Channel.INSTRUMENT_TYPE.INSTRUMENT_WIAT)
                            {
                                for (long i = 0; i < nDataCount; i++)
                                {
                                    lstSourceData[i] *= m_dbOutAmpCoief;
                                }
                            }
                            // The repair type defaults to strain and takes the repair signal's
                            // measure type when one is set. An amplitude-type repair channel has
                            // its first nDataCount values rescaled in place as value × slope +
                            // intercept of the repair signal.
                            int nRepairType = (int)(MEASURETYPE.MEA_STRAIN);//MEA_STRAIN                        
                            if (m_RepairSignal != null)
                            {
                                nRepairType = m_RepairSignal.GetMeasureType();
                                if (nRepairType == (int)MEASURETYPE.MEA_AMP && lstRepairChnData != null)
                                {
                                    long l = nDataCount + nOffset;
                                    for (int i = nOffset; i < l; i++)
                                    {
                                        lstRepairChnData[i - nOffset] = lstRepairChnData[i - nOffset] * m_RepairSignal.GetTimeAttri().m_fltSlope + m_RepairSignal.GetTimeAttri().m_fltIntercept;
                                    }
                                }
                            }

                            attri.ProcessADData(m_nTmpStrainShowType, nRepairType, lstSourceData, lstDesData, nOffset, lstRepairChnData, nDataCount, bUseCorrection, param);
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// External coefficients, when enabled, bypass the attribute's common conversion.
        /// </summary>
        protected void CalCommonMeasureTypeValue(double[] lstSourceData,
            float[] lstDesData, int nOffset,
            long nDataCount)
        {

            if (m_bUseOutCoief)
            {
                CalDataUseOutCoief(lstSourceData, lstDesData, nOffset, nDataCount);
                return;
            }
            TimeChnAttri attri = this.GetTimeAttri();

            attri.CalCommonMeasureTypeValue(lstSourceData, lstDesData, nOffset, nDataCount);

        }

        /// <summary>
        /// Same formula as the current branch of ProcessData. For example, AD 1000, ADtoMV 0.5 and
        /// gain 2 give 1000 in millivolt mode; with intercept 4 and slope 2 they give (1000 − 4) /
        /// 2 = 498.
        /// </summary>
        private void CalDataUseOutCoief(double[] lstSourceData,
            float[] lstDesData, int nOffset,
            long nDataCount)
        {

            TimeChnAttri attri = this.GetTimeAttri();


            long lEnd = nDataCount + nOffset;
            double dblParam = attri.m_fltADtoMVCoef * m_dbOutAmpCoief;
            if (m_bGetmv)
            {
                for (long i = nOffset; i < lEnd; i++)
                {
                    lstDesData[i] = (float)(lstSourceData[i - nOffset] * dblParam);
                }

            }
            else
            {
                float fltSlope = GetOutSlope();
                for (long i = nOffset; i < lEnd; i++)
                {
                    lstDesData[i] = (float)((lstSourceData[i - nOffset] * dblParam - m_fltOutIntercept) / fltSlope);
                }

            }
            attri.CalOffsetValue(lstDesData, nOffset, nDataCount);
        }

        /// <summary>
        /// A slope whose magnitude is below 1e-10 is replaced by 1, so the division in the external
        /// conversion becomes a plain intercept shift.
        /// </summary>
        private float GetOutSlope()
        {
            float fltSlope = m_fltOutSlope;
            if (Math.Abs(m_fltOutSlope) < 1e-10)
            {
                fltSlope = 1;
            }
            return fltSlope;
        }

        /// <summary>
        /// True only when a repair signal is set and the attribute also reports a repair channel.
        /// </summary>
        public bool IsExistRepairChn()
        {
            if (this.m_RepairSignal == null)
            {
                return false;
            }
            return GetTimeAttri().IsExistRepairChn();
        }

        /// <summary>
        /// Real-time seismic signals use a fixed 1024. Otherwise the stored block size is divided
        /// by the sample rate; for example, 8192 / 4 gives 2048.
        /// </summary>
        public override int GetSampleBlockSize()
        {
            int nType = GetMeasureType();
            if (nType == (int)MEASURETYPE.MEA_REALTIMESEIS)
            {
                return 1024;
            }
            return m_SignalAttri.m_SampleBlockSize / GetSampleRate();
        }
    }
}
