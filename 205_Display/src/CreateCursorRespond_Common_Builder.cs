/*
 * Assembles a cursor responder for one line from its condition, pixel position and area, with the
 * builder's Chat as parent. The line's draw cursor is attached only when the line has a DrawGraph;
 * otherwise none is set.
 */
using Algorithm;

namespace Display
{
	public class CreateCursorRespond_Common_Builder:ICreateCursorRespond_Type_Builder
	{
		public CreateCursorRespond_Common_Builder()
		{
		}


		#region 创建
		public override IRespond CreateModel(BaseLineController singleline)
		{
			CursorRespond cursorRespond = new CursorRespond();
			cursorRespond.SetCondition(singleline.GetCondition());
			cursorRespond.SetPelsPosition(singleline.GetPelsPosition());
			cursorRespond.SetLineArea(singleline.GetLineArea());
			cursorRespond.SetParent(m_Chat);
            cursorRespond.m_bIsXYRecorder = false;
			{
				DrawGraph drawgraph = singleline.GetDrawGraph();
				if(drawgraph != null)
				{
					cursorRespond.SetDrawCursor(drawgraph.GetDrawCursor());
				}
			}
			
			return cursorRespond;
		}
		#endregion
	}
}
