
/*
 * Picks and builds the drawer for one line from the Y signal type in its condition, then attaches
 * the graph attributes, pixel position, line area and MiddleData that every drawer shares. Each
 * switch branch sets only the inputs its drawer reads, such as cursor, condition or coordinate
 * data. A new signal type therefore needs both a case and the inputs its drawer reads.
 */
namespace Display
{
	public class CreateDrawLine_Common_Builder: ICreateDrawLine_Builder
	{
		public override IDrawLine CreateModel(BaseLineController singleline)
		{
			Condition			condition		= singleline.GetCondition();
			DrawLineBase		drawLine		= null;

			int					nYSignalType	= condition.m_YSignalType;

			switch (nYSignalType)
			{
				case 11:
				case 12:
				case 26:
				case 135:
				case 142:
				case 156:
				case 169:
					{
						DrawLine_General general = new DrawLine_General();
						general.m_Cursor		= singleline.GetCursor();

						drawLine = general;
					}
					break;
				case 38:
					{
						DrawLine_Cyc line = new DrawLine_Cyc();
						line.m_Condition = singleline.GetCondition();
						line.m_LineData = singleline.GetLineCoordData();

						drawLine = line;
					}
					break;
				case 39:
					{
						// Type 39 draws as a general line with cursor only when a Y calculation
						// type is set; with zero it uses the order drawer, which gets no extra
						// inputs.
						if (singleline.GetCondition().m_nYCalType != 0)
						{
							DrawLine_General line = new DrawLine_General();
							line.m_Cursor = singleline.GetCursor();

							drawLine = line;
						}
						else
						{
							drawLine = new DrawLine_Order();
						}
					}
					break;
				// Type 40 draws as Bode only when rennelia values are shown, otherwise as statistics
				// from the coordinate data.
				case 40:
					{
						if (condition.IsBodeShowRenneliaValue())
						{
							DrawLine_Bode bode = new DrawLine_Bode();
							bode.m_Condition = singleline.GetCondition();

							drawLine = bode;
						}
						else
						{
							DrawLine_Stat Stat = new DrawLine_Stat();
							Stat.m_LineCoordData = singleline.GetLineCoordData();

							drawLine = Stat;
						}
					}
					break;
				case 144:
					{
						DrawLine_OverLimit overLimit = new DrawLine_OverLimit();
						overLimit.m_Cursor = singleline.GetCursor();

						drawLine = overLimit;
					}
					break;
				case 15:
				case 60:
				case 61:
					{
						drawLine = new DrawLine_Histogram();
					}
					break;
				default:
					{
						// The checks run in order, so the static VA test flag wins over octave and
						// stat serial detection; an unlisted octave type draws as VA while that
						// flag is set.
						if (MiddleData.m_bVATest)
						{
							DrawLine_VA vaStat = new DrawLine_VA();
							vaStat.m_LineCoordData = singleline.GetLineCoordData();

							drawLine = vaStat;
						}
						else if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(nYSignalType))
						{
							drawLine = new DrawLine_Octave();
						}
						else if (singleline.GetOriginDataCondition().m_YAxisDataCondition.IsStatSerial())
						{
							DrawLine_Stat overAll = new DrawLine_Stat();
							overAll.m_LineCoordData = singleline.GetLineCoordData();

							drawLine = overAll;
						}
						else
						{
							DrawLine_General line = new DrawLine_General();
							line.m_Cursor = singleline.GetCursor();

							drawLine = line;
						}

					}
					break;
			}

			// Every branch assigns drawLine, so these shared fields are never set on null.
			drawLine.m_Graph			= singleline.GetGraphAttribute();
			drawLine.m_PelsPosition		= singleline.GetPelsPosition();
			drawLine.m_SingleLineArea	= singleline.GetLineArea();
			drawLine.m_MiddleData = m_MiddleData;

			return drawLine;
		}
	}
}
