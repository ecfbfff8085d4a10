/*
 * Group that runs the batch calculation. It keeps one BatchvalCalParam, saves and loads it as a
 * child element after the base group data, and creates BatchvalCalAlgorithm instances that use it.
 * LinkSourceSignal builds one algorithm for each channel group, linked to that group's sources
 * plus one common source. Each Set method writes into the group's parameters and then pushes the
 * value to every existing algorithm.
 */
using System.Collections.Generic;
using System.Xml;
using ObdeVio;



namespace Algorithm
{
    public class BatchvalCalGroup : Group
    {
        // 声明自己的算法参数类变量
        private BatchvalCalParam m_AlgParam;
        /// <summary>
        /// Created by the first PrepareSample that saves data and reused afterwards, so all
        /// algorithms share one instance.
        /// </summary>
        private YanHuaIOControl m_YanHuaIOControl;
        public BatchvalCalGroup()
        {
            m_GroupType = AlgorithmDefine.BatchvalCalGroupType;
            m_GroupName = "BatchvalCal";
            m_AlgParam = new BatchvalCalParam();
        }
        // 构造出算法类只处理自己的特别参数（内部信号，通道数等）
        protected BatchvalCalAlgorithm CreateVirAlogrithm()
        {
            BatchvalCalAlgorithm algo = new BatchvalCalAlgorithm();//创建算法类对象
            //初始化算法成员
            InitialAlgorithm(algo);

            AddAlgorithm(algo);
            return algo;
        }
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);

            // Must match the element name SaveGroup appends; it is read after the base group has
            // loaded.
            XmlNode nodeAlgParam = node.SelectSingleNode("BatchvalCalParam");
            m_AlgParam.LoadLayOut(nodeAlgParam);
        }
        public override void SaveGroup(XmlElement node)
        {
            base.SaveGroup(node);

            XmlElement nodeAlgpara = node.OwnerDocument.CreateElement("BatchvalCalParam");
            m_AlgParam.SaveLayOut(nodeAlgpara);
            node.AppendChild(nodeAlgpara);
        }
        public override Group Clone(Analysis cloneParentAnalysis,
            PassParam passparam, string strDirectory, bool bNew)
        {
            // A base clone of another type gives null, which is returned as is; otherwise the
            // clone gets the result of m_AlgParam.Clone().
            BatchvalCalGroup newGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as BatchvalCalGroup;
            if (newGroup != null)
            {
                newGroup.m_AlgParam = this.m_AlgParam.Clone();
            }

            return newGroup;
        }

        public override DHAlgorithm CreateDHAlgorithm(int m_AlgType)
        {
            DHAlgorithm algo = null;
            // Only BatchvalCalAlgorithmType creates an algorithm; any other type returns null.
            switch (m_AlgType)
            {
                case AlgorithmDefine.BatchvalCalAlgorithmType:
                    algo = CreateVirAlogrithm();
                    break;
            }
            return algo;
        }
           // 跨组关联信号
        public List<Signal> LinkSourceSignal(List<Signal> lstSourceSignal, List<int> lstGroupChnid)
        {
            // 清空所有算法类对象
            DeleteAllAlgorithm();

            // The last entry is the common source added to every group, so the list must hold at
            // least one signal; an empty list throws here.
            Signal ylsignal = lstSourceSignal[lstSourceSignal.Count - 1];
            // 算法类实例化对象，关联预览源信号->创建目标信号
            foreach (int groupid in lstGroupChnid)
            {
                BatchvalCalAlgorithm virAlogrithm = CreateVirAlogrithm(); //创建算法类对象

                // Takes the signals in channel group groupid but leaves out the common source even
                // when its group matches. For example, sources [A(1), B(2), C(1), Y] with groups
                // [1, 2] link [A, C, Y] and [B, Y].
                List<Signal> lstGroupSource = lstSourceSignal.FindAll(delegate(Signal F) { return (F.GetChannelGroupID() == groupid) && (F != ylsignal); });
                Signal[] arrSigna2 = new Signal[lstGroupSource.Count + 1];
                for (int i = 0; i < lstGroupSource.Count; i++)
                {
                    arrSigna2[i] = lstGroupSource[i];
                }
                arrSigna2[lstGroupSource.Count] = ylsignal;
                // Each algorithm gets this group's parameter object itself, not a copy, so later
                // changes to m_AlgParam reach all of them.
                virAlogrithm.m_AlgParam = this.m_AlgParam;

                virAlogrithm.LinkSignal(arrSigna2); //算法类对象关联信号
            }
            return null;
        }

        public override void PrepareSample(Sample_Info sampleInfo)
        {
            // The IO control is only created and handed out when data is saved; the base
            // preparation runs in both cases.
            if (sampleInfo.m_IsSaveData)
            {
                if (m_YanHuaIOControl == null)
                {
                    m_YanHuaIOControl = new YanHuaIOControl();
                }
                foreach (DHAlgorithm alg in Algorithms)
                {
                    BatchvalCalAlgorithm algo = alg as BatchvalCalAlgorithm;
                    algo.SetYanhuaControl(m_YanHuaIOControl);
                }
            }
            base.PrepareSample(sampleInfo);
        }

        public override void DelSignal(Signal delsignal)
        {
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }
        protected override List<int> GetAllDesSignalID()
        {
            // AddRange copies the values into a new list, so callers can change it without
            // touching SupportSignalType.
            List<int> lstsignaltype = new List<int>();
            lstsignaltype.AddRange(BatchvalCalAlgorithm.SupportSignalType);
            return lstsignaltype;
        }
        

        /// <summary>
        /// Returns an empty list when there is nothing to link. With no algorithm yet, it creates
        /// one linked to the first unlinked signal only, e.g. [S1, S2] links S1. Whenever an
        /// algorithm exists, the result is the destination signals of the first one.
        /// </summary>
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            List<Signal> linkSignals = new List<Signal>();
            if (notlinkSignals.Count == 0)
            {
                return linkSignals;
            }
            if (m_Algorithms.Count == 0)
            {
                BatchvalCalAlgorithm algorithm = CreateVirAlogrithm();
                algorithm.LinkSignal(notlinkSignals[0]);

            }
            if (m_Algorithms.Count > 0)
            {
                linkSignals.AddRange(m_Algorithms[0].DesSignals);
            }
            return linkSignals;
        }

        protected override void DelAlgorithmNotFromSourceGroup(Group sourceGroup)
        {
            return;
        }

        public string GetUnit()
        {
            return m_AlgParam.m_strUnit;
        }
        /// <summary>
        /// Like the other setters, updates the group's parameters first and then each algorithm, so
        /// existing algorithms follow the change.
        /// </summary>
        public void SetUnit(string val)
        {
            m_AlgParam.m_strUnit = val;
            foreach (BatchvalCalAlgorithm algo in Algorithms)
            {
                algo.SetUnit(val);
            }
        }

        public int GetChannelID()
        {
            return m_AlgParam.m_nChannelID;
        }
        public void SetChannelID(int chnid)
        {
            m_AlgParam.m_nChannelID = chnid;
            foreach (BatchvalCalAlgorithm algo in Algorithms)
            {
                algo.SetChannelId(chnid);
            }
        }

        public double GetTrigKeepTime()
        {
            return m_AlgParam.m_dTrigKeepTime;
        }
        public void SetTrigKeepTime(double time)
        {
            m_AlgParam.m_dTrigKeepTime = time;
            foreach (BatchvalCalAlgorithm algo in Algorithms)
            {
                algo.SetTrigKeepTime(time);
            }
        }
        public double GetAlarmValue()
        {
            return m_AlgParam.m_dAlarmValue;
        }
        public void SetAlarmValue(double val)
        {
            m_AlgParam.m_dAlarmValue = val;
            foreach (BatchvalCalAlgorithm algo in Algorithms)
            {
                algo.SetAlarmValue(val);
            }
        }
        public double GetOutKeepTime()
        {
            return m_AlgParam.m_dOutKeepTime;
        }
        public void SetOutKeepTime(double time)
        {
            m_AlgParam.m_dOutKeepTime = time;
            foreach (BatchvalCalAlgorithm algo in Algorithms)
            {
                algo.SetOutKeepTime(time);
            }
        }

        public int GetOutTypeValue()
        {
            return m_AlgParam.m_nOutTypeValue;
        }
        public void SetOutTypeValue(int val)
        {
            m_AlgParam.m_nOutTypeValue = val;
            foreach (BatchvalCalAlgorithm algo in Algorithms)
            {
                algo.SetOutTypeValue(val);
            }
        }

        public double GetDeltaTime()
        {
            return m_AlgParam.m_dDeltaTime;
        }
        public void SetDeltaTime(double val)
        {
            m_AlgParam.m_dDeltaTime = val;
            foreach (BatchvalCalAlgorithm algo in Algorithms)
            {
                algo.SetDeltaTime(val);
            }
        }

        public Dictionary<int, List<int>> GetSelChn()
        {
            return m_AlgParam.m_lstSelChn;
        }
        public void SetSelChn(Dictionary<int, List<int>> lst)
        {
            // The dictionary is stored by reference, so the caller's later changes also reach the
            // parameters.
            m_AlgParam.m_lstSelChn = lst;
            foreach (BatchvalCalAlgorithm algo in Algorithms)
            {
                algo.SetSelChn(lst);
            }
        }
        
    }
}
