/*
 * Creates a CoordMaxMinEdit responder for a line with X editing switched on. It loads the
 * responder with the line's condition, area, origin data condition and coordinate data, plus the
 * builder's m_Chat view controller. A new object is always returned, and the drawing coordinate is
 * added only when the line has a draw graph.
 */
namespace Display
{
    /// <summary>
    /// 解释：
    /// 名称：CreateCoordMaxMinEdit_XY_Builder
    /// 接口说明：坐标编辑窗口建造者抽象类。
    /// Time:2012年12月3日
    /// </summary>
    public class CreateCoordMaxMinEdit_XY_Builder : ICreateCoordMaxMinEdit_Type_Builder
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CreateCoordMaxMinEdit_XY_Builder()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override IRespond CreateModel(BaseLineController line)
        {
            CoordMaxMinEdit respond = new CoordMaxMinEdit();
            respond.m_bSampleXEdit = true;
            respond.SetCondition(line.GetCondition());
            respond.SetSingleLineArea(line.GetLineArea());
            // m_Chat is inherited from ICreateCoordMaxMinEdit_Type_Builder, so if it was never
            // assigned, null is passed on.
            respond.SetViewController(m_Chat);
            respond.SetOriginDataCondition(line.GetOriginDataCondition());
            respond.SetLineCoordData(line.GetLineCoordData()); 

            // A line without a draw graph still gets a responder, just without a draw coordinate.
            if (line.GetDrawGraph() != null)
            {
                //画图等信息

                respond.SetDrawCoordinate(line.GetDrawGraph().GetDrawCoordinate());
              
            }

            return respond;
        }
    }
}
