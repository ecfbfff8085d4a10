using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 从采集文件读一个通道原始值（换算前）的基类
    /// </summary>
    public abstract class FileReadCore
    {
        public TimeSignal m_TimeSignal;
        public SourceDataOperator m_DataOperator;

        /// <summary>
        /// 读[iStart, iStart+iCount)内的数据，返回读到的点数
        /// </summary>
        public abstract long ReadSerialData_Proxy(int nIndex, int nInstantIndex, long iStart, long iCount, ref double[] data);

        /// <summary>
        /// 按文件中实际存在的数据段读，每段一个数组
        /// </summary>
        public abstract long ReadSerialData_Section_Proxy(int nIndex, int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS, out List<double[]> lstData);

        protected double[] ToDouble(byte[] bytes, long nCount)
        {
            return ProcessStoreData.PickDataTodouble(m_TimeSignal.GetInstrumentType(), m_TimeSignal.GetTimeAttri().m_nDataType,
                1, 0, (int)nCount, bytes, 0);
        }
    }

    /// <summary>
    /// 多通道同频交错存储的文件
    /// </summary>
    public class FileReadCore_MultiChn : FileReadCore
    {
        public override long ReadSerialData_Proxy(int nIndex, int nInstantIndex, long iStart, long iCount, ref double[] data)
        {
            if (m_DataOperator == null)
            {
                data = new double[0];
                return 0;
            }
            byte[] bytes = null;
            int nRead = m_DataOperator.ReadSerialData(nIndex, nInstantIndex, iStart, iCount, ref bytes, 0);
            data = nRead > 0 ? ToDouble(bytes, nRead) : new double[0];
            return nRead;
        }

        public override long ReadSerialData_Section_Proxy(int nIndex, int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS, out List<double[]> lstData)
        {
            lstData = new List<double[]>();
            if (m_DataOperator == null || !m_DataOperator.GetExistDatSection(nInstantIndex, iStart, iCount, out lstPOS))
            {
                lstPOS = new List<DATAPOS>();
                return 0;
            }
            long nTotal = 0;
            List<DATAPOS> lstRead = new List<DATAPOS>();
            foreach (DATAPOS pos in lstPOS)
            {
                byte[] bytes = null;
                long nRead = m_DataOperator.ReadSerialData(nIndex, nInstantIndex, pos.nTotalDataPos, pos.nPerDataCount, ref bytes, 0);
                if (nRead <= 0)
                {
                    continue;
                }
                DATAPOS readPos = pos;
                readPos.nPerDataCount = nRead;
                lstRead.Add(readPos);
                lstData.Add(ToDouble(bytes, nRead));
                nTotal += nRead;
            }
            lstPOS = lstRead;
            return nTotal;
        }
    }

    /// <summary>
    /// 多频率（各通道采样率不同）存储的文件，原始字节按信号的存储类型换算
    /// </summary>
    public class FileReadCore_MultiJumpChn : FileReadCore
    {
        public override long ReadSerialData_Proxy(int nIndex, int nInstantIndex, long iStart, long iCount, ref double[] data)
        {
            byte[] bytes = null;
            int nRead = m_DataOperator == null ? 0 : m_DataOperator.ReadMultiFreqSerialData(nIndex, nInstantIndex, iStart, iCount, out bytes);
            data = nRead > 0 ? ToDouble(bytes, nRead) : new double[0];
            return nRead;
        }

        public override long ReadSerialData_Section_Proxy(int nIndex, int nInstantIndex, long iStart, long iCount, out List<DATAPOS> lstPOS, out List<double[]> lstData)
        {
            lstData = new List<double[]>();
            List<byte[]> lstBytes;
            if (m_DataOperator == null)
            {
                lstPOS = new List<DATAPOS>();
                return 0;
            }
            int nRead = m_DataOperator.ReadMultiFreqSerialData(nIndex, nInstantIndex, iStart, iCount, out lstPOS, out lstBytes);
            for (int i = 0; i < lstPOS.Count; i++)
            {
                lstData.Add(ToDouble(lstBytes[i], lstPOS[i].nPerDataCount));
            }
            return nRead;
        }
    }
}
