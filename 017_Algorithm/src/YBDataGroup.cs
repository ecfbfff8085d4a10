/*
 * Holds one shared set of YBData analysis settings for a group and keeps each YBDataAlgorithm in
 * the group in step with it. New groups copy a static template if one is set. Every setter writes
 * to the group's own parameter object first and then pushes the value to each algorithm.
 * Algorithms made later start from a clone of those group settings, so they inherit whatever was
 * set before. The settings are saved and loaded as a "YBDataParam" XML child. Source-signal
 * linking and lookup go through the first algorithm.
 */
using System.Collections.Generic;
using System.Xml;
using FlowDesigner;


namespace Algorithm
{
    public class YBDataGroup : Group
    {
        /// <summary>
        /// Fallback sample rate, used by GetSampleFreq only while the group has no algorithms.
        /// </summary>
        public const float SAMPLEFREQ = 1000;

        /// <summary>
        /// This group's own settings; each algorithm holds a separate clone, and the setters below
        /// keep them matched.
        /// </summary>
        public YBDataParam m_Param;
        /// <summary>
        /// Template for new groups. When set, each constructor clones it, so later changes to the
        /// template don't reach groups already built.
        /// </summary>
        public static YBDataParam m_StaticParam;

        /// <summary>
        /// 构造函数
        /// </summary>
        public YBDataGroup()
        {
            if (m_StaticParam != null)
            {
                m_Param = m_StaticParam.Clone();
            }
            else
            {
                m_Param = new YBDataParam();
            }
            // Group type 35 matches the only type id CreateDHAlgorithm accepts.
            m_GroupType = 35;

            m_GroupName = "YBData";
        }

        #region 属性访问
        public void SetW1(double val)
        {
            // Stored in the group first so algorithms created later by CreateYBDataAlgorithm clone
            // the new value too.
            m_Param.m_W1 = val;
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                YBDataAlgorithm alg = m_Algorithms[i] as YBDataAlgorithm;
                alg.SetW1(val);
            }
        }

        public double GetW1() { return m_Param.m_W1; }

        public void SetW2(double val)
        {
            m_Param.m_W2 = val;
            for (int i = 0; i < Algorithms.Count; ++i)
            {
                YBDataAlgorithm alg = Algorithms[i] as YBDataAlgorithm;
                alg.SetW2(val);
            }
        }

        public double GetW2() { return m_Param.m_W2; }

        public float GetL() { return m_Param.m_L; }
        public void SetL(float val)
        {
            m_Param.m_L = val;
            for (int i = 0; i < Algorithms.Count; ++i)
            {
                YBDataAlgorithm alg = Algorithms[i] as YBDataAlgorithm;
                alg.SetL(val);
            }
        }
        public float GetK() { return m_Param.m_K; }
        public void SetK(float val)
        {
            m_Param.m_K = val;
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                YBDataAlgorithm alg = m_Algorithms[i] as YBDataAlgorithm;
                alg.SetK(val);
            }
        }

        public float GetE() { return m_Param.m_E; }
        public void SetE(float val)
        {
            m_Param.m_E = val;
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                YBDataAlgorithm alg = m_Algorithms[i] as YBDataAlgorithm;
                alg.SetE(val);
            }
        }

        public bool GetDataLimit() { return m_Param.m_bDataLimit; }
        public void SetDataLimit(bool val)
        {
            m_Param.m_bDataLimit = val;
            for (int i = 0; i < m_Algorithms.Count; ++i)
            {
                YBDataAlgorithm alg = m_Algorithms[i] as YBDataAlgorithm;
                alg.SetDataLimit(val);
            }
        }

        public float GetSampleFreq()
        {
            // Read from the first algorithm, so the group reports that algorithm's rate rather
            // than the constant once one exists.
            float freq = 0;
            if (m_Algorithms.Count > 0)
            {
                freq = m_Algorithms[0].GetSampleFreq();
            }
            else
            {
                freq = SAMPLEFREQ;

            }
            return freq;
        }
        /// <summary>
        /// 设置分析块尺寸
        /// </summary>
        /// <param name="blockSize"></param>
        public int GetAnalysisBlockSize()
        {
            return m_Param.m_AnalysisBlockSize;
        }
        public void SetAnalysisBlockSize(int blockSize)
        {
            m_Param.m_AnalysisBlockSize = blockSize;
            // The foreach casts each element to YBDataAlgorithm, so every member of Algorithms is
            // expected to be of that type.
            foreach (YBDataAlgorithm alg in base.Algorithms)
            {
                alg.SetAnalysisBlockSize(blockSize);
            }
        }

        /// <summary>
        /// 设置噪声计算点
        /// </summary>
        /// <param name="lst"></param>
        public List<int> GetAve()
        {
            return m_Param.m_lstAvgIdx;
        }

        public void SetAve(List<int> lst)
        {
            // The list reference itself is stored and handed to each algorithm, so later changes
            // to the caller's list are seen by the group and by them.
            m_Param.m_lstAvgIdx = lst;
            foreach (YBDataAlgorithm alg in base.Algorithms)
            {
                alg.SetAve(lst);
            }
        }

        /// <summary>
        /// 设置类型
        /// </summary>
        /// <param name="dataType"></param>
        public void SetDataType(DataType dataType)
        {
            // Kept as an int inside the parameters and cast back to DataType in GetDataType.
            m_Param.m_DataType = (int)dataType;
            foreach (YBDataAlgorithm alg in base.Algorithms)
            {
                alg.SetDataType(dataType);
            }
        }

        public DataType GetDataType()
        {
            return (DataType)m_Param.m_DataType;
        }

        public void SetSecond(double second)
        {
            m_Param.m_Second = second;
            foreach (YBDataAlgorithm alg in base.Algorithms)
            {
                alg.SetSecond(second);
            }
        }

        public double GetSecond()
        {
            return m_Param.m_Second;
        }
        #endregion

        /// <summary>
        /// 算法组的算法集合中的每一个算法都应该有一个参数
        /// 在创建新的算法时，将参数一起创建出来
        /// </summary>
        /// <returns></returns>
        protected YBDataAlgorithm CreateYBDataAlgorithm()
        {
            YBDataAlgorithm alg = new YBDataAlgorithm();
            // A clone, not the group object, so each algorithm owns its settings; the group
            // setters then update the clones one by one.
            alg.m_Param = m_Param.Clone();
            InitialAlgorithm(alg);
            // It must be added to the group's list, or the group setters would not reach it.
            AddAlgorithm(alg);
            return alg;
        }


        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm alg = null;

            // Only type 35 yields an algorithm; any other id returns null.
            if (t == 35)
            {
                alg = CreateYBDataAlgorithm();
            }

            return alg;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // 读取基本参数
            XmlNode nodeParam = node.SelectSingleNode("YBDataParam");
            // If the XML has no YBDataParam child, the values from the constructor stay: the
            // template clone or the defaults.
            if (nodeParam != null)
            {
                // Parameters are read before base.LoadGroup runs, so they are in place before the
                // base loading code runs.
                m_Param.LoadParam(nodeParam);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            // 创建并保存基本算法参数
            XmlElement paramNode = node.OwnerDocument.CreateElement("YBDataParam");
            // Written as a child element with the same name LoadGroup searches for.
            m_Param.SaveParam(paramNode);
            node.AppendChild(paramNode);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis,
            PassParam passparam, string strDirectory, bool bNew)
        {
            YBDataGroup group = (YBDataGroup)base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            // The base clone is given a fresh copy, so the two groups don't share one parameter
            // object.
            group.m_Param = m_Param.Clone();
            return group;
        }

        public List<Signal> LinkSourceSignal(List<Signal> lstSouresignal, List<int> lstAve)
        {
            YBDataAlgorithm alg;
            // With no algorithm yet, one is made so the link always has a target. Otherwise the
            // first algorithm is reused and no new one is added.
            if (m_Algorithms.Count == 0)
            {
                alg = CreateYBDataAlgorithm();
            }
            else
            {
                alg = m_Algorithms[0] as YBDataAlgorithm;
            }
            // Stores the averaging indices in the group and in every algorithm before linking.
            SetAve(lstAve);
            
            return alg.LinkSourceSignal(lstSouresignal, lstAve);
        }


        /// <summary>
        /// 是否与该组参数一致
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public override bool IsSameParamGroup(Group group)
        {
            // The base comparison runs first. Only if it passes is the other group treated as a
            // YBDataGroup and its parameters compared.
            if (base.IsSameParamGroup(group) == false)
                return false;
            YBDataGroup group_ = group as YBDataGroup;
            if (!group_.m_Param.IsSameParam(this.m_Param))
                return false;
            return true;
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }
        /// <summary>
        /// 可以解析的数据类型
        /// </summary>
        /// <returns></returns>
        protected override List<int> GetAllDesSignalID()
        {
            List<int> lstDesignal = new List<int>();

            // Copied into a new list, so a caller changing the result does not touch
            // SupportSignalType.
            lstDesignal.AddRange(YBDataAlgorithm.SupportSignalType);

            return lstDesignal;
        }



        /// <summary>
        /// 获取一个算法组对应的源信号
        /// 现有的算法，一个算法组对应一个源信号
        /// </summary>
        /// <returns></returns>
        public List<Signal> GetSourceSignals()
        {
            List<Signal> results = new List<Signal>();
            if (base.Algorithms.Count > 0)
            {
                // Only the first algorithm's sources are returned, since each group has one source
                // set.
                YBDataAlgorithm alg = base.Algorithms[0] as YBDataAlgorithm;
                results = alg.GetSourceSignals();
            }
            else
            {
                // With no algorithms, six empty slots are returned, so callers always get a list
                // of the same length.
                for (int i = 0; i < 6; ++i)
                {
                    results.Add(null);
                }

            }
            return results;
        }
    }
}
