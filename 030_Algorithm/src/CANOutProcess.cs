/*
 * Periodically encodes the current values of a list of signals into one CAN frame and hands it to
 * the hardware layer. Start allocates an unmanaged buffer the size of Can_Data and starts a timer.
 * On each tick SendData samples one float per signal, and SendCanDataByCycle fills the frame
 * header and identifier. Either PackageCanDataNew or the inline bit-packing loop then builds the
 * payload, and the frame is marshalled into the buffer and sent. The buffer and m_LockValue are
 * shared between timer ticks and ReleaseBuffer, so Stop should come before ReleaseBuffer; a tick
 * that finds the buffer released sends nothing.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Diagnostics;
namespace Algorithm
{
    public class STATIC_CAN_DATA  //定义一个静态CAN数据结构
    {
        //以下均为位置信息
        public int nBlockIndex;//	写CAN模块数据中块的位置。模块中共有PCI1553UNIT_MAX_BLOCK_NUM个块。
        public long nPos;//			CAN数据在块中的偏移，其起始位置为块的开始位置，单位为Byte。
        public Can_Data data;//		数据内容
 
        public STATIC_CAN_DATA()
        {
        }
    }
    /// <summary>
    /// 定义CAN类型的转发进程，循环发送一帧CAN数据进行输出
    /// </summary>
    public class CANOutProcess
    {
  
        /// <summary>
        /// CAN循环发送定时器
        /// </summary>
        private System.Timers.Timer m_Timer;

        /// <summary>
        /// CAN发送信息参数
        /// </summary>
        protected Channel.CANMessageParam m_CanMsgParam;

        /// <summary>
        /// 转发参数的对应信号
        /// </summary>
        protected List<Signal> m_lstSignal;

        /// <summary>
        /// 通道信息主键
        /// </summary>
        protected Channel.Channel_Key m_ChannelKey;

        /// <summary>
        /// Selects the payload builder. True uses PackageCanDataNew's bytewise Intel/Motorola
        /// layout; false, the default, uses the inline MSB-first 64-bit packing in
        /// SendCanDataByCycle.
        /// </summary>
        private bool m_bNewCANPackage = false;
        /// <summary>
        /// Affects only the identifier bytes. True puts the most significant ID byte in the highest
        /// array slot; false puts it in ID[0].
        /// </summary>
        private bool m_bBigger;
        /// <summary>
        /// 用于发送数据锁
        /// </summary>
        protected int m_LockValue = 0;

        /// <summary>
        /// Passed unchanged to every SendCANDataEx call.
        /// </summary>
        protected bool m_bAssicate = false;

        /// <summary>
        /// Both flags are read on every tick rather than copied at Start, so a change takes effect
        /// with the next frame.
        /// </summary>
        public void SetNewCANPackage(bool bNewCANPackage, bool bBigger)
        {
            m_bNewCANPackage = bNewCANPackage;
            m_bBigger = bBigger;
        }

        /// <summary>
        /// CAN结构体内存
        /// </summary>
        private IntPtr m_CANPoint = IntPtr.Zero;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CANOutProcess()
        {
            m_CanMsgParam = new Channel.CANMessageParam();
            m_lstSignal = new List<Signal>();
        }

        /// <summary>
        /// m_nOutputCyc becomes the timer interval, which System.Timers.Timer treats as
        /// milliseconds. The signal list order must match canMsgParam.m_SignalParam, because the
        /// sampled values are later read by signal-parameter index.
        /// </summary>
        public void Start(List<Signal> lst, Channel.CANMessageParam canMsgParam, Channel.Channel_Key channelkey, bool bAssicate)
        {
            //分配CAN结构体空间
            m_CANPoint = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Can_Data)));

            m_ChannelKey = channelkey;
            m_lstSignal = lst;
            m_CanMsgParam = canMsgParam;
            m_bAssicate = bAssicate;
            m_Timer = new System.Timers.Timer(canMsgParam.m_nOutputCyc);
            // Elapsed is raised on thread-pool threads, so a tick can start while the previous one
            // is still sending. The lock in SendData makes such a tick skip instead of
            // overlapping.
            m_Timer.Elapsed += new ElapsedEventHandler(m_Timer_Elapsed);
            m_Timer.Start();
        }

        /// <summary>
        /// Only halts further ticks. The unmanaged buffer stays allocated until ReleaseBuffer, and
        /// a tick already running may still finish.
        /// </summary>
        public void Stop()
        {
            if (m_Timer != null)
                {
                    m_Timer.Stop();
                }
        }

        /// <summary>
        /// Takes the same lock SendData uses, but keeps retrying with 1 ms sleeps instead of giving
        /// up.
        /// </summary>
        public void ReleaseBuffer()
        {
            // Waits for a running send to finish before the buffer is freed.
            while (Interlocked.CompareExchange(ref m_LockValue, 1, 0) != 0)
            {
                Thread.Sleep(1);
            }
            //释放CAN结构体空间
            if (m_CANPoint != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_CANPoint);
            }
            // With the pointer zeroed, later ticks fail the m_CANPoint check in SendData and send
            // nothing. A repeated call finds the pointer zero and frees nothing.
            m_CANPoint = IntPtr.Zero;
            Interlocked.Exchange(ref m_LockValue, 0);
        }

        void m_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            SendData();
        }

        /// <summary>
        /// Tries the lock once. If the lock is held, the tick does no sampling or sending, but the
        /// timing line is still printed.
        /// </summary>
        private void SendData()
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            if (Interlocked.CompareExchange(ref m_LockValue, 1, 0) == (int)ExFunction.SycnLock.unLocked)
            {
                try
                {
                // With no signals, or with the buffer already released, nothing is built or sent
                // this tick.
                if (m_lstSignal.Count > 0 && m_CANPoint != IntPtr.Zero)
                {
                    // Holds one value per entry of m_lstSignal, in the same order. A null entry,
                    // or one that is neither a stat nor a time series, contributes 0.
                    float[] fltCanData = new float[m_lstSignal.Count];
                    for (int j = 0; j < m_lstSignal.Count; j++)
                    {
                        float fValue = 0;
                        if (null != m_lstSignal[j])
                        {
                            if (m_lstSignal[j].IsStatSerial())
                            {
                                // A stat series contributes only its most recent buffered value.
                                fValue = m_lstSignal[j].GetLastStatBufferValue();
                            }
                            else if (m_lstSignal[j].IsTimeSerial())
                            {
                                // Reads at most the last five positions before the buffer end. An
                                // end position of 3 gives start 0 and count 3; an end of 0 would
                                // give count 0, which is forced to 1.
                                long nSerialEndPos = m_lstSignal[j].GetSerialBufferEndPos();
                                long nStartPos = nSerialEndPos - 5;
                                if (nStartPos < 0)
                                {
                                    nStartPos = 0;
                                }
                                long nBytesCount = nSerialEndPos - nStartPos;
                                if (nBytesCount <= 0) nBytesCount = 1;
                                float[] LineVal = null;
                                float[] TimeVal = null;
                                long nOutSerialPts = m_lstSignal[j].ReadSerialDataFromBuffer((int)SignalBuff.SIGNAL_OUTPUT_BUFFER, nStartPos, nBytesCount, ref TimeVal, ref LineVal, false);
                                if (nOutSerialPts > 0)
                                {
                                  // The sample is the last element returned in TimeVal. If no
                                  // points are read, or the array is shorter than the count, the
                                  // value stays 0.
                                  if(null != TimeVal && TimeVal.Length >= nOutSerialPts)
                                    fValue = TimeVal[nOutSerialPts - 1];
                                }
                            }
                        }
                        fltCanData[j] = fValue;
                    }
                    // The packers index this array by signal-parameter position, so physical-value
                    // signals need at least as many sampled values as m_SignalParam has entries.
                    SendCanDataByCycle(fltCanData, m_CanMsgParam, m_ChannelKey);                
                }
                }
                finally
                {
                // Released in finally, so an exception while sampling or sending doesn't leave
                // every later tick, and ReleaseBuffer, locked out.
                Interlocked.CompareExchange(ref m_LockValue, (int)ExFunction.SycnLock.unLocked, (int)ExFunction.SycnLock.Locked);
                }
            }
            watch.Stop();
            // Logs the elapsed milliseconds for every tick, including ticks skipped because the
            // lock was held.
            Console.WriteLine("SendDataTime " + watch.ElapsedMilliseconds.ToString() + " ID: " + m_ChannelKey.m_nChannelGroupID + " chnID: " + m_ChannelKey.m_nChannelID);
        }

        /// <summary>
        /// Builds a new Can_Data for every call, copies it into m_CANPoint with StructureToPtr and
        /// sends the marshalled size. SendData holds the lock throughout, so the buffer cannot be
        /// freed during the copy.
        /// </summary>
        private void SendCanDataByCycle(float[] fltCanData, Channel.CANMessageParam canMsg, Channel.Channel_Key channelkey)
        {
            Can_Data CanSendInfo = new Can_Data();
            CanSendInfo.cheadSignature = 0x9c;
            CanSendInfo.nType = canMsg.m_nType;
            CanSendInfo.nStruct = 0;
            CanSendInfo.nDataCount = canMsg.m_nDLC;

            // An extended ID is shifted left by 3 so its 29 bits fill the top of a 32-bit word,
            // then split into four bytes. For example, 0x1ABCDEF0 << 3 is 0xD5E6F780, giving D5,
            // E6, F7, 80. These fill ID[0] upward when m_bBigger is false, and ID[3] downward when
            // it is true.
            if (CanSendInfo.nType == (byte)Channel.MessageType.ExpandCan)
            {
                if (m_bBigger)
                {
                    CanSendInfo.ID[3] = (byte)((canMsg.m_nMsgID >> 21) & 0xFF);
                    CanSendInfo.ID[2] = (byte)((canMsg.m_nMsgID >> 13) & 0xFF);
                    CanSendInfo.ID[1] = (byte)((canMsg.m_nMsgID >> 5) & 0xFF);
                    CanSendInfo.ID[0] = (byte)((canMsg.m_nMsgID << 3) & 0xFF);
                }
                else
                {
                    CanSendInfo.ID[0] = (byte)((canMsg.m_nMsgID >> 21) & 0xFF);
                    CanSendInfo.ID[1] = (byte)((canMsg.m_nMsgID >> 13) & 0xFF);
                    CanSendInfo.ID[2] = (byte)((canMsg.m_nMsgID >> 5) & 0xFF);
                    CanSendInfo.ID[3] = (byte)((canMsg.m_nMsgID << 3) & 0xFF);
                }
            }
            else
            {
                // A standard ID is shifted left by 5 to fill the top 11 bits of 16. ID 0x123 gives
                // 0x2460, so 0x24 goes to ID[0] and 0x60 to ID[1], or the reverse when m_bBigger
                // is true.
                if (m_bBigger)
                {
                    CanSendInfo.ID[1] = (byte)((canMsg.m_nMsgID >> 3) & 0xFF);
                    CanSendInfo.ID[0] = (byte)((canMsg.m_nMsgID << 5) & 0xFF);
                }
                else
                {
                    CanSendInfo.ID[0] = (byte)((canMsg.m_nMsgID >> 3) & 0xFF);
                    CanSendInfo.ID[1] = (byte)((canMsg.m_nMsgID << 5) & 0xFF);
                }
            }
            // Both branches finish the same way, marshalling into the shared buffer and sending
            // Marshal.SizeOf(Can_Data) bytes; only the payload layout differs.
            if (m_bNewCANPackage)
            {
                PackageCanDataNew(fltCanData, canMsg, CanSendInfo);
                Marshal.StructureToPtr(CanSendInfo, m_CANPoint, false);
                Common.HardWareMessageArgs.m_HardWare.SendCANDataEx(m_ChannelKey, m_bAssicate, Marshal.SizeOf(typeof(Can_Data)), m_CANPoint);
            }
            else
            {
                // Every signal is placed into one 64-bit accumulator, with bit positions counted
                // from the most significant end of the payload, so this path can lay out at most 8
                // data bytes.
                ulong nTotal = 0;
                int nSignalCount = canMsg.m_SignalParam.Count;
                //定义 CanFD Len 最大64, Can 最大8
                int nMaxBitLen = canMsg.m_nDLC * 8;
                for (int i = 0; i < nSignalCount; i++)
                {
                    Channel.CANSignalParam signalParam = canMsg.m_SignalParam[i];
                    long nMaxVal = 0;
                    ulong nFinalVal = 0;
                    long nFinal = 0;
                    int nSignalLen = signalParam.m_nLength;
                    // nMaxVal becomes a mask covering just this signal's bits. Start 8 and length
                    // 4 with DLC 8 set the weights 2^55 down to 2^52.
                    for (int j = signalParam.m_nStartPos; j < signalParam.m_nStartPos + nSignalLen; j++)
                    {
                        nMaxVal += (long)System.Math.Pow(2, nMaxBitLen - j - 1);
                    }
                    if (signalParam.m_nDataType == (int)Channel.chnDataType.Unsigned)
                    {
                        ulong nMinFinalVal = 0;
                        ulong nMaxFinalVal = (ulong)System.Math.Pow(2, signalParam.m_nLength) - 1;
                        if (signalParam.m_nValueType == (int)Channel.EnumSignalVsChange.enumPhisicalVal)
                        {
                            // The raw value is (value - offset) / factor, clamped to 0..2^length-1
                            // and truncated. For example, 25.5 with offset 0 and factor 0.5 gives
                            // 51.
                            float w = (fltCanData[i] - signalParam.m_fOffset) / signalParam.m_fFactor;
                            if (w > (System.Math.Pow(2, signalParam.m_nLength) - 1))
                            {
                                w = (float)System.Math.Pow(2, signalParam.m_nLength) - 1;
                            }
                            else if (w < 0)
                            {
                                w = 0;
                            }

                            nFinalVal = (ulong)w;
                        }
                        else
                        {
                            //CAN 的值按uint解析 
                            ulong final = ((ulong)((signalParam.m_nOutputValue - signalParam.m_fOffset) / signalParam.m_fFactor));

                            // In fixed-value mode the sampled value is ignored. The configured
                            // m_nOutputValue is encoded instead and clamped to the length limit
                            // below.
                            nFinalVal = final;
                        }

                        if (nFinalVal > nMaxFinalVal)
                        {
                            nFinalVal = nMaxFinalVal;
                        }
                        else if (nFinalVal < nMinFinalVal)
                        {
                            nFinalVal = nMinFinalVal;
                        }

                        // Shifting by nMaxBitLen - start - length aligns the signal's last bit
                        // with its position. In the example above, a raw value of 5 shifted by 52
                        // lands exactly under the mask.
                        nFinalVal = nFinalVal << (nMaxBitLen - signalParam.m_nStartPos - signalParam.m_nLength);
                        nFinalVal &= (ulong)nMaxVal;
                        // Signals are combined by addition, which matches a bitwise OR only while
                        // their bit ranges don't overlap.
                        nTotal += nFinalVal;
                    }
                    else
                    {
                        // For length n the signed limits are j = 2^(n-1)-1 and k = -2^(n-1), so 4
                        // bits allow -8..7. Physical values are first clamped symmetrically to ±j,
                        // so -8 can only come from m_nOutputValue.
                        long j = (Int64)System.Math.Pow(2, signalParam.m_nLength - 1) - 1;
                        long k = -1 * j - 1;
                        if (signalParam.m_nValueType == (int)Channel.EnumSignalVsChange.enumPhisicalVal)
                        {
                            float y = (fltCanData[i] - signalParam.m_fOffset) / signalParam.m_fFactor;
                            if (y > (System.Math.Pow(2, signalParam.m_nLength - 1) - 1))
                            {
                                y = (float)System.Math.Pow(2, signalParam.m_nLength - 1) - 1;
                            }
                            else if (y < -(System.Math.Pow(2, signalParam.m_nLength - 1) - 1))
                            {
                                y = -(float)(System.Math.Pow(2, signalParam.m_nLength - 1) - 1);
                            }
                            nFinal = (Int64)y;
                        }
                        else
                        {
                            long final = (long)((signalParam.m_nOutputValue - signalParam.m_fOffset) / signalParam.m_fFactor);

                            nFinal = final;
                        }

                        if (nFinal > j)
                        {
                            nFinal = j;
                        }
                        else if (nFinal < k)
                        {
                            nFinal = k;
                        }

                        // The mask keeps only the signal's bits of the shifted two's-complement
                        // value. For example, -3 in 4 bits becomes 1101 at the signal's position,
                        // and the sign-extended ones above it are dropped.
                        nFinal = nFinal << (nMaxBitLen - signalParam.m_nStartPos - signalParam.m_nLength);
                        nFinal &= nMaxVal;
                        nTotal += (ulong)nFinal;
                    }
                    // The bytes are rewritten from the running total after every signal, so the
                    // payload is complete once the last signal is added. Byte l is nTotal >>
                    // (nMaxBitLen - 8(l+1)), which makes cData[0] the most significant byte.
                    for (int l = 0; l < canMsg.m_nDLC; l++)
                    {
                        CanSendInfo.cData[l] = (byte)(nTotal >> (nMaxBitLen - ((l + 1) * 8)));
                    }
                }
                Marshal.StructureToPtr(CanSendInfo, m_CANPoint, false);
                Common.HardWareMessageArgs.m_HardWare.SendCANDataEx(m_ChannelKey, m_bAssicate, Marshal.SizeOf(typeof(Can_Data)), m_CANPoint);
            }
        }

        /// <summary>
        /// Each signal starts at bit m_nStartPos % 8 of byte m_nStartPos / 8, low-order bits first.
        /// Remaining bits continue into the next higher byte for Intel, or the next lower byte for
        /// Motorola. The array is 8 bytes whatever the DLC, so every byte a signal reaches must lie
        /// in 0..7, and a Motorola signal that spills over must not start in byte 0.
        /// </summary>
        private void PackageCanDataNew(float[] fltCanData, Channel.CANMessageParam CanMsg, Can_Data CanSendInfo)
        {
            int nSignalCount = CanMsg.m_SignalParam.Count;
            int nLen = CanMsg.m_nDLC;
            byte[] CanData = new byte[8];
            for (int k = 0; k < 8; k++)
            {
                CanData[k] = 0;
            }

            for (int j = 0; j < nSignalCount; j++)
            {
                Channel.CANSignalParam signalParam = CanMsg.m_SignalParam[j];
                ulong nCANValue = 0;
                long nFinal = 0;
                ulong finalVal = 0;
                long nFinalVal = 0;
                int nEffect = signalParam.m_nLength;
                int nStartPos = signalParam.m_nStartPos;
                // Start 12 with length 10 gives byte 1 and bit 4, with 4 bits left in that byte
                // and 6 bits needing one extra byte.
                int nByteNo = nStartPos / 8;
                int nByteLeft = (nByteNo + 1) * 8 - nStartPos;
                int nByteMore = 0;
                if (nByteLeft < nEffect)
                {
                    // Rounds up so that a partial last byte still counts: 6 leftover bits need one
                    // byte, 9 would need two.
                    nByteMore = (nEffect - nByteLeft) / 8;
                    if ((nEffect - nByteLeft) % 8 != 0)
                    {
                        nByteMore += 1;
                    }
                }
                int nStartBit = nStartPos % 8;
                int nCurrentEffect = nEffect;
                int nLocal = 0;
                if (signalParam.m_nDataType == (int)Channel.chnDataType.Unsigned)
                {
                    ulong nMinVal = 0;
                    ulong nMaxVal = (ulong)System.Math.Pow(2, signalParam.m_nLength) - 1;
                    if (signalParam.m_nValueType == (int)Channel.EnumSignalVsChange.enumPhisicalVal)
                    {
                        float w = (fltCanData[j] - signalParam.m_fOffset) / signalParam.m_fFactor;
                        if (w > (System.Math.Pow(2, signalParam.m_nLength) - 1))
                        {
                            w = (float)System.Math.Pow(2, signalParam.m_nLength) - 1;
                        }
                        else if (w < 0)
                        {
                            w = 0;
                        }
                        nCANValue = (ulong)w;
                    }
                    else
                    {
                        ulong val = ((ulong)((signalParam.m_nOutputValue - signalParam.m_fOffset) / signalParam.m_fFactor));

                        nCANValue = val;
                    }

                    if (nCANValue > nMaxVal)
                    {
                        nCANValue = nMaxVal;
                    }
                    else if (nCANValue < nMinVal)
                    {
                        nCANValue = nMinVal;
                    }

                    // The byte cast keeps only the value bits that fit above the start bit. With
                    // start bit 4, value bits 0..3 land in byte bits 4..7.
                    finalVal = (nCANValue) << nStartBit;
                    CanData[nByteNo] = (byte)((CanData[nByteNo] | finalVal));

                    if (nByteMore > 0)
                    {
                        nCurrentEffect = nEffect - nByteLeft;
                        nLocal = nByteLeft;
                        // Each further byte receives the value shifted right by the bits already
                        // placed, 4 and then 12 in the example. After clamping, an unsigned value
                        // has nothing above its length, so the last partial byte needs no mask.
                        for (int i = 0; i < nByteMore; i++)
                        {
                            int nByteNoLocal = 0;
                            // A format that is neither Intel nor Motorola leaves the index at 0,
                            // so the spilled bits are ORed into byte 0.
                            if (signalParam.m_nDataFormat == (int)Channel.chnDataFormat.Intel)
                            {
                                nByteNoLocal = i + nByteNo + 1;
                            }
                            else if (signalParam.m_nDataFormat == (int)Channel.chnDataFormat.Motorola)
                            {
                                nByteNoLocal = nByteNo - i - 1;
                            }
                            finalVal = nCANValue >> nLocal;
                            CanData[nByteNoLocal] = (byte)((CanData[nByteNoLocal] | finalVal));
                            if (nCurrentEffect >= 8)
                            {
                                nCurrentEffect -= 8;
                                nLocal += 8;
                            }
                        }
                    }
                }
                else
                {
                    // Uses the same signed limits and clamping as the 64-bit path.
                    long j1 = (Int64)System.Math.Pow(2, signalParam.m_nLength - 1) - 1;
                    long k = -1 * j1 - 1;
                    if (signalParam.m_nValueType == (int)Channel.EnumSignalVsChange.enumPhisicalVal)
                    {
                        float y = (fltCanData[j] - signalParam.m_fOffset) / signalParam.m_fFactor;
                        if (y > (System.Math.Pow(2, signalParam.m_nLength - 1) - 1))
                        {
                            y = (float)System.Math.Pow(2, signalParam.m_nLength - 1) - 1;
                        }
                        else if (y < -(System.Math.Pow(2, signalParam.m_nLength - 1) - 1))
                        {
                            y = -(float)(System.Math.Pow(2, signalParam.m_nLength - 1) - 1);
                        }
                        nFinal = (Int64)y;
                    }
                    else
                    {
                        long final = (long)((signalParam.m_nOutputValue - signalParam.m_fOffset) / signalParam.m_fFactor);

                        nFinal = final;
                    }

                    if (nFinal > j1)
                    {
                        nFinal = j1;
                    }
                    else if (nFinal < k)
                    {
                        nFinal = k;
                    }
                    // The low bits of the two's-complement value go into the first byte, as for
                    // unsigned. For example, -3 at start bit 4 puts 1101 into bits 4..7.
                    nFinalVal = (nFinal) << nStartBit;
                    CanData[nByteNo] = (byte)(CanData[nByteNo] | nFinalVal);

                    if (nByteMore > 0)
                    {
                        nCurrentEffect = nEffect - nByteLeft;
                        nLocal = nByteLeft;
                        for (int i = 0; i < nByteMore; i++)
                        {
                            int nByteNoLocal = 0;
                            if (signalParam.m_nDataFormat == (int)Channel.chnDataFormat.Intel)
                            {
                                nByteNoLocal = i + nByteNo + 1;
                            }
                            else if (signalParam.m_nDataFormat == (int)Channel.chnDataFormat.Motorola)
                            {
                                nByteNoLocal = nByteNo - i - 1;
                            }

                            nFinalVal = nFinal >> nLocal;

                            // Right-shifting a negative value fills the upper bits with ones, so
                            // the last partial byte is masked to its remaining bit count. With
                            // length 10 at start bit 4, -3 >> 4 is all ones, and the 6-bit mask
                            // leaves 0x3F.
                            if (nCurrentEffect >= 8)
                            {
                                nCurrentEffect -= 8;
                                nLocal += 8;
                            }
                            else
                            {
                                byte nMaskValue = 0;
                                for (int k1 = 0; k1 < nCurrentEffect; k1++)
                                {
                                    nMaskValue |= (byte)(1 << k1);
                                }
                                nFinalVal &= nMaskValue;
                            }
                            CanData[nByteNoLocal] |= (byte)nFinalVal;
                        }
                    }
                }
                // The same array is assigned after each signal, so cData ends up with all of them.
                // With no signal parameters, cData is never assigned here.
                CanSendInfo.cData = CanData;
            }
        }
    }
}
