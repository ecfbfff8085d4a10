/*
 * Detects an open-circuit condition. Once a sample's time value exceeds 60, it checks whether the
 * voltage span over the most recent window of points stays below the allowed excursion. Each
 * voltage sample in the batch is pushed one at a time into a FloatSerialBuffer at a running
 * absolute position. The window is then read back into a flat array to find its minimum and
 * maximum. Init sizes the buffer to sampleFreq times 60 points and must run, directly or through
 * LoadLayOut, before CheckTrig; Clone gives the copy fresh buffers of the same size.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using Algorithm;
using System.Xml;

namespace DrateZa
{
    /// <summary>
    /// 开路探测
    /// </summary>
    public class OpenCircuitTrig : BaseTrig
    {
        #region 字段

        /// <summary>
        /// 秒
        /// </summary>
        private const int Second = 60;

        private const string Xml_ExcursionRate = "ExcursionRate";
        private const string Xml_SampleFreq = "SampleFreq";

        /// <summary>
        /// 波动比例:mV/s
        /// </summary>
        private float m_ExcursionRate;

        // 采样频率
        private float m_SampleFreq;

        // 计算总共到达的位置
        private long m_TotalStartPos;

        // 临时存在数组
        private float[] m_Temp;

        // 数据保持一定时间的缓存
        private FloatSerialBuffer m_SerialBuffer;

        // 缓存数据的点数
        private int m_BufferCount;

        // 数据缓冲区
        private float[] m_Buffer;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public OpenCircuitTrig()
        {
            m_TotalStartPos = 0;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        ///  <param name="excursionRate">波动比例:mV/s</param> 
        ///  <param name="sampleFreq">采样频率</param> 
        public void Init(float excursionRate, float sampleFreq)
        {
            m_ExcursionRate = excursionRate;
            m_SampleFreq = sampleFreq;

            // Example: a sampleFreq of 100 gives 6000 points, and a sampleFreq of 0 gives an empty
            // buffer.
            m_BufferCount = (int)(sampleFreq * Second);
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            m_SerialBuffer = new FloatSerialBuffer();
            m_SerialBuffer.Initial(m_BufferCount);

            m_Buffer = new float[m_BufferCount];
            // A one-element array lets CheckTrig feed the array-based AddMachineData one sample at
            // a time.
            m_Temp = new float[1];
        }
        #region 重写

        /// <summary>
        /// 探测类型
        /// </summary>
        public override TrigType TrigType
        {
            get { return TrigType.OpenCircuit; }
        }

        /// <summary>
        /// 是否需要电压数据
        /// </summary>
        public override bool IsNeedVolData
        {
            get { return true; }
        }

        /// <summary>
        /// 是否需要时间数据
        /// </summary>
        public override bool IsNeedTimeData
        {
            get { return true; }
        }

        /// <summary>
        /// 检查探测条件，是否达到了自己的要求
        /// </summary>
        /// <param name="serialStartPos">起始位置</param>
        /// <param name="serialDataCount">数据数量</param> 
        /// <param name="pos">真正探测的数据位置</param> 
        /// <param name="trigResult">探测结果</param> 
        public override bool CheckTrig(long serialStartPos, int serialDataCount,
            out long pos, ref TrigResult trigResult)
        {
            pos = 0;

            if (m_TimerData == null || m_VolData == null)
            {
                return false;
            }

            if (m_TimerData.Length < serialDataCount
                || m_VolData.Length < serialDataCount)
            {
                return false;
            }

            bool hasFindTrig = false;
            for (int i = 0; i < serialDataCount; i++)
            {
                // Each sample is appended at m_TotalStartPos, which keeps counting across batches,
                // so the buffer sees one continuous series.
                m_Temp[0] = m_VolData[i];

                // 记录Buffer
                m_SerialBuffer.AddMachineData(m_TotalStartPos, 1, m_Temp, 0);

                // 时间要取部分进行分析
                if (m_TimerData[i] > Second)
                {
                    // 防止计算时，到达数据点起始部分
                    long dataStartPos = m_TotalStartPos - m_BufferCount + 1;
                    // The window covers the m_BufferCount points that end at the current one. With
                    // a 6000-point buffer at position 10000 it starts at 4001; at position 3000,
                    // the start of -2999 is clamped to 0.
                    if (dataStartPos < 0)
                    {
                        dataStartPos = 0;
                    }

                    List<Algorithm.DATAPOS> lstDataPos;

                    // The window can come back as several DATAPOS segments; a false result skips
                    // the check for this sample.
                    bool isSucceeded = m_SerialBuffer.GetDataList(dataStartPos, m_BufferCount, out lstDataPos);

                    if (isSucceeded)
                    {
                        // Every contiguous segment is copied in order, so a wrapped window is
                        // read whole.
                        int copiedCount = 0;
                        foreach (Algorithm.DATAPOS dataPos in lstDataPos)
                        {
                            long totalDataPos = dataPos.nTotalDataPos;
                            long nPerDataCount = dataPos.nPerDataCount;
                            m_SerialBuffer.GetBuffer(totalDataPos, nPerDataCount, m_Buffer, copiedCount);
                            copiedCount += (int)nPerDataCount;
                        }

                        // If nothing is copied, the span stays 1, so the trigger then fires only
                        // when m_ExcursionRate is above 1.
                        float minValue = 0;
                        float maxValue = 1;

                        // Only copiedCount entries are scanned, so values left past that point by
                        // earlier windows are not counted.
                        for (int j = 0; j < copiedCount; j++)
                        {
                            float value = m_Buffer[j];
                            if (j == 0)
                            {
                                minValue = value;
                                maxValue = value;
                            }
                            else
                            {
                                if (value > maxValue)
                                {
                                    maxValue = value;
                                }

                                if (value < minValue)
                                {
                                    minValue = value;
                                }
                            }
                        }

                        float testValue = Math.Abs(maxValue - minValue);
                        // The comparison is strict: a span equal to m_ExcursionRate does not
                        // trigger. The break also skips the m_TotalStartPos increment for the
                        // triggering sample.
                        if (testValue < m_ExcursionRate)
                        {
                            hasFindTrig = true;
                            pos = i;

                            // 找到开路
                            break;
                        }
                    }
                }

                // 到达新位置
                m_TotalStartPos++;
            }

            if (hasFindTrig)
            {
                // pos is the index within this batch, and the voltage is divided by 1000 as
                // CyclicPolarizationTrig does.
                trigResult.TrigVol = m_VolData[pos] / 1000;
            }

            return hasFindTrig;
        }
        #endregion

        #region 克隆

        /// <summary>
        /// 克隆
        /// </summary>
        public override BaseTrig Clone()
        {
            // base.Clone copies every field and clears the data arrays. The copy would otherwise
            // share the original's buffers, so Init allocates new ones sized by the copied
            // m_BufferCount; m_TotalStartPos is copied unchanged.
            BaseTrig tempTrig = base.Clone();

            OpenCircuitTrig trig = tempTrig as OpenCircuitTrig;

            trig.Init();

            return tempTrig;
        }

        /// <summary>
        ///  释放资源
        /// </summary>
        public override void Dispose()
        {
            // Until Init runs again, setting data and calling CheckTrig would reach the null
            // buffers.
            base.Dispose();

            m_SerialBuffer = null;
            m_Buffer = null;
            m_Temp = null;
        }
        #endregion 克隆

        public override void SaveLayOut(XmlElement element)
        {
            //波动比例:mV/s
            ExtFun.AddChild(element, Xml_ExcursionRate, m_ExcursionRate);

            // 采样频率
            ExtFun.AddChild(element, Xml_SampleFreq, m_SampleFreq);
        }

        public override void LoadLayOut(XmlNode node)
        {
            //波动比例:mV/s
            float excursionRate = 0;
            ExtFun.GetValue(node, Xml_ExcursionRate, ref excursionRate);

            // 采样频率
            float sampleFreq = 0;
            ExtFun.GetValue(node, Xml_SampleFreq, ref sampleFreq);

            // Init reallocates the buffers for the loaded settings, but m_TotalStartPos is not
            // reset here.
            Init(excursionRate, sampleFreq);
        }
    }
}
