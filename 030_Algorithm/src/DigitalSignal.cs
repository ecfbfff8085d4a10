/*
 * Represents a hardware digital channel as a signal. The constructor creates hardware attribute
 * and header objects tagged with the digital signal type and an empty buffer. The read methods
 * pass real-time requests to the base class. Otherwise they read stored data through
 * m_DataOperator, keyed by the channel ID, and scale each value as value*m_ACoief+m_OffsetCoief.
 * UpdateSignalAttri copies hardware channel and group settings into the attribute and header
 * objects, works out the display range and sample settings, and fires FireSampleParamChange last.
 */
using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 数字信号值。每一个HardwareChnHeader代表一个数字信道。
    /// 所有的DigitalSignal共享，来自同一个硬件的数据文件句柄(以防频分复用重复打开文件，不止于使用分时复用的一路使用数字通道)
    /// </summary>
    public class DigitalSignal : HardWareSignal
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DigitalSignal()
            : base()
        {
            // Both objects must stay HardChnAttri and HardwareChnHeader. GetDigitalAttri and
            // GetDigitalHeader cast them with "as", so any other type makes those getters return
            // null, and every read that touches attri.m_nChnID would then fail.
            m_SignalAttri = new HardChnAttri();
            m_Header = new HardwareChnHeader();

            // The header takes its type from the attribute so the two always agree.
            m_SignalAttri.m_SignalType = (int)SignalType.DigitalSignalType;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            //初始化时0缓存
            m_DataBuffer = new DataBuffer(0);
           
        }

        /// <summary>
        ///  获取数字信息
        /// </summary>
        public HardChnAttri GetDigitalAttri()
        {
            return m_SignalAttri as HardChnAttri;
        }

        /// <summary>
        /// 获取数字信道通道头信息
        /// </summary>
        public HardwareChnHeader GetDigitalHeader()
        {
            return m_Header as HardwareChnHeader;
        }

        /// <summary>
        /// 获取单位
        /// </summary>
        public override String GetXUnit()
        {
            // The X axis of a digital channel is time, in seconds.
            return "s";
        }
       
        /// <summary>
        /// 接口调用，获取保存到硬盘时的编号
        /// </summary>
        public int GetSaveIndex()
        {
            // The save index is the channel ID, the same key the read methods pass to
            // m_DataOperator.
            HardChnAttri attri = GetDigitalAttri();
            return attri.m_nChnID;
        }

        /// <summary>
        /// 从磁盘中读区已存储的数据
        /// </summary>
        /// <remarks>读取的是从GetSignalPosInfo中获取的存储位置开始</remarks>
        /// <param name="iStart">数据开始位置,为存储的位置</param>
        /// <param name="iCount">数据点数</param>
        /// <param name="lstYData">实际返回的Y值数据</param>
        /// <param name="lstXData">实际返回的X值数据</param>
        /// <param name="lstPos">实际返回的数据位置信息</param>
        /// <param name="nInstantIndex">瞬态索引号，默认为-1，表示非瞬态数据</param>
        /// <param name="bNeedX">是否需要求X值</param>
        /// <returns>返回实际得到的数据长度，点数;同步采样通道为点数，异步采样通道为采样的个数</returns>
        public override long ReadSerialDataFromFileEx(int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPos,
                                                    ref double[] lstYData, ref double[] lstXData, bool bNeedX)
        {
            // Real-time data is handled by the base class; only stored data is read below.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadSerialDataFromFileEx(nInstantIndex, iStart, iCount, out lstPos,
                                                    ref lstYData, ref lstXData, bNeedX);
            }

            //硬盘没有数据，提供0值给前端显示
            if(m_DataOperator == null)
            {
                // With no storage, the caller gets an empty position list and buffers set up by
                // InitialBufferInfo for zero points.
                lstPos = new List<DATAPOS>();
                DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, bNeedX);
                return 0;
            }

            HardChnAttri attri = GetDigitalAttri();
            List<byte[]> lstData;
            // lstPos and lstData are parallel: entry i of lstPos describes the byte block
            // lstData[i], and count is the total point count across all blocks.
            long count = m_DataOperator.ReadSerialData(attri.m_nChnID, nInstantIndex, iStart, iCount,
                                                    out lstPos, out lstData);
            if (count == 0)
            {
                DataBuffer.InitialBufferInfo(0, ref lstYData, 0, ref lstXData, 0, bNeedX);
                return 0;
            }
            // The buffers are sized for all count points before the blocks are copied into them
            // one after another.
            DataBuffer.InitialBufferInfo(count, ref lstYData, 0, ref lstXData, 0, bNeedX);
            float[] ydata= null;
            int itotalCount = 0;
            // Each block is written at the running offset itotalCount. For example, blocks of 100
            // and 50 points fill Y indices 0..99 and then 100..149. X values come from each
            // block's own nTotalDataPos, not from iStart.
            for (int i = 0; i < lstPos.Count; i++)
            {
                ParseData(lstPos[i].nPerDataCount, lstData[i], ref ydata, ref lstYData, itotalCount);
                if (bNeedX)
                {
                    CalXData(lstPos[i].nTotalDataPos, lstPos[i].nPerDataCount, ref lstXData,itotalCount);
                }
                // The offset grows by this block's point count, so the next block starts right
                // after it.
                itotalCount += (int)lstPos[i].nPerDataCount;
            }
            return count;
        }
        /// <summary>
        /// Reads the bytes as floats. BlockCopy copies nCount*4 bytes, so data must hold at least
        /// that many, or BlockCopy throws. Scaling is then applied; with ACoief 2 and offset 0.5, a
        /// raw 1.0 becomes 2.5.
        /// </summary>
        private void ParseData(long nCount, byte[] data, out float[] ydata)
        {
            ydata = new float[nCount];
            Buffer.BlockCopy(data, 0, ydata, 0, sizeof(float) * (int)nCount);
            // The loop is skipped when the scale is the identity (offset 0, factor 1).
            if (m_SignalAttri.m_OffsetCoief != 0.0f || m_SignalAttri.m_ACoief != 1.0f)
            {

                for (long i = 0; i < nCount; i++)
                {
                    ydata[i] = ydata[i] * m_SignalAttri.m_ACoief + m_SignalAttri.m_OffsetCoief;
                }
            }
        }
        //从硬盘读取数字通道数据
        public override long ReadSerialDataFromFile(int nInstantIndex, long iStart, long iCount, ref float[] lstYData,
                                                     ref float[] lstXData, bool bNeedX)
        {
            // As in the other read, real-time requests go to the base class.
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadSerialDataFromFile(nInstantIndex, iStart, iCount, ref lstYData, ref lstXData, bNeedX);
            }

            if (m_DataOperator == null)
            {
                // Null buffers are replaced with empty arrays, and existing arrays are left as
                // they are; a return of 0 tells the caller to ignore their contents.
                if(lstYData==null)
                {
                    lstYData = new float[0];
                }
              
                if(lstXData==null)
                {
                    lstXData = new float[0];
                }
                return 0;
            }
            HardChnAttri attri = GetDigitalAttri();
            // This overload fills lstYData directly as floats, so no byte decoding is needed here.
            long count = m_DataOperator.ReadSerialData(attri.m_nChnID, 
                nInstantIndex, iStart, iCount,ref lstYData);
            //Signal数据通道都没有，该信号从磁盘读取失败.

            if (count == 0)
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

            // Scaling is applied in place to the first count elements only; any slots beyond count
            // keep their old values.
            if (m_SignalAttri.m_OffsetCoief != 0.0f || m_SignalAttri.m_ACoief != 1.0f)
            {

                for (long i = 0; i < count; i++)
                {
                    lstYData[i] = lstYData[i] * m_SignalAttri.m_ACoief + m_SignalAttri.m_OffsetCoief;
                }
            }

            if (bNeedX)
            {
                // This read is one contiguous run, so X values are computed from iStart for count
                // points.
                CalXData(iStart, count, ref lstXData);
            }

            return count;
        }
        /// <summary>
        /// 从文件中读取跳跃采样信号。
        /// </summary>
        /// <param name="iStart">开始的位置，为结束的时候，表示从文件尾往前倒数</param>
        /// <param name="iCount">希望读取的数据的数量</param>
        /// <param name="nInstantIndex">读取的瞬态索引</param>
        /// <param name="aData">返回实际读取到的数据值。如果希望读取的数据为-1，返回所有的数据，第一个值为总数</param>
        /// <returns>实际读取到的数据的数量。如果为0，表示没有任何数据读到，如果液晶iCount为-1，返回是存储的总数量</returns>
        public override long ReadJumpDataFromFile(int nInstantIndex, long iStart, long iCount, out JUMPDATA[] aData)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadJumpDataFromFile(nInstantIndex, iStart, iCount, out aData);
            }

            // Stored jump data is read by channel ID, the same key that the serial reads use.
            int nChnID = GetDigitalAttri().m_nChnID;
            return ReadJumpOriginData(nChnID, nInstantIndex, iStart, iCount, out aData);
        }
        /// <summary>
        /// 更新当前实时通道信号属性
        /// </summary>
        public override void UpdateSignalAttri(Channel.HardChannel channel,
                                    Channel.ChannelGroup groupchannel, bool bUpdate = true)
        {
            // The base update runs first, and the hardware-specific attribute and header are
            // filled in after it.
            base.UpdateSignalAttri(channel, groupchannel, bUpdate);
            HardChnAttri attri = GetDigitalAttri();
            HardwareChnHeader header = GetDigitalHeader();
            // Channel index = channels per case * machine ID + machine channel ID; with 16 per
            // case, machine 2 and channel 3, this gives 35.
            int nChnIndex = groupchannel.GetChannelPerCase() * attri.m_MachineID + attri.m_MacChnID;

            int nClrIndex = nChnIndex;
            SignalAttri.GetDefaultColor(nClrIndex);
            attri.InitHardAttri(channel, groupchannel.GetDataType());
            header.InitHardHeader(channel, groupchannel.GetDataType(), groupchannel.GetClientSN());

            //采集得到的数据是否已做脉冲修正
            header.m_IsCorrection = true;
            // The header keeps the attribute's scale: ACoief goes to m_ACoief and the offset goes
            // to m_BCoief.
            header.m_ACoief = attri.m_ACoief;
            header.m_BCoief = attri.m_OffsetCoief;

            // pParam is used only on the !bUpdate path, which assumes the measure info is a
            // DigitalChnParam.
            Channel.DigitalChnParam pParam = channel.m_MeasureInfo as Channel.DigitalChnParam;

            // On first setup (bUpdate false), the color comes from the channel's own machine IDs,
            // storing is switched on, and name, unit and detail are taken from the parameters.
            // With bUpdate true, these are left untouched.
            if (!bUpdate)
            {
                nClrIndex = groupchannel.GetChannelPerCase() * channel.m_nMachineID + channel.m_nMacChnID;
                attri.m_Color = SignalAttri.GetDefaultColor(nClrIndex);
                attri.m_IsStoreData = true;
                ChangeSignalName(pParam.m_strName);
                SetUnit(pParam.m_strUnit);
                SetSignalDetail(pParam.m_strDetail);
            }

            double valueMin, valueMax;
            // Without coefficient display, the range is symmetric around the full value; a full
            // value of 10 gives -10..10.
            if (!channel.IsShowCoief())
            {
                valueMax = channel.m_fltFullValue;
                valueMin = -channel.m_fltFullValue;
            }
            else
            {
                // Type 1 derives the range from the calibration coefficient applied to the full
                // voltage converted to a physical value. Type 2 does the same with the calibrate
                // parameter, except that m_nCalPower above 1 falls back to ±full voltage. Any
                // other type uses ±full value.
                switch (channel.m_nUseCoiefType)
                {
                    case 1:
                        channel.m_CalirateCoief.GetMeasureRange(
                            channel.VoltageToPhysicsValue(channel.m_fltFullVoltage), out valueMin, out valueMax);
                        break;
                    case 2:
                        if (channel.m_CalibrateParam.m_nCalPower > 1)
                        {
                            valueMax = channel.m_fltFullVoltage;
                            valueMin = -channel.m_fltFullVoltage;
                        }
                        else
                        {
                            channel.m_CalibrateParam.GetMeasureRange(
                                channel.VoltageToPhysicsValue(channel.m_fltFullVoltage), out valueMin, out valueMax);
                        }
                        break;
                    default:
                        valueMax = channel.m_fltFullValue;
                        valueMin = -channel.m_fltFullValue;
                        break;
                }

            }

            // The arguments are passed in the order maximum, then minimum.
            UpdateMaxMinCoordValue(valueMax, valueMin);

            // The signal counts as used only when the channel is used and the group is linked.
            if (channel.IsChannelUsed() && groupchannel.IsLink())
            {
                SetSignalUse(true);
            }
            else
            {
                SetSignalUse(false);
            }
            SetValid(0);
            // A digital channel is marked not inside; the PWM signal sets this flag to true.
            attri.m_IsInside = false;
            Channel.SampleParam sampleParam = groupchannel.GetSampleParam();
            // The analysis block size is fixed at 1024 in both the attribute and the header.
            m_SignalAttri.m_AnalysisBlockSize = 1024;
            m_Header.m_AnalysisBlockSize = 1024;
            // All sample settings are applied before FireSampleParamChange, so listeners see the
            // complete set.
            SetSampleFreq(sampleParam.GetSampleFreq(), channel.GetSampleRate());

            SetMeasureType(channel.MeasureType, channel.m_nMeterageType);
            SetSampleBlockSize(sampleParam.m_nSampleBlockSize);
            SetSampleMode(sampleParam.m_nSampleMode);
            SetTrigMode(sampleParam.m_nSampleTrigMode);
            SetDelayPoints(sampleParam.GetDelayPoints(), sampleParam.m_bPositive);
            FireSampleParamChange();
        }
    }
}
