/*
 * Turns raw CAN records stored by a data operator into one signal's time and value arrays, and
 * counts records for a message ID. Reading goes from a sample range, through the StaticPosProcess
 * index set by SetDataIndex, to a byte range of records. Each record is an 8-byte position
 * followed by a Can_Data, and only records whose type and message ID match the channel attributes
 * are kept. ProcessCANData then extracts the configured bit field and scales it. Counting instead
 * scans a per-ID side file of 12-byte records, built by SaveAsTempCANFile when the file at the
 * derived path fails IsUsefulFile. UpdateSignalAttri fills the bit layout, factor and offset that
 * decoding reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using ObdeVio;
using Channel;
using System.IO;
namespace Algorithm
{
    public class CANSignal : HardWareSignal
    {
        /// <summary>
        /// Localized texts loaded once by the static constructor. DangWeiString is matched against
        /// signal names, and the other four are the labels GetCanSiganlDisplayString returns for
        /// values 1 to 10.
        /// </summary>
        private static readonly string DaoDangString;
        private static readonly string KongDangString;
        private static readonly string JiDangString;
        private static readonly string CenterRenneliaString;
        private static readonly string DangWeiString;
        static CANSignal()
        {
            DaoDangString = ObdeVio.MultiLanguage.GetText(41754);
            KongDangString = ObdeVio.MultiLanguage.GetText(41755);
            JiDangString = ObdeVio.MultiLanguage.GetText(41756);
            CenterRenneliaString = ObdeVio.MultiLanguage.GetText(41757);
            DangWeiString = ObdeVio.MultiLanguage.GetText(41758);
        }
        /// <summary>
        /// Formats a value with digital decimal places. The exception is the signal whose name
        /// equals DangWeiString: its whole values 1 to 10, compared through
        /// SignalAttri.IsValueEqual, become localized labels instead.
        /// </summary>
        public static string GetCanSiganlDisplayString(string signalName,double signalVal,int digital)
        {
            string strFormat;

            if (signalName == CANSignal.DangWeiString)
            {
                string strSignalVal;
                if (SignalAttri.IsValueEqual(signalVal,1))
                {
                    // Value 1 fills the DaoDangString format with 2 and value 2 fills it with 1,
                    // so these two codes map in reverse order.
                    strSignalVal = string.Format(CANSignal.DaoDangString,2);
                }
                else if (SignalAttri.IsValueEqual(signalVal,2))
                {
                    strSignalVal = string.Format(CANSignal.DaoDangString,1);
                }
                else if (SignalAttri.IsValueEqual(signalVal,3))
                {
                    strSignalVal = CANSignal.KongDangString;
                }
                else if (SignalAttri.IsValueEqual(signalVal,4))
                {
                    // Values 4 to 9 fill JiDangString with 1 to 6, that is, the value minus 3.
                    strSignalVal = string.Format(CANSignal.JiDangString,1);
                }
                else if (SignalAttri.IsValueEqual(signalVal,5))
                {
                    strSignalVal = string.Format(CANSignal.JiDangString,2);
                }
                else if (SignalAttri.IsValueEqual(signalVal,6))
                {
                    strSignalVal = string.Format(CANSignal.JiDangString,3);
                }
                else if (SignalAttri.IsValueEqual(signalVal,7))
                {
                    strSignalVal = string.Format(CANSignal.JiDangString,4);
                }
                else if (SignalAttri.IsValueEqual(signalVal,8))
                {
                    strSignalVal = string.Format(CANSignal.JiDangString,5);
                }
                else if (SignalAttri.IsValueEqual(signalVal,9))
                {
                    strSignalVal = string.Format(CANSignal.JiDangString,6);
                }
                else if (SignalAttri.IsValueEqual(signalVal,10))
                {
                    strSignalVal = CenterRenneliaString;
                }
                else
                {
                    // A value outside 1 to 10 falls back to the same numeric format used for every
                    // other signal.
                    strFormat = "0.";
                    for (int i = 0; i < digital; i++)
                    {
                        strFormat += "0";
                    }
                    strSignalVal = signalVal.ToString(strFormat);
                }
                return strSignalVal;
            }
            else
            {
                // Builds "0." followed by digital zeros. For digital 2 the format is "0.00", and
                // 3.14159 shows as 3.14 with the current culture's decimal separator.
                strFormat = "0.";
                for (int i = 0; i < digital; i++)
                {
                    strFormat += "0";
                }
                return signalVal.ToString(strFormat);
            }
        }
        /// <summary>
        /// Maps a sample range to the byte position and record count in the data file. It is set
        /// through SetDataIndex, and while it is null ReadStatDataFromFile returns empty arrays.
        /// </summary>
        protected StaticPosProcess m_DataIndexProcess;
        public CANChnAttri GetCANAttri()
        {
            return (CANChnAttri)m_SignalAttri;
        }
        public CANHeader GetCANHeader()
        {
            return (CANHeader)m_Header;
        }
        public override string GetXUnit()
        {
            return "s";
        }
        /// <summary>
        /// Only the start bit and the bit length are compared. A param with a different factor,
        /// offset, format or sign type still counts as the same.
        /// </summary>
        public bool IsSameSignalParam(Channel.CANSignalParam param)
        {
            CANChnAttri attri = GetCANAttri();
            if (attri.m_nStartPos != param.m_nStartPos || attri.m_nBitLength != param.m_nLength)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Both the attributes and the header start as CAN objects with type CIT_CAN, which the
        /// casts in GetCANAttri and GetCANHeader rely on.
        /// </summary>
        public CANSignal()
        {
            m_SignalAttri = new CANChnAttri();
            m_Header = new CANHeader();
            m_SignalAttri.m_SignalType = (int)Channel.CHNTYPE.CIT_CAN;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(2);
        }
        /// <summary>
        /// Optional parameters. When set, UpdateSignalAttri copies them over the values
        /// InitHardAttri took from the channel.
        /// </summary>
        public Channel.CANSignalParam m_TmpParam;
        /// <summary>
        /// Order matters here: the base update runs first, then the channel's defaults, then the
        /// m_TmpParam overrides, and last the group's link state and sample settings.
        /// </summary>
        public override void UpdateSignalAttri(Channel.HardChannel channel, Channel.ChannelGroup groupchannel, bool bUpdate)
        {
            base.UpdateSignalAttri(channel, groupchannel, bUpdate);

            CANChnAttri canattri = this.GetCANAttri();
            HardwareChnHeader canhead = this.GetCANHeader();
            canattri.InitHardAttri(channel, groupchannel.GetDataType());
            canhead.InitHardHeader(channel, groupchannel.GetDataType(), groupchannel.GetClientSN());
            if (m_TmpParam != null)
            {
                canattri.m_nDataFormat = this.m_TmpParam.m_nDataFormat;
                canattri.m_nSignDataType = this.m_TmpParam.m_nDataType;
                canattri.m_nStartPos = this.m_TmpParam.m_nStartPos;
                canattri.m_nBitLength = this.m_TmpParam.m_nLength;
                canattri.m_fltCanFactor = this.m_TmpParam.m_fFactor;
                canattri.m_fltCanOffset = this.m_TmpParam.m_fOffset;

                base.SetSignalUse(this.m_TmpParam.m_bUsed);
                base.ChangeSignalName(this.m_TmpParam.m_cName);
                base.SetColor(this.m_TmpParam.m_Color);
                this.SetUnit(this.m_TmpParam.m_cUnit);
                base.UpdateMaxMinCoordValue(this.m_TmpParam.m_fMaximum, this.m_TmpParam.m_fMinimum);
            }

            // A fresh setup (bUpdate false) marks the signal for storage, while an update leaves
            // the stored flag as it was.
            if (!bUpdate)
            {
                canattri.m_IsStoreData = true;
            }
            // An unlinked group disables the signal even if m_TmpParam.m_bUsed enabled it a few
            // steps earlier.
            if (!groupchannel.IsLink())
            {
                base.SetSignalUse(false);
            }
            base.SetValid((int)SIGNAL_VALID.SIGNAL_VALID);
            canattri.m_IsInside = false;
            Channel.SampleParam sampleParam = groupchannel.GetSampleParam();
            base.SetMeasureType(channel.MeasureType, channel.m_nMeterageType);
            // The analysis block size is fixed at 1024. Block size, frequency, modes and delay
            // come from the group's sample parameters.
            base.SetAnalysisBlockSize(1024);
            base.SetSampleBlockSize(sampleParam.m_nSampleBlockSize, true);
            base.SetSampleFreq((float)sampleParam.GetSampleFreq(), 1);
            base.SetSampleMode(sampleParam.m_nSampleMode, true);
            base.SetTrigMode(sampleParam.m_nSampleTrigMode, true);
            base.SetDelayPoints(sampleParam.GetDelayPoints(), sampleParam.m_bPositive, true);
        }
        public void SetDataIndex(StaticPosProcess datalist)
        {
            this.m_DataIndexProcess = datalist;
        }
        public override int GetDataIndex()
        {
            return this.GetCANAttri().m_nDataIndex;
        }
        /// <summary>
        /// Returns the number of records read, not bytes. A failed index lookup yields 0 and an
        /// empty array. The record count from the index is first passed through
        /// CheckStatMaxReadCount.
        /// </summary>
        public int ReadBytesDataFromFile(int nBlockIndex,long iStart,long iCount,out byte[] aData)
        {
            long nRealPos = 0;
            long nCanCount = 0;
            if (!m_DataIndexProcess.GetDataIndex(m_DataOperator,nBlockIndex,iStart,iCount,out nRealPos,out nCanCount))
            {
                aData = new byte[0];
                return 0;
            }
            nCanCount = this.CheckStatMaxReadCount(nCanCount);
            int nReadCount = m_DataOperator.ReadStaticData(nBlockIndex,nRealPos,(int)nCanCount,out aData);
            return nReadCount;
        }

        /// <summary>
        /// Does the same index lookup as ReadBytesDataFromFile without reading any data. nCount
        /// receives the record count and the byte position is dropped.
        /// </summary>
        public bool GetValidDataCount(int nBlockIndex, long iStart, long iCount, out long nCount)
        {
            long nRealPos = 0;
            return m_DataIndexProcess.GetDataIndex(m_DataOperator, nBlockIndex, iStart, iCount, out nRealPos, out nCount);
        }
        /// <summary>
        /// Counts records whose position lies in start..start+count and whose ID equals m_nCanID.
        /// It scans the per-ID file, building it first with SaveAsTempCANFile when IsUsefulFile
        /// rejects the path.
        /// </summary>
        public override long GetReadStatDataCount(int instantIndex, long start, long count)
        {
            string filePath = this.m_DataOperator.DataFilePath;
            CANChnAttri attri = this.GetCANAttri();
            filePath = SignalDataHelper.GetPathByMessageID(filePath, attri.m_nCanID.ToString());
            if (!SignalDataHelper.IsUsefulFile(filePath))
            {
                this.SaveAsTempCANFile(filePath);
            }
            int nDataCount = 0;

            using (FileStream readStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // The first 1024 bytes are a header, matching where SaveAsTempCANFile starts
                // writing records.
                readStream.Seek(1024, SeekOrigin.Begin);
                long fileTotalLength = readStream.Length - 1024;


                // Each record is 8 bytes of position plus a 4-byte message ID, as
                // SaveAsTempCANFile writes them.
                int dataLength = 12;
                int nBufferlen = dataLength * 1024;
                // Number of 12288-byte chunks, rounded up. A 30000-byte body gives 2 full chunks
                // plus a remainder of 5424, so 3 chunks.
                int nBufferLimit = (int)(fileTotalLength / nBufferlen);
                byte[] datatemp = new byte[dataLength];
                if (fileTotalLength % nBufferlen != 0)
                {
                    nBufferLimit++;
                }


                byte[] data = new byte[nBufferlen];
                for (int i = 1; i <= nBufferLimit; i++)
                {
                    int nNeedRead = nBufferlen;
                    if (i == nBufferLimit)
                    {
                        // The last chunk reads only what is left: 5424 bytes, or 452 records, in
                        // the example above.
                        nNeedRead = (int)(fileTotalLength - (i - 1) * nBufferlen);

                    }
                    nNeedRead = readStream.Read(data, 0, nNeedRead);
                    int nCurCount = 0;
                    // Walks the chunk record by record, up to the byte count Read actually
                    // returned.
                    while ((nCurCount * dataLength) < nNeedRead)
                    {
                        Buffer.BlockCopy(data, nCurCount * dataLength, datatemp, 0, dataLength);
                        nCurCount++;
                        if (IsInPosCollection(instantIndex, start, count, datatemp)) nDataCount++;
                    }

                }
            }
            return nDataCount;
        }
        /// <summary>
        /// Decodes a 12-byte record: the position comes from bytes 0 to 7 and the ID from bytes 8
        /// to 11.
        /// </summary>
        private bool IsInPosCollection(int instantIndex, long start, long count, byte[] currentData)
        {
            long currentPos = -1;
            CANChnAttri attri = this.GetCANAttri();
            if (this.m_SampleDataCollect.IsContinueSample())
            {
                // In continuous sampling the position is 64 bits, with the first uint32 as the
                // high half. High 1 and low 5 give 4294967301.
                uint nHigh = BitConverter.ToUInt32(currentData, 0);
                uint nLow = BitConverter.ToUInt32(currentData, 4);
                currentPos = (((long)nHigh) << 32 | nLow);
            }
            else
            {
                // Otherwise only bytes 4 to 7 are read, as a signed 32-bit position.
                currentPos = BitConverter.ToInt32(currentData, 4);
            }

            // Both range ends are inclusive, so start 100 with count 50 accepts positions 100
            // through 150.
            if (currentPos < start || currentPos > start + count) return false;
            int type = BitConverter.ToInt32(currentData, 8);
            if (attri.m_nCanID != type) return false;
            return true;
        }
        /// <summary>
        /// Builds the per-ID side file. It reads block 0 of the source in 1 MiB chunks and, for
        /// each record, writes its 8-byte position and a 4-byte ID from GetCanMsgID. Exceptions are
        /// logged and return false, and the stream is closed in every case.
        /// </summary>
        private bool SaveAsTempCANFile(string filePath)
        {
            CANChnAttri attri = GetCANAttri();
            int nRead = 0x100000; //1M
            FileStream stream = null; 
            try
            {
                stream = File.Create(filePath);
                // Records start after a 1024-byte header area, which stays zero except for the
                // byte set at the end.
                stream.Seek(1024, SeekOrigin.Begin);
                // Source record size: an 8-byte position prefix followed by one Can_Data.
                int sizeNum = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Can_Data)) + 8;
                byte[] data;
                int nOffset = 0;
                // Chunk n starts at byte n times 1 MiB, and the loop ends when a read returns 0.
                while (m_DataOperator.ReadStaticData(0, nRead * nOffset, nRead, out data) > 0)
                {
                    nOffset++;
                    if (data.Length == 0)
                    {
                        continue;
                    }
                    byte[] tempData = new byte[sizeNum];//can信息
                    int nCanCount = data.Length / sizeNum;
                    for (int i = 0; i < nCanCount; i++)
                    {
                        Buffer.BlockCopy(data, i * sizeNum, tempData, 0, sizeNum);
                        // Bytes 12 to 15 of the record, offset 4 within Can_Data, hold the type
                        // that selects how GetCanMsgID packs the ID.
                        int nType = BitConverter.ToInt32(tempData, 12);

                        stream.Write(tempData, 0, 8);

                        byte[] IDray = new byte[4];
                        // Bytes 20 to 23, offset 12 within Can_Data, hold the raw ID bytes.
                        Buffer.BlockCopy(tempData, 20, IDray, 0, 4);
                        int nCanId = GetCanMsgID(IDray, nType);

                        stream.Write(BitConverter.GetBytes(nCanId), 0, 4);
                    }
                }
                // The first byte is set to 1 only after every record is written, so a file cut
                // short by an exception keeps 0 there.
                stream.Seek(0, SeekOrigin.Begin);
                stream.WriteByte(1);
                return true;

            }
            catch (Exception e)
            {
                Utility.WriteLog(e.Message + e.StackTrace, ObdeVio.Utility.LogLevel.Error);
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }
        /// <summary>
        /// nType 0 gives an 11-bit ID from all of ID[0] and the top 3 bits of ID[1]. Bytes 0x12 and
        /// 0x34 give (0x12 &lt;&lt; 3) | (0x34 &gt;&gt; 5) = 0x90 | 0x01 = 145.
        /// </summary>
        private int GetCanMsgID(byte[] ID, int nType)
        {
            int nCanID = 0;
            if (nType == 0)
            {
                nCanID = ((ID[0] & 0xFF) << 3) | ((ID[1] & 0xFF) >> 5);
            }
            else
            {
                // Any other nType gives a 29-bit ID from all of ID[0] to ID[2] and the top 5 bits
                // of ID[3].
                nCanID = ((ID[0] & 0xFF) << 21) | ((ID[1] & 0xFF) << 13) | ((ID[2] & 0xFF) << 5) | ((ID[3] & 0xFF) >> 3);
            }
            return nCanID;
        }
        /// <summary>
        /// Real-time signals use the base reader. Otherwise it returns paired arrays for records of
        /// this signal's type and ID, with x in seconds (position divided by the sample frequency),
        /// and lstzdata always empty.
        /// </summary>
        public override long ReadStatDataFromFile(int nInstantIndex,long iStart,long iCount,out float[] lstYData,out float[] lstXData,out List<float[]> lstzdata)
        {
            if (this.m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nInstantIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }
            lstzdata = new List<float[]>();

            if (this.m_DataOperator == null || this.m_DataIndexProcess == null)
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }
            CANChnAttri attri = this.GetCANAttri();
            byte[] canesData;
            int nDataCount = ReadBytesDataFromFile(nInstantIndex,iStart,iCount,out canesData);
            if (nDataCount == 0)
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }
            int nCanTimeSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Can_Data)) + 8;
            int nPerSize = nCanTimeSize * nDataCount;
            // A byte count that is not exactly the record count times the record size yields no
            // points.
            if (canesData.Length != nPerSize)
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }
            List<float> xdata = new List<float>();
            List<float> ydata = new List<float>();
            int nsizeofcandata = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Can_Data));
            byte[] can = new byte[nsizeofcandata];
            for (int i = 0; i < nDataCount; i++)
            {
                // Skips the 8-byte position prefix to reach the Can_Data.
                Buffer.BlockCopy(canesData,i * nCanTimeSize + 8,can,0,nsizeofcandata); 
                Can_Data candata = (Can_Data)ObjectBytesMutualConvert.BytesToObject(can,0,can.Length,typeof(Can_Data));
                // A block can hold frames with other IDs, so only a matching type and ID produce a
                // point.
                if (attri.m_nCanType == candata.nType && attri.m_nCanID == candata.GetCanMsgID())
                {
                    float ftime = 0.0f;
                    if (m_SampleDataCollect.IsContinueSample())
                    {
                        uint nHigh = BitConverter.ToUInt32(canesData,i * nCanTimeSize);
                        uint nLow = BitConverter.ToUInt32(canesData,i * nCanTimeSize + 4);
                        long ntime = (((long)nHigh) << 32 | nLow);
                        // Position 5000 at a 1000 Hz sample frequency gives 5.0 s, the unit
                        // GetXUnit reports.
                        ftime = ntime / this.GetSampleFreq();
                    }
                    else
                    {
                        // Non-continuous sampling reads the position as a signed 32-bit value from
                        // bytes 4 to 7 of the prefix.
                        ftime = BitConverter.ToInt32(canesData,i * nCanTimeSize + 4) / this.GetSampleFreq();
                    }
                    float fdata = ProcessCANData(candata);
                    xdata.Add(ftime);
                    ydata.Add(fdata);
                }
            }
            lstYData = new float[ydata.Count];
            lstXData = new float[ydata.Count];
            for (int i = 0; i < ydata.Count; i++)
            {
                lstXData[i] = xdata[i];
                lstYData[i] = ydata[i];
            }
            return ydata.Count;
        }

        /// <summary>
        /// Extracts the field described by m_nStartPos and m_nBitLength and returns raw times
        /// factor plus offset. A BitArray built from bytes numbers its bits from bit 0 of byte 0
        /// upward.
        /// </summary>
        public float ProcessCANData(Can_Data candata)
        {
            CANChnAttri attri = GetCANAttri();

            int nStartPos = attri.m_nStartPos;
            int nBitLength = attri.m_nBitLength;
            int nDataFormat = attri.m_nDataFormat;
            double dData = 0;
            int ncandatalen = candata.cData.Length;
            byte[] arrTar = new byte[ncandatalen];
            BitArray bit = null;

            // Motorola: the bytes are reversed, and the start bit is converted to the index of the
            // field's lowest bit in the reversed array.
            if (nDataFormat == (int)FormatEM.FM_MOTOROLA)
            {
                for (int n = 0; n < ncandatalen; n++)
                {
                    arrTar[n] = candata.cData[ncandatalen - 1 - n];
                }

                //计算字节首地址
                int nByteSrcAddr = nStartPos / 8; //计算所处的字节的编号
                // Bit index one past the end of the start bit's byte. Start 12 lies in byte 1,
                // giving 16, which leaves 4 bits of the field in that byte.
                int nByteDstAddr = (nByteSrcAddr + 1) * 8;

                int nHeadRestBitCount = nByteDstAddr - nStartPos;
                if (nHeadRestBitCount >= nBitLength)
                {
                    // The field fits in its first byte. Start 3 with length 4 becomes 6, the
                    // highest field bit in byte 0.
                    nStartPos = nStartPos + nBitLength - 1;
                }
                else
                {
                    // Otherwise this counts the further bytes the field spans, rounding up. Start
                    // 12 with length 12 leaves 8 bits after the 4 in byte 1, so one more byte.
                    int nCrossByteCount = (nBitLength - nHeadRestBitCount) / 8;// 跨越了的字节数，非整数的情况下比实际小1
                    if (((nBitLength - nHeadRestBitCount) % 8) != 0)
                    {
                        nCrossByteCount++;
                    }
                    int nCrossEndPos = ((nStartPos + nBitLength) % 8);//如果末尾所在字节也占用了8bit
                    if (((nStartPos + nBitLength) % 8) == 0)
                    {
                        nCrossEndPos = 8;
                    }
                    // Moves back that many bytes and lands on the field's end bit: (1 - 1) * 8 + 8
                    // - 1 = 7 in the start 12, length 12 example.
                    nStartPos = ((nByteSrcAddr - nCrossByteCount) * 8) + nCrossEndPos - 1;//真实长度位置减1
                }
                // Mirrors the byte number to match the reversed array, which lines up for 8-byte
                // frames. 7 becomes 63, and the single-byte example's 6 becomes 62.
                nStartPos = (7 - (nStartPos / 8)) * 8 + nStartPos % 8;//对应字节取反结果
                // Steps from the top bit down to the lowest. 63 - 12 + 1 = 52 selects cData[1]
                // bits 4 to 7 as the low part and all of cData[0] as the high part. 62 - 4 + 1 =
                // 59 selects cData[0] bits 3 to 6.
                nStartPos = nStartPos - nBitLength + 1;
                bit = new BitArray(arrTar);
            }
            else if (nDataFormat == (int)FormatEM.FM_INTEL)
            {
                // Intel: bits are read in place, and m_nStartPos is already the lowest bit.
                bit = new BitArray(candata.cData);
            }


            // Unsigned: each set bit i adds 2 to the power i. Bits 101 give 5, and with factor 0.5
            // and offset 10 the result is 12.5.
            if (attri.m_nSignDataType == 0)//无符号
            {
                ulong nValue = 0;
                for (int i = 0; i < nBitLength; i++)
                {
                    if (bit.Get(i + nStartPos))
                    {
                        ulong nBitValue = 1;
                        for (int j = 0; j < i; j++)
                        {
                            nBitValue *= 2;
                        }
                        nValue += nBitValue;
                    }
                }
                dData = nValue * attri.m_fltCanFactor + attri.m_fltCanOffset;
            }
            else//有符号
            {//小于零相当于取反加一
                bool bUseControl = false;
                // Signed: a set top bit means a negative two's-complement value, so the bits are
                // inverted, summed, incremented and negated. A 4-bit 1110 inverts to 0001, giving
                // -(1 + 1) = -2.
                if (bit.Get(nStartPos + nBitLength - 1))
                {
                    bUseControl = true;
                    bit.Not();
                }

                long nValue = 0;
                for (int i = 0; i < nBitLength; i++)
                {
                    if (bit.Get(i + nStartPos))
                    {
                        long nBitValue = 1;
                        for (int j = 0; j < i; j++)
                        {
                            nBitValue *= 2;
                        }
                        nValue += nBitValue;
                    }
                }
                if (bUseControl)
                {
                    nValue += 1;
                    nValue = -nValue;
                }
                dData = nValue * attri.m_fltCanFactor + attri.m_fltCanOffset;
            }
            return (float)dData;
        }
        /// <summary>
        /// Reads each stored data section in the range separately and adds one x and one y array
        /// per section, in the order GetExistDatSection returns them. The result is the total point
        /// count, and lstZData stays empty.
        /// </summary>
        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount,
                            out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData,out List<List<float[]>> lstZData)
        {
            if (this.m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }
            lstYData = new List<float[]>();
            lstXData = new List<float[]>();
            lstZData = new List<List<float[]>>();
            // Nothing is read without a data operator or when the signal is not a stat series.
            if (this.m_DataOperator == null || (!this.IsStatSerial()))
            {
                lstPos = new List<DATAPOS>();
                return 0;
            }
            if (!this.m_DataOperator.GetExistDatSection(nInstantIndex, iStart, iCount, out lstPos))
            {
                return 0;
            }
            long nDataTotalCount = 0;
            for (int i = 0; i < lstPos.Count; i++)
            {
                float[] y,x;List<float[]> zdata;
                nDataTotalCount += this.ReadStatDataFromFile(nInstantIndex,lstPos[i].nTotalDataPos,lstPos[i].nPerDataCount,out y,out x,out zdata);
                lstXData.Add(x);
                lstYData.Add(y);
            }
            return nDataTotalCount;
        }
        /// <summary>
        /// Only "CANCount" is handled. param is a string of three comma-separated numbers, the
        /// first passed to GetValidDataCount as the block index, and value gets the record count (0
        /// if the lookup fails). Any other name, or text that does not parse, returns false with
        /// value null.
        /// </summary>
        public override bool GetParamValue(string paramName, object param, out object value)
        {
            bool bSuccess = false;
            value = null;
            switch (paramName)
            {
                case "CANCount":
                    {
                        string strparam = (string)param; string[] str = strparam.Split(',');//0为通道号，1为采样位置，2为采样个数
                        int channelnum; long nSampleNum, nNum;
                        if (str != null && str.Length == 3 && int.TryParse(str[0], out channelnum) && long.TryParse(str[1], out nSampleNum) && long.TryParse(str[2], out nNum))
                        {
                            bSuccess = true;
                            long ndatacount = 0;
                            this.GetValidDataCount(channelnum, nSampleNum, nNum, out ndatacount);
                            value = ndatacount;
                        }
                    }
                    break;

            }
            return bSuccess;
        }
        /// <summary>
        /// Prefers the associated signal's count for real-time signals, then the data operator's
        /// count, then the stored total in the attributes.
        /// </summary>
        public override long GetTotalDataCount()
        {
            if (IsRealTime() && m_AssciateSignal != null)
            {
                return m_AssciateSignal.GetTotalDataCount();
            }
            if (m_DataOperator != null)
            {
                return m_DataOperator.GetTotalDataCount();
            }
            return m_SignalAttri.m_TotalDataCount;
        }
    }
}
