/*
 * StatusLineGroup is a formula group whose algorithms are all StatusLineAlgorithm instances, each
 * starting from a copy of the group's own StatusLineParam. The group's parameters act as a
 * template: block-size changes update the template and are pushed to every existing algorithm, and
 * algorithms created later receive a clone of the updated template. Parameters are saved to and
 * loaded from a child "StatusLineParam" XML element, after the base group's own data. Signal
 * linking and querying go through the first algorithm; linking creates one when the group has
 * none.
 */
using System.Xml;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    internal class StatusLineGroup : Group
    {
        /// <summary>
        /// Template parameters for the group; algorithms receive clones of it, while save, load and
        /// group cloning act on this instance directly.
        /// </summary>
        private StatusLineParam m_Param;

        public StatusLineGroup()
        {
            // Group type 26 is the same value CreateDHAlgorithm accepts, so this group only builds
            // algorithms of its own type.
            m_GroupType = 26;
            m_Param = new StatusLineParam();
        }

        /// <summary>
        /// 获得分析块大小
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetAnalysisBlockSize()
        {
            return m_Param.m_AnalysisBlockSize;
        }
        /// <summary>
        /// 获得参数
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatusLineParam GetStatusLineParam()
        {
            return m_Param;
        }
        /// <summary>
        /// 设定分析块大小
        /// </summary>
        /// <param name="blockSize"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAnalysisBlockSize(int blockSize)
        {
            // The template is updated before the loop, so algorithms created later by
            // CreateStatusLineAlgorithm also start with the new block size.
            m_Param.m_AnalysisBlockSize = blockSize;
            foreach (StatusLineAlgorithm alg in Algorithms)
            {
                alg.SetAnalysisBlockSize(blockSize);
            }
        }

        /// <summary>
        /// 创建状态线算法
        /// </summary>
        /// <returns>算法</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected StatusLineAlgorithm CreateStatusLineAlgorithm()
        {
            StatusLineAlgorithm alg = new StatusLineAlgorithm();
            // Each algorithm gets a clone rather than the group's instance, so per-algorithm
            // parameter changes do not write back to the template.
            alg.m_Param = m_Param.Clone();
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }
        /// <summary>
        /// 创建算法
        /// </summary>
        /// <param name="t">类型</param>
        /// <returns>算法</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm dhAlg = null;
            // Any type other than 26 yields null and adds nothing to the group, so callers must
            // check the result.
            if (t == 26)
            {
                dhAlg = CreateStatusLineAlgorithm();
            }
            return dhAlg;
        }

        /// <summary>
        /// 保存公式组
        /// </summary>
        /// <param name="node"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveGroup(XmlElement node)
        {
            base.SaveGroup(node);
            // The element is created from the node's owner document because XmlElement instances
            // can only be appended within the document that created them.
            XmlElement markNode = node.OwnerDocument.CreateElement("StatusLineParam");
            m_Param.SaveParam(markNode);
            node.AppendChild(markNode);
        }
        /// <summary>
        /// 加载公式组
        /// </summary>
        /// <param name="node"></param>
        /// <param name="m_strAnalysisDir">文件目录</param>
        /// <param name="bNew">是否新建</param>
        /// <param name="bOnLine">是否联机方式</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
            XmlNode markNode = node.SelectSingleNode("StatusLineParam");
            // When the element is absent, as in XML that lacks it, the parameters set in the
            // constructor or by an earlier load stay unchanged.
            if (markNode != null)
            {
                m_Param.LoadParam(markNode);
            }
        }

        /// <summary>
        /// 克隆一个实例
        /// </summary>
        /// <param name="cloneParentAnalysis">克隆的父节点</param>
        /// <param name="passParam">透传参数</param>
        /// <param name="strDirectory">副本路径</param>
        /// <param name="bNew">是否新克隆</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passParam, string strDirectory, bool bNew)
        {
            StatusLineGroup copy = base.Clone(cloneParentAnalysis, passParam, strDirectory, bNew) as StatusLineGroup;
            // The copy's parameters come from this group's Clone of them instead of whatever
            // base.Clone left, so later edits to the template of one group go to its own parameter
            // object.
            copy.m_Param = m_Param.Clone();
            return copy;
        }

        /// <summary>
        /// 获取关联列表
        /// </summary>
        /// <param name="lstSouresignal">关联信号</param>
        /// <param name="lstDirection">方向列表</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Collections.Generic.List<Signal> LinkSourceSignal(System.Collections.Generic.List<Signal> lstSouresignal, System.Collections.Generic.List<StatusLineDirectionEnum> lstDirection)
        {
            StatusLineAlgorithm alg = null;
            // Linking on an empty group creates and registers an algorithm first, so the link is
            // kept and later reads through Algorithms[0] find it.
            if (Algorithms.Count == 0)
            {
                alg = CreateStatusLineAlgorithm();
            }
            else { alg = Algorithms[0] as StatusLineAlgorithm; }
            return alg.LinkSourceSignal(lstSouresignal, lstDirection);
        }
        /// <summary>
        /// 获取关联信号
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Collections.Generic.List<Signal> GetSourceSignals()
        {
            System.Collections.Generic.List<Signal> lstSignals = new System.Collections.Generic.List<Signal>();
            if (Algorithms.Count > 0)
            {
                StatusLineAlgorithm alg = Algorithms[0] as StatusLineAlgorithm;
                lstSignals = alg.GetSourceSignals();
            }
            else
            {
                // With no algorithm, four null placeholders are returned so callers can index
                // slots without checking for an empty list.
                for (int i = 0; i < 4; i++)
                {
                    lstSignals.Add(null);
                }
            }
            return lstSignals;
        }
        /// <summary>
        /// 是否支持编辑
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsSupportEditMath()
        {
            return true;
        }
        /// <summary>
        /// 获取目标信号的ID类型
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override System.Collections.Generic.List<int> GetAllDesSignalID()
        {
            System.Collections.Generic.List<int> lstIDs = new System.Collections.Generic.List<int>();
            // Destination signal IDs come from the algorithm's supported signal types, copied into
            // a new list so the caller cannot modify that source.
            lstIDs.AddRange(StatusLineAlgorithm.SupportSignalType);
            return lstIDs;
        }
    }
}
