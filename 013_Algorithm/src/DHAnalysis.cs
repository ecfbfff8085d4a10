/*
 * Provides the fatigue analysis type: it reports a file name and a localized display name, and it
 * builds fatigue groups. CreateGroup passes the fatigue group type to CreateNewGroup, which
 * creates the group, runs InitGroup and then AddGroup. CreatePrjGroup builds a project group
 * without either of those steps.
 */
using System;

namespace Algorithm
{
    public class DHAnalysis : Analysis
    {
        public DHAnalysis()
        {
            m_AnalysisMethodType = MathDefine.ANALYSIS_TYPE;
        }

        public override string GetFileName()
        {
            return "AnalysisFatigue";
        }

        public override string GetName()
        {
            return ObdeVio.MultiLanguage.GetText(30988);
        }

        /// <summary>
        /// 根据组类型创建组, 创建一个新的文件组
        /// </summary>
        /// <param name="groupType"></param>
        /// <returns></returns>
        public override Group CreateGroup(int groupType)
        {
            Group pGroup = null;

            // Only MathDefine.FATIGUE_GROUP (0) produces a group; any other type returns null.
            switch (groupType)
            {
                case MathDefine.FATIGUE_GROUP:
                    {
                        pGroup = CreateNewGroup<FatigueGroup>();
                    }
                    break;
            }

            return pGroup;
        }

        public override Group CreatePrjGroup(int groupType)
        {
            FatigueGroup newGroup = null;

            switch (groupType)
            {
                case 3:
                    {
                        newGroup = new FatigueGroup();
                        // Type 3 is the only project type handled here; the group is marked with
                        // SetProGroupType(3) and is neither initialized nor added in this method.
                        newGroup.SetProGroupType(3);
                    }
                    break;
            }
            return newGroup;
        }

        //创建新的文档
        public T CreateNewGroup<T>() where T:Group
        {
            // CreateInstance needs T to have a public parameterless constructor; InitGroup runs
            // before AddGroup.
            T newGroup = System.Activator.CreateInstance<T>();

            InitGroup(newGroup);
            AddGroup(newGroup);

            return newGroup;
        }
    }
}
