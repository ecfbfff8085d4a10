/*
 * Manages a group of peak-value algorithms that share one set of peak-value parameters held in
 * m_Param. Each new algorithm starts from its own copy of those parameters, and the Set methods
 * later push a changed value into both m_Param and every algorithm already in the group. SaveGroup
 * and LoadGroup first handle the base group properties, then write or read m_Param under a child
 * element named by PeakValueParam.XML_PEAKVALUEPARAM. Linking a source signal reuses the group's
 * first algorithm once one exists, so repeated links do not add algorithms.
 */
using System.Collections.Generic;
using DHCompute;

namespace Algorithm
{
    public class PeakValueGroup : Group
    {
        #region 组包含的算法参数
        /// <summary>
        /// 求峰值参数
        /// </summary>
        public PeakValueParam m_Param;
        /// <summary>
        /// FFT参数对象
        /// </summary>
        public FFTAlgParam m_FFTAlgParam;
        #endregion
    
        #region 构造
        public PeakValueGroup()
            : base()
        {
            m_GroupName = "PeakValue";
            m_GroupType = (int)DHAlgorithmType.AT_PEAKVALUE;

            // The group's own parameters act as the template that every algorithm created by
            // CreatePeakValueAlgorithm copies.
            m_Param = new PeakValueParam();
            m_FFTAlgParam = new FFTAlgParam();
        }
        #endregion

        #region 创建新的算法
        /// <summary>
        /// 创建一个新的求峰值算法，一类算法的创建由组内各自实现
        /// </summary>
        /// <returns>新创建的算法对象</returns>
        public PeakValueAlgorithm CreatePeakValueAlgorithm()
        {
            PeakValueAlgorithm newAlgPeakValue = new PeakValueAlgorithm();

            // The algorithm gets a copy, not the group's object, so later edits to m_Param reach
            // it only through the Set methods below.
            newAlgPeakValue.m_PeakValueParam = this.m_Param.Clone();

            this.InitialAlgorithm(newAlgPeakValue);
            this.AddAlgorithm(newAlgPeakValue);

            return newAlgPeakValue;
        }
        #endregion

        #region  新建多通道算法
        /// <summary>
        /// 创建多通道求峰值，按组的类型创建
        /// </summary>
        /// <param name="t">类型</param>
        /// <returns>DHAlgorithm：返回的算法类对象</returns>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            // Any type other than AT_PEAKVALUE falls through and returns null, so callers must
            // check the result.
            DHAlgorithm newalg = null;            
            switch (t)
            {
                case (int)DHAlgorithmType.AT_PEAKVALUE:
                    newalg = CreatePeakValueAlgorithm();
                    break;
                default:
                    break;
            }
            return newalg;
        }
        #endregion

        #region 保存配置到XML          
        public override void SaveGroup(System.Xml.XmlElement node)
        {
            //每组都只记录共性的属性
            System.Xml.XmlElement nodeGroup = null;

            //保存基本的算法组属性
            base.SaveGroup(node);

            //增加算法组节点
            nodeGroup = node.OwnerDocument.CreateElement(PeakValueParam.XML_PEAKVALUEPARAM);

            // The parameter children go straight under the new element, with no further nesting.
            System.Xml.XmlElement nodeCtrlParam= nodeGroup;

            //本组专有的属性
            m_Param.SaveParam(nodeCtrlParam);

            // The element is appended only after m_Param has filled it, so the saved node is
            // complete.
            node.AppendChild(nodeGroup);
        }
        #endregion 保存配置到XML        
       
        #region XML导入
        /// <summary>
        /// XML配置载入          
        /// </summary>
        /// <param name="node">节点</param>
        public override void LoadGroup(System.Xml.XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {      
            //读取组基
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);

            // When the child element is missing, m_Param keeps its current values, which are the
            // constructor defaults for a new group.
            System.Xml.XmlNode nodeGroup = node.SelectSingleNode(PeakValueParam.XML_PEAKVALUEPARAM);
            if (nodeGroup == null)
                return;

            System.Xml.XmlNode nodeCtrlParam = nodeGroup;
            if (nodeCtrlParam != null)
            {                
                this.m_Param.LoadParam(nodeCtrlParam);
            }            
        }        
        #endregion

        #region 克隆
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passParam, string strDirectory, bool bNew)
        {
            PeakValueGroup newClass = base.Clone(cloneParentAnalysis, passParam, strDirectory, bNew) as PeakValueGroup;
            // The clone's parameters are replaced with a copy so that the clone and the original
            // do not share one parameter object.
            newClass.m_Param = this.m_Param.Clone();            
            return newClass;
        }
        #endregion

        #region 参数设置
        /// <summary>
        /// 链接初始信号
        /// </summary>
        /// <param name="souresignal"></param>
        /// <returns></returns>
        public List<Signal> LinkSourceSignal(Signal souresignal)
        {
            // The group keeps at most one linked algorithm here: the first call creates it, and
            // later calls relink the algorithm at index 0 to the new signal.
            PeakValueAlgorithm algPeaokValue = null;

            //第一次链接，新建算法到组对象中
            if (this.Algorithms.Count == 0)
            {
                algPeaokValue = this.CreatePeakValueAlgorithm();
            }
            else//第二次及以后，则直接取第一个算法重新链接
            {
                algPeaokValue = this.Algorithms[0] as PeakValueAlgorithm;
            }
            return algPeaokValue.LinkSignal(new Signal[] { souresignal });
        }

        public void DelAlgBySignal(Signal _signal)
        {
            if (_signal == null)
                return;
            // The loop walks backwards so that deleting algorithm i does not shift the indices
            // still to be visited.
            for (int i = this.Algorithms.Count - 1; i >= 0; i--)
            {
                for (int j = 0; j < this.Algorithms[i].SourceSignals.Count; j++)
                {
                    // Signals are matched by serial number, not by reference. The inner break
                    // stops the scan, because algorithm i has just been removed.
                    if (this.Algorithms[i].SourceSignals[j].GetSerialNumber() == _signal.GetSerialNumber())
                    {
                        this.DeleteAlgorithm(this.Algorithms[i]);
                        break;
                    }
                }
            }
            // UpdateGroup runs once, after all matching algorithms are gone, even when nothing was
            // deleted.
            this.UpdateGroup();
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }


        /// <summary>
        /// Each of these setters stores the value in m_Param first, so algorithms created later
        /// inherit it. It then forwards the value to every existing algorithm.
        /// </summary>
        public void SetGezhi(float val)
        {
            this.m_Param.m_fltGeZhi = val;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                PeakValueAlgorithm pPeakValueAlg = this.Algorithms[i] as PeakValueAlgorithm;
                pPeakValueAlg.SetGezhi(val);
            }
        }

        public void SetWinType(WIN_TYPE val)
        {
            this.m_Param.m_WindowParam = val;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                PeakValueAlgorithm pPeakValueAlg = this.Algorithms[i] as PeakValueAlgorithm;
                pPeakValueAlg.SetWintype(val);
            }

        }

        public void SetFmax(int val)
        {
            this.m_Param.m_Fmax = val;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                PeakValueAlgorithm pPeakValueAlg = this.Algorithms[i] as PeakValueAlgorithm;
                pPeakValueAlg.SetFmax(val);
            }
        }

        public void SetLor(int val)
        {
            this.m_Param.m_Lor = val;
            for (int i = 0; i < this.Algorithms.Count; i++)
            {
                PeakValueAlgorithm pPeakValueAlg = this.Algorithms[i] as PeakValueAlgorithm;
                pPeakValueAlg.SetLor(val);
            }
        }  
        #endregion 

        protected override List<int> GetAllDesSignalID()
        {
            List<int> signals = new List<int>();
            // A new list is built so that callers can change the result without altering
            // ThreeDirectionAlgorithm.SupportSignalType.
            signals.AddRange(ThreeDirectionAlgorithm.SupportSignalType);

            return signals;
        }
    }
}
