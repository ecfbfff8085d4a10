using System.Collections.ObjectModel;

namespace FlowDesigner
{
    /// <summary>
    /// 工具箱中的一组活动工厂
    /// </summary>
    public class ActivityFactoryGroup
    {
        public ActivityFactoryGroup()
        {
            ActivityFactories = new ObservableCollection<ActivityFactory>();
        }

        public string Name { get; set; }

        public ObservableCollection<ActivityFactory> ActivityFactories { get; private set; }
    }
}
