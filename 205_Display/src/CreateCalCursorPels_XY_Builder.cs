/*
 * Builds the cursor pixel calculator for the XY (axis-track) display: it reads the line's
 * condition, creates a CalCursorPels_XYRecorder, then copies in the line's coordinate data, pixel
 * positions, X and Y pixel calculators, line area and cursor, plus this builder's chart.
 */
using System.Runtime;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// 轴心轨迹模式工厂 
    /// </summary>
    public class CreateCalCursorPels_XY_Builder : ICreateCalCursorPels_Type_Builder
    {
        /// 创建一个目标模型
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CalCursorPels CreateModel(BaseLineController singleline)
        {
            Condition condition = singleline.GetCondition();
            CalCursorPels calcursorpels;

            // The Bode cursor type and every other cursor type both create the same XYRecorder
            // calculator.
            if (CURSOR_TYPE.CURSOR_TYPE_BODE == condition.m_Cursor.GetCursorType())
            {
                calcursorpels = new CalCursorPels_XYRecorder();
            }
            else
            {
                calcursorpels = new CalCursorPels_XYRecorder();
            }
            
            if (calcursorpels != null)
            {
                calcursorpels.m_LineCoordData = singleline.GetLineCoordData();
                calcursorpels.m_PelsPosition = singleline.GetPelsPosition();
                calcursorpels.m_CalXPels = singleline.GetCalXPels();
                //XY图属性字段预设
                calcursorpels.m_CalYPels = singleline.GetCalYPels();

                calcursorpels.m_LineArea = singleline.GetLineArea();
                calcursorpels.m_Cursor = singleline.GetCursor();

                calcursorpels.m_Chat = m_Chat;
                // The condition read at the top is stored, so the type check and the calculator
                // use one instance.
                calcursorpels.m_Condition = condition;
                // m_bUseDelta is false on every calculator this builder returns.
                calcursorpels.m_bUseDelta = false;
            }

            return calcursorpels;
        }
    }
}
