/*
 * Manages speed-and-mileage algorithms that share one parameter template. Each new algorithm gets
 * its own clone of m_SpeedAndMileageParam and is then initialised and registered through the base
 * Group. An algorithm can later be removed when one of its source signals goes away. The template
 * is read from or written to a SpeedAndMileageParam child element before the base group loads or
 * saves its own data. Two groups match only when the base comparison and the template parameters
 * both agree.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ObdeVio;
using System.Windows.Forms;
namespace Algorithm
{
    public class SpeedAndMileageGroup : Group
    {
        public SpeedAndMileageParam m_SpeedAndMileageParam = new SpeedAndMileageParam ();

        public SpeedAndMileageGroup()
        {
            m_GroupName = "SpeedAndMileage";
            // Type code 40 is the only value CreateDHAlgorithm turns into an algorithm; any other
            // code yields null.
            m_GroupType = 40;
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {

            if (t == 40)
            {
                return CreateSpeedAndMileageAlgorithm();
            }     
            return null;
        }

        /// <summary>
        /// 创建速度和里程算法对象
        /// </summary>
        public SpeedAndMileageAlgorithm CreateSpeedAndMileageAlgorithm()
        {
            SpeedAndMileageAlgorithm m_FoilSpeedAlgorithm = new SpeedAndMileageAlgorithm();
            // Cloning lets later edits to the group template leave existing algorithms unchanged.
            // MemberwiseClone is shallow, so the referenced m_Signal object is shared with the
            // template.
            m_FoilSpeedAlgorithm.m_SpeedAndMileageParam = m_SpeedAndMileageParam.Clone();
            InitialAlgorithm(m_FoilSpeedAlgorithm);
            AddAlgorithm(m_FoilSpeedAlgorithm);
            return m_FoilSpeedAlgorithm;
            
        }

        public void DelAlgBySignal(Signal _signal)
        {
            if (_signal == null)   return;
            // Walks from the last index down, so indices still to be visited stay valid if
            // DeleteAlgorithm shrinks the list.
            int i = Algorithms.Count - 1;
            while (i >= 0)
            {
                bool issoure = false;
                foreach (Signal s in Algorithms[i].SourceSignals)
                {
                    // Signals are matched by serial number, not by reference, and one matching
                    // source is enough to delete the algorithm.
                    if (s.GetSerialNumber() == _signal.GetSerialNumber())
                    {
                        issoure = true;
                        break;
                    }
                }
                if (issoure) DeleteAlgorithm(Algorithms[i]);          // 删除掉
                i--;
            }
           
        }

        /// <summary>
        /// 把没有连通的信号创建成速度和里程算法
        /// </summary>
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // Passes CreateSpeedAndMileageAlgorithm as the factory, so each auto-linked algorithm
            // also starts from a clone of the group template.
            return CreateAutoLinkAlgoCommon(notlinkSignals, CreateSpeedAndMileageAlgorithm);
        }


        public override void LoadGroup(XmlNode node, String m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            XmlNode pNode = node.SelectSingleNode(SpeedAndMileageParam.SPEEDANDMILEAGE);
            if (pNode != null)
            {
                // If the element is absent, the template keeps whatever values it already had.
                m_SpeedAndMileageParam.LoadAlgParam(pNode);   
            }
            // The template is loaded before the base group, so it is already filled when base
            // loading runs.
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }


        public override void SaveGroup(XmlElement node)
        {
            // The parameter element is appended before the base group writes its own children.
            XmlElement pNode = node.OwnerDocument.CreateElement(SpeedAndMileageParam.SPEEDANDMILEAGE);
            m_SpeedAndMileageParam.SaveAlgParam(pNode);
            node.AppendChild(pNode);
            base.SaveGroup(node);
        }


        public override bool IsSameParamGroup(Group group)
        {
            if (base.IsSameParamGroup(group) == false) return false;
            SpeedAndMileageGroup speedmileanggroup = group as SpeedAndMileageGroup;
            while (speedmileanggroup == null)
            {
                return false;
            }
            // Only mileage base and mode take part in this comparison.
            return speedmileanggroup.m_SpeedAndMileageParam.IsSameParam(m_SpeedAndMileageParam );
        }

        public override bool IsSupportEditMath()
        {
            return false;
        }

    }

}
