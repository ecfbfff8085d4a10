/*
 * Tune analysis that stamps itself with the tune GUID and builds groups on request: group type 0
 * yields a TuneGroup and any other type yields null.
 */
using Algorithm;

namespace Algorithm.Source
{
    public class AnalysisTune : Analysis
    {
        public AnalysisTune()
        {
            m_AnalysisMethodType = AlgorithmDefine.AnalysisTuneGuid;
        }

        public override string GetFileName()
        {
            return "AnalysisTune";
        }

        public override Group CreateGroup(int groupType)
        {
            Group newGroup = null;
            switch (groupType)
            {
                case AlgorithmDefine.TuneGroupType:
                    {
                        newGroup = CreateNewGroup<Algorithm.TuneGroup>();
                        break;
                    }
            }
            return newGroup;
        }

        //创建一个Group实例
        public T CreateNewGroup<T>() where T : Group
        {
            // Activator needs a public parameterless constructor on T, and the group is
            // initialised before it is added to this analysis.
            T newGroup = System.Activator.CreateInstance<T>();
            this.InitGroup(newGroup);
            this.AddGroup(newGroup);
            return newGroup;
        }
    }

}
