/*
 * Packs order-analysis settings and results into binary packets. Each packet is a PackageHeader
 * followed by marshalled sequential-layout structs converted with ObjectBytesMutualConvert.
 * ProduceEquipData builds a command-101 packet. It holds the group count, then for each order
 * group an EquipInfo followed by one MeaInfo per algorithm. ProduceResultData builds a command-102
 * packet for one group. It holds one MachineHeader and then one Int16 column per algorithm, read
 * from that algorithm's resample signal. In both packets the header's length field counts only the
 * bytes after the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using ZalneBex;

namespace Algorithm
{
    internal class ProduceData
    {
        private AnalysisOrder m_AnalysisOrder;
        public ProduceData(AnalysisOrder analysisOrder)
        {
            this.m_AnalysisOrder = analysisOrder;
        }

        public byte[] ProduceEquipData()
        {
            List<OrderGroup> lstOrderGroup = new List<OrderGroup>();
            foreach (Group group in m_AnalysisOrder.Groups)
            {
                lstOrderGroup.Add(group as OrderGroup);
            }
            // With no groups, an empty array is returned and no header is written.
            if (lstOrderGroup.Count == 0)
                return new byte[0];

            List<ConfigurationInfo> orderConfigureInfoList = new List<ConfigurationInfo>();

            for (int i = 0; i < lstOrderGroup.Count; i++)
            {
                OrderGroup group = lstOrderGroup[i];
                ConfigurationInfo groupConfigureInfo = new ConfigurationInfo();
                orderConfigureInfoList.Add(groupConfigureInfo);

                groupConfigureInfo.m_EquipInfo.m_Name = group.Name;
                groupConfigureInfo.m_EquipInfo.m_SpeedNormal = group.SpeedNormal;
                groupConfigureInfo.m_EquipInfo.m_SpeedFluctuant = group.SpeedFluctuant;
                groupConfigureInfo.m_EquipInfo.m_SpeedLow = group.SpeedLow;
                // Two points per order, so an upper limit of 16 gives 32. ProduceResultData uses
                // the same factor of 2 when it sizes its columns.
                groupConfigureInfo.m_EquipInfo.m_PointsPerCycle = group.OrderUpLimit * 2;
                groupConfigureInfo.m_EquipInfo.m_CyclesNormal = group.OrderResolution;
                groupConfigureInfo.m_EquipInfo.m_IsUseVirtualSpeed = group.IsUseCanValue ? 1 : 0;
                groupConfigureInfo.m_EquipInfo.m_IsUseSpeedSpan = group.IsCanAnalysis ? 1 : 0;
                groupConfigureInfo.m_EquipInfo.m_SpeedSpan = group.CanSpeedSpan;
                groupConfigureInfo.m_EquipInfo.m_IsUseTimeSpan = group.IsTimeAnalysis ? 1 : 0;
                groupConfigureInfo.m_EquipInfo.m_TimeSpan = group.TimeSpan;
                // One MeaInfo is added per algorithm even when no time signal is found. That
                // record keeps a default name and zero factors, so MeaCount always matches the
                // records written.
                groupConfigureInfo.m_EquipInfo.m_MeaCount = group.Algorithms.Count;
                for (int j = 0; j < group.Algorithms.Count; j++)
                {
                    MeaInfo meaInfo = new MeaInfo();
                    DHAlgorithm alg = group.Algorithms[j];
                    Signal timeSignal = GetTimeSignal(alg);
                    if (timeSignal != null)
                    {
                        meaInfo.m_Name = timeSignal.GetName();
                        meaInfo.m_TransFactor = GetTransFactor(timeSignal);
                        meaInfo.m_FullValue = GetFullRand(timeSignal);
                    }
                    groupConfigureInfo.m_lstMeaInfo.Add(meaInfo);
                }
            }

            List<byte> lstByte = new List<byte>();
            // The 4 bytes are the group count. For example, one group with two algorithms gives 4
            // + 76 + 2 × 40 = 160, excluding the 20-byte PackageHeader.
            int length = 4 + GetSize(orderConfigureInfoList);
            PackageHeader header = CreatePackageHeader(101, length);
            byte[] bytes = ObjectBytesMutualConvert.ObjectToBytes(header);
            AddBytesToList(lstByte, bytes);
            // BitConverter writes the count in machine byte order.
            AddBytesToList(lstByte, BitConverter.GetBytes(lstOrderGroup.Count));
            foreach (ConfigurationInfo writeInfo in orderConfigureInfoList)
            {
                FillWriteInfoBytes(writeInfo, ref lstByte);
            }
            return lstByte.ToArray();
        }

        /// <summary>
        /// Uses marshalled sizes, which the layouts below make 76 bytes for EquipInfo (a 32-byte
        /// name plus eleven 4-byte fields) and 40 bytes for MeaInfo. These match what
        /// FillWriteInfoBytes emits.
        /// </summary>
        private Int32 GetSize(List<ConfigurationInfo> lstWriteInfo)
        {
            int tmpSize = 0;
            foreach (ConfigurationInfo info in lstWriteInfo)
            {
                tmpSize += Marshal.SizeOf(typeof(EquipInfo));
                tmpSize += info.m_lstMeaInfo.Count * Marshal.SizeOf(typeof(MeaInfo));
            }
            return tmpSize;
        }

        /// <summary>
        /// Returns 0 when the parameter is absent. The stored value is unboxed as a double and then
        /// narrowed to float.
        /// </summary>
        private float GetTransFactor(Signal timeSignal)
        {
            double dTransFactor = 0;
            object oTmp;
            if (timeSignal.GetParamValue("TransFactor", null, out oTmp))
            {
                dTransFactor = (double)(oTmp);
            }
            return (float)dTransFactor;
        }

        /// <summary>
        /// Returns 0 when the parameter is absent, and otherwise unboxes the stored value directly
        /// as a float.
        /// </summary>
        private float GetFullRand(Signal timeSignal)
        {
            float fTmp = 0;
            object oTmp;
            if (timeSignal.GetParamValue("FullVoltage", null, out oTmp))
            {
                fTmp = (float)oTmp;
            }
            return fTmp;
        }

        /// <summary>
        /// Writes the EquipInfo first and then each MeaInfo in list order, the sequence GetSize
        /// counts.
        /// </summary>
        private void FillWriteInfoBytes(ConfigurationInfo writeInfo, ref List<byte> lstByte)
        {
            byte[] bytes = ObjectBytesMutualConvert.ObjectToBytes(writeInfo.m_EquipInfo);
            AddBytesToList(lstByte, bytes);
            for (int i = 0; i < writeInfo.m_lstMeaInfo.Count; i++)
            {
                byte[] byteMeaInfo = ObjectBytesMutualConvert.ObjectToBytes(writeInfo.m_lstMeaInfo[i]);
                AddBytesToList(lstByte, byteMeaInfo);
            }
        }

        /// <summary>
        /// Null or empty arrays add nothing. Other arrays are appended byte by byte in order.
        /// </summary>
        private void AddBytesToList(List<byte> lstByte, byte[] bytes)
        {
            if ((bytes == null) || (bytes.Length == 0))
                return;
            for (int i = 0; i < bytes.Length; i++)
            {
                lstByte.Add(bytes[i]);
            }
        } 

        /// <summary>
        /// Returns the first source signal whose type is 1, or null when there is none.
        /// </summary>
        private Signal GetTimeSignal(DHAlgorithm alg)
        {
            Signal sigTmp = null;
            foreach (Signal sig in alg.SourceSignals)
            {
                if (sig.GetSignalType() == 1)
                {
                    sigTmp = sig;
                    break;
                }
            }
            return sigTmp;
        }
        /// <summary>
        /// Returns the first destination signal whose type is 38, or null. Its buffer supplies the
        /// result columns.
        /// </summary>
        private Signal GetReSampleSignal(DHAlgorithm alg)
        {
            Signal sigResample = null;
            foreach (Signal sig in alg.DesSignals)
            {
                if (sig.GetSignalType() == 38)
                {
                    sigResample = sig;
                    break;
                }
            }
            return sigResample;
        }

        /// <summary>
        /// Only the signature, command and length are set. m_PackageType and m_FrameNo keep their
        /// default of 0.
        /// </summary>
        private PackageHeader CreatePackageHeader(int command, int length)
        {
            PackageHeader header = new PackageHeader();
            header.m_Siguature = 0x55AAAA55;
            header.m_Command = command;
            header.m_Length = length;
            return header;
        }

        /// <summary>
        /// Copies the raw memory two bytes per element in machine byte order, with no text
        /// encoding.
        /// </summary>
        private byte[] GetBytes(char[] array)
        {
            byte[] bytes = new byte[2 * array.Length];
            Buffer.BlockCopy(array, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        private byte[] GetBytes(short[] array)
        {
            byte[] bytes = new byte[2 * array.Length];
            Buffer.BlockCopy(array, 0, bytes, 0, bytes.Length);
            return bytes;
        }
       /**************************************************
        * 组装阶次各数据单元
        * 1.packageheader
        * 2.resultheader
        * 3.data
         * ***********************************/
        public byte[] ProduceResultData(OrderGroup orderGroup)
        {
            // One MachineHeader per packet. Its name and timestamp are set here, while its
            // rennelia value and point count are set later.
            MachineHeader dataHeader = new MachineHeader();
            int timestamp = ObdeVio.ExtFun.GetLinuxTime(DateTime.Now);
            dataHeader.m_SampleTime = timestamp;
            dataHeader.m_Name = orderGroup.Name;

            // Samples per algorithm column. For example, resolution 8 and upper limit 16 give 8 ×
            // 16 × 2 = 256.
            int pointCountPerColumn = orderGroup.OrderResolution * orderGroup.OrderUpLimit * 2;
            // 44 bytes is the MachineHeader size: a 32-byte name and three Int32 fields. Each
            // column adds 2 bytes per sample, so three algorithms of 256 samples give 44 + 1536 =
            // 1580.
            int length = 4 + 4 + 4 + 32;
            if (orderGroup.Algorithms.Count > 0)
            {
                length += orderGroup.Algorithms.Count * pointCountPerColumn * 2;                
            }


            PackageHeader packageHeader = CreatePackageHeader(102, length);

            byte[] bytePackageHeader = ObjectBytesMutualConvert.ObjectToBytes(packageHeader);

            List<byte> lstByte = new List<byte>();

            AddBytesToList(lstByte, bytePackageHeader);

            // With no algorithms the packet still carries a MachineHeader with zero rennelia and zero
            // point count.
            if (orderGroup.Algorithms.Count == 0)
            {
                dataHeader.m_RenneliaValue = 0;
                dataHeader.m_PointDataCount = 0;
                byte[] byteDataHeader2 = ObjectBytesMutualConvert.ObjectToBytes(dataHeader);
                AddBytesToList(lstByte, byteDataHeader2);
                return lstByte.ToArray();
            }

            for (int i = 0; i < orderGroup.Algorithms.Count; i++)
            {
                OrderAlgorithm orderAlg = (orderGroup.Algorithms[i] as OrderAlgorithm);

                Signal sigTimeData = GetTimeSignal(orderAlg);

                // Without a time signal both values are 0, and the scaling below then turns every
                // sample into 0.
                float transFactor = sigTimeData != null ? GetTransFactor(sigTimeData) : 0;
                float full = sigTimeData != null ? GetFullRand(sigTimeData) : 0;

                Signal sigResample = GetReSampleSignal(orderAlg);

                // Without a resample signal the block index is 0 and the read below is skipped
                // with a count of 0.
                int resultBlockIndex = sigResample != null ? sigResample.GetBufferMaxBlockIndex() : 0;
                // Only the first algorithm supplies the rennelia value, so one MachineHeader precedes
                // all columns.
                if (i == 0)
                {
                    float fltCurRennelia = sigResample != null ? OrderHelper.GetFullCycleRenneliaValue(sigResample, resultBlockIndex) : 0;
                    // The cast truncates the rennelia value toward zero.
                    dataHeader.m_RenneliaValue = (int)fltCurRennelia;
                    dataHeader.m_PointDataCount = pointCountPerColumn;
                    byte[] byteDataHeader = ObjectBytesMutualConvert.ObjectToBytes(dataHeader);
                    AddBytesToList(lstByte, byteDataHeader);
                }

                float[] farrValue = null;
                float[] farrRennelia = null;
                long dataLengthResults = sigResample != null ? sigResample.ReadBlockDataFromBuffer(resultBlockIndex, 0, pointCountPerColumn, ref farrValue, ref farrRennelia) : 0;

                // When nothing is read, a zero-filled column of the full declared size is written.
                // A partial read fills the first dataLengthResults samples and leaves the rest zero,
                // so the column always has the size the header length assumes.
                short[] arrInt16BufferResult = new short[pointCountPerColumn];
                for (int j = 0; j < dataLengthResults && j < pointCountPerColumn; j++)
                {
                    // Scales the physical value to a fraction of full range times 32768. For
                    // example, value 2.5, factor 1 and full 5 give 16384. Results outside the
                    // Int16 range are clamped, and a zero full range gives 0.
                    float scaled = full != 0 ? farrValue[j] * transFactor * 32768.0f / full : 0;
                    arrInt16BufferResult[j] = (short)Math.Max(-32768.0f, Math.Min(32767.0f, scaled));
                }

                // The Int16 column is appended in machine byte order, 2 bytes per sample.
                AddBytesToList(lstByte, this.GetBytes(arrInt16BufferResult));
            }
            return lstByte.ToArray();
        }
    }  
    
    /// <summary>
    /// Twenty bytes of five Int32 fields in declaration order. The length field is filled by
    /// CreatePackageHeader.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)] 
    struct PackageHeader
    {
        public Int32 m_Siguature;
        public Int32 m_Command;
        public Int32 m_PackageType;
        public Int32 m_Length;
        public Int32 m_FrameNo;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    struct EquipInfo
    {
        /// <summary>
        /// A fixed 32-byte ANSI field, so the name occupies the same space whatever its length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String m_Name;

        public Int32 m_SpeedNormal;
        public Int32 m_SpeedFluctuant;
        public Int32 m_SpeedLow;

        public Int32 m_PointsPerCycle;
        public Int32 m_CyclesNormal;

        public Int32 m_IsUseVirtualSpeed;

        public Int32 m_IsUseSpeedSpan;
        public float m_SpeedSpan;

        public Int32 m_IsUseTimeSpan;
        public float m_TimeSpan;
        public Int32 m_MeaCount;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    struct MachineHeader
    {
        /// <summary>
        /// The same fixed 32-byte name field, followed by three Int32 fields for 44 bytes in all,
        /// the figure ProduceResultData adds to its length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String m_Name;
        public Int32 m_SampleTime;
        public Int32 m_RenneliaValue;
        public Int32 m_PointDataCount;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    struct MeaInfo
    {
        /// <summary>
        /// A fixed 32-byte name and two floats give 40 bytes per record, one record per algorithm
        /// in the equipment packet.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String m_Name;
        public float m_TransFactor;
        public float m_FullValue;
    }
}
