/*
 * Converts the screen's time window into sample positions, asks m_CalCoordDataY for that span of
 * coordinate data, and stores it in m_LineCoordData. The position values it derives are written
 * back to m_OriginDataCondition.m_Position. Missing collaborators make it return with nothing
 * changed, and any exception resets the line data and is logged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Algorithm;

namespace Display
{
	public class CoordDataOffer_Stat : CoordDataOffer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void GetCoordData()
		{
			// These four objects are all used below, so the method returns without touching any
			// state if one is missing.
			if (m_CalDelta == null)
				return;
			if (m_LineCoordData == null)
				return;
			if (m_OriginDataCondition == null)
				return;
			if (m_CalCoordDataY == null)
				return;

			try
			{
				double dSampleFreq = m_OriginDataCondition.m_YAxisDataCondition
					.m_fltSampleFreq;
				// Truncates seconds times the sample rate to a sample index, so a start time of
				// 2.5 s at 1000 Hz gives 2500.
				long lStartPos = (long) (m_OriginDataCondition.m_Position
					.ScreenStartTime * dSampleFreq);
				m_OriginDataCondition.m_Position.ScreenStartPos = lStartPos;
				long lDataCount = (long) (m_OriginDataCondition.m_Position
					.ScreenTime * dSampleFreq);
				// Forces at least one sample, so a zero or negative screen time still requests
				// data.
				if (lDataCount <= 0)
					lDataCount = 1;
				int nBlockIndex = m_OriginDataCondition.m_Position.BlockIndex;
				m_OriginDataCondition.m_Position.ScreenDataCount = lDataCount;

				m_PelsPosition.m_bDirection = false;
				m_LineCoordData.m_dbDelta = m_CalDelta.GetDelta();
				// A new list on every call, so no-data entries never carry over from the previous
				// window.
				m_LineCoordData.m_lstNoDataInfo = new List<DATAPOS>();

				if (m_PelsPosition.m_bDirection)
				{
					m_LineCoordData.m_bDataCount = false;
					m_CalCoordDataY.GetJumpData(nBlockIndex, lStartPos, lDataCount,
						out m_LineCoordData.m_aLineCoordJumpData);
					m_LineCoordData.m_aYLineCoordData = new float[0];
					m_LineCoordData.m_aXLineCoordData = new float[0];
				}
				else
				{
					// GetData fills both arrays through ref; its returned count is stored as an
					// int.
					long lCount = m_CalCoordDataY.GetData(nBlockIndex, lStartPos,
						lDataCount, ref m_LineCoordData.m_aYLineCoordData,
						ref m_LineCoordData.m_aXLineCoordData, true, false);
					m_LineCoordData.m_nDataCount = (int) lCount;
				}

				m_OriginDataCondition.m_Position.SampleTime =
					m_CalCoordDataY.GetSampleTime(
						m_OriginDataCondition.m_Position.BlockIndex);
			}
			catch (Exception e)
			{
				// Clears the line data so that results from a failed call are not kept.
				m_LineCoordData.ResetData();
				ObdeVio.Utility.WriteLog(
					"CoordDataOffer_Continue GetCoordData " + e.Message + "\r\n" +
					e.StackTrace, ObdeVio.Utility.LogLevel.Error);
			}
		}
	}
}
