
namespace Display
{    
    /// <summary>
    /// 绘制黄线的类
    /// </summary>
    public class DrawYellowLineBase : IDrawYellowLine
    {
        /// <summary>
        /// 绘图的数据
        /// </summary>
        public GraphAttribute m_Graph;

        /// <summary>
        /// 单线的数据
        /// </summary>
        public SingleLineArea m_SingleLineArea;
        
        /// <summary>
        /// 像素点的坐标类
        /// </summary>
        public PelsPosition m_PelsPosition;
        
        /// <summary>
        /// 比较条件的数据类
        /// </summary>
        public Condition m_Condition;

        /// <summary>
        /// 计算的中间数据
        /// </summary>
        public MiddleData m_MiddleData;

       /// <summary>
       /// 构造函数
       /// </summary>
        public DrawYellowLineBase()
        {
			// Drawing references start out null and must be assigned before use. m_Condition and
			// m_MiddleData are not set here and are also null by default.
			m_SingleLineArea = null;
			m_Graph = null;
			m_PelsPosition = null;
        }
    }
}
