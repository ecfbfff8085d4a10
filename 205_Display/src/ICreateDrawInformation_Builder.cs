/*
 * Builds the information-drawing object for one line. The XY builder creates a DrawInformation
 * and, when lines are not detached, turns parts of it off for inactive lines. It then hands the
 * object the line's information, graph attribute, pels position, area, condition and the shared
 * middle data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Display;
using DisplayCommon;

namespace Display
{
	public class ICreateDrawInformation_Builder
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICreateDrawInformation_Builder()
        {
        }

		public List<BaseLineController> m_listController;
		public MiddleData m_MiddleData;
		public IntPtr m_hWnd; 
		
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual IDrawInformation CreateModel(BaseLineController singleline)
        {
            return null;
        }
	}

	public class CreateDrawInformation_XY_Builder : ICreateDrawInformation_Builder
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override IDrawInformation CreateModel(BaseLineController singleline)
		{
			DrawInformation g = new DrawInformation();
			Boolean bLineDetach = m_MiddleData.m_bLineDetach;
			Boolean bSameYCoord = m_MiddleData.m_bSameYCoord;
			// The flags change only when lines are attached; detached lines keep whatever
			// DrawInformation sets on construction.
			if(!bLineDetach){//不解除
				Boolean bActiveLine = singleline.GetCondition().m_bActiveLine;
				if(!bActiveLine){
					g.m_bDrawcursorValue = false;
					g.m_bDrawMaxMin = false;
					g.m_bDrawXUnit = false;
					g.m_bDrawState = false;
					g.m_bDrawPeak = false;
					g.m_bDrawFz = false;
				}
				// With a shared Y coordinate, only the active line draws the Y unit; without it,
				// every attached line draws its own.
				if(bSameYCoord){
					g.m_bDrawYUnit = bActiveLine;
				}else{
					g.m_bDrawYUnit = true;
				}
			}

			g.m_Information = singleline.GetInformation();
			g.SetGraphAttribute(singleline.GetGraphAttribute());
			g.SetPelsPosition(singleline.GetPelsPosition());
			g.SetLineArea(singleline.GetLineArea());
			g.SetCondition(singleline.GetCondition());
		    
            g.SetMiddleData(m_MiddleData);

			return g;
		}
	}

}
