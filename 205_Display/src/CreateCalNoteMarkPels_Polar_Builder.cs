/*
 * Builds the note-mark pixel calculator for the polar spectrum display: a CalNoteMarkPels_General
 * is filled from the line's area, coordinate data, X and Y pixel calculators, condition, graph
 * attribute and origin position, together with this builder's window handle.
 */
using System.Runtime;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// 极坐标谱图模式工厂
    /// </summary>
    public class CreateCalNoteMarkPels_Polar_Builder : ICreateCalNoteMarkPels_Type_Builder
    {
        /// 创建一个目标模型
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override CalNoteMarkPels CreateModel(BaseLineController singleline)
        {
            CalNoteMarkPels calnotemarkpels = new CalNoteMarkPels_General();

            calnotemarkpels.m_LineArea = singleline.GetLineArea();
            calnotemarkpels.m_LineCoordData = singleline.GetLineCoordData();
            calnotemarkpels.m_CalXPels = singleline.GetCalXPels();
            calnotemarkpels.m_CalYPels = singleline.GetCalYPels();

            // The note marks come from the m_lstNoteMark member of the line's pixel position
            // object rather than from a getter of their own.
            calnotemarkpels.m_lstNote = singleline.GetPelsPosition().m_lstNoteMark;
            calnotemarkpels.m_hWnd = m_Hwnd;
            calnotemarkpels.m_Condition = singleline.GetCondition();
            calnotemarkpels.m_Graph = singleline.GetGraphAttribute();

            calnotemarkpels.m_Position = singleline.GetOriginDataCondition().m_Position;

            return calnotemarkpels;
        }
    }
}
