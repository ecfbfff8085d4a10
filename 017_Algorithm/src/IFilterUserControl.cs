namespace Algorithm
{
    /// <summary>
    /// 滤波界面接口
    /// </summary>
    public interface IFilterUserControl
    {
        /// <summary>
        /// 设置界面数据
        /// </summary>
        /// <param name="froup">界面关联的Group对象</param>
        void SetGroup(FilterGroup froup);        
    }
}
