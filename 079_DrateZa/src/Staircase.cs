/*
 * Overwrites data points with staircase values that come from start and end levels split into
 * segments. The Staircase constructor groups consecutive segments that share a group index. Each
 * StaircaseGroup then turns its segments into StaircaseModel entries, laid end to end over data
 * indices from 0. DealData maps each absolute data index to its model, builds a staircase
 * algorithm when the model changes, and writes the value for the index's offset through FillData.
 * GalvanoStaircase overrides FillData to write current and PotentialStaircase to write voltage. A
 * model is dropped from the list once its last index has been processed.
 */
namespace DrateZa
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using ObdeVio;

    /// <summary>
    /// 阶梯线分组
    /// </summary>
    internal class StaircaseGroup
    {
        public int m_GroupIndex;
        public List<float> m_lstStartValue;
        public List<float> m_lstEndValue;

        /// <summary>
        /// Step height for single segments and for the first segment of a pair.
        /// </summary>
        float m_StepHeight;

        /// <summary>
        /// 数据量
        /// </summary>
        int m_TotalDataCount;

        public StaircaseGroup(int groupIndex, float startValue, float endValue, float stepHeight, int totalCount)
        {
            m_lstStartValue = new List<float>();
            m_lstEndValue = new List<float>();
            m_GroupIndex = groupIndex;
            m_StepHeight = stepHeight;
            m_TotalDataCount = totalCount;
            Add(startValue, endValue);
        }

        public void Add(float startValue, float endValue)
        {
            m_lstStartValue.Add(startValue);
            m_lstEndValue.Add(endValue);
        }

        /// <summary>
        /// Adds models for a group of one or two segments, moving dataStartIndex and modelIndex
        /// past each one. A group with three or more segments adds nothing.
        /// </summary>
        public void FillStaircaseModel(ref List<StaircaseModel> lstModel, ref long dataStartIndex, ref int modelIndex)
        {
            if (m_lstStartValue.Count == 1)
            {
                float startValue = m_lstStartValue[0];
                float endValue = m_lstEndValue[0];
                int dataCount =  CountHelper.GetStaircaseLinearCount(startValue, endValue, m_StepHeight);             
                lstModel.Add(CreateModel(modelIndex, startValue, endValue, m_StepHeight, dataStartIndex, dataCount));
                dataStartIndex += dataCount;
                modelIndex++;
                return;
            }
        
            if (m_lstStartValue.Count == 2)
            {
                //计算总共数据量
                int totalCount;
                // A count of 0 means none was given. The total is then computed from the first
                // start, the second end and the second start.
                if (m_TotalDataCount == 0)
                {
                    totalCount = CountHelper.GetStaircaseCyclicCount(m_lstStartValue[0], m_lstEndValue[1], m_lstStartValue[1], m_StepHeight);
                }
                else
                {
                    totalCount = m_TotalDataCount;
                }
        
                //计算第一段的数据量
                int firstCount = CountHelper.GetStaircaseLinearCount(m_lstStartValue[0], m_lstEndValue[0], m_StepHeight);
        
                //计算第二段数据量
                int secondCount = totalCount - firstCount;
        
                lstModel.Add(CreateModel(modelIndex, m_lstStartValue[0], m_lstEndValue[0], m_StepHeight, dataStartIndex, firstCount));
                modelIndex++;
                dataStartIndex += firstCount;
                //计算第二段的步长
                float stepHeight;
                // The second segment's step is rescaled to fit its point count. Example: going
                // from 0.5 to 0 over 6 points gives 0.5 / 5 * 1000 = 100. With one point or fewer
                // the step is 0.
                if ((secondCount - 1) >= 1)
                {
                    stepHeight = Math.Abs(m_lstStartValue[1] - m_lstEndValue[1]) / (secondCount - 1)*1000 ; 
                }
                else
                {
                    stepHeight = 0;
                }
        
                lstModel.Add(CreateModel(modelIndex, m_lstStartValue[1], m_lstEndValue[1], stepHeight, dataStartIndex, secondCount));
                modelIndex++;
                dataStartIndex += secondCount;
            }
        }
        private StaircaseModel CreateModel(int modelIndex, float startValue, float endValue, float stepHeight, long dataStartIndex, int dataCount)
        {
            return new StaircaseModel() 
            { 
                ModelIndex = modelIndex,
                StartValue = startValue, 
                EndValue = endValue,  
                StepHeight = stepHeight, 
                StartDataIndex = dataStartIndex, 
                DataCount = dataCount 
            };
        }
    }

    /// <summary>
    /// 阶梯线
    /// </summary>
    internal abstract class Staircase : FakeInfo
    {
        private const string Xml_StartValues = "StartValues";
        private const string Xml_EndValues = "EndValues";
        private const string Xml_GroupIndexs = "GroupIndexs";
        private const string Xml_StepHeight = "StepHeight";
        private const string Xml_TotalDataCount = "TotalDataCount";

        private List<float> m_lstStartValue;
        private List<float> m_lstEndValue;
        private List<int> m_lstGroupIndex;
        private List<int> m_lstTotalDataCount;
        private float m_StepHeight;
        private List<StaircaseModel> m_lstModel;
        private int m_CurrentModelIndex;
        private StaircaseAlg m_Alg;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Staircase(int experimentIndex, 
            List<float> lstStartValue, 
            List<float> lstEndValue,
            List<int> lstGroupIndex,
            float stepHeight,
            List<int> lstTotalCount)
            : base(experimentIndex)
        {
            m_lstStartValue = new List<float>();
            m_lstStartValue.AddRange(lstStartValue);

            m_lstEndValue = new List<float>();
            m_lstEndValue.AddRange(lstEndValue);

            m_lstGroupIndex = new List<int>();
            m_lstGroupIndex.AddRange(lstGroupIndex);

            m_StepHeight = stepHeight;

            m_lstTotalDataCount = new List<int>();
            m_lstTotalDataCount.AddRange(lstTotalCount);

            m_CurrentModelIndex = -1;
            m_Alg = null;

            //将电压分为一组，相同组的放在同一个model里
            StaircaseGroup curModel = null;
            List<StaircaseGroup> lstGroupModel = new List<StaircaseGroup>();

            for (int i = 0; i < lstStartValue.Count; i++)
            {
                float startValue = lstStartValue[i];
                float endValue = lstEndValue[i];
                int groupIndex = lstGroupIndex[i];
                int totalCount = 0;
                // The total-count list may be shorter than the segment list. A missing entry
                // counts as 0, which makes a two-segment group use the computed count. lstEndValue
                // and lstGroupIndex need an entry for every start value.
                if (lstTotalCount.Count > i)
                {
                    totalCount = lstTotalCount[i];
                }

                if (curModel == null)
                {
                    curModel = new StaircaseGroup(groupIndex, startValue, endValue, stepHeight, totalCount);
                }
                else
                {
                    if (curModel.m_GroupIndex != groupIndex)
                    {
                        lstGroupModel.Add(curModel);
                        curModel = new StaircaseGroup(groupIndex, startValue, endValue, stepHeight, totalCount);
                    }
                    else
                    {
                        curModel.Add(startValue, endValue);
                    }
                }
            }

            if (curModel != null)
            {
                lstGroupModel.Add(curModel);
            }

            //形成model
            long dataStartIndex = 0;
            int modelIndex = 0;

            m_lstModel = new List<StaircaseModel>();

            for (int i = 0; i < lstGroupModel.Count; i++)
            {
                StaircaseGroup staircaseModel = lstGroupModel[i];
                staircaseModel.FillStaircaseModel(ref m_lstModel, ref dataStartIndex, ref modelIndex);
            }
        }

        /// <summary>
        /// 查找Stairscase索引
        /// </summary>
        private int FindStaircaseModel(long dataIndex)
        {
            // Returns the model's position in the list, not its ModelIndex. The two differ once
            // models have been removed, which is why DealData compares ModelIndex.
            int nStaircaseIndex = -1;
            for (int i = 0; i < m_lstModel.Count; i++)
            {
                StaircaseModel staircaseData = m_lstModel[i];
                long startIndex = staircaseData.StartDataIndex;
                long endIndex = startIndex + staircaseData.DataCount;
                // The range is half-open. Example: StartDataIndex 10 with DataCount 5 covers
                // indices 10 to 14.
                if (dataIndex >= startIndex && dataIndex < endIndex)
                {
                    nStaircaseIndex = i;
                    break;
                }
            }

            return nStaircaseIndex;
        }

        /// <summary>
        /// 修正该索引范围的Vol和Cur值
        /// </summary>
        public override void DealData(long startIndex, int dataCount, float startTime, float[] time, ref float[] lstVol, ref float[] lstCurrent)
        {
            //遍历每个点，在范围该点是否有对应的StaircaseModel。
            for (int i = 0; i < dataCount; i++)
            {
                // Absolute index of this point across all batches.
                long dataIndex = startIndex + i;
                int nStaircaseIndex = FindStaircaseModel(dataIndex);
                if (nStaircaseIndex != -1)
                {
                    StaircaseModel staircaseData = m_lstModel[nStaircaseIndex];
                    long startDataIndex = staircaseData.StartDataIndex;
                    long totalDataCount = staircaseData.DataCount;

                    // The algorithm is rebuilt only when the model changes, so a model spread over
                    // several batches keeps one algorithm.
                    if (m_CurrentModelIndex == -1 || m_CurrentModelIndex != staircaseData.ModelIndex)
                    {
                        //StaircaseAlg
                        m_Alg = StaircaseAlgFactroy.CreateStaircaseAlg(staircaseData.StartValue, staircaseData.EndValue, staircaseData.StepHeight);
                        m_CurrentModelIndex = staircaseData.ModelIndex;
                    }

                    // Reaching the model's last index removes it, so later calls can no longer
                    // match its indices. Data indices are expected to keep advancing from call to
                    // call. The local staircaseData still holds the model for the current point.
                    if (dataIndex >= startDataIndex + totalDataCount - 1)
                    {
                        m_lstModel.RemoveAt(nStaircaseIndex);
                    }

                    if (m_Alg != null)
                    {
                        // Offset within the model. Example: StartDataIndex 10 and data index 12
                        // give 2, and the value is written at batch position i.
                        int curIndex = (int)(dataIndex - startDataIndex);
                        float value = m_Alg.GetStaircaseValue(curIndex);
                        FillData(i, value, ref lstVol, ref lstCurrent);
                    }
                }
            }
        }

        /// <summary>
        /// 补充数据
        /// </summary>
        protected abstract void FillData(int index, float fillValue, ref float[] lstVol, ref float[] lstCurrent);

        /// <summary>
        /// 克隆
        /// </summary>
        public override FakeInfo Clone()
        {
            // Fields not rebuilt below, including m_StepHeight, m_CurrentModelIndex and m_Alg,
            // keep the values MemberwiseClone gave them.
            Staircase fake = (Staircase)this.MemberwiseClone();

            fake.m_lstStartValue = new List<float>();
            fake.m_lstEndValue = new List<float>();
            fake.m_lstModel = new List<StaircaseModel>();
            fake.m_lstGroupIndex = new List<int>();
            fake.m_lstTotalDataCount = new List<int>();

            for (int i = 0; i < m_lstStartValue.Count; i++)
            {
                fake.m_lstStartValue.Add(m_lstStartValue[i]);
                fake.m_lstEndValue.Add(m_lstEndValue[i]);
                // Indexes the model list with the segment index. The model list is never longer
                // than the segment list, so every remaining model is copied.
                if (m_lstModel.Count > i)
                {
                    fake.m_lstModel.Add(m_lstModel[i]);
                }
                fake.m_lstGroupIndex.Add(m_lstGroupIndex[i]);
                if (m_lstTotalDataCount.Count > i)
                {
                    // The copy's total-count list is only as long as the original's.
                    fake.m_lstTotalDataCount.Add(m_lstTotalDataCount[i]);
                }
            }

            return fake;
        }

        /// <summary>
        /// 保存布局
        /// </summary>
        public override void SaveLayOut(XmlElement element)
        {
            base.SaveLayOut(element);

            string values = FakeInfo.ConvertToString(m_lstStartValue);
            ExtFun.AddChild(element, Xml_StartValues, values);

            string times = FakeInfo.ConvertToString(m_lstEndValue);
            ExtFun.AddChild(element, Xml_EndValues, times);

            string groupIndexs = FakeInfo.ConvertToString(m_lstGroupIndex);
            ExtFun.AddChild(element, Xml_GroupIndexs, groupIndexs);

            // Saved as a single value; every other field is a list converted to a string.
            ExtFun.AddChild(element, Xml_StepHeight, m_StepHeight);

            string totalCounts = FakeInfo.ConvertToString(m_lstTotalDataCount);
            ExtFun.AddChild(element, Xml_TotalDataCount, totalCounts);
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        new public static object LoadLayOut(XmlNode node)
        {
            string startValues = "";
            ExtFun.GetValue(node, Xml_StartValues, ref startValues);
            List<float> lstStartValues = FakeInfo.ConvertToListFloat(startValues);

            string endValues = "";
            ExtFun.GetValue(node, Xml_EndValues, ref endValues);
            List<float> lstEndValues = FakeInfo.ConvertToListFloat(endValues);

            string groupIndexs = "";
            ExtFun.GetValue(node, Xml_GroupIndexs, ref groupIndexs);
            List<int> lstGroupIndexs = FakeInfo.ConvertToListInt(groupIndexs);

            // Starts at 1 before the read.
            float stepHeight = 1;
            ExtFun.GetValue(node, Xml_StepHeight, ref stepHeight);

            string totalCounts = "";
            ExtFun.GetValue(node, Xml_TotalDataCount, ref totalCounts);
            List<int> lstTotalCounts = FakeInfo.ConvertToListInt(totalCounts);

            // The element order matches the constructor after the experiment index, so callers can
            // pass the items straight through.
            Tuple<List<float>, List<float>, List<int>, float, List<int>> tuple =
                new Tuple<List<float>, List<float>, List<int>, float, List<int>>(
                    lstStartValues, lstEndValues, lstGroupIndexs, stepHeight, lstTotalCounts);

            return tuple;
        }
    }

    /// <summary>
    /// Galvanostatic模式阶梯线
    /// </summary>
    internal class GalvanoStaircase : Staircase
    {
        public GalvanoStaircase(int experimentIndex,
            List<float> lstStartValue,
            List<float> lstEndValue,
            List<int> lstGroupIndex,
            float stepHeight,
            List<int> lstTotalDataCount)
            : base(experimentIndex, lstStartValue, lstEndValue, lstGroupIndex, stepHeight, lstTotalDataCount)
        {

        }

        /// <summary>
        /// 处理模式
        /// </summary>
        public override FakeType FakeType
        {
            get { return FakeType.GalvanoStaircase; }
        }

        /// <summary>
        /// Only the current array is written; voltage stays as measured.
        /// </summary>
        protected override void FillData(int index, float fillValue, ref float[] lstVol, ref float[] lstCurrent)
        {
            lstCurrent[index] = fillValue;
        }
    }

    /// <summary>
    /// Potential模式阶梯线
    /// </summary>
    internal class PotentialStaircase : Staircase
    {
        public PotentialStaircase(int experimentIndex,
            List<float> lstStartValue,
            List<float> lstEndValue,
            List<int> lstGroupIndex,
            float stepHeight,
            List<int> lstTotalDataCount)
            : base(experimentIndex, lstStartValue, lstEndValue, lstGroupIndex, stepHeight, lstTotalDataCount)
        {

        }

        /// <summary>
        /// 处理模式
        /// </summary>
        public override FakeType FakeType
        {
            get { return FakeType.PotentialStaircase; }
        }

        /// <summary>
        /// Only the voltage array is written; current stays as measured.
        /// </summary>
        protected override void FillData(int index, float fillValue, ref float[] lstVol, ref float[] lstCurrent)
        {
            lstVol[index] = fillValue;
        }
    }
}
