/*
 * Replays a repeating sequence of current steps onto measured data, where each step has a current
 * expression and a duration and the whole sequence repeats for a set number of cycles. The
 * constructor unrolls the steps over every cycle into a table of time windows. DealData finds each
 * point's window from its time relative to a start time, then passes that single point to a
 * galvanostatic algorithm, which is rebuilt whenever the step changes. SaveLayOut writes the step
 * lists and cycle count to XML, and LoadLayOut reads them back as a tuple shaped like the
 * constructor's arguments after the experiment index.
 */
namespace DrateZa
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using ObdeVio;

    internal class FastGalvanoPulses : FakeInfo
    {
        private const string Xml_CurrentValues = "CurrentValues";
        private const string Xml_CurrentTimes = "CurrentTimes";
        private const string Xml_CycleCount = "CycleCount";

        private int m_CycleCount;
        private List<string> m_lstCurrent;
        private List<float> m_lstTime;
        /// <summary>
        /// Unrolled timeline with one (step index, start, end) entry per step per cycle. Times
        /// accumulate from 0 across all cycles.
        /// </summary>
        private List<Tuple<int, float, float>> m_lstPlusTime;
        /// <summary>
        /// Step whose algorithm is held in m_Alg; it is -1 until a point first falls inside a
        /// window.
        /// </summary>
        private int m_StepIndex;
        private GalvanostaicAlg m_Alg;
    
        /// <summary>
        /// 构造函数
        /// </summary>
        public FastGalvanoPulses(int experimentIndex, List<string> lstCurrent, List<float> lstTime, int cycleCount)
            : base(experimentIndex)
        {
            m_lstCurrent = new List<string>();
            m_lstTime = new List<float>();
            m_lstPlusTime = new List<Tuple<int, float, float>>();

            m_lstCurrent.AddRange(lstCurrent);
            m_lstTime.AddRange(lstTime);

            float startTime = 0;
            // Example: step times [0.5, 1.0] with cycleCount 2 give (0,0,0.5), (1,0.5,1.5),
            // (0,1.5,2.0) and (1,2.0,3.0). A cycleCount of 0 or an empty time list leaves the
            // table empty, so DealData skips every point.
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

            m_Alg = null;
            m_StepIndex = -1;
            m_CycleCount = cycleCount;
        }

        /// <summary>
        /// 获取时间对应的序号
        /// </summary>
        private int GetStepIndex(float time)
        {
            // Linear scan for the first window where start < time <= end. Because the start is
            // exclusive, a time of 0 or below returns -1, and so does any time past the last
            // window. The result is the step within the pattern, not the cycle.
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
                // Makes the time relative to startTime so it lines up with the table, which begins
                // at 0.
                float time = lstTime[i] - startTime;
                int nStepIndex = GetStepIndex(time);
                if (nStepIndex!=-1)
                {
                    // Only the step index is compared. A single-step pattern therefore keeps one
                    // algorithm through all cycles, while going from the last step of one cycle to
                    // step 0 of the next builds a new one. m_StepIndex survives between calls, so
                    // a batch that continues the same step reuses the existing algorithm.
                    if (m_StepIndex !=nStepIndex)
                    {
                        m_StepIndex = nStepIndex;

                        // Every step index in the time list needs a matching entry in
                        // m_lstCurrent.
                        m_Alg = GalvanostaicAlgFactroy.CreateGalvanostaicAlg(m_lstCurrent[nStepIndex]);                       
                    }

                    if (m_Alg != null)
                    {
                         // Handles one point only, at position i of the current array.
                         m_Alg.DealData(1, i, ref lstCurrent);
                    }
                }
            }
        }
        /// <summary>
        /// 处理模式
        /// </summary>
        public override FakeType FakeType
        {
            get { return FakeType.FastGalvanoPulses; }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        public override FakeInfo Clone()
        {
            // The current and time lists are rebuilt for the copy. m_lstPlusTime stays the same
            // List object for both instances, and m_StepIndex and m_Alg keep the values copied
            // from this one. The loop reads m_lstTime using the current list's indices, so there
            // must be at least as many times as currents.
            FastGalvanoPulses fake = (FastGalvanoPulses)this.MemberwiseClone();
            fake.m_lstCurrent = new List<string>();
            fake.m_lstTime = new List<float>();
            for (int i = 0; i < m_lstCurrent.Count; i++)
            {
                fake.m_lstCurrent.Add(m_lstCurrent[i]);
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

            string values = FakeInfo.ConvertToString(m_lstCurrent);
            ExtFun.AddChild(element, Xml_CurrentValues, values);

            string times = FakeInfo.ConvertToString(m_lstTime);
            ExtFun.AddChild(element, Xml_CurrentTimes, times);

            ExtFun.AddChild(element, Xml_CycleCount, m_CycleCount);
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        new public static object LoadLayOut(XmlNode node)
        {
            string values = "";
            ExtFun.GetValue(node, Xml_CurrentValues, ref values);
            List<string> lstValues = FakeInfo.ConvertToListString(values);

            string volTimes = "";
            ExtFun.GetValue(node, Xml_CurrentTimes, ref volTimes);
            List<float> lstTimes = FakeInfo.ConvertToListFloat(volTimes);

            // Starts at 1 before the read.
            int cycleCount = 1;
            ExtFun.GetValue(node, Xml_CycleCount, ref cycleCount);

            // The tuple order matches the constructor's list, time and cycle arguments.
            return new Tuple<List<string>, List<float>, int>(lstValues, lstTimes, cycleCount);
        }
    }
}
