namespace CommonReport.Stat
{
    /// <summary>
    /// 报表.xml描述内容：        
    /// <stat_view>
    ///     <btnstart>开始</btnstart>
    ///     <btnstop>停止</btnstop>
    ///     <btnreset>重置</btnreset>
    ///     <btnexport>导出</btnexport>
    ///     <btnpreview>预览</btnpreview>
    /// </stat_view>
    /// </summary>
    class SrsStatView:BaseStatView
    {
        /// <summary>
        /// Ids 45 to 49 line up in order with the five labels of the report template, so the order
        /// of Add matters.
        /// </summary>
        public SrsStatView()
        {
            //报表要获取高压煤粉浓度，分离器效率等信息
            //分别对应报表模板的5个标签
            m_DesSignalId.Add(45);
            m_DesSignalId.Add(46);
            m_DesSignalId.Add(47);
            m_DesSignalId.Add(48);
            m_DesSignalId.Add(49);
        }
    }
}
