/*
 * Chooses and prepares the X-axis grid pixel calculator for one line, first by the line's Y signal
 * type and then by its X-axis type. Histogram and octave signals get the line's coordinate data.
 * Signal type 38 gets the builder's shared MiddleData and the line's X pixel calculator. Every
 * other signal falls back to a log or linear grid. Each branch assigns a calculator, so the table
 * fields set afterwards always have a target.
 */
using Algorithm;

namespace Display
{
	public class CreateCalXGridPels_Common_Builder:ICreateCalXGridPels_Type_Builder
	{
		#region 构造方法

		public override CalXGridPels CreateModel(BaseLineController singleline)
		{
			CalXGridPels calgrid = null;

			Condition condition = singleline.GetCondition();

            //点有关数据		
			switch(condition.m_YSignalType)
			{
				case 15:
				case 60:
				case 61:
					{
						CalXGridPels_Histogram calgrid_histogram = new CalXGridPels_Histogram();
						calgrid_histogram.m_LineCoordData = singleline.GetLineCoordData();
						calgrid = calgrid_histogram;
					}
					break;
					
				case 38:
					{
						CalXGridPels_Cyc calgrid_cyc = new CalXGridPels_Cyc();
						// Copies the reference the builder holds at call time, so m_MiddleData has
						// to be set before CreateModel runs.
						calgrid_cyc.m_MiddleData = m_MiddleData;
						calgrid_cyc.m_CalXPels = singleline.GetCalXPels();
						calgrid = calgrid_cyc;
					}
					break;

				case 11:
				case 12:
				case 26:
				case 135:
				case 142:
				case 156:
					// Gives the same result as the default path for a non-octave signal, but skips
					// the octave check.
					calgrid = CreateXTypeGrid(condition);
					break;
				    	
				default:
					if (SIGNAL_TYPE.IsOctaveSignal(condition.m_YSignalType))
					{
						CalXGridPels_Octave calgrid_octave = new CalXGridPels_Octave();
						calgrid_octave.m_LineCoordData = singleline.GetLineCoordData();
						calgrid = calgrid_octave;
					}
					else
					{
						calgrid = CreateXTypeGrid(condition);
					}
					break;
			}

			//表格有关数据
			calgrid.m_Information = singleline.GetInformation();
			calgrid.m_LineArea = singleline.GetLineArea();
			calgrid.m_PelsPosition = singleline.GetPelsPosition();

			return calgrid;
		}

		private CalXGridPels CreateXTypeGrid(Condition condition)
		{
			switch(condition.m_nXType)
			{
				case AXIS_X_TYPE.AXIS_XTYPE_LOG:
					return new CalXGridPels_Log();
				default:
					return new CalXGridPels_Lin_SameAssign();
			}
		}
		#endregion
	}
}
