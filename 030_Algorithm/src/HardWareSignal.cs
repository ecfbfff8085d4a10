/*
 * Base for signals bound to a hardware channel. It identifies the channel through a HardChnAttri,
 * builds default names, refreshes attributes from a channel and its group, and reads playback data
 * from the signal's data file. Keys, comparisons and renames all go through GetHardChnAttri.
 * Static records are located via a StaticPosProcess index and read through the data operator. They
 * are decoded as an 8-byte position plus floats and become values with times in seconds. Real-time
 * signals, and signals without a data operator, fall back to the base Signal readers.
 */
using System;
using System.Collections.Generic;
namespace Algorithm
{
    public class HardWareSignal : Signal
    {
        protected long m_StartPos;
        protected long m_DataCount;

        /// <summary>
        /// When m_SignalAttri is not a HardChnAttri, each call returns a new default instance that
        /// is not stored, so changes made to it are not kept.
        /// </summary>
        public HardChnAttri GetHardChnAttri()
        {
            HardChnAttri attri = m_SignalAttri as HardChnAttri;
            if (attri == null)
            {
                attri = new HardChnAttri();
            }
            return attri;
        }

        public Channel.Channel_Key GetChannelKey()
        {
            Channel.Channel_Key key = new Channel.Channel_Key();
            HardChnAttri attri = GetHardChnAttri();
            key.m_nChannelStyle = attri.m_nChannelStyle;
            key.m_strIP = attri.m_MachineIP;
            key.m_nChannelGroupID = attri.m_nChannelGroupID;
            key.m_nChannelID = attri.m_nChnID;
            key.m_nCellID = attri.m_MacCellID;
            key.m_nMachineID = attri.m_MacChnID;
            key.m_nMacChnID = attri.m_MacChnID;
            return key;
        }

        public int GetChannelStyle()
        {
            HardChnAttri attri = GetHardChnAttri();
            return attri.m_nChannelStyle;
        }

        /// <summary>
        /// The group ID is narrowed to ushort, so values outside 0-65535 wrap.
        /// </summary>
        public void ChangeChannelGroupID(int nNewGroupID, string strNewIP)
        {
            HardChnAttri attri = GetHardChnAttri();
            attri.m_nChannelGroupID = (ushort)nNewGroupID;
            attri.m_MachineIP = strNewIP;
        }

        /// <summary>
        /// Always compares cell, channel style and channel ID. It also compares the IP when the key
        /// carries one and the channel group ID otherwise, so a null or empty key IP switches the
        /// match to group IDs.
        /// </summary>
        public bool IsSameSignal(Channel.Channel_Key key)
        {
            HardChnAttri attri = GetHardChnAttri();
            if (!string.IsNullOrEmpty(key.m_strIP))
            {
                if ((attri.m_MacCellID == key.m_nCellID) && (attri.m_MachineIP == key.m_strIP)
                    && (attri.m_nChannelStyle == key.m_nChannelStyle) && (attri.m_nChnID == key.m_nChannelID))
                {
                    return true;
                }
            }
            else
            {
                if ((attri.m_MacCellID == key.m_nCellID) && (attri.m_nChannelGroupID == key.m_nChannelGroupID)
                    && (attri.m_nChannelStyle == key.m_nChannelStyle) && (attri.m_nChnID == key.m_nChannelID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a default name from 1-based machine and channel numbers. For example, machine 0
        /// and channel 2 give "1-3", which becomes "Extra1-3" for extra signals. The type name from
        /// m_DHQuery goes in front when there is one, and the cell text is appended.
        /// </summary>
        protected string GetSignalName(int nSignalType, int nMachineID, int nMacChnID, int nCellID, bool bExtra,
            bool bSplitMulti)
        {
            string strType = "";
            if (null != m_DHQuery)
            {
                strType = m_DHQuery.GetSignalTypeName(nSignalType);
            }
            string strChannelName;
            string strCellName;
            strChannelName = (nMachineID + 1).ToString() + "-" + (nMacChnID + 1).ToString();
            strCellName = Channel.HardChannel.GetCellInfo(nCellID, bSplitMulti);
            if (bExtra)
            {
                strChannelName = "Extra" + strChannelName;
            }
            if (strType != "")
            {
                strType += strChannelName;
            }
            else
            {
                strType = strChannelName;
            }
            strType += strCellName;

            return strType;
        }

        public virtual void UpdateSignalAttri(Channel.HardChannel channel, Channel.ChannelGroup group, bool bUpdate = true)
        {
            // Buffered data is cleared only for signals that are not real time.
            if ((m_DataBuffer != null) && !IsRealTime())
            {
                m_DataBuffer.Clear();
            }
        }

        /// <summary>
        /// 硬件信号共用的属性更新：按通道刷新属性和文件头；新建时给默认名称，
        /// 更新时只有名称仍是原默认名称才改名；再设置使用状态、单位和组的采样参数
        /// </summary>
        protected void UpdateHardSignalAttri(HardChnAttri attri, HardwareChnHeader head, Channel.HardChannel channel,
            Channel.ChannelGroup group, bool bUpdate, int nSignalType, bool bExtra)
        {
            // The old default name has to be built before InitHardAttri overwrites the machine and
            // channel IDs, or the rename test would compare against the new IDs.
            string oldName = GetSignalName(nSignalType, attri.m_MachineID, attri.m_MacChnID, channel.m_nCellID, bExtra, false);
            attri.InitHardAttri(channel, group.GetDataType());
            head.InitHardHeader(channel, group.GetDataType(), group.GetClientSN());
            string newName = GetSignalName(nSignalType, channel.m_nMachineID, channel.m_nMacChnID, channel.m_nCellID, bExtra, false);
            if (!bUpdate)
            {
                ChangeSignalName(newName);
                attri.m_Color = SignalAttri.GetRandomColor();
            }
            else if (oldName == GetName())
            {
                ChangeSignalName(newName);
            }
            SetUnit(channel.GetUnit());
            // A signal counts as used only when its channel is both enabled and online.
            SetSignalUse(channel.IsChannelUsed() && channel.m_bOnLineFlag);
            SetValid(0);
            SetMeasureType(channel.MeasureType, channel.m_nMeterageType);
            Channel.SampleParam sampleInfo = group.GetSampleParam();
            // The analysis block size is fixed at 1024; the other sampling values come from the
            // group's sample parameters.
            SetAnalysisBlockSize(1024);
            SetSampleBlockSize(sampleInfo.m_nSampleBlockSize);
            SetSampleFreq(sampleInfo.GetSampleFreq());
            SetSampleMode(sampleInfo.m_nSampleMode);
            SetTrigMode(sampleInfo.m_nSampleTrigMode);
            SetDelayPoints(sampleInfo.GetDelayPoints(), sampleInfo.m_bPositive);
        }

        /// <summary>
        /// 按索引从静态数据文件读记录（8字节位置+数据），找不到索引时返回0和空数组
        /// </summary>
        protected int ReadStaticBytes(StaticPosProcess dataIndex, int nBlockIndex, long iStart, long iCount, out byte[] aData)
        {
            // Returns zero and an empty array when there is no index, no data operator, or no
            // range for the request. Otherwise the count passes through CheckStatMaxReadCount
            // before the read.
            long lStart, lCount;
            if (dataIndex == null || m_DataOperator == null
                || !dataIndex.GetDataIndex(m_DataOperator, nBlockIndex, iStart, iCount, out lStart, out lCount))
            {
                aData = new byte[0];
                return 0;
            }
            lCount = CheckStatMaxReadCount(lCount);
            return m_DataOperator.ReadStaticData(nBlockIndex, lStart, (int)lCount, out aData);
        }

        /// <summary>
        /// 静态记录的位置（点数）：连续采样时前8字节为高、低32位，否则为第4字节起的Int32
        /// </summary>
        protected long GetStaticRecordPos(byte[] aData, int nOffset)
        {
            if (m_SampleDataCollect != null && m_SampleDataCollect.IsContinueSample())
            {
                // For example, bytes 0-3 holding 2 and bytes 4-7 holding 10 give (2 << 32) | 10 =
                // 8589934602. Without a sample collector the Int32 form is used.
                return ((long)BitConverter.ToUInt32(aData, nOffset) << 32) | BitConverter.ToUInt32(aData, nOffset + 4);
            }
            return BitConverter.ToInt32(aData, nOffset + 4);
        }

        /// <summary>
        /// 从静态记录（8字节位置+nNumber个float）中取第nIndex个值，X为位置换算的秒数
        /// </summary>
        protected long ReadStaticFloatFromFile(StaticPosProcess dataIndex, int nBlockIndex, long iStart, long iCount,
            int nNumber, int nIndex, Func<float, float> cal, out float[] lstYData, out float[] lstXData)
        {
            byte[] aData;
            int nCount = ReadStaticBytes(dataIndex, nBlockIndex, iStart, iCount, out aData);
            // Record length for nNumber floats. For example, 4 values give 24 bytes, and index 2
            // sits at byte 8 + 2 * 4 = 16 of each record.
            int nRecordLen = nNumber * 4 + 8;
            // Both outputs come back empty when nothing was read, when the buffer is shorter than
            // the count implies, or when nIndex is outside the record.
            if (nCount == 0 || aData.Length < nCount * nRecordLen || nIndex >= nNumber)
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }
            lstYData = new float[nCount];
            lstXData = new float[nCount];
            for (int i = 0; i < nCount; i++)
            {
                // X is the decoded position divided by the sample frequency.
                lstXData[i] = GetStaticRecordPos(aData, i * nRecordLen) / GetSampleFreq();
                lstYData[i] = cal(BitConverter.ToSingle(aData, i * nRecordLen + 8 + nIndex * 4));
            }
            return nCount;
        }

        /// <summary>
        /// 开关量信号回放时从文件读：多路交错、每点一个字节(0/1)的文件中第nDataIndex路，X为位置换算的秒数
        /// </summary>
        protected long ReadByteSerialFromFile(int nDataIndex, int nInstantIndex, long iStart, long iCount, ref float[] lstYData, ref float[] lstXData, bool bNeedX)
        {
            if (m_SignalAttri.m_IsRealTime || m_DataOperator == null)
            {
                return base.ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
            }
            byte[] aData = null;
            // nDataIndex picks the interleaved track, and each byte becomes one 0 or 1 value
            // widened to float.
            int nCount = m_DataOperator.ReadSerialData(nDataIndex, nInstantIndex, iStart, iCount, ref aData, 0);
            DataBuffer.InitialBufferInfo(nCount, ref lstYData, 0, ref lstXData, 0, bNeedX);
            for (int i = 0; i < nCount; i++)
            {
                lstYData[i] = aData[i];
            }
            if (bNeedX)
            {
                // X values are computed from iStart only when the caller asks for them.
                CalXData(iStart, nCount, ref lstXData);
            }
            return nCount;
        }

        /// <summary>
        /// 回放时分段读时域数据：没有自己分段读法的信号，ReadSerialDataFromFile读到的数据为一段
        /// </summary>
        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS, ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadSerialDataFromFileEx(nInstantIndex, iStart, iCount, out lstPOS, ref lstYData, ref lstXData, bNeedX);
            }
            // The whole read becomes a single segment that starts at iStart; a read of zero points
            // gives an empty segment list.
            long nCount = ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
            lstPOS = new List<DATAPOS>();
            if (nCount > 0)
            {
                lstPOS.Add(new DATAPOS { nTotalDataPos = iStart, nPerDataCount = nCount });
            }
            return nCount;
        }

        /// <summary>
        /// 回放时按文件中实际存在的数据段，每段用本信号的ReadStatDataFromFile读（静态记录由信号解出本信号的值和时间）
        /// </summary>
        public override long ReadStatDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos,
            out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData)
        {
            if (m_SignalAttri.m_IsRealTime || m_DataOperator == null)
            {
                return base.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData);
            }
            // ReadStatDataFromFile is passed as a delegate, so a subclass override decides how
            // each segment's records are decoded.
            return m_DataOperator.ReadStatDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos, out lstYData, out lstXData, out lstZData, ReadStatDataFromFile);
        }

        /// <summary>
        /// Only "AnalogKey" is recognised and returns the channel key converted to an analog key.
        /// Any other name returns false with a null value.
        /// </summary>
        public override bool GetParamValue(string paramName, object param, out object value)
        {
            value = null;
            bool bRes = false;
            switch (paramName)
            {
                case "AnalogKey":
                    Channel.Channel_Key key = GetChannelKey();
                    Analog_Key conkey = key.ConvertToAnalogKey();
                    value = conkey;
                    bRes = true;
                    break;
                default: break;
            }
            return bRes;
        }
    }
}
