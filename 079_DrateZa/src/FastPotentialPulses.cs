/*
 * Replays a repeating sequence of voltage steps onto measured data, where each step pairs a
 * voltage expression with a duration and the sequence repeats for a set number of cycles. The
 * constructor lays the steps of all cycles end to end as time windows. DealData maps each point's
 * relative time to a step and passes that point's voltage to a potentiostatic algorithm, which is
 * created again only when the step changes. The step lists and cycle count go to XML in SaveLayOut
 * and come back from LoadLayOut as a tuple in constructor order.
 */
namespace DrateZa
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using ObdeVio;

    internal class FastPotentialPulses : FakeInfo
    {
        private const string Xml_VolValues = "VolValues";
        private const string Xml_VolTimes = "VolTimes";
        private const string Xml_CycleCount = "CycleCount";

        private int m_CycleCount;
        private List<string> m_lstVol;
        private List<float> m_lstTime;
        /// <summary>
        /// One (step index, start, end) entry for every step of every cycle, with the end times
        /// running on cumulatively from 0.
        /// </summary>
        private List<Tuple<int, float, float>> m_lstPlusTime;
        /// <summary>
        /// Step currently served by m_CurrentAlg; -1 means no point has matched a window yet.
        /// </summary>
        private int m_StepIndex;
        private PotentiostaticAlg m_CurrentAlg;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FastPotentialPulses(int experimentIndex, List<string> lstVol, List<float> lstTime, int cycleCount)
            : base(experimentIndex)
        {
            m_lstVol = new List<string>();
            m_lstTime = new List<float>();
            m_lstPlusTime = new List<Tuple<int, float, float>>();

            m_lstVol.AddRange(lstVol);
            m_lstTime.AddRange(lstTime);

            float startTime = 0;
            // Example: times [2, 3] and cycleCount 3 give windows ending at 2, 5, 7, 10, 12 and
            // 15, with step indices 0, 1, 0, 1, 0 and 1. Zero cycles produce no windows.
            for (int cyclecount = 0; cyclecount < cycleCount; cyclecount++)
            {
                for (int i = 0; i < lstTime.Count; i++)
                {
                    float endTime = startTime + lstTime[i];
                    Tuple<int, float, float> tuple = new Tuple<int, float, float>(i, startTime, endTime);
                    m_lstPlusTime.Add(tuple);
                    startTime = endTime;
                }
            }

            m_CurrentAlg = null;
            m_StepIndex = -1;
            m_CycleCount = cycleCount;
        }

        /// <summary>
        /// 获取时间对应的序号
        /// </summary>
        private int GetStepIndex(float time)
        {
            // Returns the step of the first window with start < time <= end, or -1. A time exactly
            // at 0, below 0, or beyond the final end finds nothing.
            int nStepIndex = -1;
            for (int i = 0; i < m_lstPlusTime.Count; i++)
            {
                int stepIndex = m_lstPlusTime[i].Item1;
                float stepStartTime = m_lstPlusTime[i].Item2;
                float stepEndTime = m_lstPlusTime[i].Item3;

                if (time > stepStartTime && time <= stepEndTime)
                {
                    nStepIndex = stepIndex;
                    break;
                }
            }

            return nStepIndex;
        }

        /// <summary>
        /// 修正该索引范围的Vol和Cur值
        /// </summary>
        public override void DealData(long startIndex, int dataCount, float startTime, float[] lstTime, ref float[] lstVol, ref float[] lstCurrent)
        {
            for (int i = 0; i < dataCount; i++)
            {
                // Shifts the point's time so that startTime becomes 0 on the step timeline.
                float time = lstTime[i] - startTime;
                int nStepIndex = GetStepIndex(time);
                if (nStepIndex != -1)
                {
                    // Because only the step number is compared, a pattern of one step never
                    // rebuilds the algorithm between cycles. The stored index carries over to the
                    // next DealData call.
                    if (m_StepIndex != nStepIndex)
                    {
                        m_StepIndex = nStepIndex;

                        // m_lstVol needs an entry for each step index produced by the time list.
                        m_CurrentAlg = PotentiostaticAlgFactroy.CreatePotentiostaticAlg(m_lstVol[nStepIndex]);
                    }

                    if (m_CurrentAlg != null)
                    {
                        // Applies the algorithm to the single voltage point at index i.
                        m_CurrentAlg.DealData(1, i, ref lstVol);
                    }
                }
            }
        }

        /// <summary>
        /// 处理模式
        /// </summary>
        public override FakeType FakeType
        {
            get { return FakeType.FastPotentialPulses; }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        public override FakeInfo Clone()
        {
            // The voltage and time lists get fresh copies. The clone shares the m_lstPlusTime list
            // object and keeps the copied step index and algorithm field. Copying runs over the
            // voltage list's count and reads times at the same indices.
            FastPotentialPulses fake = (FastPotentialPulses)this.MemberwiseClone();

            fake.m_lstVol = new List<string>();
            fake.m_lstTime = new List<float>();

            for (int i = 0; i < m_lstVol.Count; i++)
            {
                fake.m_lstVol.Add(m_lstVol[i]);
                fake.m_lstTime.Add(m_lstTime[i]);
            }

            return fake;
        }

        /// <summary>
        /// 保存布局
        /// </summary>
        public override void SaveLayOut(XmlElement element)
        {
            base.SaveLayOut(element);

            string strValues = FakeInfo.ConvertToString(m_lstVol);
            ExtFun.AddChild(element, Xml_VolValues, strValues);

            string strTimes = FakeInfo.ConvertToString(m_lstTime);
            ExtFun.AddChild(element, Xml_VolTimes, strTimes);

            ExtFun.AddChild(element, Xml_CycleCount, m_CycleCount);
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        new public static object LoadLayOut(XmlNode node)
        {
            string values = "";
            ExtFun.GetValue(node, Xml_VolValues, ref values);
            List<string> lstVols = FakeInfo.ConvertToListString(values);

            string volTimes = "";
            ExtFun.GetValue(node, Xml_VolTimes, ref volTimes);
            List<float> lstTimes = FakeInfo.ConvertToListFloat(volTimes);

            // Starts at 1 before the read.
            int cycleCount = 1;
            ExtFun.GetValue(node, Xml_CycleCount, ref cycleCount);

            // The values are ordered as the constructor takes them after the experiment index.
            return new Tuple<List<string>, List<float>, int>(lstVols, lstTimes, cycleCount);
        }
    }
}
