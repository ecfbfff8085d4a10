/*
 * Torque channel signals that take their name, unit, colour, pulse count, clock frequency and
 * sample settings from a hardware channel's parameters, and that read stored torsion results back
 * from a data file. TorqueSignal holds the torque attributes and header and is configured by
 * UpdateSignalAttri. Its two subclasses only fix the signal type in their constructors. Reading
 * from file needs two things set beforehand: the position index from SetDataIndex and the data
 * operator. ReadBytesDataFromFile first looks up the byte range in that index and then reads it
 * through the operator.
 */
using System;
using System.Collections.Generic;
using Channel;
using ObdeVio;
using System.Windows.Forms;


namespace Algorithm
{
    public class TorqueSignal:HardWareSignal
    {
        protected int m_ReadDataType;

        /// <summary>
        /// Replaces the base attribute and header objects with torque-specific ones, so
        /// GetTorqueAttri and GetTorqueHeader return non-null casts; subclass constructors then set
        /// the signal type on these same objects.
        /// </summary>
        public TorqueSignal()
        {
            m_SignalAttri = new TorqueChnAttri();
            m_Header = new TorqueHeader();
        }

        /// <summary>
        /// Position index passed in by the owning algorithm, which gives the same instance to all
        /// its torque signals; it maps a block index and time range to a start and count in the
        /// data file.
        /// </summary>
        protected StaticPosProcessEx m_DataIndexProcess;
        public void SetDataIndex(StaticPosProcessEx lstIndex)
        {
            this.m_DataIndexProcess = lstIndex;
        }


        public TorqueChnAttri GetTorqueAttri()
        {
            return this.m_SignalAttri as TorqueChnAttri;
        }
        public TorqueHeader GetTorqueHeader()
        {
            return m_Header as TorqueHeader;
        }

        public override string GetXUnit()
        {
            return "s";
        }


        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup groupchannel, bool bUpdate = true)
        {
            base.UpdateSignalAttri(channel, groupchannel, bUpdate);
            TorqueChnAttri attri = this.GetTorqueAttri();
            TorqueHeader header = this.GetTorqueHeader();

            attri.InitHardAttri(channel, groupchannel.GetDataType());
            header.InitHardHeader(channel, groupchannel.GetDataType(), groupchannel.GetClientSN());
            // The parameter entry is chosen by offset from SIGNAL_TYPE_INSTANT_DEG_S: the instant
            // deg/s signal takes entry 0, and a type whose constant is two above it takes entry 2.
            int m_ikeyLeft = this.GetSignalType() - SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S;
            SignalBaseParam signalparam = null;
            // Pulse-counter channels and other channels carry the same fields in different
            // parameter classes, so both branches copy the same values.
            if (channel.IsPulseCounter())
            {
                PulseCounterChnParam param = channel.m_MeasureInfo as PulseCounterChnParam;
                signalparam = param.m_ChnParams[m_ikeyLeft];
                attri.m_Freq = param.m_nFreq;
                attri.m_nPulse = param.m_nPulse;
                attri.m_nBindKeyID = param.m_nBindKeyID;
                attri.m_nBindCellID = param.m_nBindKeyCellID;

                // The header receives the configured pulse count before the clamp below, so it may
                // hold zero or a negative value while the attribute holds at least 1.
                header.m_nPulse = param.m_nPulse;
                header.m_Freq = param.m_nFreq;

                // Keeps the attribute's pulse count at least 1, because the instant deg/s
                // algorithm divides by it when it turns a tick count into a rate (360 * freq /
                // pulse).
                if (attri.m_nPulse <= 0)
                {
                    attri.m_nPulse = 1;
                }
                
            }
            else
            {
                RenneliaChnParam param = channel.m_MeasureInfo as RenneliaChnParam;
                signalparam = param.m_ChnParams[m_ikeyLeft];
                attri.m_Freq = param.m_nFreq;
                attri.m_nPulse = param.m_nPulse;
                attri.m_nBindKeyID = param.m_nBindKeyID;
                attri.m_nBindCellID = param.m_nBindKeyCellID;

                header.m_nPulse = param.m_nPulse;
                header.m_Freq = param.m_nFreq;
                if (attri.m_nPulse <= 0)
                {
                    attri.m_nPulse = 1;
                }
            }

            if (signalparam != null)
            {
                this.ChangeSignalName(signalparam.m_Name);
                this.SetSignalDetail(signalparam.m_Detail);
                this.SetUnit(signalparam.m_Unit);
                this.SetColor(signalparam.m_Color);
            }

            // Torsion degree is the default measure type; only the torque-deg signal is marked as
            // a torsion angle.
            int measuretype = (int)SignalMeasureType.TYPE_TORSION_DEGREE;
            if (this.GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG)
            {
                measuretype = (int)SignalMeasureType.TYPE_TORSION_ANGLE;
            }

            this.SetMeasureType(channel.MeasureType, measuretype);
            // A missing parameter entry leaves the signal unused. A signal is used
            // only if its parameter entry is enabled and the group is linked.
            if (signalparam != null && signalparam.m_Used && groupchannel.IsLink())
            {
                this.SetSignalUse(true);
            }
            else
            {
                this.SetSignalUse(false);
            }

            // Each update starts the signal as not valid and with m_IsInside false, whatever it
            // held before.
            this.SetValid(0);
            attri.m_IsInside = false;

            // Sample settings follow the channel group, except the analysis block size, which is
            // fixed at 1024.
            SampleParam sampleparam = groupchannel.GetSampleParam();
            this.SetAnalysisBlockSize(1024);
            this.SetSampleBlockSize(sampleparam.m_nSampleBlockSize, true);
            this.SetSampleFreq(sampleparam.GetSampleFreq(), DataBuffer.DATA_TYPE_FLOAT);
            this.SetSampleMode(sampleparam.m_nSampleMode, true);
            this.SetTrigMode(sampleparam.m_nSampleTrigMode, true);
            this.SetDelayPoints(sampleparam.GetDelayPoints(), sampleparam.m_bPositive, true);
        }


        /// <summary>
        /// Base parameters are answered first. Only when the base does not know the name is
        /// "PulseCount" checked, and it returns the clamped pulse count from the attributes; any
        /// other unknown name gives false with a null value.
        /// </summary>
        public override bool GetParamValue(string paramName, object param, out object value)
        {
            bool bFound = base.GetParamValue(paramName, param, out value);
            if (bFound == true)
            {
                return true;
            }
            bFound = false;
            value = null;
           if (paramName == "PulseCount")
            {
                TorqueChnAttri torqueattri = this.GetTorqueAttri();
                value = torqueattri.m_nPulse;
                bFound = true;
            }
          
            return bFound;
        }
    }

    /// <summary>
    /// Instant deg/s signal, and also the base of the torque-deg signal, which reuses its
    /// file-reading methods.
    /// </summary>
    public class TorqueInsantDeg_SSignal : TorqueSignal
    {
        /// <summary>
        /// Sets the type on both the attribute and the header so they agree, and gives the signal a
        /// statistics-data buffer.
        /// </summary>
        public TorqueInsantDeg_SSignal()
        {
            this.m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S;
            this.m_Header.m_SignalType = this.m_SignalAttri.m_SignalType;
            this.m_DataBuffer = new DataBuffer(DataBuffer.STAT_DATA);
        }

        //读取瞬时扭转角度
        public Int32 ReadBytesDataFromFile(Int32 nBlockIndex, double startTime, double endTime, out byte[] aData)
        {
            // Returns the raw bytes stored for a time range of one block. When the index has no
            // match, it returns an empty array and 0. Otherwise the count is limited by
            // CheckStatMaxReadCount before the read, and the result is the count the operator
            // actually read.
            Int64 iStart, iCount;
            if (m_DataIndexProcess.GetDataIndex(m_DataOperator, nBlockIndex, startTime, endTime, out iStart, out iCount) == false)
            {
                aData = new byte[0];
                return 0;
            }
            iCount = CheckStatMaxReadCount(iCount);
            Int32 retCount = m_DataOperator.ReadStaticData(nBlockIndex, iStart, (int)iCount, out aData);
            return retCount;
        }

        /// <summary>
        /// Real-time signals read through the base. Otherwise each stored section of the range is
        /// read in turn, its x and y arrays are appended in order and the counts are summed; z data
        /// stays an empty list. With no operator, or when the statistic is not serial, lstPos is
        /// empty and 0 is returned.
        /// </summary>
        public override Int64 ReadStatDataFromFileEx(int nInstantIndex, Int64 iStart, Int64 iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            if (this.m_SignalAttri.m_IsRealTime == true)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }

            lstYData = new List<float[]>();
            lstXData = new List<float[]>();
            lstZData = new List<List<float[]>>();

            if (m_DataOperator == null || IsStatSerial() == false)
            {
                lstPos = new List<DATAPOS>();
                return 0;
            }

            if (m_DataOperator.GetExistDatSection(nInstantIndex, iStart, iCount, out lstPos) == false)
            {
                return 0;
            }
            Int64 nRet = 0;
            for (Int32 i = 0; i < lstPos.Count; i++)
            {
                float[] aYData;
                float[] xTimeData;
                List<float[]> zCoordData;
                nRet += this.ReadStatDataFromFile(nInstantIndex, lstPos[i].nTotalDataPos,
                                            lstPos[i].nPerDataCount, out aYData, out xTimeData, out zCoordData);
                lstXData.Add(xTimeData);
                lstYData.Add(aYData);
            }

            return nRet;
        }
    }


    /// <summary>
    /// Torque-deg signal. The base constructor runs first, so this constructor overwrites the
    /// instant type and replaces the buffer the base created.
    /// </summary>
    public class TorqueDegSignal : TorqueInsantDeg_SSignal
    {
        public TorqueDegSignal()
        {
            this.m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG;
            this.m_Header.m_SignalType = this.m_SignalAttri.m_SignalType;
            this.m_DataBuffer = new DataBuffer(DataBuffer.STAT_DATA);
        }
    }
}
