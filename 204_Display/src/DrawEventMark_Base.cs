#define DEBUG
#define TRACE


namespace Display
{
    /// <summary>
    /// 绘制事件标记的类
    /// </summary>
    public class DrawEventMark_Base : IDrawEventMark
    {
        /// <summary>
        ///单线或是增量条区域
        /// </summary>
        public SingleLineArea m_SingleLineArea;
        /// <summary>
        /// /曲线位置区类
        /// </summary>
        public PelsPosition m_PelsPosition;
        /// <summary>
        /// 构造函数
        /// </summary>
        public DrawEventMark_Base()
        {


        }

    }
}
