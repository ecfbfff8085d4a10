/*
 * Builds a MenuRespond_Base from only the draw graph's draw information, the line area and the
 * builder's m_Chat.
 */
using System.Windows;
using System.Runtime.InteropServices.ComTypes;
using Display;
using System.Runtime.CompilerServices;

namespace Display
{
    public class CreateMenuRespond_Base_XY_Builder : ICreateMenuRespond_Base_Type_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IRespond CreateModel(BaseLineController singleline)
		{
			MenuRespond_Base menuRespond_Base = new MenuRespond_Base();
			// Unlike the common respond, no pels position, condition, parent or MiddleData is
			// passed in.
			menuRespond_Base.SetDrawInfromation(singleline.GetDrawGraph().m_DrawInformation);
			menuRespond_Base.SetLineArea(singleline.GetLineArea());
			menuRespond_Base.SetChat(m_Chat);
			return menuRespond_Base;
		}
	}
}
