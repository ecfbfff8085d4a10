/*
 * Keeps the parameter set of a swept-frequency analysis group and passes every parameter change on
 * to the group's swept algorithm, if the group holds one. Each setter first writes to
 * m_SweptAlgParam and then calls the matching setter on the algorithm that GetSweptAlgorithm
 * finds. CreateSweptAlgorithm gives a new algorithm its own clone of the parameters, plus a
 * reference to the group's object as its parent parameters; Clone re-points that reference in the
 * copy. Loading and saving read and write the parameters as XML before handing the node to the
 * base Group, and GetAlgParamDetail turns the current settings and signal mapping into a readable
 * summary.
 */
namespace Algorithm
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml;

    public class SweptGroup : Group
    {
        //扫频参数对象
        public SweptAlgParam m_SweptAlgParam;

        //记录修改算法组的最后一次扫频参数，  添加算法组时，使用该参数
        public static SweptAlgParam m_StaticParam;

        public SweptGroup()
            : base()
        {
            // The name and type are fixed here, so CreateDHAlgorithm only builds an algorithm when
            // asked for this same type.
            m_GroupName = "Swept";
            m_GroupType = AlgorithmType.SWEPTALGORITHM;
            m_SweptAlgParam = new SweptAlgParam();
            // A clone is taken so that later edits to this group never change the shared static
            // parameters, or the reverse.
            if (m_StaticParam != null)
            {
                m_SweptAlgParam = m_StaticParam.Clone();
            }
        }
        
        /// <summary>
        /// 获取分析块
        /// </summary>
        /// <returns></returns>
        public int GetAnalysisBlockSize()
        {
            // The analysis block size is stored as the spectrum line count, so this and
            // GetAnalysisBlockSize read and write the same field.
            return m_SweptAlgParam.SpectrumLines;
        }

        /// <summary>
        ///设置分析块
        /// </summary>
        /// <param name="nBlockSize"></param>
        public void SetAnalysisBlockSize(int nBlockSize)
        {
            // Writes the same field and makes the same algorithm call as ChangeSpectrumLines.
            m_SweptAlgParam.SpectrumLines = nBlockSize;
            SweptAlgorithm algorithm = GetSweptAlgorithm();
            if (algorithm != null)
            {
                algorithm.SetSpectrumLines(nBlockSize);
            }
        }

        //获得扫频参数对象
        public SweptAlgParam GetSweptAlgParam()
        {
            return m_SweptAlgParam;
        }

        /// <summary>
        /// 幅值信息是否计算
        /// </summary>
        public bool CalMethodAmp
        {
            get
            {
                return m_SweptAlgParam.m_CalPeak;
            }
            set
            {
                // The algorithm is only told when the flag really changes, so setting the same
                // value again does nothing.
                if (m_SweptAlgParam.m_CalPeak != value)
                {
                    m_SweptAlgParam.m_CalPeak = value;
                    SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
                    if (sweptAlgorithm != null)
                    {
                        sweptAlgorithm.ChangeCalMethodAmp(value);
                    }
                }
            }
        }

        /// <summary>
        /// 均值信息是否计算
        /// </summary>
        public bool CalMethodAve
        {
            get
            {
                return m_SweptAlgParam.m_CalAve;
            }
            set
            {
                if (m_SweptAlgParam.m_CalAve != value)
                {
                    m_SweptAlgParam.m_CalAve = value;
                     SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
                     if (sweptAlgorithm != null)
                     {
                         sweptAlgorithm.ChangeCalMethodAve(value);
                     }
                }
            }
        }

        /// <summary>
        /// 有效信息是否计算
        /// </summary>
        public bool CalMethodRms
        {
            get
            {
                return m_SweptAlgParam.m_CalRms;
            }
            set
            {
                if (m_SweptAlgParam.m_CalRms != value)
                {
                     m_SweptAlgParam.m_CalRms = value;
                     SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
                     if (sweptAlgorithm != null)
                     {
                         sweptAlgorithm.ChangeCalMethodRms(value);
                     }
                }
            }
        }

        /// <summary>
        /// 突出比例信息是否计算
        /// </summary>
        public bool CalMethodFilter
        {
            get
            {
                return m_SweptAlgParam.m_CalFilter;
            }
            set
            {
                if (m_SweptAlgParam.m_CalFilter != value)
                {
                    m_SweptAlgParam.m_CalFilter = value;
                    SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
                    if (sweptAlgorithm != null)
                    {
                       sweptAlgorithm.ChangeCalMethodFilter(value);
                    }
                }
            }
        }

        /// <summary>
        /// 谐波信息是否计算
        /// </summary>
        public bool CalMethodHarmonic
        {
            get
            {
                return m_SweptAlgParam.m_CalHarmonic;
            }
            set
            {
                if (m_SweptAlgParam.m_CalHarmonic != value)
                {
                    m_SweptAlgParam.m_CalHarmonic = value;
                    SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
                    if (sweptAlgorithm != null)
                    {
                        sweptAlgorithm.ChangeCalMethodHarmonic(value);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the calculation flags, this setter has no change check: every assignment is
        /// stored and sent to the algorithm. GetAlgParamDetail treats 0 as one mode (sweep type and
        /// spectrum lines shown) and any other value as the second mode (cycle count shown).
        /// </summary>
        public int DiscerningMethod
        {
            get
            {
                return m_SweptAlgParam.DiscerningMethod;
            }
            set
            {
                m_SweptAlgParam.DiscerningMethod = value;
                SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
                if (sweptAlgorithm != null)
                {
                    sweptAlgorithm.SetDiscerningMethod(value);
                }
            }
        }

        /// <summary>
        /// 设置扫频   转速检测 圈数
        /// </summary>
        public int CycCount
        {
            get
            {
                return m_SweptAlgParam.m_CycCount;
            }
            set
            {
                int count = value;
                // Only counts from 1 to 9 are kept; 0, negatives and 10 or more return silently
                // and leave both the parameters and the algorithm unchanged.
                if (count <= 0)
                {
                    return;
                }
                if (count >= 10)
                {
                    return;
                }
                m_SweptAlgParam.m_CycCount = count;
                SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
                if (sweptAlgorithm != null)
                {
                    sweptAlgorithm.SetCycCount(count);
                }
            }
        }

        /// <summary>
        /// 改变扫频类型
        /// </summary>
        /// <param name="nSweptType"></param>
        public void ChangeSweptType(int nSweptType)
        {
            m_SweptAlgParam.SweptType = nSweptType;

            SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
            if (sweptAlgorithm != null)
            {
                sweptAlgorithm.SetSweptType(nSweptType);
            }
        }

        /// <summary>
        /// 改变扫频方向
        /// </summary>
        /// <param name="direction"></param>
        public void ChangeSweptDirection(int direction)
        {
            m_SweptAlgParam.m_nSweptDirection = direction;

            SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
            if (sweptAlgorithm != null)
            {
                sweptAlgorithm.SetSweptDirection(direction);
            }
        }
        
        /// <summary>
        /// 改变起始频率
        /// </summary>
        /// <param name="startFreq"></param>
        public void ChangeStartFreq(float startFreq)
        {
            m_SweptAlgParam.StartFreq = startFreq;
            // Keeps the end above the start. For example, with start 100 and end 50, the end
            // becomes 101; an equal value of 100 also gives an end of 101.
            if (m_SweptAlgParam.StartFreq >= m_SweptAlgParam.EndFreq)
            {
                m_SweptAlgParam.EndFreq = m_SweptAlgParam.StartFreq + 1.0f;
            }

            SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
            if (sweptAlgorithm != null)
            {
                // Only the start value is passed on here; the end frequency that may have been
                // adjusted above is not sent to the algorithm by this method.
                sweptAlgorithm.SetSweptStartFreq(startFreq);
            }

        }

        /// <summary>
        /// 改变结束频率
        /// </summary>
        /// <param name="endFreq"></param>
        public void ChangeEndFreq(float endFreq)
        {
            m_SweptAlgParam.EndFreq = endFreq;
            // When the new end is not above the start, the start is reset to 1.0 rather than moved
            // just below the end. For example, with start 100 and new end 50, the start becomes 1.
            if (m_SweptAlgParam.EndFreq <= m_SweptAlgParam.StartFreq)
            {
                m_SweptAlgParam.StartFreq = 1.0f;
            }

            SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
            if (sweptAlgorithm != null)
            {
                sweptAlgorithm.SetSweptEndFreq(endFreq);
            }
        }

        /// <summary>
        /// 改变扫频变速度
        /// </summary>
        /// <param name="sweptRapidity"></param>
        public void ChangeSweptRapidity(float sweptRapidity)
        {
             m_SweptAlgParam.m_fltSweptRapidity = sweptRapidity;

             SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
             if (sweptAlgorithm != null)
             {
                 sweptAlgorithm.SetSweptRapidity(sweptRapidity);
             }
        }

         /// <summary>
        /// 改变谱线数
        /// </summary>
        /// <param name="spectrumLines"></param>
        public void ChangeSpectrumLines(int spectrumLines)
        {
            m_SweptAlgParam.SpectrumLines = spectrumLines;
            SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
            if (sweptAlgorithm != null)
            {
                sweptAlgorithm.SetSpectrumLines(spectrumLines);
            }
        }

        /// <summary>
        /// 改变是否自动停止
        /// </summary>
        /// <param name="autoStop"></param>
        public void ChangeAutoStop(bool autoStop)
        {
            m_SweptAlgParam.m_bAutoStop = autoStop;
            SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
            if (sweptAlgorithm != null)
            {
                sweptAlgorithm.SetAutoStop(autoStop);
            }
        }

        /// <summary>
        /// 改变计算方法
        /// </summary>
        /// <param name="calMethod"></param>
        public void ChangeCalMethod(SaoPinCalMethod calMethod)
        {
            m_SweptAlgParam.m_CalMethod = calMethod;
            SweptAlgorithm sweptAlgorithm = GetSweptAlgorithm();
            if (sweptAlgorithm != null)
            {
                sweptAlgorithm.ChangeCalMethod(calMethod);
            }
        }

        /// <summary>
        /// 工厂方式  以类型创建具体的分析算法  
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Any other type gives null, so a caller must check the result.
            if (t == AlgorithmType.SWEPTALGORITHM)
            {
                return CreateSweptAlgorithm();
            }
            return null;
        }

        /// <summary>
        /// 保存读取的算法组信息，  比如名称， 唯一标识符等
        /// </summary>
        /// <param name="node"></param>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // The parameters are read before base.LoadGroup runs, so they are already in place
            // during the base load; without a SweptAlgParam child, the current or constructor
            // values stay.
            var node_swept_alg_param = node.SelectSingleNode("SweptAlgParam");
            if (node_swept_alg_param != null)
            {
                m_SweptAlgParam.ReadAlgParam(node_swept_alg_param);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            // The parameters are written into the same element that the base class fills
            // afterward.
            m_SweptAlgParam.SaveAlgParam(node);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            // The as cast assumes the base clone gives back a SweptGroup; another type would make
            // the next line throw.
            SweptGroup sweptGroup = group as SweptGroup;
            // The copy gets its own parameter object, so edits to the clone do not reach the
            // source group.
            sweptGroup.m_SweptAlgParam = m_SweptAlgParam.Clone();
            SweptAlgorithm sweptAlgorithm = sweptGroup.GetSweptAlgorithm();
            if (sweptAlgorithm == null)
            {
                return sweptGroup;
            }
            // The algorithm copied by the base clone would otherwise still point at the source
            // group's parameters as its parent; this links it to the clone's own object.
            sweptAlgorithm.m_ParentSweptAlgParam = sweptGroup.m_SweptAlgParam;
            return sweptGroup;
        }

        public override bool IsSameParamGroup(Group group)
        {
            // Both the base fields and the swept parameters must match, and a group of any other
            // type never counts as the same.
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            SweptGroup sweptGroup = group as SweptGroup;
            if (sweptGroup == null)
            {
                return false;
            }
            return sweptGroup.m_SweptAlgParam.IsSameParam(m_SweptAlgParam);
        }

        /// <summary>
        /// 工具栏上在数学运算编辑按钮是否可用
        /// </summary>
        /// <returns></returns>
        public override bool IsSupportEditMath()
        {
            return true;
        }

        /// <summary>
        /// 获取算法组内的算法
        /// </summary>
        /// <returns></returns>
        public SweptAlgorithm GetSweptAlgorithm()
        {
            // Takes the first algorithm whose type is SWEPTALGORITHM, or null when there is none;
            // the type test then also gives null if that entry is not a SweptAlgorithm object.
            DHAlgorithm dha = Algorithms.Where(info => info.GetAlgorithmType() == AlgorithmType.SWEPTALGORITHM).FirstOrDefault<DHAlgorithm>();
            if (dha is SweptAlgorithm) return dha as SweptAlgorithm; else return null;
        }

        /// <summary>
        /// 生成
        /// </summary>
        /// <returns></returns>
        public SweptAlgorithm CreateSweptAlgorithm()
        {
            SweptAlgorithm sweptAlgorithm = new SweptAlgorithm();
            // The algorithm works on its own copy, while m_ParentSweptAlgParam still points at the
            // group's live object.
            sweptAlgorithm.m_SweptAlgParam = this.m_SweptAlgParam.Clone();
            sweptAlgorithm.m_ParentSweptAlgParam = this.m_SweptAlgParam;
            // InitialAlgorithm runs before AddAlgorithm, so the algorithm is set up before it is
            // placed in the group's list.
            this.InitialAlgorithm(sweptAlgorithm);
            this.AddAlgorithm(sweptAlgorithm);
            return sweptAlgorithm;
        }

        /// <summary>
        /// 获取算法组算法详细描述。
        /// </summary>
        /// <returns></returns>
        public override string GetAlgParamDetail()
        {
            StringBuilder stbuilder = new StringBuilder();
            // Each AddParamValue call adds one label and value entry; labels and fixed texts come
            // from MultiLanguage by number, and the order of the calls sets the order of the
            // summary.
            ObdeVio.ExtFun.AddParamValue(stbuilder, ObdeVio.MultiLanguage.GetText(4100), this.GetMathShowGroupName(0));

            string res = "";
            if (this.DiscerningMethod == 0)
            {
                res = ObdeVio.MultiLanguage.GetText(5514);
            }
            else
            {
                res = ObdeVio.MultiLanguage.GetText(5515);
            }
            ObdeVio.ExtFun.AddParamValue(stbuilder, ObdeVio.MultiLanguage.GetText(5513), res);

            string value = "";
            // The text is split on ';' and indexed by direction: 0 takes the first entry, 1 the
            // second, and any other value the third, so the text needs at least three entries.
            List<string> directionList = ObdeVio.MultiLanguage.GetText(5354).Split(';').ToList<string>();
            if (this.m_SweptAlgParam.m_nSweptDirection == 0)
            {
                value = directionList[0];
            }
            else if (this.m_SweptAlgParam.m_nSweptDirection == 1)
            {
                value = directionList[1];
            }
            else
            {
                value = directionList[2];
            }
            ObdeVio.ExtFun.AddParamValue(stbuilder, ObdeVio.MultiLanguage.GetText(1760), value);

            // Sweep type appears only in mode 0; other modes show the cycle count in its place.
            if (this.DiscerningMethod == 0)
            {
                string typeName = "";
                List<string> m_type = ObdeVio.MultiLanguage.GetText(5353).Split(';').ToList<string>();
                // Sweep type 0 takes the first entry; any other value takes the second.
                if (this.m_SweptAlgParam.SweptType == 0)
                {
                    typeName = m_type[0];
                }
                else
                {
                    typeName = m_type[1];
                }
                ObdeVio.ExtFun.AddParamValue(stbuilder, ObdeVio.MultiLanguage.GetText(1644), typeName);
            }
            else
            {
                ObdeVio.ExtFun.AddParamValue(stbuilder, ObdeVio.MultiLanguage.GetText(5516), this.CycCount.ToString());
            }

            ObdeVio.ExtFun.AddParamValue(stbuilder, ObdeVio.MultiLanguage.GetText(5355), this.m_SweptAlgParam.StartFreq.ToString());
            ObdeVio.ExtFun.AddParamValue(stbuilder, ObdeVio.MultiLanguage.GetText(5356), this.m_SweptAlgParam.EndFreq.ToString());
            ObdeVio.ExtFun.AddParamValue(stbuilder, ObdeVio.MultiLanguage.GetText(5357), this.m_SweptAlgParam.m_fltSweptRapidity.ToString());
            // Spectrum lines are listed only in mode 0, the same mode that shows the sweep type.
            if (this.DiscerningMethod == 0)
            {
                ObdeVio.ExtFun.AddParamValue(stbuilder, ObdeVio.MultiLanguage.GetText(5358), this.GetAnalysisBlockSize().ToString());
            }

            string record = "";
            SweptAlgorithm alg = GetSweptAlgorithm();
            if (alg != null)
            {
                var renneliaSignal = alg.GetAssicateRenneliaSignal();
                if (renneliaSignal != null)
                {
                    record = renneliaSignal.GetName();
                }
            }
            // The rennelia line is always added, with an empty value when there is no algorithm or no
            // associated signal.
            ObdeVio.ExtFun.AddParamValue(stbuilder, ObdeVio.MultiLanguage.GetText(5359), record);

            // Joins the enabled calculations with commas and no leading comma. For example, with
            // amplitude and RMS on and the others off, the value is the amplitude text, a comma,
            // then the RMS text; with none on, the line still appears with an empty value. The
            // harmonic flag is not among the four checked here.
            string temp = "";
            if (CalMethodAmp)
            {
                temp = ObdeVio.MultiLanguage.GetText(5476);
            }

            if (CalMethodAve)
            {
                if (!string.IsNullOrEmpty(temp))
                {
                    temp += ",";
                }
                temp += ObdeVio.MultiLanguage.GetText(5477);
            }

            if (CalMethodRms)
            {
                if (!string.IsNullOrEmpty(temp))
                {
                    temp += ",";
                }
                temp += ObdeVio.MultiLanguage.GetText(5478);
            }

            if (CalMethodFilter)
            {
                if (!string.IsNullOrEmpty(temp))
                {
                    temp += ",";
                }
                temp += ObdeVio.MultiLanguage.GetText(5479);
            }

            ObdeVio.ExtFun.AddParamValue(stbuilder, ObdeVio.MultiLanguage.GetText(3521), temp);

            string temp1 = "";
            if (alg != null)
            {
                // The heading for the signal mapping is written only when the algorithm has
                // destination signals; with no algorithm, the whole section is left out.
                if (alg.DesSignals.Count > 0)
                {
                    stbuilder.Append(ObdeVio.MultiLanguage.GetText(4101));
                    stbuilder.Append(":\r\n");
                }

                foreach (var item in alg.SourceSignals)
                {
                    List<Signal> signalList = alg.GetDesSignal(item);
                    // Source signals with a null or empty destination list are skipped, so they
                    // get no line at all.
                    if (signalList == null)
                    {
                        continue;
                    }
                    if (signalList.Count == 0)
                    {
                        continue;
                    }
                    string key = item.GetName();
                    temp1 = "";
                    // Joins the destination names with commas and no trailing comma. For example,
                    // destinations a, b and c give "a,b,c", and a single destination a gives "a".
                    for (int j = 0; j < signalList.Count; j++)
                    {
                        temp1 = temp1 + signalList[j].GetName();
                        if (j == signalList.Count - 1)
                        {
                            continue;
                        }
                        temp1 = temp1 + ",";
                    }
                    // Each line uses the source signal's name as its label and its joined
                    // destination names as its value.
                    ObdeVio.ExtFun.AddParamValue(stbuilder, key, temp1);
                }
            }
            return stbuilder.ToString();
        }

        protected override List<int> GetAllDesSignalID()
        {
            // A new list is built so callers can change it without changing
            // SweptAlgorithm.SupportSignalType.
            List<int> list = new List<int>();
            list.AddRange(SweptAlgorithm.SupportSignalType);
            return list;
        }
    }
}
