/*
 * Holds the fatigue settings of one analysis group in a single FatigueParam and keeps the group's
 * algorithms in step with it. Each algorithm the group creates gets its own copy of these
 * parameters. After that, the setters are what keep existing algorithms aligned: each writes the
 * group copy and then pushes the new value to every entry of Algorithms. On save the parameters
 * are written as a FatigueParam child element ahead of the base group data. On load they are read
 * back from that element, and on clone they are copied afresh.
 */
using System;
using System.Xml;
using Algorithm;
using System.Windows;

namespace Algorithm
{
    /// <summary>
    /// 断裂力学检测算法组
    /// </summary>
    public class FatigueGroup : Group
    {
        /// <summary>
        /// 算法参数
        /// </summary>
        public FatigueParam m_FatigueAlgParam;

        /// <summary>
        /// 构造
        /// </summary>
        public FatigueGroup()
        {
            // CreateDHAlgorithm also accepts type 0, so a group built here can create fatigue
            // algorithms straight away. SetProGroupType replaces this type for a project group.
            m_GroupType = 0;
            m_GroupName = "Fatigue";
            // Default parameters. Every algorithm created later starts from a clone of this
            // object, and LoadGroup overwrites it from a saved FatigueParam element.
            m_FatigueAlgParam = new FatigueParam();
        }

        /// <summary>
        /// 设置工程组
        /// </summary>
        /// <param name="groupType"></param>
        public void SetProGroupType(int groupType)
        {
            // Marks the group as a project group: it takes the given type, saves under the
            // "Fatigue" directory name and sets the analysis-project flag in its parameters.
            // Algorithms created afterwards inherit that flag through the clone in
            // CreateFatigueAlogrithm.
            m_GroupType = groupType;
            m_FileDirName = "Fatigue";
            m_IsPrjGroup = true;
            SetIsAnalysisProject(true);
        }

        /// <summary>
        /// 创建疲劳算法
        /// </summary>
        /// <returns></returns>
        public FatigueAlgorithm CreateFatigueAlogrithm()
        {
            FatigueAlgorithm retFatigueAlg = new FatigueAlgorithm();
            // Cloning gives the algorithm its own parameters, so changing one algorithm does not
            // alter the group or its siblings.
            retFatigueAlg.m_AlgParam = m_FatigueAlgParam.Clone();
            // InitialAlgorithm runs before AddAlgorithm, and the caller gets back the same
            // instance that was passed to both.
            InitialAlgorithm(retFatigueAlg);
            AddAlgorithm(retFatigueAlg);
            return retFatigueAlg;
        }

        /// <summary>
        /// 创建检测算法
        /// </summary>
        /// <param name="algType"></param>
        /// <returns></returns>
        public override DHAlgorithm CreateDHAlgorithm(int algType)
        {
            DHAlgorithm retAlgorithm = null;
            // Only FATIGUE_ALGORITHM (and 0, the type of earlier archives) is supported. Any other
            // type returns null.
            switch (algType)
            {
                case 0:
                case MathDefine.FATIGUE_ALGORITHM:
                    {
                        retAlgorithm = CreateFatigueAlogrithm();
                    }
                    break;
            }
            return retAlgorithm;
        }

        /// <summary>
        /// 保存组
        /// </summary>
        /// <param name="node"></param>
        public override void SaveGroup(XmlElement node)
        {
            // The element is created from the node's owner document so it can be appended to node.
            // Because the parameters are written before base.SaveGroup runs, the FatigueParam
            // child comes ahead of the base group content.
            XmlElement fatigueParamElement = node.OwnerDocument.CreateElement("FatigueParam");
            m_FatigueAlgParam.SaveAlgParam(fatigueParamElement);
            node.AppendChild(fatigueParamElement);

            base.SaveGroup(node);
        }

        /// <summary>
        /// 是否支持数学计算
        /// </summary>
        /// <returns></returns>
        public override bool IsSupportEditMath()
        {
            // The fatigue group reports math editing as supported unconditionally.
            return true;
        }

        /// <summary>
        /// 读组
        /// </summary>
        /// <param name="node"></param>
        public override void LoadGroup(XmlNode node, string analysisDir, bool isNew, bool isOnLine)
        {
            // SelectSingleNode with a bare name finds only a direct FatigueParam child. When that
            // child is absent, the current parameters are kept, which for a new group are the
            // constructor defaults.
            XmlNode param = node.SelectSingleNode("FatigueParam");
            if (param != null)
            {
                m_FatigueAlgParam.LoadAlgParam(param);
            }

            // Parameters are loaded before base.LoadGroup, so they are already in place if the
            // base load creates algorithms through CreateDHAlgorithm.
            base.LoadGroup(node, analysisDir, isNew, isOnLine);
        }

        /// <summary>
        /// 克隆组
        /// </summary>
        /// <param name="cloneParentAnalysis"></param>
        /// <param name="passparam"></param>
        /// <returns></returns>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string directory, bool isNew)
        {
            // The base copy is cast back with as; if it is not a FatigueGroup, the method returns
            // null.
            FatigueGroup retFatigueGroup = base.Clone(cloneParentAnalysis, passparam, directory, isNew) as FatigueGroup;
            if (retFatigueGroup != null)
            {
                // A fresh clone replaces the parameters in the copy, so the two groups never share
                // one FatigueParam instance.
                retFatigueGroup.m_FatigueAlgParam = m_FatigueAlgParam.Clone();
            }
            return retFatigueGroup;
        }

        /// <summary>
        /// 获取统计单元长度
        /// </summary>
        /// <returns></returns>
        public Int32 GetAnalysisBlockSize()
        {
            return m_FatigueAlgParam.m_nAnalysisBlockSize;
        }

        /// <summary>
        /// 设置统计单元长度
        /// </summary>
        /// <param name="nBlockSize"></param>
        public void SetAnalysisBlockSize(Int32 nBlockSize)
        {
            // Only the group copy changes here. Existing algorithms keep their own block size, and
            // only algorithms created afterwards pick up the new value through the clone.
            m_FatigueAlgParam.m_nAnalysisBlockSize = nBlockSize;
        }

        /// <summary>
        /// 获取计算方法
        /// </summary>
        /// <returns></returns>
        public int GetCalculateMethodType()
        {
            return m_FatigueAlgParam.m_CalculateMethodType;
        }

        /// <summary>
        /// 设置计算方法
        /// </summary>
        /// <param name="calculateMethodType"></param>
        public void SetCalculateMethodType(int calculateMethodType)
        {
            // The setters from here on share one pattern: return when the value is unchanged,
            // otherwise store it on the group and forward it to each algorithm in Algorithms,
            // casting each entry to FatigueAlgorithm.
            if (m_FatigueAlgParam.m_CalculateMethodType != calculateMethodType)
            {
                m_FatigueAlgParam.m_CalculateMethodType = calculateMethodType;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    FatigueAlgorithm fatigueAlgorithm = Algorithms[i] as FatigueAlgorithm;
                    fatigueAlgorithm.SetCalculateMethodType(calculateMethodType);
                }
            }
        }

        /// <summary>
        /// 获取疲劳计算模式
        /// </summary>
        /// <returns></returns>
        public int GetFatigueMethodType()
        {
            return m_FatigueAlgParam.m_FatigueMethodType;
        }

        /// <summary>
        /// 设置疲劳计算模式
        /// </summary>
        /// <param name="fatigueMethodType"></param>
        public void SetFatigueMethodType(int fatigueMethodType)
        {
            if (m_FatigueAlgParam.m_FatigueMethodType != fatigueMethodType)
            {
                m_FatigueAlgParam.m_FatigueMethodType = fatigueMethodType;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    FatigueAlgorithm fatigueAlgorithm = Algorithms[i] as FatigueAlgorithm;
                    fatigueAlgorithm.SetFatigueMethodType(fatigueMethodType);
                }
            }
        }

        /// <summary>
        /// 获取分级数量
        /// </summary>
        /// <returns></returns>
        public Int32 GetRangeNum()
        {
            return m_FatigueAlgParam.m_RangeNum;
        }

        /// <summary>
        /// 设置分级数量
        /// </summary>
        /// <param name="rangeNum"></param>
        public void SetRangeNum(Int32 rangeNum)
        {
            // For example, calling SetRangeNum(10) twice updates the algorithms only once, because
            // the second call finds 10 already stored and does nothing.
            if (m_FatigueAlgParam.m_RangeNum != rangeNum)
            {
                m_FatigueAlgParam.m_RangeNum = rangeNum;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    FatigueAlgorithm fatigueAlgorithm = Algorithms[i] as FatigueAlgorithm;
                    fatigueAlgorithm.SetRangNum(rangeNum);
                }
            }
        }

        /// <summary>
        /// 获取工作时间(每日)
        /// </summary>
        /// <returns></returns>
        public float GetWorkTimeOneDay()
        {
            return m_FatigueAlgParam.m_WorkTimeOneDay;
        }

        /// <summary>
        /// 设置工作时间(每日)
        /// </summary>
        /// <param name="workTimeOneDay"></param>
        public void SetWorkTimeOneDay(float workTimeOneDay)
        {
            // Float comparison is exact, so any change, however small, is stored and forwarded.
            if (m_FatigueAlgParam.m_WorkTimeOneDay != workTimeOneDay)
            {
                m_FatigueAlgParam.m_WorkTimeOneDay = workTimeOneDay;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    FatigueAlgorithm fatigueAlgorithm = Algorithms[i] as FatigueAlgorithm;
                    fatigueAlgorithm.SetWorkTimeOneDay(workTimeOneDay);
                }
            }
        }

        /// <summary>
        /// 获取工作时间(每年)
        /// </summary>
        /// <returns></returns>
        public float GetWorkTimeOneYear()
        {
            return m_FatigueAlgParam.m_WorkTimeOneYear;
        }

        /// <summary>
        /// 设置工作时间(每年)
        /// </summary>
        /// <param name="workTimeOneYear"></param>
        public void SetWorkTimeOneYear(float workTimeOneYear)
        {
            if (m_FatigueAlgParam.m_WorkTimeOneYear != workTimeOneYear)
            {
                m_FatigueAlgParam.m_WorkTimeOneYear = workTimeOneYear;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    FatigueAlgorithm fatigueAlgorithm = Algorithms[i] as FatigueAlgorithm;
                    fatigueAlgorithm.SetWorkTimeOneYear(workTimeOneYear);
                }
            }
        }

        /// <summary>
        /// 获取累计工作时间
        /// </summary>
        /// <returns></returns>
        public float GetHasWorkTime()
        {
            return m_FatigueAlgParam.m_HasWorkTime;
        }

        /// <summary>
        /// 设置累计工作时间
        /// </summary>
        /// <param name="hasWorkTime"></param>
        public void SetHasWorkTime(float hasWorkTime)
        {
            if (m_FatigueAlgParam.m_HasWorkTime != hasWorkTime)
            {
                m_FatigueAlgParam.m_HasWorkTime = hasWorkTime;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    FatigueAlgorithm fatigueAlgorithm = Algorithms[i] as FatigueAlgorithm;
                    fatigueAlgorithm.SetHasWorkTime(hasWorkTime);
                }
            }
        }

        /// <summary>
        /// 获取是否删除趋势项
        /// </summary>
        /// <returns></returns>
        public bool GetIsRemoveTrend()
        {
            return m_FatigueAlgParam.m_IsRemoveTrend;
        }

        /// <summary>
        /// 设置是否删除趋势项
        /// </summary>
        /// <param name="isRemoveTrend"></param>
        public void SetIsRemoveTrend(bool isRemoveTrend)
        {
            if (m_FatigueAlgParam.m_IsRemoveTrend != isRemoveTrend)
            {
                // The removal flags are forwarded the same way. The group value and each
                // algorithm's value stay equal only as long as every change goes through these
                // setters.
                m_FatigueAlgParam.m_IsRemoveTrend = isRemoveTrend;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    FatigueAlgorithm fatigueAlgorithm = Algorithms[i] as FatigueAlgorithm;
                    fatigueAlgorithm.SetIsRemoveTrend(isRemoveTrend);
                }
            }
        }

        /// <summary>
        /// 获取是否删除异常点
        /// </summary>
        /// <returns></returns>
        public bool GetIsRemoveUnusualPoint()
        {
            return m_FatigueAlgParam.m_IsRemoveUnusualPoint;
        }

        /// <summary>
        /// 设置是否删除异常点
        /// </summary>
        /// <param name="isRemoveUnusualPoint"></param>
        public void SetIsRemoveUnusualPoint(bool isRemoveUnusualPoint)
        {
            if (m_FatigueAlgParam.m_IsRemoveUnusualPoint != isRemoveUnusualPoint)
            {
                m_FatigueAlgParam.m_IsRemoveUnusualPoint = isRemoveUnusualPoint;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    FatigueAlgorithm fatigueAlgorithm = Algorithms[i] as FatigueAlgorithm;
                    fatigueAlgorithm.SetIsRemoveUnusualPoint(isRemoveUnusualPoint);
                }
            }
        }

        /// <summary>
        /// 获取是否删除引伸计归零(滞回线)
        /// </summary>
        /// <returns></returns>
        public bool GetIsRemoveLoop()
        {
            // Reads the same flag that SetIsRemoveLoop writes.
            return m_FatigueAlgParam.m_IsRemoveLoop;
        }

        /// <summary>
        /// 设置是否删除高频率振动(滞回线)
        /// </summary>
        /// <param name="isRemoveLoop"></param>
        public void SetIsRemoveLoop(bool isRemoveLoop)
        {
            if (m_FatigueAlgParam.m_IsRemoveLoop != isRemoveLoop)
            {
                m_FatigueAlgParam.m_IsRemoveLoop = isRemoveLoop;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    FatigueAlgorithm fatigueAlgorithm = Algorithms[i] as FatigueAlgorithm;
                    fatigueAlgorithm.SetIsRemoveLoop(isRemoveLoop);
                }
            }
        }

        /// <summary>
        /// 获取滞回线去除百分比
        /// </summary>
        /// <returns></returns>
        public int GetRemoveLoopPer()
        {
            return m_FatigueAlgParam.m_RemoveLoopPer;
        }

        /// <summary>
        /// 设置滞回线去除百分比
        /// </summary>
        /// <param name="removeLoopPer"></param>
        public void SetRemoveLoopPer(int removeLoopPer)
        {
            if (m_FatigueAlgParam.m_RemoveLoopPer != removeLoopPer)
            {
                m_FatigueAlgParam.m_RemoveLoopPer = removeLoopPer;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    FatigueAlgorithm fatigueAlgorithm = Algorithms[i] as FatigueAlgorithm;
                    fatigueAlgorithm.SetRemoveLoopPer(removeLoopPer);
                }
            }
        }

        /// <summary>
        /// 获取是否存在工程父组
        /// </summary>
        /// <returns></returns>
        public bool GetIsExistProGroup()
        {
            return m_FatigueAlgParam.m_IsExistProGroup;
        }

        /// <summary>
        /// 设置是否存在工程父组
        /// </summary>
        /// <param name="isExistProGroup"></param>
        public void SetIsExistProGroup(bool isExistProGroup)
        {
            // Like SetIsAnalysisProject and SetAnalysisBlockSize, this writes only the group's
            // parameters and is not forwarded to existing algorithms.
            m_FatigueAlgParam.m_IsExistProGroup = isExistProGroup;
        }

        /// <summary>
        /// 获取是否是工程
        /// </summary>
        /// <returns></returns>
        public bool GetIsAnalysisProject() 
        {
            return m_FatigueAlgParam.m_IsAnalysisProject;
        }

        /// <summary>
        /// 设置是否是工程
        /// </summary>
        /// <param name="isAnalysisProject"></param>
        public void SetIsAnalysisProject(bool isAnalysisProject)
        {
            m_FatigueAlgParam.m_IsAnalysisProject = isAnalysisProject;
        }

        public void SetSelectedMaterial(Material item)
        {
            // Material defines no equality operator, so this compares references. Passing a
            // different Material object with the same MaterialID still updates the group and every
            // algorithm.
            if (m_FatigueAlgParam.m_SelectedMaterial != item)
            {
                m_FatigueAlgParam.SetSelectedMaterial(item);
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    FatigueAlgorithm fatigueAlgorithm = Algorithms[i] as FatigueAlgorithm;
                    fatigueAlgorithm.SetSelectedMaterial(item);
                }
            }
        }
        public Material GetSelectedMaterial()
        {
            // Returns the instance held in the group parameters, not a copy, so changes made to it
            // are seen by the group.
            return m_FatigueAlgParam.m_SelectedMaterial;
        }
    }
}
