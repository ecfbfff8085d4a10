using System;
using System.Collections.Generic;
using System.IO;
using Channel;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 输出统计量算法：一个通道一个信号，数据在OutStatGroup的文件里（每条记录8字节位置加每通道一个float）。
    /// 组把删除、截取、重采样交给第一个算法处理整个文件
    /// </summary>
    public class OutStatAlgorithm : DHHardwareAlgorithm
    {
        protected StaticPosProcess m_DataIndexProcess;
        private int m_nSaveIndex;
        private bool m_bReceiveData;

        public OutStatAlgorithm()
        {
            m_AlgorithmType = (int)E_AlgorithmType.emOutStatType;
            m_ExistSignalTypes.Add((int)E_SignalType.emOutStatType);
        }

        public override Signal CreateSignal(int _type)
        {
            return _type == (int)E_SignalType.emOutStatType ? CreateOutStatSignal() : null;
        }

        private OutStatSignal CreateOutStatSignal()
        {
            OutStatSignal signal = new OutStatSignal();
            InitSignal(signal);
            signal.SetDataOperator(m_DataOperator);
            signal.SetDataIndex(m_DataIndexProcess);
            AddDesSignal(signal);
            return signal;
        }

        /// <summary>
        /// 组的数据管理对象，算法和信号共用
        /// </summary>
        public void SetDataOperator(SourceDataOperator dataOperator)
        {
            m_DataOperator = dataOperator;
            foreach (Signal signal in m_DesSignals)
            {
                signal.SetDataOperator(dataOperator);
            }
        }

        /// <summary>
        /// 组的静态数据索引，算法和信号共用
        /// </summary>
        public void InitSetDataPos(StaticPosProcess dataIndex)
        {
            m_DataIndexProcess = dataIndex;
            foreach (Signal signal in m_DesSignals)
            {
                OutStatSignal outSignal = signal as OutStatSignal;
                if (outSignal != null)
                {
                    outSignal.SetDataIndex(dataIndex);
                }
            }
        }

        /// <summary>
        /// 数据文件由组打开、关闭和删除，算法只关闭自己的信号
        /// </summary>
        public override void CloseFile()
        {
            foreach (Signal signal in m_DesSignals)
            {
                signal.Close();
            }
        }

        public override void DelAllFile()
        {
            CloseFile();
        }

        public OutStatSignal LinkSourceSignal(ChannelGroup groupchannel, HardChannel channel, string strSerialNumber)
        {
            // 数据文件属于组，只删除信号，不删文件
            DeleteAllSourceSignal();
            DeleteAllDesSignal();
            m_nInstrumentType = groupchannel.GetInstrumentType();
            m_nInterfaceType = groupchannel.GetInterfaceType();
            OutStatSignal signal = CreateOutStatSignal();
            signal.GetAttri().m_IsRealTime = m_IsOnLineStatus;
            signal.SetSerialNumber(m_IsOnLineStatus ? strSerialNumber : Guid.NewGuid().ToString());
            signal.UpdateSignalAttri(channel, groupchannel, false);
            signal.GetAttri().m_IsInside = false;
            return signal;
        }

        /// <summary>
        /// 从一条记录的数据（不含位置）中取nStartIndex处的float存入信号，X为位置换算的秒数
        /// </summary>
        public void CalOutStatData(long nPos, byte[] data, int nStartIndex)
        {
            if (m_DesSignals.Count == 0 || data.Length < nStartIndex + 4)
            {
                return;
            }
            Signal signal = m_DesSignals[0];
            float fltValue = BitConverter.ToSingle(data, nStartIndex);
            signal.SaveStatDataToBuffer(0, m_nSaveIndex, fltValue, nPos / signal.GetSampleFreq());
            m_nSaveIndex++;
            m_bReceiveData = true;
        }

        public void FireAllDataChangeEvent()
        {
            if (!m_bReceiveData)
            {
                return;
            }
            m_bReceiveData = false;
            foreach (Signal signal in m_DesSignals)
            {
                signal.FireDataChangedEvent();
            }
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            m_nSaveIndex = 0;
            m_bReceiveData = false;
        }

        /// <summary>
        /// 按102400条一块读出文件中的全部记录交给process
        /// </summary>
        private bool ProcessAllRecord(Action<int, byte[]> process)
        {
            long nPos, nTotal;
            if (m_DataIndexProcess == null || !m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out nPos, out nTotal))
            {
                return false;
            }
            while (nTotal > 0)
            {
                byte[] buffer;
                int nRead = m_DataOperator.ReadStaticData(0, nPos, (int)Math.Min(102400, nTotal), out buffer);
                if (nRead <= 0)
                {
                    break;
                }
                process(nRead, buffer);
                nPos += nRead;
                nTotal -= nRead;
            }
            return true;
        }

        private SourceDataOperator GetAssicateOperator()
        {
            OutStatAlgorithm alg = m_AssicateAlgorithm as OutStatAlgorithm;
            return alg == null ? null : alg.m_DataOperator;
        }

        public bool DeleteData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            SourceDataOperator desOperator = GetAssicateOperator();
            if (desOperator == null)
            {
                return false;
            }
            long nStart = (long)(fltSampleFreq * dbStart);
            long nEnd = (long)Math.Ceiling(fltSampleFreq * dbEnd);
            return ProcessAllRecord(delegate(int nRead, byte[] buffer) { ProcessWriteData(desOperator, nStart, nEnd, nRead, buffer); });
        }

        public bool DeleteData(float fltSampleFreq, List<Start_End> lstStartEnd, Action<string> eventstring)
        {
            if (lstStartEnd == null || lstStartEnd.Count == 0 || GetAssicateOperator() == null)
            {
                return false;
            }
            return ProcessAllRecord(delegate(int nRead, byte[] buffer) { ProcessDeleteData(fltSampleFreq, lstStartEnd, nRead, buffer); });
        }

        /// <summary>
        /// 删除自己文件中的区间：保留的记录和文件头写到临时文件，再替换原文件
        /// </summary>
        public bool DeleteOwnData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            string strFilePath = m_DataOperator.DataFilePath;
            if (!File.Exists(strFilePath))
            {
                return false;
            }
            string strTempFile = Utility.GetTempFilePath(strFilePath);
            string strSuffix = Path.GetExtension(strFilePath);
            SourceDataOperator tempOperator = new SourceDataOperator();
            tempOperator.SetParam(m_SampleDataCollect, m_DataOperator.GetDataByteSize(), GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            tempOperator.OpenFile(Path.GetDirectoryName(strTempFile), Path.GetFileNameWithoutExtension(strTempFile), strSuffix, true, false, true);
            byte[] head = new byte[m_DataOperator.GetFileHeadSize()];
            m_DataOperator.ReadHeadData(head, 0, head.Length);
            tempOperator.WriteHeadData(0, head, 0, head.Length);
            tempOperator.SetFileHeadSize(head.Length);

            long nStart = (long)(fltSampleFreq * dbStart);
            long nEnd = (long)Math.Ceiling(fltSampleFreq * dbEnd);
            if (!ProcessAllRecord(delegate(int nRead, byte[] buffer) { ProcessWriteData(tempOperator, nStart, nEnd, nRead, buffer); }))
            {
                tempOperator.CloseFile();
                File.Delete(strTempFile);
                return false;
            }

            m_DataOperator.CloseFile();
            tempOperator.CloseFile();
            File.Copy(strTempFile, strFilePath, true);
            File.Delete(strTempFile);
            m_DataOperator.OpenFile(Path.GetDirectoryName(strFilePath), Path.GetFileNameWithoutExtension(strFilePath), strSuffix, false, false, true);
            return true;
        }

        public bool Intercept(float fltSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bInner, Action<string> eventstring)
        {
            SourceDataOperator desOperator = GetAssicateOperator();
            if (desOperator == null)
            {
                return false;
            }
            long nStart = (long)(fltSampleFreq * dbStart);
            long nEnd = (long)Math.Ceiling(fltSampleFreq * dbEnd);
            return ProcessAllRecord(delegate(int nRead, byte[] buffer) { ProcessInterceptData(desOperator, nStart, nEnd, nRead, buffer); });
        }

        public bool ResampleData(float fltSourFreq, float fltReSampleFreq, int nInstantIndex, double dbStart, double dbEnd,
            bool bAllInstant, bool bContinueSample, Action<string> eventstring)
        {
            if (GetAssicateOperator() == null)
            {
                return false;
            }
            long nStart = (long)(dbStart * fltSourFreq);
            long nEnd = (long)(dbEnd * fltSourFreq);
            double dbRatio = fltReSampleFreq / fltSourFreq;
            return ProcessAllRecord(delegate(int nRead, byte[] buffer) { ProcessResampleData(nStart, nEnd, dbRatio, nRead, buffer); });
        }
    }
}
