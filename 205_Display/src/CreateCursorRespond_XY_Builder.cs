/*
 * Builds the cursor response object for the XY display: a new CursorRespond gets this builder's
 * chart as parent, plus the line's condition, line area and pixel positions, and is flagged as an
 * XY recorder.
 */
using System.Runtime;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// XY图模式 光标响应工厂
    /// </summary>
    public class CreateCursorRespond_XY_Builder : ICreateCursorRespond_Type_Builder
    {
        /// <summary>
        /// 创建XY图光标响应类
        /// 判断条件：始终创建
        /// </summary>
        /// <param name="singleline">数据源载体类BasrLineData</param>
        /// <returns>光标响应类</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IRespond CreateModel(BaseLineController singleline)
        {
            CursorRespond m = new CursorRespond();

            m.SetParent(m_Chat);
            m.SetCondition(singleline.GetCondition());
            m.SetLineArea(singleline.GetLineArea());
            m.SetPelsPosition(singleline.GetPelsPosition());
            m.m_bIsXYRecorder = true;
            DrawGraph drawgraph = singleline.GetDrawGraph();
            // The draw cursor is attached only when the line has a DrawGraph; otherwise the
            // response is returned without one.
            if (drawgraph != null)
            {
                m.SetDrawCursor(drawgraph.GetDrawCursor());
            }

            return m;
        }
    }
}
