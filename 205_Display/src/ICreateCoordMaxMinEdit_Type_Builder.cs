/*
 * Base builder for coordinate edit responders that holds the middle data and the Chat view
 * controller, the latter passed on by subclasses such as CreateCoordMaxMinEdit_XY_Builder.
 */
namespace Display
{
    /// <summary>
    /// 解释：
    /// 名称：ICreateCoordMaxMinEdit_Type_Builder
    /// 接口说明：坐标编辑窗口建造者抽象类。
    /// Time:2013年12月3日
    /// </summary>
    public  class ICreateCoordMaxMinEdit_Type_Builder
    {
        //中间信息
        public MiddleData m_MiddleData = null;
        //视图控制器
        public Chat m_Chat = null;

        /// <summary>
        /// 解释：创建实体对象方法。
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual IRespond CreateModel(BaseLineController line)
        {
            // Without an override, no responder is built.
            return null;
        }

    }
}
