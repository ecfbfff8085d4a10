/*
 * Represents an output channel as a signal: it is configured from a hardware channel and its
 * group, and it serves stored samples, optionally rescaled. UpdateSignalAttri copies amplifier
 * gain, names, color, validity and sample parameters into both the attribute and header objects.
 * SetParamValue sets the four correction fields, which ProcessData reads. The two GetSerialDataEx
 * overloads read raw bytes through m_DataOperator, decode them with
 * ProcessStoreData.PickSampleRateData, pass them through ProcessData and copy them into the
 * caller's buffers. Real-time signals skip all of this and defer to the base class.
 */
using Channel;
using System;
using System.Collections.Generic;


namespace Algorithm
{
    public class OutDataSignal : HardWareSignal
    {
        /// <summary>
        /// Master switch for ProcessData; while false (the default), stored samples are returned
        /// exactly as decoded.
        /// </summary>
        bool m_bUseOutCoief = false;
        /// <summary>
        /// When true, ProcessData stops after dividing by the amplifier gain and skips the
        /// slope/intercept step.
        /// </summary>
        bool m_bGetmv = false;
        /// <summary>
        /// Intercept 0 and slope 1 make (y - 0) / 1 an identity, so the linear step changes nothing
        /// until both are set.
        /// </summary>
        float m_fltOutIntercept = 0;
        float m_fltOutSlope = 1;
        /// <summary>
        /// The concrete attribute and header types created here are required, because GetOutAttri
        /// and GetTimeHeader cast to them.
        /// </summary>
        public OutDataSignal(): base()
        {
            m_SignalAttri = new OutChnAttri();
            m_Header = new COutHeader();
            m_SignalAttri.m_SignalType = SIGNALTYPE.SIGNAL_OUT;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(0);

        }
         public OutChnAttri GetOutAttri()
        {
            return (OutChnAttri)m_SignalAttri;
        }
        public COutHeader GetTimeHeader()
        {
            return (COutHeader)m_Header;
        }
        public override string GetXUnit()
        {
            return "s";
        }
        public override void UpdateSignalAttri(HardChannel channel,ChannelGroup groupchannel,bool bUpdate =true)
        {
            base.UpdateSignalAttri(channel, groupchannel, bUpdate);
            OutChnAttri outAttri = GetOutAttri();
            COutHeader timeHeader = GetTimeHeader();
            // Taken from the stored attribute's IDs before InitHardAttri runs; later it is
            // compared with the current color to tell whether the color is still a default.
            // Example: 8 channels per case, machine 2, channel 3 gives 8*2+3 = 19.
            int nPreColor = groupchannel.GetChannelPerCase() * outAttri.m_MachineID + outAttri.m_MacChnID;

            int nDefaultColor = SignalAttri.GetDefaultColor(nPreColor);
            outAttri.InitHardAttri(channel, groupchannel.GetDataType());
            outAttri.m_AmpValue = channel.m_AmplifierInfo.m_fltAmpGainValue;
            timeHeader.m_AmpValue = channel.m_AmplifierInfo.m_fltAmpGainValue;
            timeHeader.InitHardHeader(channel, groupchannel.GetDataType(), groupchannel.GetClientSN());
            timeHeader.m_IsCorrection = true;
            timeHeader.m_ACoief = GetOutAttri().m_ACoief;
            timeHeader.m_BCoief = GetOutAttri().m_OffsetCoief;
            OutMeasureChnParam measureInfo = channel.m_MeasureInfo as OutMeasureChnParam;
            String strName = measureInfo.m_Name;
            String strDetail = measureInfo.m_Detail;
            // For the conversion-output measure types, the name and detail come from the channel
            // itself, not from measureInfo.
            switch ((MEASURE_TYPE)channel.MeasureType)
            {
                case MEASURE_TYPE.MEASURE_CONV_OUT:
                case MEASURE_TYPE.MEASURE_CONV_OUT_I:
                case MEASURE_TYPE.MEASURE_CONV_OUT_U:
                case MEASURE_TYPE.MEASURE_CONV_OUT_F:
                case MEASURE_TYPE.MEASURE_CONV_OUT_FAI:  //频率-相位同步
                case MEASURE_TYPE.MEASURE_CONV_OUT_IN15K:
                    strName = channel.m_cMeaName;
                    strDetail = channel.m_cDetail;
                    break;
            }
            outAttri.m_Tag = strDetail;

            outAttri.m_SensorType = measureInfo.m_nSensorType;
           
            // On first setup (bUpdate false), the signal is renamed and recolored and storing is
            // switched on. On an update, the color is recomputed only if it still equals the
            // default for the earlier slot, so a color chosen by the user is kept.
            if (!bUpdate)
            {
                ChangeSignalName(strName);
                nPreColor = groupchannel.GetChannelPerCase() * channel.m_nMachineID + channel.m_nMacChnID;
                outAttri.m_Color = SignalAttri.GetDefaultColor(nPreColor);
                outAttri.m_IsStoreData = true;
            }
            else if (nDefaultColor == outAttri.m_Color)
            {
                nPreColor = groupchannel.GetChannelPerCase() * channel.m_nMachineID + channel.m_nMacChnID;
                outAttri.m_Color = SignalAttri.GetDefaultColor(nPreColor);
            }
            float fMaxValue;
            float fMinValue;

            // A fixed coordinate range of -10000 to 10000 is applied regardless of the channel's
            // unit or gain.
            fMaxValue = 10000;
            fMinValue = -10000;
            UpdateMaxMinCoordValue(fMaxValue, fMinValue);

            // The signal counts as used only when the channel is in use and its group is linked;
            // either condition failing disables it.
            if (channel.IsChannelUsed() && groupchannel.IsLink())
            {
                SetSignalUse(true);

            }
            else
            {
                SetSignalUse(false);
            }
            SetValid((int)SignalValidRanges.SIGNAL_INRANGE);
            SampleParam sampleParam = groupchannel.GetSampleParam();
            SetUnit(channel.GetUnit());
            // Block size 1024 is written to both the attribute and the header so the two stay
            // consistent.
            m_SignalAttri.m_AnalysisBlockSize = (int)Block_Size.Block_Size_1024;
            m_Header.m_AnalysisBlockSize = (int)Block_Size.Block_Size_1024;
            SetSampleFreq(sampleParam.GetSampleFreq(), channel.GetSampleRate());

            SetMeasureType(channel.MeasureType, channel.m_nMeterageType);
            SetSampleBlockSize(sampleParam.m_nSampleBlockSize,false);
            SetSampleMode(sampleParam.m_nSampleMode, false);
            SetTrigMode(sampleParam.m_nSampleTrigMode, false);
            SetDelayPoints(sampleParam.GetDelayPoints(), sampleParam.m_bPositive,false);

            // Raised once, after every sample parameter above has been set.
            FireSampleParamChange();

        }
        /// <summary>
        /// Does not call the base class. It returns true only for a known name whose value has the
        /// exact boxed type; a boxed double for Slope fails the float check and is ignored.
        /// </summary>
        public override bool SetParamValue(string paramName, object Value)
        {
            bool bRealse = false;
            switch (paramName)
            {
                case "UseOutCoief":                    
                     if(Value is bool)
                     {                        
                        bool b = (bool)Value;
                       m_bUseOutCoief =b;
                       bRealse = true;
                     }
                    break;

                case "UseMvCoief":
                    if (Value is bool)
                    {
                        bool b = (bool)Value;
                        m_bGetmv = b;
                        bRealse = true;
                    }
                    break;

                case "Slope":
                    if (Value is float)
                    {
                        float fSlope=(float)Value;
                        
                        m_fltOutSlope = fSlope;
                        // A slope whose magnitude is below 1e-10 (including 0) is replaced by 1,
                        // so the division in ProcessData never uses a near-zero divisor.
                        if (Math.Abs(m_fltOutSlope) < 0.0000000001)
                            m_fltOutSlope = 1f;
                        bRealse = true;
                    }
                    break;

                case "Intercept":
                    if (Value is float)
                    {
                        float fIntercept = (float)Value;
                        m_fltOutIntercept = fIntercept;
                        bRealse = true;
                    }
                    break;
        }

            return bRealse;
        }
        /// <summary>
        /// The base class is tried first, and these names are answered only when it declines.
        /// IntegralType always reports byte 0. Of the correction settings, only UseMvCoief can be
        /// read back here.
        /// </summary>
        public override bool GetParamValue(string strParamName, object param, out object Value)
        {
            if (base.GetParamValue(strParamName, param, out Value))
            {
                return true;
            }
            bool bGet = false;
            switch (strParamName)
            {
                case "SensorType":
                    bGet = true;
                    Value = GetOutAttri().m_SensorType;
                    break;

                case "IntegralType":
                    bGet=true;
                    byte bt = 0;
                    Value = bt;
                    break;

                case "AmpGainValue":
                    bGet = true;
                    Value =GetOutAttri().m_AmpValue;
                    break;
                case "UseMvCoief":
                    bGet = true;
                    Value = m_bGetmv;
                    break;

                default:
                    break;
            }

            return bGet;
        }
        /// <summary>
        /// Always routes through GetSerialDataEx, so file reads of a non-real-time signal get
        /// ProcessData applied.
        /// </summary>
        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] fltData, ref float[] pXData, bool bNeedX)
        {
            return GetSerialDataEx(nInstantIndex, iStart, iCount, ref fltData, ref pXData, true, bNeedX);
        }
        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            return GetSerialDataEx(nInstantIndex, iStart, iCount, out lstPOS,
                ref lstYData, ref lstXData, bNeedX, true);
        }
        /// <summary>
        /// Priority order: the associated signal's count (real-time only), then the data operator's
        /// count, then the stored attribute value.
        /// </summary>
        public override long GetTotalDataCount()
        {
            // 如果是插值的信号，那么就按照插值主信号的数据长度为依据（这种信号当前认为实时性肯定打开）
            if (IsRealTime() && m_AssciateSignal != null)
                return m_AssciateSignal.GetTotalDataCount();
            if (m_DataOperator != null)
                return m_DataOperator.GetTotalDataCount();

            return m_SignalAttri.m_TotalDataCount;
        }
        /// <summary>
        /// The channel ID used here is also the key passed to every read through m_DataOperator.
        /// </summary>
        public int GetSaveIndex()
        {
            HardChnAttri attr = GetOutAttri();
            return attr.m_nChnID;

        }
        /// <summary>
        /// Works in place on the first dataCount entries. Example: gain 10, intercept 4, slope 2,
        /// raw value 100 gives 100/10 = 10, then (10-4)/2 = 3. The U and F conversion types, and
        /// types not listed, get only the gain division.
        /// </summary>
        void ProcessData(double[] yDatas, long dataCount)
        {
            if (!m_bUseOutCoief)
                return;
            OutChnAttri attr = GetOutAttri();
            for (long i = 0; i < dataCount; i++)
            {
                yDatas[i] = yDatas[i] / attr.m_AmpValue;
            }
            switch ((MEASURE_TYPE)attr.m_MeasureType)
            {
                case MEASURE_TYPE.MEASURE_CONV_OUT:
                case MEASURE_TYPE.MEASURE_CONV_OUT_I:
                case MEASURE_TYPE.MEASURE_CONV_OUT_FAI:  //频率-相位同步
                case MEASURE_TYPE.MEASURE_CONV_OUT_IN15K:
                    if (!m_bGetmv)
                    {
                        for (long i = 0; i < dataCount; i++)
                        {
                            yDatas[i] = (yDatas[i] - this.m_fltOutIntercept) / (this.m_fltOutSlope);
                        }
                    }
                    break;

                case MEASURE_TYPE.MEASURE_CONV_OUT_U:
                case MEASURE_TYPE.MEASURE_CONV_OUT_F:
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// Segmented read: the data operator returns one position record and one byte block per
        /// segment, and these are concatenated into the output arrays.
        /// </summary>
        protected long GetSerialDataEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS,
         ref double[] lstYData, ref double[] lstXData, bool bNeedX, bool bUseCorrection)
        {
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadSerialDataFromFileEx(nInstantIndex, iStart, iCount, out lstPOS, ref lstYData, ref lstXData, bNeedX);

            if (m_DataOperator == null)
            {
                lstPOS = new List<DATAPOS>();
                DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, bNeedX);
                return 0;
            }

            HardChnAttri attr = GetOutAttri();
            
            List<byte[]> mListDatas;
            // lstPOS and mListDatas are parallel; entry i of each describes the same segment.
            long iReadCount = this.ReadSerialData_Proxy(attr.m_nChnID, nInstantIndex, iStart, iCount, out lstPOS, out mListDatas);
            if (iReadCount == 0)
            {
                DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, bNeedX);
                 return 0;
            }
            // Output buffers are sized for the full total up front; nCurPos tracks where the next
            // segment starts. Example: segments of 100 and 50 samples fill indices 0–99 and
            // 100–149.
            DataBuffer.InitialBufferInfo(iReadCount, ref lstYData, 0, ref lstXData, 0, bNeedX);
            int nCurPos = 0;
            for (int i = 0; i < lstPOS.Count; i++)
            {
                double[] pSrcY = null;
                // Each segment is decoded on its own into a fresh pSrcY, then corrected, before it
                // is copied.
                long nRetCount = ProcessStoreData.PickSampleRateData(0,
                        attr.m_nDataType, lstPOS[i].nPerDataCount, 1, mListDatas[i], ref pSrcY);
                this.ProcessData(pSrcY, nRetCount);
                for (int j = 0; j < lstPOS[i].nPerDataCount; j++)
                {
                   lstYData[j+nCurPos] =pSrcY[j];
                }
                pSrcY = null;
                if (bNeedX)
                {
                    // X values come from the segment's own absolute start position (nTotalDataPos)
                    // and are written at offset nCurPos, so gaps between segments show in X.
                    base.CalXData(lstPOS[i].nTotalDataPos, lstPOS[i].nPerDataCount, ref lstXData, nCurPos);

                }
                nCurPos += (int)lstPOS[i].nPerDataCount;
            }
            return iReadCount;

        }
        /// <summary>
        /// Single-block read: all requested samples come back as one byte array and are converted
        /// to float after correction.
        /// </summary>
        protected long GetSerialDataEx(int nInstantIndex, long iStart, long iCount, ref float[] fltData, ref float[] pXData, bool bUseCorrection, bool bNeedX)
        {
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref fltData, ref pXData, bNeedX);

            if (m_DataOperator == null)
            {
                 DataBuffer.InitialBufferInfo(0, ref fltData, 0, ref pXData, 0, bNeedX);
                return 0;
            }

            HardChnAttri attr = GetOutAttri();
            byte[] btData = null;
            
            long iReadCount = this.ReadSerialData_Proxy(attr.m_nChnID, nInstantIndex, iStart, iCount, out btData);
            double[] srcData = null;
            ProcessStoreData.PickSampleRateData(0,
                        attr.m_nDataType, iReadCount, 1, btData, ref srcData);
            this.ProcessData(srcData, iReadCount);
            // The caller's array is reallocated only when it is null or too short. A longer array
            // is reused, and entries past iReadCount keep their previous contents.
            if ((fltData == null) || (fltData.Length < iReadCount))
                fltData = new float[iReadCount];
            for (int i = 0; i < iReadCount; i++)
            {
                fltData[i] = (float)srcData[i];
            }
            // Unlike the segmented overload, X here is computed as one contiguous run starting at
            // iStart.
            if (bNeedX)
            {
                //calulate xValue;
                this.CalXData(iStart, iReadCount, ref pXData);
            }
            return iReadCount;
        }
        /// <summary>
        /// Thin wrapper around the data operator's byte-array read; the trailing argument 0 is
        /// passed through unchanged.
        /// </summary>
        long ReadSerialData_Proxy(int nChnID,int nInstantIndex, long iStart, long iCount, out byte[] btData)
        {
            float sampleRate = GetSampleRate();
            long nRetCount=0;
            btData = null;
            nRetCount= m_DataOperator.ReadSerialData(nChnID
                , nInstantIndex, iStart, iCount, ref btData,0);
            return nRetCount;
        }
        /// <summary>
        /// Public segmented counterpart of the wrapper above; the caller must ensure m_DataOperator
        /// is not null.
        /// </summary>
        public long ReadSerialData_Proxy(int nChnID,int nInstantIndex, long iStart, long iCount,out List<DATAPOS> listDataPos, out List<byte[]> listDataY)
        {
            long nRetCount=0;
            nRetCount= m_DataOperator.ReadSerialData(nChnID,
                 nInstantIndex, iStart, iCount,out listDataPos, out listDataY);
            return nRetCount;
        }
        public override long ReadJumpDataFromFile(int nInstantIndex, long iStart, long iCount, out JUMPDATA[] aData)
        {
            // 只有是实时存盘的才会使用从文件中读数据的方式
            if (m_SignalAttri.m_IsRealTime)
                return base.ReadJumpDataFromFile(nInstantIndex, iStart, iCount, out aData);

            // Non-real-time signals read their original jump data keyed by the channel ID.
            int nChn =         GetOutAttri().m_nChnID;
            return base.ReadJumpOriginData(nChn, nInstantIndex,
                iStart, iCount, out aData);

        }
    }
}
