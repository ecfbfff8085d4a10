/*
 * Fills the line coordinate data for one screen window of a block. It reads the block index and
 * the time window from the position, and asks the Y coordinate source for the Y and X points and
 * the start position. It then writes the start position, point count and sample time back into the
 * position and attaches the draw info.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using ObdeVio;

namespace Display
{
    public class CoordDataOffer_VAStat : CoordDataOffer
    {
        public override void GetCoordData()
        {
			// All four collaborators must be set, or nothing is changed.
			if (m_CalDelta != null && m_LineCoordData != null && m_OriginDataCondition != null && m_CalCoordDataY != null)     //Nescessary Condition
			{
				try
				{
					// The start position is reset before fetching, so if GetData throws it stays
					// at 0.
					m_OriginDataCondition.m_Position.ScreenStartPos = 0;
					int nIndex = m_OriginDataCondition.m_Position.BlockIndex;
					m_PelsPosition.m_bDirection = false;
					m_LineCoordData.m_dbDelta = m_CalDelta.GetDelta();
					double dbStart = m_OriginDataCondition.m_Position.ScreenStartTime;
					// The window ends one screen time after its start; for example, start 2.0 with
					// screen time 0.5 gives stop 2.5.
					double dbStop = dbStart + m_OriginDataCondition.m_Position.ScreenTime;
					long nStartPos = 0;
					m_CalCoordDataY.GetData(nIndex, dbStart, dbStop, out nStartPos, out m_LineCoordData.m_aYLineCoordData, out m_LineCoordData.m_aXLineCoordData);
					m_OriginDataCondition.m_Position.ScreenStartPos = nStartPos;
					// The point count is taken from the Y array returned by GetData.
					m_OriginDataCondition.m_Position.ScreenDataCount = m_LineCoordData.m_aYLineCoordData.Length;		//Display Length
					m_OriginDataCondition.m_Position.SampleTime = m_CalCoordDataY.GetSampleTime(m_OriginDataCondition.m_Position.BlockIndex);
					m_LineCoordData.m_DrawDataInfo = m_OriginDataCondition.m_YAxisDataCondition.GetDrawDataInfo();
				}
				catch (Exception e)
				{
					// On any exception the line data is reset and the message and stack trace are
					// logged at error level.
					m_LineCoordData.ResetData();
					Utility.WriteLog("CoordDataOffer_Continue GetCoordData " + e.Message + "\r\n" + e.StackTrace, Utility.LogLevel.Error);
				}
			}
        }
    }
}
