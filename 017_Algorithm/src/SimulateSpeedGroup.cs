using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.CompilerServices;

namespace Algorithm
{
	/// <summary>模拟速度报表分组

	 /// </summary>
    public partial class SimulateSpeedGroup:Group
    {
	    private	SimulateSpeedParam m_Param;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SimulateSpeedGroup() 
		{
			InitialGroup();
			m_GroupType = 33;
			// A default set exists before any load, so cloning works on a group that was never
			// loaded.
			m_Param = new SimulateSpeedParam();
		}
        /// <summary>Create a algorithm by give type

		 /// </summary>
		/// <param name="type">Algorithm type

		 /// </param>
		/// <returns>DHAlgorithm
		 /// </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]

		public override DHAlgorithm CreateDHAlgorithm(int type)
		{
			// Only type 33, the same value as m_GroupType, makes a calculation; any other type
			// returns null.
			if (33 == type)
			{
				return CreateSimulateSpeedAlgorithm();
			}
			return null;
		}
		/// <summary>Create a Analysis algorithm

		 /// </summary>
		/// <returns>SimulateSpeedAlgorithm
		/// </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SimulateSpeedAlgorithm CreateSimulateSpeedAlgorithm() 
		{
			SimulateSpeedAlgorithm simulateSpeedAlgorithm = new SimulateSpeedAlgorithm();
			// Each calculation gets its own copy, so editing one calculation's settings changes
			// neither the group's set nor any other calculation.
			simulateSpeedAlgorithm.m_Param = this.m_Param.Clone();
			this.InitialAlgorithm(simulateSpeedAlgorithm);
			base.AddAlgorithm(simulateSpeedAlgorithm);
			return simulateSpeedAlgorithm;
		}
		/// <summary>Load a analysis xml node

		 /// </summary>
		/// <param name="node">xml node

		 /// </param>
		/// <param name="m_strAnalysisDir">Analysis Dir
		 /// </param>
		/// <param name="bNew">Is new creat analysis
		 /// </param>
		/// <param name="bOnLine">Is on line
		 /// </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
		{
			// If the node is absent, the set keeps the defaults from the constructor.
			XmlNode xmlNode = node.SelectSingleNode("SimulateSpeedParam");
			if (xmlNode != null)
			{
				this.m_Param.LoadParam(xmlNode);
			}
			base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
		}
		/// <summary>Save a analysis xml node

		 /// </summary>
		/// <param name="node">XmlElement

		 /// </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SaveGroup(XmlElement node)
		{
			// This element name must match the one LoadGroup looks for, or saved settings will not
			// be read back.
			XmlElement xmlElement = node.OwnerDocument.CreateElement("SimulateSpeedParam");
			this.m_Param.SaveParm(xmlElement);
			node.AppendChild(xmlElement);
			base.SaveGroup(node);
		}
		/// <summary>Clone a analysis

		 /// </summary>
		/// <param name="cloneParentAnalysis">cloneParentAnalysis
		/// </param>
		/// <param name="passparam">PassParam
		/// </param>
		/// <param name="strDirectory">Parm String
		/// </param>
		/// <param name="bNew">Is New
		/// </param>
		/// <returns>Analysis
		/// </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
		{
			// The copy from the base is given its own parameter set so the two groups do not share
			// one instance.
			Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
			(group as SimulateSpeedGroup).m_Param = this.m_Param.Clone();
			return group;
		}
		/// <summary>Check whether the same parameters, a duplicate when the parameters are the same

		 /// </summary>
		/// <param name="group">Group

		 /// </param>
		/// <returns>bool
		/// </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsSameParamGroup(Group group)
		{
			if (!base.IsSameParamGroup(group))
			{
				return false;
			}
			SimulateSpeedGroup simulateSpeedGroup = group as SimulateSpeedGroup;
			if (simulateSpeedGroup == null)
			{
				return false;
			}
			// Two SimulateSpeedGroups that pass the base check share settings only when their key
			// values match.
			return this.m_Param.m_KeyValue == simulateSpeedGroup.m_Param.m_KeyValue;
		}
		/// <summary>Get a base value

		 /// </summary>
		/// <returns>float
		 /// </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]

		public float GetKeyValue()
		{
			return this.m_Param.m_KeyValue;
		}
		/// <summary>Set Key Value

		 /// </summary>
		/// <param name="count">Value
		 /// </param>
		[MethodImpl(MethodImplOptions.NoInlining)]

		public void SetKeyValue(float count)
		{
			// An unchanged value returns early, so nothing is passed to the calculations; this is
			// an exact float comparison.
			if (GetKeyValue() != count)
			{
				this.m_Param.m_KeyValue = count;
				// The cast below requires every calculation in this group to be a
				// SimulateSpeedAlgorithm, or it throws InvalidCastException.
				using (List<DHAlgorithm>.Enumerator enumerator = this.Algorithms.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						((SimulateSpeedAlgorithm)enumerator.Current).SetKeyValue(count);
					}
				}
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsSupportEditMath()
		{
			return true;
		}
	}
}
