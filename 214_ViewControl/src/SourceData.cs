/*
 * Accumulates float samples in a FloatSerialBuffer and returns them as one array. Initial sizes
 * the buffer, FillData appends each non-empty array at the running count, Reset empties both, and
 * ReadData copies back the first section the buffer reports.
 */
using Algorithm;
using System.Collections.Generic;

namespace ViewControl
{
    class SourceData
    {
        private FloatSerialBuffer m_SerialBuffer;
        private int m_DataCount;

        public SourceData()
        {
            m_SerialBuffer = new FloatSerialBuffer();
        }

        public void Initial(int dataCount)
        {
            m_SerialBuffer.Initial(dataCount);
        }

        public void Reset()
        {
            m_DataCount = 0;
            m_SerialBuffer.Reset();
        }

        public void FillData(float[] newData)
        {
            if (newData != null && newData.Length > 0)
            {
                m_SerialBuffer.AddMachineData(m_DataCount, newData.Length, newData, 0);
                // m_DataCount is the next write position, so after arrays of 100 and 50 values it
                // is 150.
                m_DataCount += newData.Length;
            }
        }

        /// <summary>
        /// 获取最新一段数据
        /// </summary>
        public float[] ReadData()
        {
            float[] dat = new float[0];
            List<DATAPOS> list;
            bool issuccess = m_SerialBuffer.GetDataList(0, m_DataCount, out list);
            // When GetDataList fails, an empty array is returned.
            if (!issuccess)
            {
                return dat;
            }
            long pos = list[0].nTotalDataPos;
            long count = list[0].nPerDataCount;          
            dat = new float[count];
            m_SerialBuffer.GetBuffer(pos, count, dat, 0);
            return dat;
        }
    }
}
