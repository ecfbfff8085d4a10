/*
 * Builds a CalLineMoveBtnPels from the line controller's graph attribute, line area, pels position
 * and origin data condition, plus the MiddleData held on the builder.
 */
using Display;
using System.Runtime.CompilerServices;

namespace Display
{
    public class CreateCalLineMove_Common_Builder:ICreateCalLineMoveImgPels_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override CalLineMoveBtnPels CreateModel(BaseLineController singleline)
		{
			CalLineMoveBtnPels calLineMoveBtnPels = new CalLineMoveBtnPels();
			calLineMoveBtnPels.m_Graph = singleline.GetGraphAttribute();
			calLineMoveBtnPels.m_LineArea = singleline.GetLineArea();
			calLineMoveBtnPels.m_PelsPosition = singleline.GetPelsPosition();
			// Taken from the builder's own field rather than from the line, so the model gets null
			// unless that field was assigned before CreateModel runs.
			calLineMoveBtnPels.m_MiddleData = m_MiddleData;
			calLineMoveBtnPels.m_OriginData = singleline.GetOriginDataCondition();
			return calLineMoveBtnPels;
        }
	}
}
