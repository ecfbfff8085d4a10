/*
 * Provides the shared behaviour of pulse counter signals: turning raw pulse records into
 * direction, pulse count or position values with the channel's coefficients. Recorded data is read
 * in two formats: statistical records, each an 8-byte time tag followed by one PulsData per
 * channel, and serial data holding three integers per sample. Each read method defers to the base
 * class for real-time signals and otherwise reads through the data operator, picks this signal's
 * field and applies CalData or GetCounterValue. SetDataIndex must be called before statistical
 * byte reads, and SetNumberIndex keeps the attribute and header channel number in step.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ObdeVio;
using Channel;
using System.Windows.Forms;

namespace Algorithm
{
    public abstract class CounterSignal : HardWareSignal
    {
        /// <summary>
        /// Maps a requested range of statistical records to stored positions; ReadBytesDataFromFile
        /// uses it without a null check, so it must be set first.
        /// </summary>
        protected StaticPosProcess m_DataIndexProcess = null;
        /// <summary>
        /// The number is written to both the attribute and the header so the saved header matches
        /// the live attribute; the data index picks this channel's PulsData inside each record.
        /// </summary>
        public void SetNumberIndex(int nDataIndex, int nNumber)
        {
            CounterChnAttri attri = GetCounterAttri();
            CounterHeader header = GetCounterHeader();
            attri.m_nDataIndex = nDataIndex;
            attri.m_nNumber = nNumber;
            header.m_nNumber = nNumber;
        }

        #region "虚函数"
        public override string GetXUnit() { return "s"; }

        #endregion


        #region "操作函数"
        public void SetDataIndex(StaticPosProcess lstIndex)
        {
            m_DataIndexProcess = lstIndex;
        }

        public CounterChnAttri GetCounterAttri()
        {
            return (CounterChnAttri)this.m_SignalAttri;
        }

        public CounterHeader GetCounterHeader()
        {
            return (CounterHeader)this.m_Header;
        }

        public override int GetDataIndex()
        {
            CounterChnAttri atrri = GetCounterAttri();
            return atrri.m_nDataIndex;
        }
        
        /// <summary>
        /// Returns the record count read, or 0 with an empty array when the range cannot be mapped;
        /// the count is capped by CheckStatMaxReadCount before reading.
        /// </summary>
        public int ReadBytesDataFromFile(int nBlockIndex, long iStart, long iCount, out byte[] aData)
        {
            long lStart, lCount;
            if (!m_DataIndexProcess.GetDataIndex(m_DataOperator, nBlockIndex, iStart, iCount, out lStart, out lCount))
            {
                aData = new byte[0];
                return 0;
            }

            lCount = CheckStatMaxReadCount(lCount);

            int nRet = m_DataOperator.ReadStaticData(nBlockIndex, lStart, (int)lCount, out aData);

            return nRet;
        }

        /// <summary>
        /// Converts in place: pulse counts are divided by the speed coefficient; positions become
        /// (value - zero) * 1000 / time / position coefficient, e.g. zero 100, value 600, time 500,
        /// coefficient 2 gives 500 * 1000 / 500 / 2 = 500; direction values pass through unchanged.
        /// </summary>
        public void CalData(float[] datas)
        {
            CounterChnAttri atrri = GetCounterAttri();
            float fSpeedCoief = atrri.GetSpeedCoief();
            float fPosCoief = atrri.GetPosCoief();
            float fZero = atrri.m_fltZero;
            float fTime = atrri.m_Time;
   
            switch (GetSignalType())
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_PULSE_COUNTER:
                    {
                        for (int n = 0; n < datas.Length; n++)
                        {
                            datas[n] /= fSpeedCoief;
                        }
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_PULSE_POS:
                    {
                        float fCoef = 1000.0f / fTime / fPosCoief;
                        for (int n = 0; n < datas.Length; n++)
                        {
                            datas[n] = (datas[n] - fZero) * fCoef;
                        }
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_PULSE_DIRECTION:
                default:
                    break;
            }
        }

        /// <summary>
        /// Same formulas as CalData for one record, but direction reads the record's direction
        /// field and any other signal type gives 0.
        /// </summary>
        public float GetCounterValue(PulsData pulsdata)
        {
            CounterChnAttri atrri = GetCounterAttri();
            float fSpeedCoief = atrri.GetSpeedCoief();
            float fPosCoief = atrri.GetPosCoief();
            float fZero = atrri.m_fltZero;
            float fTime = atrri.m_Time;
            float fValue = 0;
            switch (GetSignalType())
            {
                case SIGNAL_TYPE.SIGNAL_TYPE_PULSE_DIRECTION:
                    {
                        fValue = pulsdata.nCircleDirection;
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_PULSE_COUNTER:
                    {
                        fValue = pulsdata.nPulseCounter / fSpeedCoief;
                    }
                    break;
                case SIGNAL_TYPE.SIGNAL_TYPE_PULSE_POS:
                    {
                        fValue = (pulsdata.nPosCounter - fZero) * 1000.0f / fTime / fPosCoief;
                    }
                    break;
                default:
                    {
                        fValue = 0;
                    }
                    break;
            }
            return fValue;
        }

        /// <summary>
        /// Decodes statistical records: each record is an 8-byte time tag plus the data operator's
        /// data byte size, and this channel's PulsData sits at 8 + dataIndex * sizeof(PulsData)
        /// inside it.
        /// </summary>
        public override long ReadStatDataFromFile(int nBlockIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nBlockIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }

            lstzdata = new List<float[]>();
            if (m_DataOperator == null)
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }

            CounterChnAttri attri = GetCounterAttri();
            byte[] aData;
            int nCount = ReadBytesDataFromFile(nBlockIndex, iStart, iCount, out aData);

            if (nCount == 0)
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }
            int ipulsedataLen = Marshal.SizeOf(typeof(PulsData));
            int nChnPanelByteLen = (m_DataOperator.GetDataByteSize() + 8);
            int nTotolDataByteLen = nChnPanelByteLen * nCount;
            // A byte count that does not equal records times record size yields empty results
            // rather than a partial decode.
            if (aData.Length != nTotolDataByteLen)
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }
            lstYData = new float[nCount];
            lstXData = new float[nCount];
            byte[] lstbufChn = new byte[ipulsedataLen];
            // In continuous sampling the tag is a 64-bit count split into a high and low uint;
            // otherwise only the int at offset 4 is used; either count divided by the sample
            // frequency gives x in seconds, e.g. 2500 at 1000 Hz gives 2.5.
            if (m_SampleDataCollect.IsContinueSample())
            {
                for (int i = 0; i < nCount; ++i)
                {
                    uint uHigh = BitConverter.ToUInt32(aData, i * nChnPanelByteLen + 0);
                    uint uLow = BitConverter.ToUInt32(aData, i * nChnPanelByteLen + 4);
                    Int64 lQCPC = (((Int64)uHigh) << 32 | uLow);
                    lstXData[i] = lQCPC / GetSampleFreq();
                    System.Buffer.BlockCopy(aData, i * nChnPanelByteLen + 8 + attri.m_nDataIndex * ipulsedataLen, lstbufChn, 0, ipulsedataLen);
                    PulsData data = (PulsData)ObjectBytesMutualConvert.BytesToObject(lstbufChn, 0, lstbufChn.Length, typeof(PulsData));
                    lstYData[i] = GetCounterValue(data);
                }
            }
            else
            {
                for (int i = 0; i < nCount; ++i)
                {
                    int nYTagged = BitConverter.ToInt32(aData, i * nChnPanelByteLen + 4);
                    lstXData[i] = nYTagged / GetSampleFreq();
                    System.Buffer.BlockCopy(aData, i * nChnPanelByteLen + 8 + attri.m_nDataIndex * ipulsedataLen, lstbufChn, 0, ipulsedataLen);
                    PulsData data = (PulsData)ObjectBytesMutualConvert.BytesToObject(lstbufChn, 0, lstbufChn.Length, typeof(PulsData));
                    lstYData[i] = GetCounterValue(data);
                }
            }
           
            return nCount;
        }

        /// <summary>
        /// Reads each stored section separately through ReadStatDataFromFile and returns one x and
        /// y array per section plus the total record count; the z list stays empty.
        /// </summary>
        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }

            lstYData = new List<float[]>();
            lstXData = new List<float[]>();
            lstZData = new List<List<float[]>>();

            if (m_DataOperator == null)
            {
                lstPos = new List<DATAPOS>();
                return 0;
            }

            // lstPos is assigned by this call, so the early return still hands back whatever
            // sections it reported.
            if (!m_DataOperator.GetExistDatSection(nInstantIndex, iStart, iCount, out lstPos))
            {
                return 0;
            }

            long lLength = 0;
            for (int i = 0; i < lstPos.Count; i++)
            {
                float[] lstYTmp, lstXTmp;
                List<float[]> lstZTmp;
                lLength += ReadStatDataFromFile(nInstantIndex, lstPos[i].nTotalDataPos, lstPos[i].nPerDataCount, out lstYTmp, out lstXTmp, out lstZTmp);
                lstXData.Add(lstXTmp);
                lstYData.Add(lstYTmp);
            }

            return lLength;
        }

        /// <summary>
        /// Serial samples are stored as three integers each, with direction at slot 0, position at
        /// 1 and pulse count at 2; each section is decoded, converted and copied into the shared
        /// output at a running offset.
        /// </summary>
        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos,
                                                        ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadSerialDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, ref lstYData, ref lstXData, bNeedX);
            }

            if (m_DataOperator == null)
            {
                DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, bNeedX);
                lstPos = new List<DATAPOS>();
                return 0;
            }

            //先把数据都读取出来 再分别 计算
            List<byte[]> lstData;
            long total = m_DataOperator.ReadSerialData(0, nInstantIndex, iStart, iCount, out lstPos, out lstData);

            if (total == 0)
            {
                DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, bNeedX);
                return 0;
            }

            DataBuffer.InitialBufferInfo(total, ref lstYData, 0, ref lstXData, 0, bNeedX);
            int[] tmpBuffer = null;
            int[] buffer = null;
            int offSet = 0;
            float[] tmp = null;
            for (int i = 0; i < lstPos.Count; i++)
            {
                // A section of 4 samples is 12 integers; with the position type, sample k is read
                // from buffer[3 * k + 1].
                buffer = new int[lstPos[i].nPerDataCount * 3];
                ParseData(lstPos[i].nPerDataCount * 3, lstData[i], ref tmpBuffer, ref buffer, 0);
                int no = -1;
                if (GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_DIRECTION)
                {
                    no = 0;

                }
                else if (GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_POS)
                {
                    no = 1;
                }
                else if (GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_COUNTER)
                {
                    no = 2;
                }

                tmp = new float[lstPos[i].nPerDataCount];
                for (int k = 0; k < lstPos[i].nPerDataCount; k++)
                {
                    tmp[k] = buffer[3 * k + no];
                }
                //计算函数
                CalData(tmp);
                // The converted floats are copied as doubles at offSet, so sections follow one
                // another in lstYData in section order.
                Array.Copy(ObdeVio.ExtFun.ToDouble(tmp), 0, lstYData, offSet, tmp.Length);

                buffer = null;
                tmp = null;
                if (bNeedX)
                {
                    CalXData(lstPos[i].nTotalDataPos, lstPos[i].nPerDataCount, ref lstXData, offSet);
                }
                offSet = offSet + (int)lstPos[i].nPerDataCount;
            }

            return total;  
        
        }

        /// <summary>
        /// Copies count integers from the raw bytes, reusing lstTmp when it is large enough, then
        /// applies the signal's linear coefficient and offset, truncated to int; when the
        /// coefficient is 1 and the offset 0 the values are copied unchanged.
        /// </summary>
        private void ParseData(long count, byte[] sourceData, ref int[] lstTmp, ref int[] desData, int offset)
        {
            if (count <= 0)
            {
                return;
            }
            if (lstTmp == null || lstTmp.Length < count)
            {
                lstTmp = new int[count];
            }
            Buffer.BlockCopy(sourceData, 0, lstTmp, 0, 4 * (int)count);

            if (this.m_SignalAttri.m_OffsetCoief != 0 || this.m_SignalAttri.m_ACoief != 1)
            {
                for (long i = 0; i < count; i++)
                {
                    desData[i + offset] = (int)(lstTmp[i] * this.m_SignalAttri.m_ACoief 
                        + this.m_SignalAttri.m_OffsetCoief);
                }
            }
            else
            {
                for (long i = 0; i < count; i++)
                {
                    desData[i + offset] = lstTmp[i];
                }
            }
        
        }

        /// <summary>
        /// Single-buffer form of the serial read: all requested samples come back as one integer
        /// array of three fields per sample, and x values are computed from iStart.
        /// </summary>
        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData,
                                                        ref float[] lstXData, bool bNeedX)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
            }

            if (m_DataOperator == null)
            {
                if (lstYData == null)
                {
                    lstYData = new float[0];
                }

                if (lstXData == null)
                {
                    lstXData = new float[0];
                }
                return 0;
            }

            int[] buffer = null;
            long total = m_DataOperator.ReadSerialData(-1, nInstantIndex, iStart, iCount, ref buffer, 0);

            if (total == 0)
            {
                if (lstYData == null)
                {
                    lstYData = new float[0];
                }

                if (lstXData == null)
                {
                    lstXData = new float[0];
                }
                return 0;
            }
            int no = -1;
            if (GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_DIRECTION)
            {
                no = 0;

            }
            else if (GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_POS)
            {
                no = 1;
            }
            else if (GetSignalType() == SIGNAL_TYPE.SIGNAL_TYPE_PULSE_COUNTER)
            {
                no = 2;
            }
            // The y buffer is sized to the sample count before this signal's field is picked out
            // of every triple and converted by CalData.
            DataBuffer.CheckBuffer(total, ref lstYData, 0);
            for (int i = 0; i < total; ++i)
            {
                lstYData[i] = buffer[3 * i + no];
            }

            CalData(lstYData);

            if (bNeedX)
            {
                CalXData(iStart, total, ref lstXData);
            }

            return total;
        }

        /// <summary>
        /// Non-real-time jump data is taken from the original recorded data rather than the base
        /// class's default path.
        /// </summary>
        public override long ReadJumpDataFromFile(int nInstantIndex, long iStart, long iCount, out JUMPDATA[] aData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadJumpDataFromFile(nInstantIndex, iStart, iCount, out aData);
            }

            return base.ReadJumpOriginData(0, nInstantIndex, iStart, iCount, out aData);
        }

        /// <summary>
        /// Counts come from a companion file derived from the data path with the "Pulse" tag; if it
        /// is not usable, it is built first with records of sizeof(PulsData) times the channel
        /// count plus the 8-byte time tag, the same layout the statistical reader expects.
        /// </summary>
        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            string strFilePath = m_DataOperator.DataFilePath;
            strFilePath = SignalDataHelper.GetPathByMessageID(strFilePath, "Pulse");

            if (!SignalDataHelper.IsUsefulFile(strFilePath))
            {
                int datanum = GetCounterAttri().m_nNumber;
                int perBytesCount = Marshal.SizeOf(typeof(PulsData)) * datanum + 8;

                SignalDataHelper.SaveAsTempCommonFile(m_DataOperator, strFilePath, perBytesCount);
            }

            return SignalDataHelper.GetReadStatDataCount(strFilePath, m_SampleDataCollect.IsContinueSample(), instantIndex, start, count);
        }

        #endregion
    }
}
