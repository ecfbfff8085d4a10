using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// Valrolor数据文件中一个信号的头信息。written from its callers
    /// (CValrolorSignalManage, SignalTreeView, DataExportWindow): no file of the part held it.
    /// </summary>
    public class ValrolorSignalHeader
    {
        private string m_SignalName;
        private int m_SignalType;
        private int m_MachineId;
        private float m_SampleFreq;
        private long m_DataCount;

        public ValrolorSignalHeader(string signalName, int signalType, int machineId, float sampleFreq, long dataCount)
        {
            m_SignalName = signalName;
            m_SignalType = signalType;
            m_MachineId = machineId;
            m_SampleFreq = sampleFreq;
            m_DataCount = dataCount;
        }

        public string GetSignalName()
        {
            return m_SignalName;
        }

        public int GetSignalType()
        {
            return m_SignalType;
        }

        public int GetMachineId()
        {
            return m_MachineId;
        }

        public float GetSampleFreq()
        {
            return m_SampleFreq;
        }

        public long GetDataCount()
        {
            return m_DataCount;
        }

        /// <summary>
        /// 生成文件信号：高速数据按秒为X轴(时间文件只存起始时间)，其余按点序号(每点时间取自时间文件)
        /// </summary>
        public CFileSerialSignal CreateSignal(bool isFast)
        {
            CFileSerialSignal signal = new CFileSerialSignal();
            signal.GetAttri().SetSignalName(m_SignalName);
            signal.SetSignalType(m_SignalType);
            signal.GetAttri().m_MachineID = m_MachineId;
            signal.SetSampleFreq(m_SampleFreq);
            // 1 = 点序号时钟 (chosen; SIGNAL_SAMPLECLOCKMODE names only SECONDS = 0)
            signal.SetClockMode(isFast ? SIGNAL_SAMPLECLOCKMODE.SAMPLECLOCK_SECONDS : 1, false);
            signal.SetTotalDataCount(m_DataCount);
            return signal;
        }
    }

    /// <summary>
    /// Valrolor数据文件头 (format chosen, no file records it):
    /// "VLRD", int 版本, int 文件类型, int 信号数, 每信号: string 名称, int 类型, int 机器号,
    /// float 采样率, long 数据个数, long 数据偏移；之后每个信号的数据个数个double。
    /// </summary>
    public class ValrolorFileHeadInfo
    {
        private const string Magic = "VLRD";
        private const int Version = 1;

        public ValrolorFileType m_FileType;
        public List<ValrolorSignalHeader> m_lstSignalHeader;
        public List<long> m_lstDataOffset;

        public ValrolorFileHeadInfo(ValrolorFileType fileType, List<ValrolorSignalHeader> lstSignalHeader)
        {
            m_FileType = fileType;
            m_lstSignalHeader = lstSignalHeader;
            m_lstDataOffset = new List<long>();
        }

        private long GetHeadSize()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                WriteHead(ms, false);
                return ms.Length;
            }
        }

        /// <summary>
        /// 计算偏移并写文件头
        /// </summary>
        public void Write(Stream stream)
        {
            long offset = GetHeadSize();
            m_lstDataOffset.Clear();
            foreach (ValrolorSignalHeader header in m_lstSignalHeader)
            {
                m_lstDataOffset.Add(offset);
                offset += header.GetDataCount() * sizeof(double);
            }
            WriteHead(stream, true);
        }

        public long GetFileLength()
        {
            long length = GetHeadSize();
            foreach (ValrolorSignalHeader header in m_lstSignalHeader)
            {
                length += header.GetDataCount() * sizeof(double);
            }
            return length;
        }

        private void WriteHead(Stream stream, bool withOffset)
        {
            BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
            writer.Write(Encoding.ASCII.GetBytes(Magic));
            writer.Write(Version);
            writer.Write((int)m_FileType);
            writer.Write(m_lstSignalHeader.Count);
            for (int i = 0; i < m_lstSignalHeader.Count; i++)
            {
                ValrolorSignalHeader header = m_lstSignalHeader[i];
                writer.Write(header.GetSignalName() ?? "");
                writer.Write(header.GetSignalType());
                writer.Write(header.GetMachineId());
                writer.Write(header.GetSampleFreq());
                writer.Write(header.GetDataCount());
                writer.Write(withOffset ? m_lstDataOffset[i] : 0L);
            }
            writer.Flush();
        }

        /// <summary>
        /// 读文件头，不是Valrolor数据文件时返回null
        /// </summary>
        public static ValrolorFileHeadInfo Read(string filePath)
        {
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    BinaryReader reader = new BinaryReader(fs, Encoding.UTF8);
                    if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != Magic || reader.ReadInt32() != Version)
                    {
                        return null;
                    }
                    ValrolorFileType fileType = (ValrolorFileType)reader.ReadInt32();
                    int count = reader.ReadInt32();
                    List<ValrolorSignalHeader> lstHeader = new List<ValrolorSignalHeader>();
                    List<long> lstOffset = new List<long>();
                    for (int i = 0; i < count; i++)
                    {
                        string name = reader.ReadString();
                        int signalType = reader.ReadInt32();
                        int machineId = reader.ReadInt32();
                        float freq = reader.ReadSingle();
                        long dataCount = reader.ReadInt64();
                        lstOffset.Add(reader.ReadInt64());
                        lstHeader.Add(new ValrolorSignalHeader(name, signalType, machineId, freq, dataCount));
                    }
                    ValrolorFileHeadInfo headInfo = new ValrolorFileHeadInfo(fileType, lstHeader);
                    headInfo.m_lstDataOffset = lstOffset;
                    return headInfo;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
