/*
 * Picks an X-grid pixel model from the Y signal type and X axis type, then fills in the
 * information, line area and pixel position that every choice shares.
 */
namespace Display
{
	public class CreateCalXGridPels_XY_Builder : ICreateCalXGridPels_Type_Builder
	{
		public override Display.CalXGridPels CreateModel(Display.BaseLineController singleline)
		{
			Display.CalXGridPels model;
			Display.CalXGridPels_Histogram hModel;
			Display.CalXGridPels_Octave oModel;

			int yType = singleline.GetCondition().m_YSignalType;
			Display.AXIS_X_TYPE axisXType = singleline.GetCondition().m_nXType;
			switch (yType)
			{
				// Codes 15, 60 and 61 get the histogram grid, which, like the octave grid, also
				// needs the line coordinate data.
				case 15:
				case 60:
				case 61:
					hModel = new Display.CalXGridPels_Histogram();
					hModel.m_LineCoordData = singleline.GetLineCoordData();
					model = hModel;
					break;
				// These codes skip the octave check and choose log or linear purely from the X
				// axis type.
				case 11:
				case 12:
				case 26:
				case 135:
				case 142:
					switch (axisXType)
					{
						case Display.AXIS_X_TYPE.AXIS_XTYPE_LOG:
						{
							model = new Display.CalXGridPels_Log();
							break;
						}
						default:
						{
							model = new Display.CalXGridPels_Lin();
							break;
						}
					}
					break;
				default:
					// Any other code is tested for octave first; a non-octave code falls back to
					// the same log-or-linear choice as above.
					if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(singleline.GetCondition().m_YSignalType))
					{
						oModel = new Display.CalXGridPels_Octave();
						oModel.m_LineCoordData = singleline.GetLineCoordData();
						model = oModel;
					}
					else
					{
						switch (axisXType)
						{
							case Display.AXIS_X_TYPE.AXIS_XTYPE_LOG:
							{
								model = new Display.CalXGridPels_Log();
								break;
							}
							default:
							{
								model = new Display.CalXGridPels_Lin();
								break;
							}
						}
					}
					break;
			}

			// Every branch assigns model, so these shared fields are set whichever grid type was
			// chosen.
			model.m_Information = singleline.GetInformation();
			model.m_LineArea = singleline.GetLineArea();
			model.m_PelsPosition = singleline.GetPelsPosition();
			return model;
		}
	}
}
