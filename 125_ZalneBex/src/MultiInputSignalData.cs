/*
 * Holds one computed result slice for one reference/response pair at one block: the block index,
 * the pair label and the float data that SetFRFData fills and stores in MultiInputSignalHelper's
 * result lists.
 */
using System;
using Algorithm;
namespace ZalneBex
{
    /// <summary>
    /// 同时参考响应数据
    /// </summary>
    public sealed class MultiInputSignalData
    {
        /// <summary>
        /// In MultiInputSignalHelper this receives the buffer block index the data was computed
        /// from.
        /// </summary>
        private int m_CalcIndex = 0;
        /// <summary>
        /// Filled by SetFRFData as "refSerial_respSerial".
        /// </summary>
        private string m_SingleNum = String.Empty;
        /// <summary>
        /// Starts as an empty array rather than null.
        /// </summary>
        private float[] m_DataArray = new float[0];

        /// <summary>
        /// 构造函数
        /// </summary>
        public MultiInputSignalData()
        {

        }

        /// <summary>
        /// 获取设置 计算点索引
        /// </summary>
        public int CalcIndex
        {
            get { return m_CalcIndex; }
            set { m_CalcIndex = value; }
        }

        /// <summary>
        /// 获取设置 测点对
        /// </summary>
        public string SingleNum
        {
            get { return m_SingleNum; }
            set { m_SingleNum = value; }
        }

        /// <summary>
        /// 获取设置 计算点数据
        /// </summary>
        public float[] DataArray
        {
            get { return m_DataArray; }
            set { m_DataArray = value; }
        }
    }
}
