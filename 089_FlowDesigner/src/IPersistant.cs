namespace FlowDesigner
{
    /// <summary>
    /// 可导出为xml文本、再由该文本导入的对象
    /// </summary>
    public interface IPersistant
    {
        string Export();
        void Import(string item);
    }

    /// <summary>
    /// 承载活动与连接线的设计容器
    /// </summary>
    public interface IDesignerContainer
    {
        void Add(System.Windows.UIElement child);
        void Remove(System.Windows.UIElement child);
        void Clear();
        Location GetLocation(System.Windows.UIElement child);
    }
}
