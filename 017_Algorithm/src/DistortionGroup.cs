/*
 * Holds one distortion parameter set, reads and writes it as a "DistortionParam" XML child, and
 * builds distortion algorithms that each get their own copy of it. A new group starts from a copy
 * of the shared static template when one is set, and otherwise from defaults. A change of
 * calculation type goes to the group's parameter and is pushed to every DistortionAlgorithm
 * already in the group's list. Creation by type and creation by auto-linking both use one method,
 * which copies the parameter, initializes the algorithm and registers it.
 */
using System.Collections.Generic;
using System.Xml;


namespace Algorithm
{
    internal class DistortionGroup : Group
    {
 public DistortionParam m_Param;
 /// <summary>
 /// When set, each new group's parameter is cloned from this shared template instead of being left
 /// at its defaults.
 /// </summary>
 public static DistortionParam m_StaticParam;

 public DistortionGroup()
 {
  m_GroupType = (int)AnalysisType.ANALYSIS_DISTORTION;
  m_GroupName = ObdeVio.MultiLanguage.GetText(5384);

  m_Param = new DistortionParam();
  if (m_StaticParam != null)
  {
   m_Param = m_StaticParam.Clone();
  }
 }

 public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
 {
  // Child parameter nodes load before base.LoadGroup runs; only a child named "DistortionParam"
  // changes m_Param here, and any other child is ignored.
  for(int i = 0; i < node.ChildNodes.Count; ++i)
  {
   SetValue(node.ChildNodes[i], node.ChildNodes[i].Name);
  }
  base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
 }

 public void SetValue(XmlNode node, string name)
 {
  switch(name)
  {
   case "DistortionParam":
    m_Param.LoadParamNode(node);
    break;
   default:
    break;
  }
 }

 //保存规则参数信息
 public override void SaveGroup(XmlElement node)
 {
  XmlElement XE1 = node.OwnerDocument.CreateElement("DistortionParam");
  m_Param.SaveParamNode(XE1);
  node.AppendChild(XE1);

  //规则类型
  base.SaveGroup(node);
 }

 //创建一个失真分析类
 protected DistortionAlgorithm CreateDistortionAlgorithm()
 {
  DistortionAlgorithm first = new DistortionAlgorithm();
  // Each algorithm keeps its own clone, so later edits to the group reach existing algorithms only
  // through calls such as SetCalType.
  first.m_DistortionParam = m_Param.Clone();

  InitialAlgorithm(first);
  AddAlgorithm(first);

  return first;
 }

 //根据分析类型创建一个新的分析
 public override DHAlgorithm CreateDHAlgorithm(int t)
 {
  DHAlgorithm Algorithm = null;

  // Only the distortion type yields an algorithm; any other value of t returns null.
  switch (t)
  {
   case (int)AnalysisType.ANALYSIS_DISTORTION:
    {
     Algorithm = CreateDistortionAlgorithm();
    }
    break;
   default:
    break;
  }

  return Algorithm;
 }
        public int GetCalType()
        {
            return m_Param.m_CalType;
        }
        public void SetCalType(int _CalType)
        {
            m_Param.SetCalType(_CalType);
            for (int i = 0; i < Algorithms.Count; i++)
            {
                if(Algorithms[i]  is DistortionAlgorithm)
                {
                    DistortionAlgorithm first = (DistortionAlgorithm)Algorithms[i];
                    first .SetCalType (_CalType);
                }
            }
        }
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            DistortionGroup distortionGroup = group as DistortionGroup;

            distortionGroup.m_Param = m_Param.Clone();
            return distortionGroup;
        }

        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }

            // A group of another type fails here even when the base comparison passed.
            DistortionGroup userGroup = group as DistortionGroup;
            if (userGroup == null)
            {
                return false;
            }

            return userGroup.m_Param.IsSameParam(this.m_Param);
        }
        public override bool IsSupportEditMath()
        {
            return true;
        }
        protected override List<int> GetAllDesSignalID()
        {
            List<int> listSignalID = new List<int>();
            // The target signals are exactly the types listed by
            // DistortionAlgorithm.SupportSignalType.
            listSignalID.AddRange(DistortionAlgorithm.SupportSignalType);

            return listSignalID;
        }

        //自动创建分析
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // Passed as a delegate, so the shared auto-link logic creates distortion algorithms
            // for signals that are not yet linked.
            AutoCreateAlg func = CreateDistortionAlgorithm;

            return base.CreateAutoLinkAlgoCommon(notlinkSignals, func);
        }
    }
}
