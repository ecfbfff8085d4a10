using Algorithm;
using Channel;
using Common;

namespace Project
{
    /// <summary>
    /// 软件触发条件：TrigController 填好后交给各触发策略的 Init，再由 TrigBase.Init 取用
    /// </summary>
    public class SoftTrigCondition
    {
        public AnalysisTime Analysis;
        public GroupChannelManage Groupmanage;
        public SampleDataCollect Samplecollect;
        public EventCollect Collect;
        public IHardWareCtrl HardWareCtrl;
    }
}
