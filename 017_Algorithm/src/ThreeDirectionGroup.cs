/*
 * Manages a group of three-component direction algorithms around one master parameter set and one
 * option set. Each setter writes the master copy first, then pushes the value to every algorithm
 * already in the group; algorithms created later receive clones of the masters. SaveGroup and
 * LoadGroup write and read the masters as two named child elements after the base group data, and
 * Clone gives the copy its own masters. Signal linking and lookup go through the first algorithm,
 * which is created on demand.
 */
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace Algorithm
{
    class ThreeDirectionGroup : Group
    {
        /// <summary>
        /// Master copy: each algorithm gets its own clone, so later changes reach existing
        /// algorithms only through the Set methods below.
        /// </summary>
        private ThreeDirectionParam m_Param;                     //算法参数
        private ThreeDirectionOption m_Option;

        public ThreeDirectionGroup()
        {
            // Type code 24 is the only code CreateDHAlgorithm accepts for this group.
            m_GroupType = 24;
            m_Param = new ThreeDirectionParam();
            m_Option = new ThreeDirectionOption();
        }

        //三分量方向判断分析块大小
        public int GetAnalysisBlockSize()
        {
            return m_Param.m_AnalysisBlockSize;
        }

         //三分量方向判断分析块大小
        public void SetAnalysisBlockSize(int blockSize)
        {
            // Updating the master keeps algorithms created later consistent with ones updated by
            // the loop.
            m_Param.m_AnalysisBlockSize = blockSize;

            // The foreach cast requires every entry in Algorithms to be a ThreeDirectionAlgorithm;
            // any other type throws InvalidCastException.
            foreach(ThreeDirectionAlgorithm a in Algorithms)
            {
                a.SetAnalysisBlockSize(blockSize);
            }
            
        }

        //是否分析P波初动
        public bool IsCalPsp()
        {
            return m_Option.m_bCalPsp;
        }

        public void SetCalPsp(bool bCal)
        {
            m_Option.m_bCalPsp = bCal;

            foreach(ThreeDirectionAlgorithm a in Algorithms)
            {
                a.SetCalPsp(bCal);
            }
        }

        //是否计算虚震相
        public bool IsCalVir()
        {
            return m_Option.m_bCalVir;
        }

        public void SetCalVir(bool bCal)
        {
            m_Option.m_bCalVir = bCal;

            foreach(ThreeDirectionAlgorithm a in Algorithms)
            {
                a.SetCalVir(bCal);
            }
        }

        //是否计算最大波幅
        public bool IsCalMax()
        {
            return m_Option.m_bCalMax;
        }

        public void SetCalMax(bool bCal)
        {
            m_Option.m_bCalMax = bCal;

            foreach(ThreeDirectionAlgorithm a in Algorithms)
            {
                a.SetCalMax(bCal);
            }
        }

        //是否计算最小波幅
        public bool IsCalMin()
        {
            return m_Option.m_bCalMin;
        }

        public void SetCalMin(bool bCal)
        {
            m_Option.m_bCalMin = bCal;

            foreach(ThreeDirectionAlgorithm a in Algorithms)
            {
                a.SetCalMin(bCal);
            }
        }

        //是否计算有效值
        public bool IsCalEffect()
        {
            return m_Option.m_bCalEffect;
        }

        public void SetCalEffect(bool bCal)
        {
            m_Option.m_bCalEffect = bCal;

            foreach(ThreeDirectionAlgorithm a in Algorithms)
            {
                a.SetCalEffect(bCal);
            }
        }

        /// <summary>
        /// 创建空的算法
        /// </summary>		
        protected ThreeDirectionAlgorithm CreateThreeDirectionAlgorithm()
        {
            ThreeDirectionAlgorithm Algorithm = new ThreeDirectionAlgorithm();
            // Cloning means an algorithm's own settings can diverge from the group master without
            // affecting it.
            Algorithm.m_Option = m_Option.Clone();
            Algorithm.m_Param = m_Param.Clone();
            InitialAlgorithm(Algorithm);
            AddAlgorithm(Algorithm);
            return Algorithm;
        }

        //创建算法
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm Algorithm = null;

            // Any other type code yields null, so callers must handle a null result.
            if (t == 24)
            {
                Algorithm = CreateThreeDirectionAlgorithm();
            }

            return Algorithm;
        }

        //储存算法到XML文件
        public override void SaveGroup(XmlElement node)
        {
            // Base data goes first; the two child element names must match the ones LoadGroup
            // selects.
            base.SaveGroup(node);

            XmlElement nodeParam = node.OwnerDocument.CreateElement("ThreeDirectionParam");
            m_Param.SaveParam(nodeParam);
            node.AppendChild(nodeParam);

            XmlElement nodeOption = node.OwnerDocument.CreateElement("ThreeDirectionOption");
            m_Option.SaveParam(nodeOption);
            node.AppendChild(nodeOption);
        }

        //从XML文件中读取
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);

            XmlNode nodeParam = node.SelectSingleNode("ThreeDirectionParam");

            // If the element is absent, for example in older saved data, the current values, the
            // constructor defaults, are kept.
            if (nodeParam != null)
            {
                m_Param.LoadParam(nodeParam);
            }

            XmlNode nodeOption = node.SelectSingleNode("ThreeDirectionOption");
            if (nodeOption != null)
            {
                m_Option.LoadParam(nodeOption);
            }
        }

        //创建副本
        public override  Group Clone(Analysis cloneParentAnalysis, PassParam passParam, string strDirectory, bool bNew)
        {
            // Relies on the base Clone producing a ThreeDirectionGroup; otherwise `as` gives null
            // and the next line throws NullReferenceException.
            ThreeDirectionGroup thDirGroup = base.Clone(cloneParentAnalysis, passParam, strDirectory, bNew) as ThreeDirectionGroup;
            // Fresh copies stop the clone and the original from sharing, and so jointly mutating,
            // the same master objects.
            thDirGroup.m_Param = m_Param.Clone();
            thDirGroup.m_Option = m_Option.Clone();
            return thDirGroup;
        }


        #region 数学运算
        /// <summary>
        /// 关联源信号
        /// </summary>
        public List<Signal> LinkSourceSignal(List<Signal> lstSouresignal, List<DirectionEnum> lstDirection)
        {
            ThreeDirectionAlgorithm algorithm = null;
            // An empty group gets an algorithm created from the masters and added to the group, so
            // linking always has a target; otherwise only the first algorithm is linked.
            if (Algorithms.Count == 0)
            {
                algorithm = CreateThreeDirectionAlgorithm();
            }
            else
            {
                algorithm = Algorithms[0] as ThreeDirectionAlgorithm;
            }
            return algorithm.LinkSourceSignal(lstSouresignal, lstDirection);
        }

        public List<Signal> GetSourceSignals()
        {
            List<Signal> lstSourceSignals = new List<Signal>();
            if (Algorithms.Count > 0)
            {
                ThreeDirectionAlgorithm algorithm = Algorithms[0] as ThreeDirectionAlgorithm;
                lstSourceSignals = algorithm.GetSourceSignals();
            }
            else
            {
                // With no algorithm, three null placeholders, one per component, keep indexes 0 to
                // 2 valid for callers.
                for (int i = 0; i < 3; i++)
                {
                    lstSourceSignals.Add(null);
                }
            }
            return lstSourceSignals;
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }

        /// <summary>
        /// 获取所有允许添加为数学运算的信号ID
        /// </summary>
        protected override List<int> GetAllDesSignalID()
        {
            List<int> lstSupportSignalId = new List<int>();
            // Copying into a new list keeps callers who modify the result from altering the static
            // SupportSignalType collection.
            lstSupportSignalId.AddRange(ThreeDirectionAlgorithm.SupportSignalType);
            return lstSupportSignalId;
        }
        #endregion
    }
}
