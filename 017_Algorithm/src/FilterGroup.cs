/*
 * Keeps one FilterAlgParam for a group of filter algorithms and pushes every parameter change from
 * the group down to each algorithm in Algorithms. Each setter writes the value into m_AlgParam
 * first and then calls the matching setter on every algorithm, so the group's copy and its
 * algorithms agree after the call. New algorithms, whether made through CreateDHAlgorithm or by
 * automatic linking, go through CreateFilterAlgorithm, which gives each one its own clone of the
 * group's parameters at that moment. Saving and loading handle the group parameters on the same
 * XML node before the base group data. GetAlgParamDetail turns the parameters and the
 * source-to-destination signal pairs into a readable text summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FlowDesigner;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 滤波算法组类，继承自Group
    /// </summary>
    public class FilterGroup : Group
    {
        /// <summary>
        /// 组参数
        /// </summary>
        public FilterAlgParam m_AlgParam = null;

        /// <summary>
        /// Shared template for new groups: the constructor clones it when it is set, and falls back
        /// to a default FilterAlgParam when it is null, so groups built later start from whatever
        /// this holds at construction time.
        /// </summary>
        public static FilterAlgParam m_StaticParam = null;

        /// <summary>
        /// 滤波器设计方式
        /// </summary>
        public FilterUser m_FilterUser = null;

        /// <summary>
        /// Sets the group name and type, then gives the group a parameter object of its own, either
        /// cloned from m_StaticParam or newly defaulted, so later edits on this group do not change
        /// the static template.
        /// </summary>
        public FilterGroup()
        {
            m_GroupName = "Filter";
            m_GroupType = GROUP_TYPE.FILTER_GROUP;
            // 有共用参数时新组取其副本，否则用缺省参数
            m_AlgParam = m_StaticParam != null ? m_StaticParam.Clone() : new FilterAlgParam();
        }

        /// <summary>
        /// 获取滤波器器设计方式
        /// </summary>
        /// <returns>滤波器类型</returns>
        public int GetDesignType()
        {
            return m_AlgParam.m_nDesignType;
        }

        /// <summary>
        /// 设置滤波器类型
        /// </summary>
        /// <param name="nType">滤波器类型</param>
        public void SetDesignType(int nType)
        {
            // The group value is stored before the loop, so the group keeps the new setting even
            // when it has no algorithms yet; those created later pick it up through the clone in
            // CreateFilterAlgorithm.
            m_AlgParam.m_nDesignType = nType;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                // Each entry is cast to FilterAlgorithm with as and used directly, so the loop
                // relies on this group holding only filter algorithms.
                FilterAlgorithm alg = this.Algorithms[i] as FilterAlgorithm;
                alg.SetDesignType(nType);
            }
        }

        /// <summary>
        /// 获取滤波器类型
        /// </summary>
        /// <returns></returns>
        public int GetFilterMode()
        {
            return m_AlgParam.m_nFilterMode;
        }

        /// <summary>
        /// 设置滤波器类型
        /// </summary>
        /// <param name="nFilterMode">滤波器类型</param>
        public void SetFilterMode(int nFilterMode)
        {
            m_AlgParam.m_nFilterMode = nFilterMode;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                FilterAlgorithm alg = this.Algorithms[i] as FilterAlgorithm;
                alg.SetFilterMode(nFilterMode);
            }
        }

        /// <summary>
        /// 获取滤波器类型
        /// </summary>
        /// <returns></returns>
        public int GetFilterType()
        {
            return m_AlgParam.m_nFilterType;
        }

        /// <summary>
        /// 设置滤波器类型
        /// </summary>
        /// <param name="nFilterType"></param>
        public void SetFilterType(int nFilterType)
        {
            m_AlgParam.m_nFilterType = nFilterType;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                FilterAlgorithm alg = this.Algorithms[i] as FilterAlgorithm;
                alg.SetFilterType(nFilterType);
            }
        }

        /// <summary>
        /// 获取滤波阶数
        /// </summary>
        /// <returns>滤波阶数</returns>
        public int GetRank()
        {
            return m_AlgParam.m_nRank;
        }

        /// <summary>
        /// 设置滤波阶数
        /// </summary>
        /// <param name="nRank">滤波阶数</param>
        public void SetRank(int nRank)
        {
            // The rank is always stored on the group, but when m_nDesignType is 1 the method
            // returns before the loop; existing algorithms then keep their own rank and only
            // algorithms created afterwards get the new value through the cloned parameters.
            m_AlgParam.m_nRank = nRank;
            if (m_AlgParam.m_nDesignType == 1)
            {
                return;
            }
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                FilterAlgorithm alg = this.Algorithms[i] as FilterAlgorithm;
                alg.SetRank(nRank);
            }

        }

        /// <summary>
        /// 获取窗口类型
        /// </summary>
        /// <returns></returns>
        public WIN_TYPE GetWinType()
        {
            return m_AlgParam.m_nWinType;
        }

        /// <summary>
        /// 设置窗口类型
        /// </summary>
        /// <param name="nWinType"></param>
        public void SetWinType(WIN_TYPE nWinType)
        {
            m_AlgParam.m_nWinType = nWinType;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                FilterAlgorithm alg = this.Algorithms[i] as FilterAlgorithm;
                alg.SetWinType(nWinType);
            }
        }

        /// <summary>
        /// 获取通带上限频率
        /// </summary>
        /// <returns></returns>
        public float GetPssUpFreq()
        {
            return m_AlgParam.m_fltPassUpFreq;
        }

        /// <summary>
        /// 设置通带上限频率
        /// </summary>
        /// <param name="fltUpFreq"></param>
        public void SetPssUpFreq(float fltUpFreq)
        {
            m_AlgParam.m_fltPassUpFreq = fltUpFreq;
            // Same pattern as the other setters: group value first, then the same value pushed
            // into each algorithm; base.Algorithms and this.Algorithms refer to the same list here
            // since the class does not hide it.
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                FilterAlgorithm alg = base.Algorithms[i] as FilterAlgorithm;
                alg.SetPssUpFreq(fltUpFreq);
            }
        }

        /// <summary>
        /// 获取通带下限频率
        /// </summary>
        /// <returns></returns>
        public float GetPssLowFreq()
        {
            return m_AlgParam.m_fltPassLowFreq;
        }

        /// <summary>
        /// 设置通带下限频率
        /// </summary>
        /// <param name="fltFreq"></param>
        public void SetPssLowFreq(float fltFreq)
        {
            m_AlgParam.m_fltPassLowFreq = fltFreq;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                FilterAlgorithm alg = this.Algorithms[i] as FilterAlgorithm;
                alg.SetPssLowFreq(fltFreq);
            }
        }

        /// <summary>
        /// 获取阻带上限频率
        /// </summary>
        /// <returns></returns>
        public float GetBandUpFreq()
        {
            return m_AlgParam.m_fltBandUpFreq;
        }

        /// <summary>
        /// 设置阻带上限频率
        /// </summary>
        /// <param name="fltBandUpFreq"></param>
        public void SetBandUpFreq(float fltBandUpFreq)
        {
            m_AlgParam.m_fltBandUpFreq = fltBandUpFreq;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                FilterAlgorithm alg = base.Algorithms[i] as FilterAlgorithm;
                alg.SetBandUpFreq(fltBandUpFreq);
            }
        }

        /// <summary>
        /// 获取阻带下限频率
        /// </summary>
        /// <returns></returns>
        public float GetBandLowFreq()
        {
            return m_AlgParam.m_fltBandLowFreq;
        }

        /// <summary>
        /// 设置阻带下限频率
        /// </summary>
        /// <param name="fltLowFreq"></param>
        public void SetBandLowFreq(float fltLowFreq)
        {
            m_AlgParam.m_fltBandLowFreq = fltLowFreq;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                FilterAlgorithm alg = base.Algorithms[i] as FilterAlgorithm;
                alg.SetBandLowFreq(fltLowFreq);
            }
        }

        /// <summary>
        /// 获取ApASS
        /// </summary>
        /// <returns></returns>
        public float GetAPass()
        {
            return m_AlgParam.m_fltApass;
        }

        /// <summary>
        /// 设置ApASS
        /// </summary>
        /// <param name="fltAPss"></param>
        public void SetAPass(float fltAPss)
        {
            m_AlgParam.m_fltApass = fltAPss;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                FilterAlgorithm alg = this.Algorithms[i] as FilterAlgorithm;
                alg.SetAPass(fltAPss);
            }

        }

        /// <summary>
        /// 获取Astop
        /// </summary>
        /// <returns></returns>
        public float GetAstop()
        {
            return m_AlgParam.m_fltAstop;
        }

        /// <summary>
        /// 设置Astop
        /// </summary>
        /// <param name="fltStop"></param>
        public void SetAStop(float fltStop)
        {
            m_AlgParam.m_fltAstop = fltStop;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                FilterAlgorithm alg = this.Algorithms[i] as FilterAlgorithm;
                alg.SetAStop(fltStop);
            }
        }

        /// <summary>
        ///获取采样频率
        /// </summary>
        /// <returns></returns>
        public float GetSampleFreq()
        {
            // Falls back to 1000 when there is no algorithm, or when the first algorithm has no
            // destination signal yet. For example, an empty group returns 1000, while a group
            // whose first algorithm's first destination signal reports 2000 returns 2000.
            if (this.Algorithms.Count == 0 || this.Algorithms[0].DesSignals.Count == 0)
            {
                return 1000;
            }
            // Only the first destination signal of the first algorithm is consulted; the other
            // algorithms and signals are not checked.
            return this.Algorithms[0].DesSignals[0].GetSampleFreq();
        }

        /// <summary>
        /// 创建算法对象,利用自己的参数信息
        /// </summary>
        /// <param name="t">算法类型</param>
        /// <returns>算法对象</returns>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // For FILTER_ALGORITHM the result comes from CreateFilterAlgorithm and is already part
            // of this group when returned; the caller gets null for any other type value.
            DHAlgorithm algCreate = null;

            // Only ALGORITHM_TYPE.FILTER_ALGORITHM creates a filter algorithm, and it is added to this group. Every
            // other type returns null.
            switch (t)
            {
                case ALGORITHM_TYPE.FILTER_ALGORITHM:
                    {
                        algCreate = CreateFilterAlgorithm();
                    }
                    break;
                default:
                    {
                        algCreate = null;
                    }
                    break;
            }
            return algCreate;
        }



        /// <summary>
        /// 保存算法组
        /// </summary>
        /// <param name="node">Xml组节点</param>
        public override void SaveGroup(XmlElement node)
        {
            //保存算法组数据
            this.m_AlgParam.SaveGroupEx(node);
            //保存基本信息
            base.SaveGroup(node);
        }

        /// <summary>
        /// 加载组参数
        /// </summary>
        /// <param name="node">xml根结点</param>
        /// <param name="m_strAnalysisDir">文件目录</param>
        /// <param name="bNew">是否新增</param>
        /// <param name="bOnLine">是不是在线实时添加组</param>
        public override void LoadGroup(XmlNode node, String m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // Group parameters are read from the node before base.LoadGroup, matching the order
            // SaveGroup writes them, so the filter settings are in place before the base loading
            // runs.
            this.m_AlgParam.ReadGroupEx(node);

            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        /// <summary>
        /// 克隆算法
        /// </summary>
        /// <param name="cloneParentAnalysis">克隆父算法</param>
        /// <param name="passparam">克隆透传参数</param>
        /// <param name="strDirectory">克隆保存路径</param>
        /// <param name="bNew">是否新增</param>
        /// <returns></returns>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone is cast with as, so a result that is not a FilterGroup comes back as
            // null and the parameter copy below is skipped.
            FilterGroup group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as FilterGroup;
            if (group != null)
            {
                // The clone is given m_AlgParam.Clone() instead of keeping the parameter object it
                // received, so editing the clone's group settings goes through its own object.
                group.m_AlgParam = this.m_AlgParam.Clone();
            }
            return group;
        }

        /// <summary>
        /// 滤波器创建
        /// </summary>
        /// <returns>滤波算法</returns>
        protected FilterAlgorithm CreateFilterAlgorithm()
        {
            // The new algorithm's parameters are cloned from the group before InitialAlgorithm and
            // AddAlgorithm run, so it starts with the group's current settings, including a rank
            // that SetRank may not have pushed to existing algorithms.
            FilterAlgorithm algCreate = new FilterAlgorithm();
            algCreate.m_AlgParam = m_AlgParam.Clone();
            this.InitialAlgorithm(algCreate);
            // Once added, the algorithm becomes part of this group, and later group setter calls
            // reach it through their loops over Algorithms.
            AddAlgorithm(algCreate);
            return algCreate;
        }

        /// <summary>
        /// 判断是不是同一个算法组
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public override bool IsSameParamGroup(Group group)
        {
            // Returns false when the other group is not a FilterGroup or when the base comparison
            // fails; only then are the two parameter sets compared.
            FilterGroup filterGroup = group as FilterGroup;
            if (filterGroup == null || base.IsSameParamGroup(group) == false)
            {
                return false;
            }

            // The comparison starts from the other group's parameters and checks them against this
            // group's m_AlgParam.
            return filterGroup.m_AlgParam.IsSameParam(m_AlgParam);
        }

        /// <summary>
        /// 是否支持公式编辑功能
        /// </summary>
        /// <returns>是支持</returns>
        public override bool IsSupportEditMath()
        {
            return true;
        }

        /// <summary>
        /// 范围算法参数细节
        /// </summary>
        /// <returns>算法参数信息</returns>
        public override string GetAlgParamDetail()
        {
            // Builds the summary line by line through AddParamValue, with labels taken from
            // MultiLanguage so the text follows the current language.
            StringBuilder stb = new StringBuilder();
            string strItemValue = ""; //参数项的值
            string comValue = "";
            // The design-type line is always written; every line below it that describes filter
            // settings appears only when the design type is 1.
            ObdeVio.ExtFun.AddParamValue(stb, ObdeVio.MultiLanguage.GetText("TEXT_7944"),
                GetMathShowGroupName(m_AlgParam.m_nDesignType));
            if (GetDesignType() == 1)
            {
                // Maps the filter mode to a label text; a mode not listed here leaves the value
                // empty, but the label line is still written.
                switch (GetFilterMode())
                {
                    case (int)FilterMode.FIR:
                        {
                            strItemValue = ObdeVio.MultiLanguage.GetText("TEXT_8397");
                        }
                        break;
                    case (int)FilterMode.IIR:
                        {
                            strItemValue = ObdeVio.MultiLanguage.GetText("TEXT_8398");
                        }
                        break;
                    case (int)FilterMode.SVG:
                        {
                            //最小二乘法
                            strItemValue = ObdeVio.MultiLanguage.GetText("TEXT_7973");

                        }
                        break;
                    case (int)FilterMode.MEAN: //均值滤波
                        {
                            strItemValue = ObdeVio.MultiLanguage.GetText("TEXT_7973");
                        }
                        break;
                    default:
                        {
                            strItemValue = "";
                        }
                        break;
                }
                //滤波器类型
                ObdeVio.ExtFun.AddParamValue(stb, ObdeVio.MultiLanguage.GetText("TEXT_7953"), strItemValue);

                // Filter types 0, 1 and 2 each get their own text; any other value leaves comValue
                // as the empty string it started with, and the line is still added.
                if (GetFilterType() == 0)
                {
                    comValue = ObdeVio.MultiLanguage.GetText("TEXT_7956");
                }
                else if (GetFilterType() == 1)
                {
                    comValue = ObdeVio.MultiLanguage.GetText("TEXT_7954");
                }
                else if (GetFilterType() == 2)
                {
                    comValue = ObdeVio.MultiLanguage.GetText("TEXT_7955");
                }
                ObdeVio.ExtFun.AddParamValue(stb, ObdeVio.MultiLanguage.GetText("TEXT_8436"),
                    comValue);
                //滤波阶次
                ObdeVio.ExtFun.AddParamValue(stb, ObdeVio.MultiLanguage.GetText("TEXT_8431"), GetRank().ToString());
                //下限截止频率
                ObdeVio.ExtFun.AddParamValue(stb, ObdeVio.MultiLanguage.GetText("TEXT_8432"), GetPssLowFreq().ToString());
                // The low-band, upper-pass, upper-band and attenuation values are written with
                // ToString and the current culture's number format, in the order shown.
                ObdeVio.ExtFun.AddParamValue(stb, ObdeVio.MultiLanguage.GetText("TEXT_8434"), GetBandLowFreq().ToString()); //阻带下限截止频率
                ObdeVio.ExtFun.AddParamValue(stb, ObdeVio.MultiLanguage.GetText("TEXT_PASS_UP_FREQ"), GetPssUpFreq().ToString()); //通带上限截止频率
                ObdeVio.ExtFun.AddParamValue(stb, ObdeVio.MultiLanguage.GetText("TEXT_8433"), GetBandUpFreq().ToString()); //阻带上限截止频率
                ObdeVio.ExtFun.AddParamValue(stb, ObdeVio.MultiLanguage.GetText("TEXT_8435"), GetAPass().ToString()); //通带衰减
                ObdeVio.ExtFun.AddParamValue(stb, ObdeVio.MultiLanguage.GetText("TEXT_8437"), GetAstop().ToString()); //阻带衰减
            }

            // The signal-list heading is written only when the group has at least one algorithm,
            // even though every algorithm may later be skipped for lacking signals.
            if (this.Algorithms.Count > 0)
            {
                stb.Append(ObdeVio.MultiLanguage.GetText("TEXT_SIGNAL_LIST"));
                stb.Append(":\r\n");
            }

            // The enumerator is walked by hand and disposed in the finally block, so it is
            // released even when AddParamValue or GetName throws.
            List<DHAlgorithm>.Enumerator termsEnumer = this.Algorithms.GetEnumerator();
            try
            {
                while (termsEnumer.MoveNext())
                {
                    DHAlgorithm alg = termsEnumer.Current;
                    // Algorithms missing a source or a destination signal are skipped, so a group
                    // can list fewer pairs than it has algorithms.
                    if (alg.SourceSignals.Count == 0)
                    {
                        continue;
                    }
                    if (alg.DesSignals.Count == 0)
                    {
                        continue;
                    }
                    // Each listed line pairs the name of the first source signal with the name of
                    // the first destination signal; any further signals of that algorithm are not
                    // shown.
                    ObdeVio.ExtFun.AddParamValue(stb, alg.SourceSignals[0].GetName(), alg.DesSignals[0].GetName());
                }

            }
            finally
            {
                termsEnumer.Dispose();
            }
            return stb.ToString();
        }

        /// <summary>
        /// 获取多有的算法匹配信号类型
        /// 凡是在这个函数中的类型，只要和SupportSiameseSignalType相同就可以填加到通道联动中
        /// </summary>
        /// <returns>信号类型集合</returns>
        protected override List<int> GetAllDesSignalID()
        {
            // Builds a new list with a copy of the entries in FilterAlgorithm.SupportSignalType,
            // so a caller that adds or removes items changes only this returned list, not the
            // static collection.
            List<int> list = new List<int>();
            list.AddRange(FilterAlgorithm.SupportSignalType);
            return list;
        }

        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // CreateFilterAlgorithm is passed as the factory, so every algorithm the shared helper
            // creates for unlinked signals starts with a clone of this group's parameters and is
            // added to this group.
            return CreateAutoLinkAlgoCommon(notlinkSignals, CreateFilterAlgorithm);
        }

    }

}
