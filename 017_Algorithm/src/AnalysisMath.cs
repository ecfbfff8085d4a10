/*
 * AnalysisMath is an Analysis subclass that creates, finds and persists math-processing groups.
 * Creation runs in two steps: a detail code such as "8_2" or "37_1" is read by the string
 * CreateGroup, which calls the integer CreateGroup, which builds the concrete Group subclass
 * through CreateNewGroup and may then set a sub-type on it. GetCanCreateAlgorithm builds menu
 * entries from m_AlgorithmQuery, and CreateAlgorithm turns a chosen entry back into a detail code
 * through GROUP_DETAILTYPE before opening the setup window. SaveGroupParam and LoadGroupParam
 * write and read the static, class-wide parameter objects of several group types to an XML file,
 * keyed by an integer GroupType attribute that matches the integer CreateGroup cases.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using System.Xml;
using System.Windows.Controls;
using System.IO;
using System.Windows.Forms;

using WPFUsercontrol=System.Windows.Controls.UserControl;
using WFUsercontrol=System.Windows.Forms.UserControl;

namespace Algorithm
{
    /// <summary>
    /// Declares only constants. The other state it uses, such as Groups, m_AlgorithmQuery,
    /// m_AnalysisMethodType and m_CustomLink, is not declared here, so it must come from the base
    /// class.
    /// </summary>
    public class AnalysisMath : Analysis
    {
        #region 常量
        /// <summary>
        /// Element and attribute names shared by SaveGroupParam and LoadGroupParam. The file has a
        /// "Groups" root with "Group" children, each carrying a "GroupType" attribute and one or
        /// more "Param" children. Renaming any of these stops existing files from loading.
        /// </summary>
        private const String XML_GROUPS = "Groups";
        private const String XML_PARAM = "Param";
        private const String XML_GROUPTYPE = "GroupType";
        #endregion

        #region 构造函数
        public AnalysisMath()
        {
            // Every AnalysisMath instance stores this same fixed GUID string in the inherited type
            // field.
            this.m_AnalysisMethodType = "ADA510AF-AF13-4B86-A8AE-F58B40DE9012";
            // The link receives this instance, so it is created only after the type string above
            // has been set.
            this.m_CustomLink = new MathLink(this);	
        }
        #endregion

        #region 公用函数
        public override String GetName()
        {
            // Returns the text that MultiLanguage.GetText gives for entry 26, not a fixed string.
            return ObdeVio.MultiLanguage.GetText(26);
        }

        public override System.String GetFileName()
        {
            // A fixed string, separate from the text that GetName returns.
            return "AnalysisMath";
        }

        /// <summary>
        /// Follows the path first algorithm, then its first destination signal, then that signal's
        /// detail. It returns "" when the group has no algorithms, when the first algorithm is
        /// null, or when DesSignals is null or empty. A null group throws, because group.Algorithms
        /// is read without a check.
        /// </summary>
        public static String GetFirstOutputSignalDetail(Group group)
        {
            String detail;
            if (group.Algorithms.Count <= 0)
            {
                detail = "";
                return detail;
            }
            DHAlgorithm algorithm = group.Algorithms[0];
            if (algorithm == null)
            {
                detail = "";
                return detail;
            }
            List<Signal> signals = algorithm.DesSignals;
            if (signals != null)
            {
                if (signals.Count > 0)
                {
                    detail = signals[0].GetSignalDetail();
                }
                else
                {
                    detail = "";
                }
            }
            else
            {
                detail = "";
            }
            return detail;
        }

        /// <summary>
        /// Picks the index that is passed to group.GetMathShowGroupName, based on GroupType and the
        /// sub-type stored in the concrete group. Each case casts with "as" and uses the result
        /// without a null check, so the GroupType value and the runtime class must agree. Any type
        /// without a case uses index 0.
        /// </summary>
        public static string GetMathShowGroupName(Group group)
        {
            string pString = string.Empty;
            int type = group.GroupType;
            switch (type)
            {
                case 1:
                    IntegralGroup integral = group as IntegralGroup;
                    // The stored integral type is treated as 1-based, so a value of 2 becomes
                    // index 1. Case 2 and cases 37 and 43 below use the same minus-one mapping.
                    pString = group.GetMathShowGroupName(integral.m_IntergralAlgParam.m_nIntergralType - 1);
                    break;
                case 2:
                    DifferentialGroup differential = group as DifferentialGroup;
                    pString = group.GetMathShowGroupName(differential.m_DifferentialAlgParam.m_nDifferentialType - 1);
                    break;
                case 4:
                    FFTGroup FFTGp = group as FFTGroup;
                    // A large FFT uses the text for entry 1180 instead of an indexed name. A
                    // missing selection object, or one that is not large, falls back to index 0.
                    if (FFTGp.m_FFTSel != null && FFTGp.m_FFTSel.m_bLargeFFT)
                    {
                        pString = ObdeVio.MultiLanguage.GetText(1180);
                    }
                    else
                    {
                        pString = group.GetMathShowGroupName(0);
                    }
                    break;
                case 8:
                    FilterGroup filterGroup = group as FilterGroup;
                    // Unlike the integral and differential cases, the filter design type is passed
                    // on unchanged, as a 0-based index.
                    pString = group.GetMathShowGroupName(filterGroup.m_AlgParam.m_nDesignType);
                    break;
                case 37:
                    FreqDomainIntegralGroup FreqIntegral = group as FreqDomainIntegralGroup;
                    pString = group.GetMathShowGroupName(FreqIntegral.m_FreqDomainIntegralParam.m_nIntergralType - 1);
                    break;
                case 43:
                    FreqDomainDifferentialGroup FreqDiff = group as FreqDomainDifferentialGroup;
                    pString = group.GetMathShowGroupName(FreqDiff.m_FreqDomainDifferentialParam.m_nDifferentialType - 1);
                    break;
                default:
                    pString = group.GetMathShowGroupName(0);
                    break;
            }
            return pString;
        }

        /// <summary>
        /// 创建新的算法模块
        /// </summary>
        /// <typeparam name="T">算法模块类型</typeparam>
        /// <returns>新的算法模块</returns>
        public T CreateNewGroup<T>() where T : Group
        {
            // Activator.CreateInstance needs a public parameterless constructor on T and throws
            // otherwise. InitGroup runs before AddGroup, so the group is initialised before it
            // joins this analysis's collection. The returned object is already registered, so
            // later changes made by callers apply to the registered instance.
            T newGroup = (T)Activator.CreateInstance(typeof(T));
            InitGroup(newGroup);
            AddGroup(newGroup);
            return newGroup;
        }
        /// <summary>
        /// 根据算法模块名称，创建新的算法模块
        /// </summary>
        /// <param name="groupType">算法模块名称</param>
        /// <returns>新的算法模块</returns>
        public Group CreateGroup(string groupType)
        {
            // Detail codes are either "n", meaning plain group type n, or "n_k", meaning type n
            // with sub-type k. A null code returns null at once, and any code with no case leaves
            // group null. Every non-null result has already been added to this analysis by
            // CreateNewGroup.
            Group group = null;
            if (groupType == null)
            {
                return group;
            }
            switch (groupType)
            {
                case "4":
                    group = CreateGroup(4);
                    break;
                // The large-FFT flag is set after creation, on the instance that is already
                // registered. It is only set when both the cast and the selection object are
                // non-null; otherwise the group stays an ordinary FFT.
                case "4_1":
                    {
                        group = CreateGroup(4);
                        FFTGroup fftGroup = group as FFTGroup;
                        if (fftGroup != null && fftGroup.m_FFTSel != null)
                        {
                            fftGroup.m_FFTSel.m_bLargeFFT = true;
                        }
                    }
                    break;
                // The suffix becomes the integral type: "1_1" gives 1 and "1_2" gives 2.
                // GetMathShowGroupName later subtracts 1 from this stored value.
                case "1_1":
                    {
                        IntegralGroup integralGroup = CreateGroup(1) as IntegralGroup;
                        integralGroup.SetIntegralType(1);
                        group = integralGroup;
                    }
                    break;
                case "1_2":
                    {
                        IntegralGroup integralGroup = CreateGroup(1) as IntegralGroup;
                        integralGroup.SetIntegralType(2);
                        group = integralGroup;
                    }
                    break;
                case "0":
                    group = CreateGroup(0);
                    break;
                // Same pattern as the integral cases: "2_1" and "2_2" set differential type 1 or
                // 2.
                case "2_1":
                    {
                        DifferentialGroup differentialGroup = CreateGroup(2) as DifferentialGroup;
                        differentialGroup.SetDifferentialType(1);
                        group = differentialGroup;
                    }
                    break;
                case "2_2":
                    {
                        DifferentialGroup differentialGroup = CreateGroup(2) as DifferentialGroup;
                        differentialGroup.SetDifferentialType(2);
                        group = differentialGroup;
                    }
                    break;
                case "3":
                    // The "as" casts here and in case "6" only narrow the static type. The value
                    // stored in group is the same object that CreateGroup(int) returned.
                    group = CreateGroup(3) as YBHGroup;
                    break;
                case "6":
                    group = CreateGroup(6) as DensityGroup;
                    break;
                case "5":
                    group = CreateGroup(5);
                    break;
                case "9":
                    group = CreateGroup(9);
                    break;
                case "7":
                    group = CreateGroup(7);
                    break;
                // Filter codes map to design types by suffix minus one: "8_1" gives 0, "8_2" gives
                // 1 and "8_3" gives 2. This matches the unchanged index used in
                // GetMathShowGroupName. The cases appear out of numeric order, which does not
                // affect the result.
                case "8_2":
                    {
                        group = CreateGroup(8);
                        FilterGroup filterGroup = group as FilterGroup;
                        if (filterGroup != null)
                        {
                            filterGroup.SetDesignType(1);
                        }
                    }
                    break;
                case "8_1":
                    {
                        group = CreateGroup(8);
                        FilterGroup filterGroup = group as FilterGroup;
                        if (filterGroup != null)
                        {
                            filterGroup.SetDesignType(0);
                        }
                    }
                    break;
                case "8_3":
                    {
                        group = CreateGroup(8);
                        FilterGroup filterGroup = group as FilterGroup;
                        if (filterGroup != null)
                        {
                            filterGroup.SetDesignType(2);
                        }
                    }
                    break;
                case "10":
                    group = CreateGroup(10);
                    break;
                case "11":
                    group = CreateGroup(11);
                    break;
                case "12":
                    group = CreateGroup(12);
                    break;
                case "13":
                    group = CreateGroup(13);
                    break;
                case "14":
                    group = CreateGroup(14);
                    break;
                case "16":
                    group = CreateGroup(16);
                    break;
                case "15":
                    group = CreateGroup(15);
                    break;
                case "17":
                    group = CreateGroup(17);
                    break;
                case "18":
                    group = CreateGroup(18);
                    break;
                case "19":
                    group = CreateGroup(19);
                    break;
                case "20":
                    group = CreateGroup(20);
                    break;
                case "21":
                    group = CreateGroup(21);
                    break;
                case "22":
                    group = CreateGroup(22);
                    break;
                case "23":
                    group = CreateGroup(23);
                    break;
                case "24":
                    group = CreateGroup(24);
                    break;
                case "25":
                    group = CreateGroup(25);
                    break;
                case "26":
                    group = CreateGroup(26);
                    break;
                case "27":
                    group = CreateGroup(27);
                    break;
                case "28":
                    group = CreateGroup(28);
                    break;
                case "29":
                    group = CreateGroup(29);
                    break;
                case "30":
                    group = CreateGroup(30);
                    break;
                case "31":
                    group = CreateGroup(31);
                    break;
                case "32":
                    group = CreateGroup(32);
                    break;
                case "33":
                    group = CreateGroup(33);
                    break;
                case "34":
                    group = CreateGroup(34);
                    break;
                case "35":
                    group = CreateGroup(35);
                    break;
                case "36":
                    group = CreateGroup(36);
                    break;
                // Frequency-domain integral with type 1 or 2 from the suffix. Its show-name index
                // is later derived by subtracting 1, like the time-domain integral.
                case "37_1":
                    {
                        FreqDomainIntegralGroup spec_int = CreateGroup(37) as FreqDomainIntegralGroup;
                        spec_int.SetIntegralType(1);
                        group = spec_int;
                    }
                    break;
                case "37_2":
                    {
                        FreqDomainIntegralGroup spec_int = CreateGroup(37) as FreqDomainIntegralGroup;
                        spec_int.SetIntegralType(2);
                        group = spec_int;
                    }
                    break;
                // Frequency-domain differential with type 1 or 2 from the suffix, following the
                // same minus-one display rule.
                case "43_1":
                    {
                        FreqDomainDifferentialGroup spec_diff = CreateGroup(43) as FreqDomainDifferentialGroup;
                        spec_diff.SetDifferentialType(1);
                        group = spec_diff;
                    }
                    break;
                case "43_2":
                    {
                        FreqDomainDifferentialGroup spec_diff = CreateGroup(43) as FreqDomainDifferentialGroup;
                        spec_diff.SetDifferentialType(2);
                        group = spec_diff;
                    }
                    break;
                case "38":
                    group = CreateGroup(38);
                    break;
                case "39":
                    group = CreateGroup(39);
                    break;
                case "40":
                    group = CreateGroup(40);
                    break;
                case "41":
                    group = CreateGroup(41);
                    break;
                case "42":
                    group = CreateGroup(42);
                    break;
                case "44":
                    group = CreateGroup(44);
                    break;
                case "45":
                    group = CreateGroup(45);
                    break;
                case "46":
                    group = CreateGroup(46);
                    break;
                case "47":
                    group = CreateGroup(47);
                    break;
                case "48":
                    group = CreateGroup(48);
                    break;
                case "49":
                    group = CreateGroup(49);
                    break;
                case "50":
                    group = CreateGroup(50);
                    break;
            }
            return group;
        }

        /// <summary>
        /// Maps each integer group type to one Group subclass. Every listed case except 44 creates
        /// and registers a new group. Values with no case, such as negatives or values above 50,
        /// return null without creating anything.
        /// </summary>
        public override Group CreateGroup(int grouptype)
        {
            Group group = null;
            switch (grouptype)
            {
                case 0:
                    group = this.CreateNewGroup<VirChnGroup>();
                    break;
                case 1:
                    group = this.CreateNewGroup<IntegralGroup>();
                    break;
                case 2:
                    group = this.CreateNewGroup<DifferentialGroup>();
                    break;
                case 3:
                    group = this.CreateNewGroup<YBHGroup>();
                    break;
                case 4:
                    group = this.CreateNewGroup<FFTGroup>();
                    break;
                case 5:
                    group = this.CreateNewGroup<OctaveGroup>();
                    break;
                case 6:
                    group = this.CreateNewGroup<DensityGroup>();
                    break;
                case 7:
                    group = this.CreateNewGroup<RainFlowGroup>();
                    break;
                case 8:
                    group = this.CreateNewGroup<FilterGroup>();
                    break;
                case 9:
                    group = this.CreateNewGroup<StatGroup>();
                    break;
                case 10:
                    group = this.CreateNewGroup<CorrelationGroup>();
                    break;
                case 11:
                    group = this.CreateNewGroup<CepstrumGroup>();
                    break;
                case 12:
                    group = this.CreateNewGroup<TunnelGroup>();
                    break;
                case 13:
                    group = this.CreateNewGroup<SweptGroup>();
                    break;
                case 14:
                    group = this.CreateNewGroup<SRSGroup>();
                    break;
                case 15:
                    group = this.CreateNewGroup<ImpersonateGroup>();
                    break;
                case 16:
                    group = this.CreateNewGroup<HeatFlowGroup>();
                    break;
                case 17:
                    group = this.CreateNewGroup<DistortionGroup>();
                    break;
                case 18:
                    group = this.CreateNewGroup<TorqueGroup>();
                    break;
                case 19:
                    group = this.CreateNewGroup<ShaftPowerGroup>();
                    break;
                case 20:
                    group = this.CreateNewGroup<ReSampleGroup>();
                    break;
                case 21:
                    group = this.CreateNewGroup<RemainStressGroup>();
                    break;
                case 22:
                    group = this.CreateNewGroup<StressCompsitionGroup>();
                    break;
                case 23:
                    group = this.CreateNewGroup<FourierGroup>();
                    break;
                case 24:
                    group = this.CreateNewGroup<ThreeDirectionGroup>();
                    break;
                case 25:
                    group = this.CreateNewGroup<CycleCounterGroup>();
                    break;
                case 26:
                    group = this.CreateNewGroup<StatusLineGroup>();
                    break;
                case 27:
                    group = this.CreateNewGroup<PulseGroup>();
                    break;
                case 28:
                    group = this.CreateNewGroup<OverLimitGroup>();
                    break;
                case 29:
                    group = this.CreateNewGroup<PeakValueGroup>();
                    break;
                case 30:
                    group = this.CreateNewGroup<AlarmGroup>();
                    break;
                case 31:
                    group = this.CreateNewGroup<SweepFreqGroup>();
                    break;
                case 32:
                    group = this.CreateNewGroup<HPGroup>();
                    break;
                case 33:
                    group = this.CreateNewGroup<SimulateSpeedGroup>();
                    break;
                case 34:
                    group = this.CreateNewGroup<EnvelopeGroup>();
                    break;
                case 35:
                    group = this.CreateNewGroup<YBDataGroup>();
                    break;
                case 37:
                    group = this.CreateNewGroup<FreqDomainIntegralGroup>();
                    break;
                case 38:
                    group = this.CreateNewGroup<AESaveSetGroup>();
                    break;
                case 39:
                    group = this.CreateNewGroup<SmoothFilterGroup>();
                    break;
                case 40:
                    group = this.CreateNewGroup<SpeedAndMileageGroup>();
                    break;
                case 41:
                    group = this.CreateNewGroup<PulseShaftPowerGroup>();
                    break;
                case 42:
                    group = this.CreateNewGroup<ShaftPowerDivGroup>();
                    break;
                case 43:
                    group = this.CreateNewGroup<FreqDomainDifferentialGroup>();
                    break;
                case 44:
                    {
                        // Type 44 is reused rather than duplicated: if FindGroup returns any
                        // groups of this type, the first one is returned and InitGroup and
                        // AddGroup are not run again. Only when none exists is a new one created.
                        // Repeated calls therefore return the same instance.
                        List<Group> existGroups = base.FindGroup(44);
                        if (existGroups != null && existGroups.Count != 0)
                        {
                            group = existGroups[0];
                        }
                        else
                        {
                            group = this.CreateNewGroup<FreqCharacterGroup>();
                        }
                    }
                    break;
                case 45:
                    group = this.CreateNewGroup<ShearWaveSpeedGroup>();
                    break;
                case 46:
                    group = this.CreateNewGroup<DataBaseGroup>();
                    break;
                case 47:
                    group = this.CreateNewGroup<FreqDatasClearGroup>();
                    break;
                case 48:
                    group = this.CreateNewGroup<knockedDownGroup>();
                    break;
                case 49:
                    group = this.CreateNewGroup<FallFilterGroup>();
                    break;
                case 50:
                    group = this.CreateNewGroup<InjectionGroup>();
                    break;
            }
            return group;
        }

        /// <summary>
        /// Returns an empty list for a null signal. For each GROUP_INFO, the group is skipped if
        /// its serial number is empty or fails AuthQuery.Validate, if one of the serial-specific
        /// rules below rejects it, or if the signal's type is not among the group's input types. A
        /// group that passes contributes one menu entry per show name.
        /// </summary>
        public override System.Collections.Generic.List<AlgMenu_Info> GetCanCreateAlgorithm(Signal sourceSignal, bool bAnalysis)
        {
            List<AlgMenu_Info> infos = new List<AlgMenu_Info>();
            if (sourceSignal == null)
            {
                return infos;
            }
            // Both signal properties are computed once, before the loop, and are reused for every
            // group.
            bool bIsTime = sourceSignal.GetMeasureType() == MEASURE_TYPE.MEASURE_TIME;
            bool bIsComplexFft = IsFFTComplex(sourceSignal);
            int nGroupInfoNum = 0;
            List<GROUP_INFO> groupsInfo = m_AlgorithmQuery.GetGroupInfo();
            nGroupInfoNum = groupsInfo.Count;

            for (int i = 0; i < nGroupInfoNum; i++)
            {
                String serialNumber = groupsInfo[i].m_strSerialNumber;
                // The == comparisons on serial numbers are ordinal and case-sensitive. Each listed
                // string must therefore match the stored serial exactly, including the mixed upper
                // and lower case used here.
                if (String.IsNullOrEmpty(serialNumber) || !AuthQuery.Validate(ExtFun.ToGuid(serialNumber)))
                    continue;
                //统计菜单不加入当前相关的测点与统计列表中
                if (!bAnalysis &&
                    (serialNumber == "9ac8e871-2ff3-471f-ae33-eb1d0657e89f" ||
                    serialNumber == "720fb6fa-d941-4faa-ac32-db12f026fa29" ||
                    serialNumber == "ea0751f6-783c-4c4d-ac87-f62e5c23124a" ||
                    serialNumber == "3B810AA7-D7CD-4CAE-A58C-8D155FF8C0DA" ||
                    serialNumber == "ACEE4D87-BE12-40E8-A999-4FCFDF2AB469" ||
                    serialNumber == "f57e3280-1754-4a01-8086-24800202c7ea"))
                    continue;
                // This serial is skipped on every call, whatever the signal or the bAnalysis flag.
                if (serialNumber == "43D430A0-2552-4910-A1F9-AC8166C5A7D8")
                    continue;
                //只有时域信号才包括此功能
                if ((serialNumber == "24175ee7-f1fc-4dbb-803d-618c50a64165" ||
                    serialNumber == "5ac96e7e-f5df-4c16-b46c-52eb229bc7b9" ||
                    serialNumber == "1fe89102-016a-43c7-977a-e8c4d2a0fa1f") && bIsTime == false)
                    continue;
                // This serial is only offered when IsFFTComplex reports the signal's "Type"
                // parameter as the complex selection.
                if (serialNumber == "b3179a18-fec8-4a4b-b4dd-d9ab6e03741b" && !bIsComplexFft)
                {
                    continue;
                }
                // The group is kept only if one of the returned input types equals
                // sourceSignal.GetSignalType(). An empty list therefore always skips the group.
                List<int> inputTypes = m_AlgorithmQuery.GetGroupInputSignalType(groupsInfo[i].m_nGroupID, 0);
                bool bFind = false;
                for (int j = 0; j < inputTypes.Count; ++j)
                {
                    if (inputTypes[j] == sourceSignal.GetSignalType())
                    {
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    continue;
                }
                int num = groupsInfo[i].m_lstShowName.Count;
                for (int k = 0; k < num; k++)
                {
                    // For this one serial, the third show name (k == 2) is listed only when
                    // bAnalysis is true and the second serial also validates. Its first two
                    // entries are not affected.
                    if (serialNumber == "3ce1b318-f70d-4ebd-a6c1-eb86828a5a79"
                        && k == 2
                        && (!AuthQuery.Validate(ExtFun.ToGuid("729595d6-2974-41a4-9410-4a02dd3928f2"))
                        || bAnalysis == false))
                        continue;
                    AlgMenu_Info info = new AlgMenu_Info();
                    info.AlgName = groupsInfo[i].m_lstShowName[k];
                    info.GroupType = groupsInfo[i].m_nGroupID;
                    // IDs are 1-based positions in m_lstShowName, so k = 0 gives ID 1.
                    // CreateAlgorithm passes this ID with GroupType to
                    // GROUP_DETAILTYPE.GetGroupDetailType to get the detail code back. Skipping k
                    // == 2 above leaves a gap, so the remaining IDs are 1, 2 and 4, not
                    // renumbered.
                    info.ID = k + 1;
                    infos.Add(info);
                }
            }
            return infos;
        }

        /// <summary>
        /// Returns true only when GetParamValue finds "Type" and its value equals
        /// FFT_SEL.COMPLEX_POS. If the lookup returns false, the result is false. The (int) unbox
        /// throws InvalidCastException if the stored object is not a boxed int.
        /// </summary>
        private bool IsFFTComplex(Signal signal)
        {
            bool bComplex = false;
            object paramValue;
            if (signal.GetParamValue("Type", null, out paramValue))
            {
                int value = (int)paramValue;
                if (value == FFT_SEL.COMPLEX_POS)
                {
                    bComplex = true;
                }
            }
            return bComplex;
        }

        public override void CreateAlgorithm(Signal sourcesignal, AlgMenu_Info info, ILookupSignal _ILookupSignal, IProject _iproject)
        {
            // The group is created, and therefore added to this analysis, before the setup window
            // opens. If the detail code has no case in CreateGroup, nothing is created and no
            // window is shown.
            String detailType = GROUP_DETAILTYPE.GetGroupDetailType(info.GroupType, info.ID);
            Group group = this.CreateGroup(detailType);
            if (group == null)
            {
                return;
            }
            ShowMathSetupWindow.ShowChildWindow(group, _ILookupSignal, _iproject, sourcesignal,false);   
        }

        /// <summary>
        /// Searches every group, then every algorithm, then every destination signal, in collection
        /// order, and takes the first group whose algorithm lists dessignal by ==. A null
        /// dessignal, or one that no group produces, returns without opening a window.
        /// </summary>
        public override void EditAlgorithm(Signal dessignal, ILookupSignal _ILookupSignal, IProject _iproject)
        {
            if (dessignal == null)
            {
                return;
            }
            Group group = null;
            foreach (Group item in this.Groups)
            {
                if (item != null)
                {
                    foreach (DHAlgorithm algorithm in item.Algorithms)
                    {
                        if (algorithm != null)
                        {
                            foreach (Signal desSignal in algorithm.DesSignals)
                            {
                                if (desSignal == dessignal)
                                {
                                    group = item;
                                    break;
                                }
                            }
                            // These group != null checks carry the inner break out through the
                            // algorithm and group loops, because a break only leaves its own loop.
                            if (group != null)
                            {
                                break;
                            }
                        }
                    }
                    if (group != null)
                    {
                        break;
                    }
                }
            }
            if (group == null)
            {
                return;
            }
            // Edit mode passes null as the source signal, unlike CreateAlgorithm, because the
            // group already exists.
            ShowMathSetupWindow.ShowChildWindow(group, _ILookupSignal, _iproject, null,false);
        }

        /// <summary>
        /// When the caller passes a null group, one is created from childGuid through its detail
        /// code and written back through ref, so the caller receives the new registered group. It
        /// returns false with a null control only when no group can be obtained.
        /// </summary>
        public override bool GetChildConrol(string childGuid, ILookupSignal _ILookupSignal, IProject _iproject,
           object paramObj, ref Group group, out WPFUsercontrol userControl)
        {
            if (group == null)
            {
                String detailType;
                detailType = GROUP_DETAILTYPE.GetGroupDetailType(childGuid);
                group = CreateGroup(detailType);
            }
            if (group == null)
            {
                userControl = null;
                return false;
            }
            CreateMathChildViewHelper.CreateMathChildView(group, _ILookupSignal, _iproject, paramObj,
                out userControl,null,false);
            return true;
        }

        public override void DelGroup(Group group)
        {
            // ResetVirCount runs after the base removal, so it sees the collection without the
            // deleted group.
            base.DelGroup(group);
            YBHAlgorithm.ResetVirCount(this);
        }
        
        /// <summary>
        /// Writes one Group element for each type whose static parameter object is non-null; types
        /// whose static parameter is null are left out of the file. Because these fields are
        /// static, the file holds class-wide values, not the settings of any one group in this
        /// analysis.
        /// </summary>
        public override void SaveGroupParam(string fileName)
        {
            // The old file is removed before the new document is built, so the file only exists
            // again once _Doc.Save at the end succeeds.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            XmlElement _Node = null;
            // NewXmlDoc returns the document and, through the out parameter, the root element that
            // every Group element is appended to.
            XmlDocument _Doc = ObdeVio.Utility.NewXmlDoc(XML_GROUPS, out _Node);
            if (OctaveGroup.m_StaticParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                // The GroupType attribute holds the same integer that CreateGroup(int) and
                // LoadGroupParam use for this type, here 5 written as "5".
                Group.SetAttribute(XML_GROUPTYPE, 5.ToString());
                XmlElement signalTime = _Doc.CreateElement(XML_PARAM);
                OctaveGroup.m_StaticParam.SaveAlgParam(signalTime);
                Group.AppendChild(signalTime);
                _Node.AppendChild(Group);
            }
            if (SRSGroup.m_StaticParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                Group.SetAttribute(XML_GROUPTYPE, 14.ToString());
                XmlElement parameter = _Doc.CreateElement(XML_PARAM);
                SRSGroup.m_StaticParam.SaveGroupEx(parameter);
                Group.AppendChild(parameter);
                _Node.AppendChild(Group);
            }
            if (CepstrumGroup.m_StaticParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                Group.SetAttribute(XML_GROUPTYPE, 11.ToString());
                XmlElement parameter = _Doc.CreateElement(XML_PARAM);
                CepstrumGroup.m_StaticParam.SaveAlgParamEx(parameter);
                Group.AppendChild(parameter);
                _Node.AppendChild(Group);
            }
            if (DensityGroup.m_StaticParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                Group.SetAttribute(XML_GROUPTYPE, 6.ToString());
                XmlElement parameter = _Doc.CreateElement(XML_PARAM);
                DensityGroup.m_StaticParam.SaveAlgParam(parameter);
                Group.AppendChild(parameter);
                _Node.AppendChild(Group);
            }
            if (FilterGroup.m_StaticParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                Group.SetAttribute(XML_GROUPTYPE, 8.ToString());
                XmlElement parameter = _Doc.CreateElement(XML_PARAM);
                FilterGroup.m_StaticParam.SaveGroupEx(parameter);
                Group.AppendChild(parameter);
                _Node.AppendChild(Group);
            }
            if (TorqueGroup.m_StaticParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                Group.SetAttribute(XML_GROUPTYPE, 18.ToString());
                XmlElement signalTime = _Doc.CreateElement(XML_PARAM);
                TorqueGroup.m_StaticParam.SaveParamNode(signalTime);
                Group.AppendChild(signalTime);
                _Node.AppendChild(Group);
            }
            // FFT writes up to two Param children in a fixed order: the selection first, then the
            // algorithm settings. LoadGroupParam reads them back by position, nodes[0] and then
            // nodes[1].
            if (FFTGroup.m_StaticSelParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                Group.SetAttribute(XML_GROUPTYPE, 4.ToString());
                XmlElement parameter = _Doc.CreateElement(XML_PARAM);
                FFTGroup.m_StaticSelParam.Save(parameter);
                Group.AppendChild(parameter);
                if (FFTGroup.m_StaticAlgParam != null)
                {
                    XmlElement parameter1 = _Doc.CreateElement(XML_PARAM);
                    FFTGroup.m_StaticAlgParam.SaveAlgParam(parameter1);
                    Group.AppendChild(parameter1);
                }
                _Node.AppendChild(Group);
            }
            // HP uses the same two-Param layout as FFT: selection first, then algorithm settings,
            // the second only when its static object is set. Without a selection, nothing is
            // written for HP even if algorithm settings exist.
            if (HPGroup.m_StaticSelParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                Group.SetAttribute(XML_GROUPTYPE, 32.ToString());
                XmlElement parameter = _Doc.CreateElement(XML_PARAM);
                HPGroup.m_StaticSelParam.Save(parameter);
                Group.AppendChild(parameter);
                if (HPGroup.m_StaticAlgParam != null)
                {
                    XmlElement parameter1 = _Doc.CreateElement(XML_PARAM);
                    HPGroup.m_StaticAlgParam.SaveAlgParam(parameter1);
                    Group.AppendChild(parameter1);
                }
                _Node.AppendChild(Group);
            }
            if (ImpersonateGroup.m_StaticParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                Group.SetAttribute(XML_GROUPTYPE, 15.ToString());
                XmlElement parameter = _Doc.CreateElement(XML_PARAM);
                ImpersonateGroup.m_StaticParam.SaveAlgParam(parameter);
                Group.AppendChild(parameter);
                _Node.AppendChild(Group);
            }
            if (SweptGroup.m_StaticParam != null)
            {
                XmlElement grp = _Doc.CreateElement("Group");
                grp.SetAttribute(XML_GROUPTYPE, 13.ToString());
                XmlElement param = _Doc.CreateElement(XML_PARAM);
                SweptGroup.m_StaticParam.SaveAlgParam(param);
                grp.AppendChild(param);
                _Node.AppendChild(grp);
            }
            if (DistortionGroup.m_StaticParam != null)
            {
                XmlElement grp = _Doc.CreateElement("Group");
                grp.SetAttribute(XML_GROUPTYPE, 17.ToString());
                XmlElement param = _Doc.CreateElement(XML_PARAM);
                DistortionGroup.m_StaticParam.SaveParamNode(param);
                grp.AppendChild(param);
                _Node.AppendChild(grp);
            }
            if (StatGroup.m_StaticParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                Group.SetAttribute(XML_GROUPTYPE, 9.ToString());
                XmlElement signalTime = _Doc.CreateElement(XML_PARAM);
                StatGroup.m_StaticParam.SaveAlgParamEx(signalTime);
                Group.AppendChild(signalTime);
                _Node.AppendChild(Group);
            }
            if (DifferentialGroup.m_StaticParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                Group.SetAttribute(XML_GROUPTYPE, 2.ToString());
                XmlElement parameter = _Doc.CreateElement(XML_PARAM);
                DifferentialGroup.m_StaticParam.SaveAlgParamEx(parameter);
                Group.AppendChild(parameter);
                _Node.AppendChild(Group);
            }
            if (IntegralGroup.m_StaticParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                Group.SetAttribute(XML_GROUPTYPE, 1.ToString());
                XmlElement parameter = _Doc.CreateElement(XML_PARAM);
                IntegralGroup.m_StaticParam.SaveAlgParamEx(parameter);
                Group.AppendChild(parameter);
                _Node.AppendChild(Group);
            }
            if (CorrelationGroup.m_StaticParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                Group.SetAttribute(XML_GROUPTYPE, 10.ToString());
                XmlElement parameter = _Doc.CreateElement(XML_PARAM);
                CorrelationGroup.m_StaticParam.SaveAlgParamEx(parameter);
                Group.AppendChild(parameter);
                _Node.AppendChild(Group);
            }
            if (YBHGroup.m_StaticParam != null)
            {
                XmlElement Group = _Doc.CreateElement("Group");
                Group.SetAttribute(XML_GROUPTYPE, 3.ToString());
                XmlElement param = _Doc.CreateElement(XML_PARAM);
                YBHGroup.m_StaticParam.SaveAlgParam(param);
                Group.AppendChild(param);
                _Node.AppendChild(Group);
            }

            // With no static parameters set, the saved file contains only an empty Groups root.
            _Doc.Save(fileName);
        }

        /// <summary>
        /// A missing Groups node, or a Groups node with no Group children, returns without changing
        /// anything. Each recognised Group replaces its class's static parameter with a fresh
        /// object filled from the file. Static parameters for types not in the file keep their
        /// current values, and unknown GroupType values are ignored.
        /// </summary>
        public override void LoadGroupParam(string fileName)
        {
            XmlNode node = ObdeVio.Utility.GetXmlNode(fileName, XML_GROUPS);

            if (node == null)
            {
                return;
            }
            XmlNodeList groupNodes = node.SelectNodes("Group");
            if (groupNodes == null || groupNodes.Count == 0)
            {
                return;
            }
            int count = groupNodes.Count;
            int i = 0;
            // Every path through the loop body increments i before continuing, including the skip
            // paths, so each Group node is visited exactly once.
            while (i < count)
            {
                XmlNode groupNode = groupNodes[i];
                XmlNodeList nodes = groupNode.SelectNodes(XML_PARAM);
                // A Group with no Param children, or with no GroupType attribute, is skipped
                // without clearing any existing static value.
                if (nodes == null || nodes.Count == 0)
                {
                    i++;
                    continue;
                }
                XmlAttribute xmlAttribute = groupNode.Attributes[XML_GROUPTYPE];
                if (xmlAttribute == null || xmlAttribute.Value == null)
                {
                    i++;
                    continue;
                }
                // Most types read only the first Param and ignore any others.
                XmlNode n = nodes[0];
                int type = ExtFun.ToInt(xmlAttribute.Value);
                switch (type)
                {
                    case 18:
                        TorqueGroup.m_StaticParam = new TorqueParam();
                        TorqueGroup.m_StaticParam.LoadParamNode(n);
                        break;
                    case 4:
                        FFTGroup.m_StaticSelParam = new FFT_SEL();
                        FFTGroup.m_StaticSelParam.Load(n);
                        // The algorithm settings are read only when exactly two Param nodes exist.
                        // Otherwise FFTGroup.m_StaticAlgParam keeps whatever value it had before
                        // the load.
                        if (nodes.Count == 2)
                        {
                            FFTGroup.m_StaticAlgParam = new FFTAlgParam();
                            FFTGroup.m_StaticAlgParam.ReadAlgParam(nodes[1]);
                        }
                        break;
                    case 10:
                        CorrelationGroup.m_StaticParam = new CorrelationAlgParam();
                        CorrelationGroup.m_StaticParam.ReadAlgParamEx(n);
                        break;
                    case 2:
                        DifferentialGroup.m_StaticParam = new DifferentialAlgParam();
                        DifferentialGroup.m_StaticParam.ReadAlgParamEx(n);
                        break;
                    case 1:
                        IntegralGroup.m_StaticParam = new IntergralAlgParam();
                        IntegralGroup.m_StaticParam.ReadAlgParamEx(n);
                        break;
                    case 15:
                        ImpersonateGroup.m_StaticParam = new ImpersonateAlgParam();
                        ImpersonateGroup.m_StaticParam.ReadAlgParam(n);
                        break;
                    case 13:
                        SweptGroup.m_StaticParam = new SweptAlgParam();
                        SweptGroup.m_StaticParam.ReadAlgParam(n);
                        break;
                    case 17:
                        DistortionGroup.m_StaticParam = new DistortionParam();
                        DistortionGroup.m_StaticParam.LoadParamNode(n);
                        break;
                    case 8:
                        FilterGroup.m_StaticParam = new FilterAlgParam();
                        FilterGroup.m_StaticParam.ReadGroupEx(n);
                        break;
                    case 9:
                        StatGroup.m_StaticParam = new StatAlgParam();
                        StatGroup.m_StaticParam.ReadAlgParamEx(n);
                        break;
                    case 3:
                        YBHGroup.m_StaticParam = new YBHAlgParam();
                        YBHGroup.m_StaticParam.LoadAlgParam(n);
                        break;
                    case 5:
                        OctaveGroup.m_StaticParam = new OctaveAlgParam();
                        OctaveGroup.m_StaticParam.ReadAlgParam(n);
                        break;
                    case 14:
                        SRSGroup.m_StaticParam = new SRSParam();
                        SRSGroup.m_StaticParam.ReadGroupEx(n);
                        break;
                    case 6:
                        DensityGroup.m_StaticParam = new DensityAlgParam();
                        DensityGroup.m_StaticParam.ReadAlgParam(n);
                        break;
                    case 11:
                        CepstrumGroup.m_StaticParam = new CepstrumAlgParam();
                        CepstrumGroup.m_StaticParam.ReadAlgParamEx(n);
                        break;
                    // These types store their defaults in differently named static fields, so the
                    // field for each type must be matched case by case.
                    case 37:
                        FreqDomainIntegralGroup.m_StaticFreqDomainInteParam = new FreqDomainIntegralParam();
                        FreqDomainIntegralGroup.m_StaticFreqDomainInteParam.LoadAlgParam(n);
                        break;
                    case 43:
                        FreqDomainDifferentialGroup.m_StaticFreqDomainInteParam = new FreqDomainDifferentialParam();
                        FreqDomainDifferentialGroup.m_StaticFreqDomainInteParam.LoadAlgParam(n);
                        break;
                    case 44:
                        FreqCharacterGroup.m_StaticFreqCharacterParam = new FreqCharacterParam();
                        FreqCharacterGroup.m_StaticFreqCharacterParam.LoadAlgParam(n);
                        break;
                    case 46:
                        DataBaseGroup.m_StaticDataBaseParam = new DataBaseParam();
                        DataBaseGroup.m_StaticDataBaseParam.LoadAlgParam(n);
                        break;
                }
                i++;
            }
        }

        /// <summary>
        /// Returns the 1-based position of group among the groups that share its GroupType, in
        /// Groups order. For example, in [FFT a, Filter b, FFT c], c gives 2. A group that is not
        /// in Groups gives IndexOf -1 + 1 = 0. A null group throws when its GroupType is read.
        /// </summary>
        public int GetGroupIndex(Group group)
        {
            List<Group> specialGroup = new List<Group>();
            foreach (Group item in Groups)
            {
                if (item.GroupType != group.GroupType)
                {
                    continue;
                }
                specialGroup.Add(item);
            }
            return specialGroup.IndexOf(group) + 1;
        }

        public override bool SaveAnaLysis(XmlElement node)
        {
            // Adds nothing to the base save; the result is passed through unchanged.
            bool bResult = base.SaveAnaLysis(node);
            return bResult;
        }

        public override bool LoadAnalysis(string parentDir, XmlNode node,bool isNew,bool isOnLine)
        {
            // Delegates entirely to the base load with the same arguments and returns its result.
            bool bResult =base.LoadAnalysis(parentDir, node,isNew,isOnLine);
            return bResult;
        }
        #endregion
    }
}
