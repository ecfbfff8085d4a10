/*
 * Picks the cursor-drawing object for one line from its cursor type, the shared detach flag and
 * whether the line is active. It then wires that object to the shared middle data and to the
 * line's area, graph attribute and cursor. The base builder returns null, and the common builder
 * does the selection in a single switch. When lines are not detached, inactive lines get the
 * UnActive variants, while detached lines draw every line as active. Harmonic and side-frequency
 * drawers also receive the pels already computed for the line's cursor.
 */
using System;
using System.Runtime.CompilerServices;
using Display;
using DisplayCommon;

namespace Display
{
	public class ICreateDrawCursor_Builder
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICreateDrawCursor_Builder()
        {
        }
        
		public MiddleData m_MiddleData;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual IDrawCursor CreateModel(BaseLineController singleline)
        {
            return null;
        }
	}

	public class CreateDrawCursor_Common_Builder : ICreateDrawCursor_Builder
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override IDrawCursor CreateModel(BaseLineController singleline)
		{
			// Stays null for cursor types the switch does not handle, and the method then returns
			// null.
			DrawCursorBase drawcursorbase = null;
			Condition condition = singleline.GetCondition();
			// When lines are detached, the active flag is ignored; for example, a single cursor on
			// an inactive detached line still gets CDrawCursor_Common.
			Boolean bLineDetach = m_MiddleData.m_bLineDetach;
			switch(condition.m_Cursor.GetCursorType()){
				case CURSOR_TYPE.CURSOR_TYPE_SINGLE:
					if(bLineDetach){
						drawcursorbase = new CDrawCursor_Common();
					}else{//不解除
						if(condition.m_bActiveLine){
							drawcursorbase = new CDrawCursor_Common();
						}else{
							drawcursorbase = new DrawCursor_Common_UnActive();
						}
					}
					break;
				// The harmonic drawer is chosen first so that either variant can receive the
				// harmonic pels below.
				case CURSOR_TYPE.CURSOR_TYPE_HARMONIC:
					DrawCursor_Harmonic drawcursor_Harmonic = null;
                    if (bLineDetach){
                        drawcursor_Harmonic = new DrawCursor_Harmonic();
                    }else{
                        if (condition.m_bActiveLine){
                            drawcursor_Harmonic = new DrawCursor_Harmonic();
                        }else{
                            drawcursor_Harmonic = new DrawCursor_Harmonic_UnActive();
                        }
                    }
					CalCursorPels harmonicPels = singleline.GetPelsDataOffer().m_CalCursorPels;
					// This is an explicit cast: a null pels stays null and leaves m_CursorPels
					// unset, while an object of another type throws InvalidCastException.
					CalDBLCursorPels cdPels = (CalDBLCursorPels)harmonicPels;
					if(cdPels != null){
						drawcursor_Harmonic.m_CursorPels = cdPels.m_aHarmonicPels;
					}
					drawcursorbase = drawcursor_Harmonic;  
					break;
				// The mark flag from middle data picks the mark drawer only for detached or active
				// lines; inactive attached lines always get the UnActive drawer.
				case CURSOR_TYPE.CURSOR_TYPE_DOUBLE://这个是成对状态的	
					if(bLineDetach){
						if(m_MiddleData.m_bMarkCursor){
                            drawcursorbase = new DrawCursor_Common_Mark();
						}else{
                            drawcursorbase = new CDrawCursor_Common();
						}
					}else{//不解除
						if(condition.m_bActiveLine){
							if(m_MiddleData.m_bMarkCursor){
								drawcursorbase = new DrawCursor_Common_Mark();
							}else{
								drawcursorbase = new CDrawCursor_Common();
							}
						}else{
							drawcursorbase = new DrawCursor_Common_UnActive();
						}
					}
                    break;
                // Positive and negative peak cursors share the same drawers.
                case CURSOR_TYPE.CURSOR_TYPE_PEAK:
                case CURSOR_TYPE.CURSOR_TYPE_PEAK_NEGATIVE:
				    if(bLineDetach){
                        drawcursorbase = new DrawCursor_Peak();
					}else{//不解除
						if(condition.m_bActiveLine){
						    drawcursorbase = new DrawCursor_Peak();
						}else{
						    drawcursorbase = new DrawCursor_Peak_UnActive(); 
						}
					}
                    break;
                case CURSOR_TYPE.CURSOR_TYPE_SIDEFREQ:
                    // Side-frequency cursors get the same drawer whatever the detach or active
                    // state.
                    DrawCursor_SideFreq drawcursor_SideFreq = new DrawCursor_SideFreq();
                    CalCursorPels cPels = singleline.GetPelsDataOffer().m_CalCursorPels;
                    // Cast as above: null passes through, and any other type throws.
                    CalSideFreqCursorPels sidefreqcPels = (CalSideFreqCursorPels)cPels;
                    if (sidefreqcPels != null)
                    {
                        drawcursor_SideFreq.m_CalCursorPels = sidefreqcPels;
                    }
                    drawcursorbase = drawcursor_SideFreq;  
					break;
				default:
                    break;
			}
			// The shared wiring is done once here, after the choice, so every branch's drawer gets
			// the same line data.
			if (drawcursorbase != null){
				drawcursorbase.m_MiddleData = m_MiddleData;
				drawcursorbase.m_SingleLineArea = singleline.GetLineArea();
				drawcursorbase.m_Graph = singleline.GetGraphAttribute();
				drawcursorbase.m_Cursor = singleline.GetCursor();
			}
            return drawcursorbase;
		}
	}

}
