/*
 * Selects the coordinate editor for one line from its Y data type, then from its clock mode or
 * signal type. Each editor is given the builder's chat, the origin data condition and the line's
 * coordinate data. Triggered time waveforms and torque signals receive extra state: the builder's
 * MiddleData and the line's Condition respectively.
 */
using Algorithm;

namespace Display
{
	public class CreateProcessCoordEdit_Common_Builder:ICreateProcessCoordEdit_Builder
	{
		#region 构造
        public CreateProcessCoordEdit_Common_Builder()
		{
		}
    	#endregion
		
		public override ProcessCoordEdit CreateModel(BaseLineController singleline)
		{
			ProcessCoordEdit prccoord = null;
			Condition condition = singleline.GetCondition();

			OriginDataCondition origin = singleline.GetOriginDataCondition();
			switch(condition.m_YDataType)
			{
				case 0: //时间波形
				    // Clock mode 0 is the internal timebase. Within it, continuous sampling takes
				    // the plain time editor and non-continuous sampling the triggered one, while
				    // any other clock mode takes the clock editor.
				    switch(origin.m_YAxisDataCondition.m_ClockMode)
			        {
				        case 0://内时标时
				        {
				        	if(origin.m_YAxisDataCondition.m_bContinueSample)
				        	{
				        		prccoord = new PrcCoordEdit_Time();
				        	}
				        	else
				        	{
				        		PrcCoordEdit_Time_Trig prccoord_trig = new PrcCoordEdit_Time_Trig();
				        		prccoord_trig.m_MiddleData = m_MiddleData;
				        		prccoord = prccoord_trig;
				        	}
				        	break;
				        }
				        default:
				        {
				        	prccoord = new PrcCoordEdit_Clock();
				        	break;
				        }
			        }
				    break;
				
				case 1:
				    // Signal types 20 and 21 get the cross editor. The listed histogram-style
				    // types and octave signals get the base ProcessCoordEdit, and anything else
				    // gets the analysis editor.
				    switch(condition.m_YSignalType)
				    {
				        case 20:
				        case 21:
						{
						    prccoord = new PrcCoordEdit_Cross();

						    break;
						}
					    
					    case 15:
					    case 45:
					    case 46:
					    case 47:
					    case 48:
					    case 49:
					    case 60:
					    case 61:
					        {
						        prccoord = new ProcessCoordEdit();
					        	break;
					        }
			    	    default:
			    	    {
			    		    if(SIGNAL_TYPE.IsOctaveSignal(condition.m_YSignalType))
			    	        {
			    			    prccoord = new ProcessCoordEdit();
			    	        }
			    		    else
			    		    {
			    		    	prccoord = new PrcCoordEdit_Analysis();
			    		    }
			    		    break;
			    	    }
				    }
				    break;

				case 2:
				    switch(condition.m_YSignalType)
				    {
					    case 180:
					    case 182:
					    case 183:
					        {
						        PrcCoordEdit_Torque prcrespond_torque = new PrcCoordEdit_Torque();
						        prcrespond_torque.m_Condition = condition;
						        prccoord = prcrespond_torque;
						        break;
					        }
					    default:
					        {
					        	prccoord = new PrcCoordEdit_Time();
					            break;
					        }
				    }
				    break;

				default:
					break;
			}

			//公共属性
			prccoord.m_chat = m_chat;
			prccoord.m_OriginDataCondition = singleline.GetOriginDataCondition();
			prccoord.m_LineCoordData = singleline.GetLineCoordData();
			return prccoord;
		}
	}
}
