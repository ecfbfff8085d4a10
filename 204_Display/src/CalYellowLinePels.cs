namespace Display
{
    /// <summary>
    /// 黄线（标记线）屏幕位置计算基类.
    /// </summary>
    public class CalYellowLinePels
    {
        public CalXPels m_CalXPels;
        public LineCoordData m_LineCoordData;
        public PelsPosition m_PelsPosition;
        public OriginDataCondition m_Origin;
        public MiddleData m_MiddleData;
        public virtual void CalLinePels()
        {
        }
    }
}
