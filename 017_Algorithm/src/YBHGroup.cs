/*
 * Holds the settings of a "YBH" analysis group and keeps the group's algorithms in step with them.
 * The settings are a set of on/off selection flags (m_YBHSel) and numeric parameters
 * (m_YBHAlgParam). Each setter updates the group's own copy and then pushes the same value to
 * every algorithm already in the group. New algorithms start from clones of the group's current
 * settings, so later changes reach them only through those setters. The settings are written to
 * and read back from XML alongside the base group data, and they are compared when deciding
 * whether two groups share parameters.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Xml;
using System.Windows.Forms;
using ObdeVio;
using TalveDor;
using AnalysisInterface;

namespace Algorithm
{
    /// <summary>
    /// 材料屈服弯曲强化性能分析组件
    /// </summary>
    public class YBHGroup : Group
    {
        #region 成员变量


        /// <summary>
        /// Name of the XML child element that stores all selection flags packed into one integer.
        /// </summary>
        public const string XML_YBHSEL = "YBHSel";

        /// <summary>
        /// Selection flags for this group, stored as booleans and saved as one integer.
        /// </summary>
        protected YBH_SEL     m_YBHSel;

        public YBHAlgParam    m_YBHAlgParam = null;
       
        /// <summary>
        /// Static, so it is shared by every YBHGroup instance; when set, it becomes the starting
        /// parameters of each group created afterwards.
        /// </summary>
        public static YBHAlgParam m_StaticParam = null;//非静态变量,每个组件都会赋值,所以用静态变量标识

        #endregion

        #region 构造函数
        public YBHGroup()
        {
            m_GroupName = "YBH";

            // Group type 3 matches the only type value CreateDHAlgorithm accepts.
            m_GroupType = 3;
            m_YBHSel = new YBH_SEL();

            m_YBHAlgParam = new YBHAlgParam();

            // The shared parameters are cloned, so later edits to this group do not change the
            // static template or other groups.
            if (YBHGroup.m_StaticParam != null)
                m_YBHAlgParam = YBHGroup.m_StaticParam.Clone();

        }
        #endregion
        
        #region 节点值读写操作
        public bool IsE1Select()
        {
            return m_YBHSel.m_bE1;
        }
        public bool IsE2Select()
        {
            return m_YBHSel.m_bE2;
        }
        public bool IsQ1Select()
        {
            return m_YBHSel.m_bQ1;
        }
        public bool IsQ2Select()
        {
            return m_YBHSel.m_bQ2;
        }
        public bool IsTMaxSelect()
        {
            return m_YBHSel.m_bTMax;
        }
        public bool IsAngleSelect()
        {
            return m_YBHSel.m_bAngle;
        }
        public bool IsDiagonalSelect()
        {
            return m_YBHSel.m_Diagonal;
        }
        public bool IsS1Select()
        {
            return m_YBHSel.m_S1;
        }
        public bool IsS2Select()
        {
            return m_YBHSel.m_S2;
        }
        public bool IsS3Select()
        {
            return m_YBHSel.m_S3;
        }
        public bool IsS4Select()
        {
            return m_YBHSel.m_S4;
        }
        public bool IsEstimateSelect()
        {
            return m_YBHSel.m_Estimate;
        }
        /// <summary>
        /// Each setter has the same shape: store the flag on the group, then cast every entry in
        /// m_Algorithms to YBHAlgorithm and forward the value. The cast fails if the list holds any
        /// other algorithm type.
        /// </summary>
        public void SetE1(bool bSelect)
        {
            m_YBHSel.m_bE1 = bSelect;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetE1(bSelect);
            }
        }
        public void SetE2(bool bSelect)
        {
            m_YBHSel.m_bE2 = bSelect;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetE2(bSelect);
            }
        }
        public void SetQ1(bool bSelect)
        {
            m_YBHSel.m_bQ1 = bSelect;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetQ1(bSelect);
            }
        }
        public void SetQ2(bool bSelect)
        {
            m_YBHSel.m_bQ2 = bSelect;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetQ2(bSelect);
            }
        }
        public void SetTMax(bool bSelect)
        {
            m_YBHSel.m_bTMax = bSelect;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetTMax(bSelect);
            }
        }
        public void SetAngle(bool bSelect)
        {
            m_YBHSel.m_bAngle = bSelect;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetAngle(bSelect);
            }
        }
        public void SetDiagonal(bool bSelect)
        {
            m_YBHSel.m_Diagonal = bSelect;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetDiagonal(bSelect);
            }
        }

        public void SetS1(bool bSelect)
        {
            m_YBHSel.m_S1 = bSelect;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetS1(bSelect);
            }
        }
        public void SetS2(bool bSelect)
        {
            m_YBHSel.m_S2 = bSelect;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetS2(bSelect);
            }
        }
        public void SetS3(bool bSelect)
        {
            m_YBHSel.m_S3 = bSelect;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetS3(bSelect);
            }
        }
        public void SetS4(bool bSelect)
        {
            m_YBHSel.m_S4 = bSelect;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetS4(bSelect);
            }
        }
        public void SetEstimate(bool bSelect)
        {
            m_YBHSel.m_Estimate = bSelect;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetEstimate(bSelect);
            }
        }
        public int GetYBHType()
        {
            return m_YBHAlgParam.m_nYBHType;
        }
        /// <summary>
        /// The type is stored in the group's parameters and forwarded to each algorithm, so the
        /// group and its algorithms report the same value.
        /// </summary>
        public void SetYBHType(int nType)
        {
            m_YBHAlgParam.m_nYBHType = nType;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetYBHType(nType);
            }
        }
        public double GetU()
        {
            return m_YBHAlgParam.m_fltU;
        }
        /// <summary>
        /// The algorithm method has a different name (SetfltUCoief) from this group's accessor, but
        /// it receives the same value.
        /// </summary>
        public void SetU(double fltU)
        {
            m_YBHAlgParam.m_fltU = fltU;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetfltUCoief(fltU);
            }
        }
        public double GetE()
        {
            return m_YBHAlgParam.m_fltE;
        }
        /// <summary>
        /// Updates the E value in the same way, forwarding it through SetfltECoief.
        /// </summary>
        public void SetE(double fltE)
        {
            m_YBHAlgParam.m_fltE = fltE;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                YBHAlgorithm algorithm = (YBHAlgorithm)m_Algorithms[i];
                algorithm.SetfltECoief(fltE);
            }
        }
        #endregion
        
        #region 组件内算法新建/加载保存
        /// <summary>
        /// Returns a new YBH algorithm only for type 3. Any other type gives null, so callers must
        /// check the result.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm algorithm = null;
            if (t == 3)
            {
                algorithm = CreateYBHAlgorithm();
            }
            return algorithm;

        }
        /// <summary>
        /// Restores this group's settings before calling base.LoadGroup, so they are already in
        /// place when the base loading runs.
        /// </summary>
        public override void LoadGroup(System.Xml.XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {

            int nSel = 0;
            ObdeVio.ExtFun.GetValue(node, YBHGroup.XML_YBHSEL, ref nSel);
            // All selection flags are unpacked from the single integer read above.
            m_YBHSel.SetIntValue(nSel);

            System.Xml.XmlNode nodeParam = node.SelectSingleNode("YBHAlgParam");
            // If the parameter element is absent, the parameters keep their current values, which
            // come from the constructor or from the static template.
            if (nodeParam != null)
            {
                m_YBHAlgParam.LoadAlgParam(nodeParam);
            }

            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);

        }
        /// <summary>
        /// Writes the parameters as a "YBHAlgParam" child and the flags as one packed integer.
        /// These are the same names LoadGroup reads.
        /// </summary>
        public override void SaveGroup(System.Xml.XmlElement node)
        {


            System.Xml.XmlElement attr = node.OwnerDocument.CreateElement("YBHAlgParam");
            m_YBHAlgParam.SaveAlgParam(attr);
            node.AppendChild(attr);

            ObdeVio.ExtFun.AddChild(node, YBHGroup.XML_YBHSEL, m_YBHSel.GetIntValue());

            base.SaveGroup(node);

        }
        #endregion

        #region 克隆与组件初始化
        /// <summary>
        /// The base clone is cast to YBHGroup, which relies on base.Clone producing an object of
        /// this type. The flags and parameters are then replaced with copies so the two groups do
        /// not share them.
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            YBHGroup g = (YBHGroup)base.Clone(cloneParentAnalysis,passparam,strDirectory,bNew);
            g.m_YBHSel = m_YBHSel.Clone();
            g.m_YBHAlgParam = m_YBHAlgParam.Clone();
            return g;
        }
        /// <summary>
        /// The algorithm gets its own clones of the flags and parameters. It is initialised and
        /// then registered through base.AddAlgorithm, which places it in m_Algorithms so the
        /// setters reach it.
        /// </summary>
        public YBHAlgorithm CreateYBHAlgorithm()
        {
            YBHAlgorithm algorithm = new YBHAlgorithm();
            algorithm.m_YBHSel = m_YBHSel.Clone();
            algorithm.m_YBHAlgParam = m_YBHAlgParam.Clone();
            this.InitialAlgorithm(algorithm);
            base.AddAlgorithm(algorithm);
            return algorithm;
        }
        #endregion
        #region 公式组件信息

        /// <summary>
        /// Groups match only if both are YBHGroup, the base comparison passes, and both the flags
        /// and the parameters compare equal.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            YBHGroup g = group as YBHGroup;
            if (g == null) return false;
            if (!base.IsSameParamGroup(group)) return false;

            if (!g.m_YBHSel.IsSameParam(m_YBHSel)) return false;
            if (!g.m_YBHAlgParam.IsSameParam(m_YBHAlgParam)) return false;
            return true;
        }
        //组件是否支持公式编辑
        public override bool IsSupportEditMath()
        {
            return true;
        }

        public override bool IsNeedGroup()
        {
            return true;
        }
        protected override List<int> GetAllDesSignalID()
        {
            // A new list is built so that callers who modify the result do not alter
            // YBHAlgorithm.SupportSignalType.
            List<int> listPort = new List<int>();

            listPort.AddRange(YBHAlgorithm.SupportSignalType);

            return listPort;
        }
        #endregion 
        #region 组件内删除算法要重设虚拟算法数
        /// <summary>
        /// After removal, the virtual algorithm count is recalculated across the parent analysis,
        /// so it reflects the remaining algorithms.
        /// </summary>
        public override void DeleteAlgorithm(DHAlgorithm algorithm)
        {
            base.DeleteAlgorithm(algorithm);
            YBHAlgorithm.ResetVirCount(m_ParentAnalysis);
        }
        #endregion
    }
}
