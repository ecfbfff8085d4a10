using System;

namespace Algorithm.Source
{
    /// <summary>
    /// 频谱报警分析：方法类型与插件键相同，只建频谱报警组
    /// </summary>
    public class AnalysisFFTAlarm : Analysis
    {
        public AnalysisFFTAlarm()
        {
            m_AnalysisMethodType = "258F7A66-B376-48F6-8C98-E60931EA6FEC";
        }

        public override string GetFileName()
        {
            return "AnalysisFFTAlarm";
        }

        public override Group CreateGroup(int groupType)
        {
            Group group = null;
            if (groupType == GROUP_TYPE.GRP_DEFAULT_TYPE)
            {
                group = Activator.CreateInstance<FFTAlarmGroup>();
                InitGroup(group);
                AddGroup(group);
            }
            return group;
        }
    }
}
