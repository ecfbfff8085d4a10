/*
 * Builds the X-axis scale pixel calculator for one line. The signal type chooses the calculator
 * class, and histogram and octave signals also get the line's coordinate data. The line's pixel
 * position, information and area are then attached. The scale method is chosen separately: log
 * when the X axis is logarithmic, linear otherwise. So signal type and axis type vary
 * independently.
 */
using Algorithm;

namespace Display
{
	/// <summary>
	/// CalScale示数西
	/// </summary>
	public class CreateCalXScalePels_Common_Builder:ICreateCalXScalePels_Type_Builder
	{
		#region 构造方法

		public override CalXScalePels CreateModel(BaseLineController singleline)
		{
			CalXScalePels calscale = null;

			Condition condition = singleline.GetCondition();

			//点有关数据
			switch(condition.m_YSignalType)
			{
				case 11:
				case 12:
				case 26:
				case 135:
				case 142:
				case 156:
					calscale = new CalXScalePels_Common();
					break;

				case 15:
				case 60:
				case 61:
				{
					CalXScalePels_Histogram calscale_histogram = new CalXScalePels_Histogram();
					calscale_histogram.m_LineCoordData = singleline.GetLineCoordData();
					calscale = calscale_histogram;
				}
					break;

				default:
					if (SIGNAL_TYPE.IsOctaveSignal(condition.m_YSignalType))
					{
						CalXScalePels_Octave calscale_octave = new CalXScalePels_Octave();
                
						calscale_octave.m_LineCoordData = singleline.GetLineCoordData();
						calscale = calscale_octave;
					}
					else
					{
						calscale = new CalXScalePels_Common();
					}
					break;
			}

			//表格有关数据
			calscale.m_PelsPosition = singleline.GetPelsPosition();
			calscale.m_Information = singleline.GetInformation();
			calscale.m_SingleLineArea = singleline.GetLineArea();
			{
				//计算方法
				CalScaleMethod calscalemethod = null;
			    // Any X type other than log gets the linear method, including types not listed
			    // here.
			    if(condition.m_nXType == AXIS_X_TYPE.AXIS_XTYPE_LOG)
			    {
			    	calscalemethod = new CalScaleMethodX_Log();
			    }
			    else
			    {
			    	calscalemethod = new CalScaleMethodX_Lin();
			    }
				
				calscale.m_CalScaleMethod = calscalemethod;
			}
			return calscale;
		}
		#endregion
	}
}
