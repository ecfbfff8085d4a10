/*
 * Creates a PrcCoordEdit_XY, returned as a ProcessCoordEdit, and gives it the line's condition,
 * origin data condition and coordinate data, along with the builder's m_chat and m_MiddleData.
 */
using Display;
using System.Runtime.CompilerServices;

namespace Display
{
    public class CreateProcessCoordEdit_XY_Builder:ICreateProcessCoordEdit_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ProcessCoordEdit CreateModel(BaseLineController singleline)
        {
            PrcCoordEdit_XY prcCoordEdit_XY = new PrcCoordEdit_XY();
            prcCoordEdit_XY.m_Condition = singleline.GetCondition();
            // On this builder the field is spelled m_chat, unlike the m_Chat used by the respond
            // builders.
            prcCoordEdit_XY.m_chat = m_chat;
            prcCoordEdit_XY.m_OriginDataCondition = singleline.GetOriginDataCondition();
            prcCoordEdit_XY.m_LineCoordData = singleline.GetLineCoordData();
            prcCoordEdit_XY.m_MiddleData = m_MiddleData;
            return prcCoordEdit_XY;
        }
    }
}
