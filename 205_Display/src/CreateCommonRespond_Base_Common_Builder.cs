/*
 * Assembles a CommonRespond from the line controller's area, pels position and condition. It also
 * takes the draw graph's draw information and draw coordinate, and adds the builder's m_Chat,
 * m_hWnd as parent, and m_MiddleData.
 */
using Display;
using System.Runtime.CompilerServices;

namespace Display
{
    public class CreateCommonRespond_Base_Common_Builder:ICreateCommonRespond_Base_Type_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override IRespond CreateModel(BaseLineController singleline)
		{
			CommonRespond commonRespond = new CommonRespond();
			commonRespond.SetLineArea(singleline.GetLineArea());
			commonRespond.SetPelsPosition(singleline.GetPelsPosition());
			commonRespond.SetDrawInformation(singleline.GetDrawGraph().m_DrawInformation);
			commonRespond.SetCondition(singleline.GetCondition());
			// m_Chat and m_hWnd come from the builder rather than from the line.
			commonRespond.SetChat(m_Chat);
			commonRespond.SetParent(m_hWnd);
			commonRespond.SetDrawCoord(singleline.GetDrawGraph().GetDrawCoordinate());
			commonRespond.m_MiddleData = m_MiddleData;
			// For this common builder the respond is explicitly flagged as not an XY respond.
			commonRespond.m_bXYRespond = false;
			return commonRespond;
		}
	}
}
