/*
 * Holds the data model and byte serialization for UDP packets. A Package holds its channel slots,
 * send settings and counters. Each UDPSignalInfo holds one slot's bound signal and block buffer,
 * and StoreDataSignalInfo keeps the per-channel name, unit, coefficients and zero value for the
 * store file. UDPSignalDeal links a package to its first signal and a ProcessData. Its Reset
 * derives the send parameters and resets the package, which rebuilds the bound-channel list and
 * each channel's block data. Once blocks are copied into m_lstData, SaveUPDDataToBuffer and
 * SaveFileDataToBuffer produce the network and file byte layouts.
 */
using Channel;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Algorithm
{
    /// <summary>
    /// 测试系统发送UDP数据包 声明对象
    /// </summary>
    public class Package
    {
        /// <summary>
        /// Frequency selector passed, together with the first signal's sample rate, to
        /// GetSendFreqAndDataCount in UDPSignalDeal.Reset.
        /// </summary>
        public int FreqType;

        /// <summary>
        /// 包长度
        /// </summary>
        public int PackageLength;

        /// <summary>
        /// 包编号
        /// </summary>
        public int PackageID;

        /// <summary>
        /// 数据包序号
        /// </summary>
        public short PackageSerialNumber;

        /// <summary>
        /// 数据通道个数
        /// </summary>
        public short PackageChnNum;

        /// <summary>
        /// 每通道总采集的采样点个数
        /// </summary>
        public short EachChnTotalCount;

        /// <summary>
        /// 已发送的采样点数 
        /// </summary>
        public int DataCount;

        /// <summary>
        /// 采样频率
        /// </summary>
        public double SampleFreq;

        /// <summary>
        /// UDP发送频率
        /// </summary>
        public int SendFreq;

        /// <summary>
        /// 最大支持通道数
        /// </summary>
        public int MaxChnNum;

        /// <summary>
        /// 第一个参与UDP发送的通道的UDP通道ID，即UDPChnId
        /// </summary>
        public int FirstUDPChnId;

        /// <summary>
        /// 绝对时间参数id
        /// </summary>
        public int AbsoluteTimeId;

        public int RelativetimeTimeId;

        /// <summary>
        /// Every channel slot of the package, including slots with no bound signal (Signal null);
        /// GetAllSignal and ResetValidUDPSignal filter those out.
        /// </summary>
        public List<UDPSignalInfo> m_lstSignalInfo;
        /// <summary>
        /// 只保存有绑定通道的信息，正式传输数据是使用该集合元素的顺序依次向后发送数据，
        /// </summary>
        public List<UDPSignalInfo> m_lstValidSignalInfo;

        /// <summary>
        /// 每个包上次发送UDP的时间
        /// </summary>
        public DateTime m_LastSendUDPTime;

        /// <summary>
        /// 数据存储临时文件
        /// </summary>
        public StoreData m_StoreData;

        public Package()
        {
            m_lstSignalInfo = new List<UDPSignalInfo>();
            m_lstValidSignalInfo = new List<UDPSignalInfo>();
        }
        /// <summary>
        /// 获取该UDP包中所有参与UDP发送的通道
        /// </summary>
        public List<Signal> GetAllSignal()
        {
            // Builds a new list on each call, in slot order, without unbound slots; its first
            // element is the one InitPackage takes as the deal's m_FirstSignal.
            List<Signal> lstSignal = new List<Signal>();
            foreach (UDPSignalInfo sinfo in this.m_lstSignalInfo)
            {
                if (sinfo.Signal != null)
                {
                    lstSignal.Add(sinfo.Signal);
                }
            }
            return lstSignal;
        }
        /// <summary>
        /// 重新初始化有效的信号
        /// </summary>
        public void ResetValidUDPSignal()
        {
            // Clearing first keeps the list free of duplicates, since Reset runs on every sample
            // start.
            this.m_lstValidSignalInfo.Clear();
            foreach (UDPSignalInfo sinfo in this.m_lstSignalInfo)
            {
                if (sinfo.Signal != null)
                {
                    this.m_lstValidSignalInfo.Add(sinfo);
                }
            }
        }
        /// <summary>
        /// 重置数据
        /// </summary>
        public void Reset(float sampleFreq, SendUDPParam sendUDPInfo, ExperimentUDPAlgParam param, IProject project, List<Analog_Key> lstAnaKey)
        {
            // Copies the send settings and zeroes the counters, so the next stream starts at
            // PackageID 0 and DataCount 0. It then rebuilds the bound list before resetting each
            // bound channel; unbound slots are not reset.
            this.SampleFreq = sampleFreq;
            this.SendFreq = sendUDPInfo.SendUDPFreq;
            this.MaxChnNum = sendUDPInfo.MaxChnCount;
            this.EachChnTotalCount = sendUDPInfo.DataCount;
            this.DataCount = 0;
            this.PackageID = 0;
            this.ResetValidUDPSignal();
            foreach (UDPSignalInfo sinfo in this.m_lstValidSignalInfo)
            {
                sinfo.Reset(sendUDPInfo, project, lstAnaKey);
            }
            this.m_LastSendUDPTime = DateTime.Now;
        }
        public void ResetStoreData(SendUDPParam sendUDPInfo, ExperimentUDPAlgParam param, IProject project)
        {
            // Does nothing without a store helper; InitPackage creates one for every package that
            // has signals.
            if (this.m_StoreData != null)
            {

                this.m_StoreData.Reset(this, sendUDPInfo, param, project);

            }
        }
        public void CloseFile()
        {
            // Closes only the file; channel data and lists stay in place, unlike in Dispose.
            if (this.m_StoreData != null && this.m_StoreData.m_File != null)
            {
                this.m_StoreData.m_File.CloseFile();
            }
        }

        public void Dispose()
        {
            // Closes the store file, releases every slot's buffers and empties both lists, leaving
            // a package with no channels; GetAllSignal then returns an empty list.
            if (this.m_StoreData != null)
            {
                this.m_StoreData.m_File.CloseFile();
            }
            foreach (UDPSignalInfo sinfo in this.m_lstSignalInfo)
            {
                sinfo.Dispose();
            }
            this.m_lstSignalInfo.Clear();
            this.m_lstValidSignalInfo.Clear();
        }
    }


    /// <summary>
    /// UDP包中的各个通道的信息
    /// </summary>
    public class UDPSignalInfo
    {

        /// <summary>
        /// Collects the values read for this channel and hands out complete blocks; Reset
        /// configures it from DataCount.
        /// </summary>
        public OverlapBlockData m_BlockData;

        /// <summary>
        /// Values of the block currently being sent. Both serializers copy exactly DataCount values
        /// from it, so it must hold at least that many.
        /// </summary>
        public List<float> m_lstData;

        /// <summary>
        /// Rebuilt from the bound signal on every Reset.
        /// </summary>
        public StoreDataSignalInfo m_StoreDataSignalInfo;
        /// <summary>
        /// VIRCHN selects the expression path in StoreDataSignalInfo.
        /// </summary>
        public SignalInfoType Type
        {
            get;
            set;
        }
        /// <summary>
        /// 和该UDP通道绑定的通道
        /// </summary>
        public Signal Signal
        {
            // Null marks an unbound slot, which is left out of the valid list, the sent packet and
            // the file.
            get;
            set;
        }
        /// <summary>
        /// 通道ID，从0开始
        /// </summary>
        public short UDPChnId
        {
            // Written as a 2-byte ID per channel in the packet, in valid-list order.
            get;
            set;
        }
        /// <summary>
        /// 信号类型 //0;数字量1;模拟量2;累加脉冲量3;增减脉冲量4;正弦波形量5;方波量6;正交脉冲
        /// </summary>
        public int SignalType
        {
            get;
            set;
        }
        /// <summary>
        /// 机箱号
        /// </summary>
        public int MachineID
        {
            get;
            set;
        }
        /// <summary>
        /// 通道组号
        /// </summary>
        public int ChannelID
        {
            get;
            set;
        }
        /// <summary>
        /// CELL
        /// </summary>
        public int ChannelGroupId
        {
            get;
            set;
        }

        public string VirchnName
        {
            get;
            set;
        }

        /// <summary>
        /// All IDs start at -1 and Signal at null, so a slot counts as unbound until it is
        /// configured.
        /// </summary>
        public UDPSignalInfo()
        {
            this.m_BlockData = new OverlapBlockData();
            this.m_lstData = new List<float>();
            this.Signal = null;
            SignalType = -1;
            MachineID = -1;
            ChannelID = -1;
            UDPChnId = -1;
            this.ChannelGroupId = -1;
        }
        /// <summary>
        /// 重置连续块的起始信息，其实重置时只会重置起始AD数据的绝对时间
        /// </summary>
        public void Reset(SendUDPParam sendUDPInfo, IProject project, List<Analog_Key> lstAnaKey)
        {
            // A new StoreDataSignalInfo is built each time, so name, unit, coefficients and zero
            // value reflect the project at this reset.
            this.m_StoreDataSignalInfo = new StoreDataSignalInfo(this, project, lstAnaKey);
            OverlapBlockData blockData = this.m_BlockData;
            // The block data gets DataCount as its first wrap value, the per-channel point count
            // each packet carries, and is then reset.
            blockData.SetWrapInfo(sendUDPInfo.DataCount, 0, 0);
            blockData.ReSet();
            this.m_lstData.Clear();
        }
        public void Dispose()
        {
            this.m_lstData.Clear();
            // After this the slot has no block data; Package.Dispose removes such slots from both
            // lists.
            this.m_BlockData = null;
        }
    }
    public class UDPVirchnInfo : UDPSignalInfo
    {
        /// <summary>
        /// 信号名称
        /// </summary>
        public string SignalName
        {
            get;
            set;
        }
        /// <summary>
        /// 表达式
        /// </summary>
        public string Express
        {
            get;
            set;
        }

        public UDPVirchnInfo()
        {

        }

    }


    /// <summary>
    /// 保存通道相关参数
    /// </summary>
    public class StoreDataSignalInfo
    {
        public string ChnName;
        public string ChnUnit;
        public double CoiefA1;
        public double CoiefA0;
        public double ZeroValue;
        public string Expression;

        public StoreDataSignalInfo(UDPSignalInfo udpinfo, IProject project, List<Analog_Key> lstAnaKey)
        {
            // With no bound signal every field keeps its default (null strings and zero numbers,
            // including CoiefA1), because the constructor returns before any assignment.
            if (udpinfo.Signal == null)
            {
                return;
            }

            Signal signal = udpinfo.Signal;

            // The name is "name:detail". The unit has four colon-separated parts: measure type
            // name, the channel parameter value, meterage name and unit.
            this.ChnName = string.Format("{0}:{1}", signal.GetName(), signal.GetSignalDetail());
            string range = GetChnParamValue(signal, 12, project);
            this.ChnUnit = string.Format("{0}:{1}:{2}:{3}", IniCfgQuery.GetMeasureTypeName(signal.GetMeasureType()), range, IniCfgQuery.GetMeasureMeterageName(signal.GetMeterageType()), signal.GetUnit());
            // Coefficients default to 1 and 0 unless calibration replaces them below.
            this.CoiefA1 = 1;
            this.CoiefA0 = 0;
            object vObject;
            // Virtual channels get no zero value and no calibration; their expression text comes
            // from VirchnExpress.
            if (udpinfo.Type == SignalInfoType.VIRCHN)
            {
                this.ZeroValue = 0;
                udpinfo.Signal.GetParamValue("VirchnExpress", null, out vObject);
                this.Expression = vObject.ToString();
                return;
            }
            // The calibration coefficients replace the defaults only when UseCoiefType reads 1 and
            // a CalibrateCoief object is returned; any other outcome keeps 1 and 0.
            if (signal.GetParamValue("UseCoiefType", null, out vObject))
            {
                byte useCoiefType = (byte)vObject;
                if (useCoiefType == 1)
                {
                    object calObject;
                    if (signal.GetParamValue("CalibrateCoief", null, out calObject))
                    {
                        CalibrateCoief cal = calObject as CalibrateCoief;
                        if (cal != null)
                        {
                            this.CoiefA1 = cal.m_dbKCoief;
                            this.CoiefA0 = cal.m_dbBCoief;
                        }
                    }
                }
            }

            //字符量通道置0
            if (signal.GetSignalType() == 1)
            {
                object anaObj;
                if (signal.GetParamValue("AnalogKey", null, out anaObj) && anaObj is Analog_Key)
                {
                    object zeroObj;
                    Analog_Key cAnaKey = (Analog_Key)anaObj;
                    // The signal's key is matched against the project's zero-value keys. The first
                    // match's m_fltCoief1 is passed when ZeroValue is requested; with no match,
                    // ZeroValue stays 0.
                    foreach (Analog_Key curAnaKey in lstAnaKey)
                    {
                        if (curAnaKey.IsSame(cAnaKey))
                        {
                            if (signal.GetParamValue("ZeroValue", curAnaKey.m_fltCoief1, out zeroObj))
                            {
                                this.ZeroValue = (float)zeroObj;
                            }
                            break;
                        }
                    }
                }
            }
            else
            {
                // Every other signal type gets a zero value of 0.
                this.ZeroValue = 0;
            }
            this.Expression = "";
        }
        /// <summary>
        /// Asks the project for the online parameter of the given type for the channel at this
        /// machine IP, channel group, channel and cell ID.
        /// </summary>
        string GetChnParamValue(Signal signal, int ParamType, IProject project)
        {
            return project.GetOnlineChnParamValue(signal.GetMachineIP(), signal.GetChannelGroupID(), signal.GetChannelID(), signal.GetMacCellID(), 0, ParamType);
        }
    }

    /// <summary>
    /// UDP中记录通道及对应的数据获取信息
    /// </summary>
    class UDPSignalDeal
    {

        /// <summary>
        /// Reference signal for the package: its sample rate drives the send parameters, and its
        /// data changes trigger sending.
        /// </summary>
        public Signal m_FirstSignal;

        /// <summary>
        /// 每个包的定义集合
        /// </summary>
        public Package m_Package;

        /// <summary>
        /// 每个包的发送数据
        /// </summary>
        public SendUDPParam m_SendUDPParam;

        /// <summary>
        /// Tracks the package's synchronized read positions; it is reset on every Reset.
        /// </summary>
        public ProcessData m_ProcessData;

        /// <summary>
        /// Copied from param.IsExistAbsoluteTime on Reset; it decides whether file buffers include
        /// the 30-byte time slots.
        /// </summary>
        private bool m_bSaveAbsoluteTime;

        public UDPSignalDeal()
        {
            this.m_ProcessData = new ProcessData();
        }
        /// <summary>
        /// 重置参数信息
        /// </summary>
        public void Reset(ExperimentUDPAlgParam param, IProject project, List<Analog_Key> lstAnaKey)
        {
            // Skips setup when there is no first signal or no slot, leaving m_SendUDPParam and the
            // counters unchanged.
            if (this.m_FirstSignal == null || this.m_Package.m_lstSignalInfo.Count == 0)
            {
                return;
            }
            // m_SendUDPParam is filled by ref here, which must happen before Package.Reset and
            // ResetStoreData, because both read it.
            CommonDefine.GetSendFreqAndDataCount(this.m_Package.FreqType, this.m_FirstSignal.GetSampleFreq(), ref this.m_SendUDPParam);
            this.m_Package.Reset(this.m_FirstSignal.GetSampleFreq(), this.m_SendUDPParam, param, project, lstAnaKey);
            this.m_ProcessData.Reset();
            this.m_bSaveAbsoluteTime = param.IsExistAbsoluteTime;
        }
        /// <summary>
        /// 重置存储文件
        /// </summary>
        public void ResetStoreData(ExperimentUDPAlgParam param, IProject project)
        {
            this.m_Package.ResetStoreData(this.m_SendUDPParam, param, project);
        }
        public byte[] SaveUPDDataToBuffer()
        {
            byte[] byteArr = null;

            // Returns null when no channel is bound or the first channel has no data yet.
            if (this.m_Package.m_lstValidSignalInfo.Count == 0)
            {
                return byteArr;
            }
            if (this.m_Package.m_lstValidSignalInfo[0].m_lstData.Count == 0)
            {
                return null;
            }
            short nPerChnCount = this.m_SendUDPParam.DataCount;
            short nChnCount = (short)this.m_Package.m_lstValidSignalInfo.Count; ;
            // Layout: header bytes 0 to 49, then a 2-byte UDPChnId per channel from byte 50, then
            // each channel's floats in turn, then 4 trailing bytes; so 54 is the 50 header bytes
            // plus the 4 trailing bytes. Example: 2 channels of 100 points give 54 + 4 + 800 = 858
            // bytes.
            int len = 54 + 2 * nChnCount + 4 * nChnCount * nPerChnCount;
            byte[] sendBytes = new byte[len];
            sendBytes[0] = 0x55;
            sendBytes[1] = 0xAA;
            sendBytes[2] = 0xAA;
            sendBytes[3] = 0x55;
            // Header values are written with BitConverter in the machine's byte order. Total
            // length goes at 4, PackageID at 12, serial number at 16, channel count at 34, points
            // per channel at 36, sample rate as a double at 38 and DataCount at 46.
            byteArr = BitConverter.GetBytes(len);
            Array.Copy(byteArr, 0, sendBytes, 4, 4);
            byteArr = BitConverter.GetBytes(this.m_Package.PackageID);
            Array.Copy(byteArr, 0, sendBytes, 12, 4);
            byteArr = BitConverter.GetBytes(this.m_Package.PackageSerialNumber);
            Array.Copy(byteArr, 0, sendBytes, 16, 2);
            byteArr = BitConverter.GetBytes(nChnCount);
            Array.Copy(byteArr, 0, sendBytes, 34, 2);
            byteArr = BitConverter.GetBytes(nPerChnCount);
            Array.Copy(byteArr, 0, sendBytes, 36, 2);
            byteArr = BitConverter.GetBytes(this.m_Package.SampleFreq);
            Array.Copy(byteArr, 0, sendBytes, 38, 8);
            byteArr = BitConverter.GetBytes(this.m_Package.DataCount);
            Array.Copy(byteArr, 0, sendBytes, 46, 4);
            for (int nChn = 0; nChn < this.m_Package.m_lstValidSignalInfo.Count; nChn++)
            {
                UDPSignalInfo sinfo = this.m_Package.m_lstValidSignalInfo[nChn];
                byteArr = BitConverter.GetBytes(sinfo.UDPChnId);
                Array.Copy(byteArr, 0, sendBytes, 50 + nChn * 2, 2);
            }
            for (int nChn = 0; nChn < this.m_Package.m_lstValidSignalInfo.Count; nChn++)
            {
                UDPSignalInfo sinfo = this.m_Package.m_lstValidSignalInfo[nChn];
                float[] data = new float[nPerChnCount];
                Array.Copy(sinfo.m_lstData.ToArray(), 0, data, 0, nPerChnCount);
                for (int nSample = 0; nSample < data.Length; nSample++)
                {
                    byteArr = BitConverter.GetBytes(data[nSample]);
                    // Channel nChn's data starts at 50 + 2*nChnCount + 4*nChn*nPerChnCount; in the
                    // example, channel 1 starts at 54 + 400 = 454.
                    Array.Copy(byteArr, 0, sendBytes, 50 + 2 * nChnCount + 4 * nChn * nPerChnCount + 4 * nSample, 4);

                }
            }
            // The trailing bytes follow the last sample; in the example they take bytes 854 to
            // 857.
            int endLoc = 50 + 2 * nChnCount + 4 * nChnCount * nPerChnCount;
            sendBytes[endLoc] = 0xAA;
            sendBytes[endLoc + 1] = 0x55;
            sendBytes[endLoc + 2] = 0x55;
            sendBytes[endLoc + 3] = 0xAA;
            return sendBytes;
        }
        public byte[] SaveFileDataToBuffer(double[] xData, string[] xAbsoluteTime)
        {
            byte[] byteArr = null;
            if (this.m_Package.m_lstValidSignalInfo.Count == 0)
            {
                return byteArr;
            }
            short nPerChnCount = this.m_SendUDPParam.DataCount;
            int len = 0;

            // File layout: every channel's samples as doubles, channel by channel, then the xData
            // doubles, then, when absolute time is kept, one 30-byte slot per time string.
            // Example: 2 channels of 100 points with time give 1600 + 800 + 3000 = 5400 bytes.
            if (this.m_bSaveAbsoluteTime)
            {
                len = this.m_Package.m_lstValidSignalInfo.Count * nPerChnCount * 8 + nPerChnCount * 8 + nPerChnCount * 30;
            }
            else
            {
                len = this.m_Package.m_lstValidSignalInfo.Count * nPerChnCount * 8 + nPerChnCount * 8;
            }
            byte[] sendBytes = new byte[len];
            int writeLoc = 0;
            for (int nChn = 0; nChn < this.m_Package.m_lstValidSignalInfo.Count; nChn++)
            {
                UDPSignalInfo sinfo = this.m_Package.m_lstValidSignalInfo[nChn];
                float[] data = new float[nPerChnCount];
                Array.Copy(sinfo.m_lstData.ToArray(), 0, data, 0, nPerChnCount);
                for (int nSample = 0; nSample < data.Length; nSample++)
                {
                    byteArr = BitConverter.GetBytes((double)data[nSample]);
                    Array.Copy(byteArr, 0, sendBytes, writeLoc, 8);
                    writeLoc += 8;
                }
            }

            // xData must hold exactly nPerChnCount values to fit; the caller sizes it from
            // EachChnTotalCount, which Package.Reset sets to the same DataCount.
            for (int nPoint = 0; nPoint < xData.Length; nPoint++)
            {
                byteArr = BitConverter.GetBytes(xData[nPoint]);
                Array.Copy(byteArr, 0, sendBytes, writeLoc, 8);
                writeLoc += 8;
            }
            if (this.m_bSaveAbsoluteTime)
            {
                // Each string starts its own slot, and the position always advances by 30; a
                // 26-character string in the format GetValueTime uses leaves 4 zero bytes.
                for (int nPoint = 0; nPoint < xAbsoluteTime.Length; nPoint++)
                {
                    byteArr = System.Text.ASCIIEncoding.Default.GetBytes(xAbsoluteTime[nPoint]);
                    Array.Copy(byteArr, 0, sendBytes, writeLoc, byteArr.Length);
                    writeLoc += 30;
                }
            }
            xData = null;
            xAbsoluteTime = null;
            return sendBytes;
        }

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares this deal's Package, ProcessData and first
        /// signal.
        /// </summary>
        public UDPSignalDeal Clone()
        {
            UDPSignalDeal retSignalDeal = (UDPSignalDeal)this.MemberwiseClone();
            return retSignalDeal;
        }
    }

}
