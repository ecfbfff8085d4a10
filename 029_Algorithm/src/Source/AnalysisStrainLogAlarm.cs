/*
 * Creates the strain alarm log groups for this analysis, which is tagged with a fixed method-type
 * GUID. CreateGroup handles only type 0 and returns null for any other type; CreateNewGroup
 * instantiates, initializes and then registers the group.
 */
using System;
using ObdeVio;

namespace Algorithm.Source
{
	public class AnalysisStrainLogAlarm:Analysis
	{
		public AnalysisStrainLogAlarm()
		{
            m_AnalysisMethodType = "18DB772A-E78D-414D-B1A9-F94E82E8333A";
		}


		public override string GetFileName()
		{
			return "AnalysisStrainLogAlarm";
		}

		public override Group CreateGroup(int groupType)
		{
			Group group = null;
			switch (groupType)
			{
                case 0:
                    group = CreateNewGroup<StrainAlarmLogGroup>();
			        break;
			}

			return group;
		}

		public T CreateNewGroup<T>() where T : Group
		{
			T group = Activator.CreateInstance<T>();
			InitGroup(group);
			AddGroup(group);

			return group;
		}
	}
}
