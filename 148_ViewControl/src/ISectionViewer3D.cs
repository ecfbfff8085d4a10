namespace ViewControl
{
    /// <summary>
    /// 切面视图接口
    /// </summary>
    interface ISectionViewer3D
    {
        /// <summary>
        /// 获取或设置一个值，该值指示该视图是否横画。
        /// </summary>
        bool IsHorizontal
        { get; set; }

        /// <summary>
        /// 绘制
        /// </summary>
        void Draw(ISectionData3D[] sectionItems);

        /// <summary>
        /// 获取或设置一个值，该值指示是否显示中心线。
        /// </summary>
        bool CenterCurveVisible
        { get; set; }

        /// <summary>
        /// 获取或设置一个值，该值指示是否显示包络线。
        /// </summary>
        bool EnvelopeCurveVisible
        { get; set; }

        /// <summary>
        /// 清除视图，同时显示提示信息。
        /// </summary>
        void Clear(string msg = null);
    }
}
