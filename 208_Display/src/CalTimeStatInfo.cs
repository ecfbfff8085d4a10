/*
 * Computes display statistics for the current line data and stores them into m_Information.
 * GetStatInfo is the entry point. In direction mode it only takes max and min over jump records
 * that lie outside no-data gaps. Otherwise it runs the min/max/average step and CalVirAndOtherInfo
 * over every point, then derives the optional two-item ratio. m_Cal is a shared CalStatInfo: its
 * flags are set from m_Condition before each CalStat call and its results are copied out
 * afterwards.
 */
using System;
using System.Linq;
using Algorithm;

namespace Display
{
	/// <summary>
	/// 根据统计条件选择数据，进行统计运算并放入到StatInfo数据体内
	/// </summary>
	public class CalTimeStatInfo : CalStat
	{
		/// <summary>
		/// Reused across calls, and its flags and results are overwritten on each
		/// CalVirAndOtherInfo run, so its values are only meaningful right after that call.
		/// </summary>
		protected CalStatInfo m_Cal = new CalStatInfo();

		public override void GetStatInfo()
		{
			// Both null checks guard the writes below; CalVirAndOtherInfo itself tests only
			// m_Condition, so it relies on this check for m_Information.
			if (null == m_LineCoordData) return;
			if (null == m_Information) return;

			// In direction mode the point-wise statistics are skipped entirely and only max and
			// min come from the jump records.
			if (m_PelsPosition.m_bDirection) 
			{
				CalJumpDataMaxMin();
				return;
			}

			int nLineCount = m_LineCoordData.Length;
			if (nLineCount <= 0) return;

			// Delta must be set before CalVirAndOtherInfo runs CalStat. The range is inclusive, so
			// for 500 points nEnd is 499.
			m_Cal.Delta = m_LineCoordData.m_dbDelta;
			long nEnd = nLineCount - 1;
			bool bIsCalStat = CalMaxMinAve(0, nEnd, m_LineCoordData.m_aYLineCoordData);
			CalVirAndOtherInfo(0, nEnd, m_LineCoordData.m_aYLineCoordData);
			// Max, min and average are taken from m_Cal, as filled by the CalStat run just above,
			// only when CalMaxMinAve returns false.
			if (bIsCalStat == false)
			{
				m_Information.m_fltValueMax = m_Cal.m_fltValueMax;
				m_Information.m_fltValueMin = m_Cal.m_fltValueMin;
				m_Information.m_fltValueAve = m_Cal.m_fltValueAve;
			}
			m_Information.m_fltStatValue[22] = 0;
			m_Information.m_fltStatValue[15] = 0;
			m_Information.m_fltStatValue[16] = 0;
			ValueToArray();

			// The ratio is the value at the second index divided by the value at the first, e.g.
			// 3.0 / 1.5 gives 2.0. A zero denominator yields 0 instead of infinity or NaN. It runs
			// after ValueToArray, so it reads the array as that call leaves it.
			if (this.m_Condition.m_bStatItem[(int)STAT_ITEM.STAT_TTEM_TWOSTAT] && MiddleData.m_TowStat.Count == 2)
			{
				if (m_Information.m_fltStatValue[MiddleData.m_TowStat[0]] == 0)
				{
					m_Information.m_fltStatValue[(int)STAT_ITEM.STAT_TTEM_TWOSTAT] = 0;
				}
				else
				{
					m_Information.m_fltStatValue[(int)STAT_ITEM.STAT_TTEM_TWOSTAT] = m_Information.m_fltStatValue[MiddleData.m_TowStat[1]] / m_Information.m_fltStatValue[MiddleData.m_TowStat[0]];
				}
			}
		}

		/// <summary>
		/// 计算有效值等统计量并填充给StatInfo
		/// </summary>
		/// <param name="nStart"></param>
		/// <param name="nEnd"></param>
		/// <param name="pYLineCoordData"></param>
		public void CalVirAndOtherInfo(long nStart, long nEnd, float[] pYLineCoordData)
		{
			// m_Information is not checked here, so callers must ensure it is non-null, as
			// GetStatInfo does.
			if (null == m_Condition) return;

			m_Cal.m_bValueForm = m_Condition.m_bStatItem[(int)STAT_ITEM.STAT_ITEM_FORM];
			m_Cal.m_bValuePulse = m_Condition.m_bStatItem[(int)STAT_ITEM.STAT_ITEM_PULSE];
			m_Cal.m_bValueClf = m_Condition.m_bStatItem[(int)STAT_ITEM.STAT_ITEM_CLF];
			m_Cal.m_bValueSkewness = m_Condition.m_bStatItem[(int)STAT_ITEM.STAT_ITEM_SKEWNESS];
			m_Cal.m_bValueKurtosis = m_Condition.m_bStatItem[(int)STAT_ITEM.STAT_ITEM_KURTOSIS];
			m_Cal.m_bValueOffset = m_Condition.m_bStatItem[(int)STAT_ITEM.STAT_ITEM_OFFSETCOIEF];
			m_Cal.m_bValueSlope = m_Condition.m_bStatItem[(int)STAT_ITEM.STAT_ITEM_SLOPE];

			// One shared flag covers all three same-average items, and all three result slots are
			// copied back below whichever item was requested.
			if (m_Condition.m_bStatItem[(int)STAT_ITEM.STAT_ITEM_SAMEAVE1] || m_Condition.m_bStatItem[(int)STAT_ITEM.STAT_ITEM_SAMEAVE2] || m_Condition.m_bStatItem[(int)STAT_ITEM.STAT_ITEM_SAMEAVE3])
			{
				m_Cal.m_bSameAve = true;
			}
			else
			{
				m_Cal.m_bSameAve = false;
			}

			m_Cal.CalStat(nStart, nEnd, pYLineCoordData);
			m_Information.m_fltStatValue[(int)STAT_ITEM.STAT_ITEM_PSP] = m_Cal.m_fltValuePSP;
			m_Information.m_fltStatValue[(int)STAT_ITEM.STAT_ITEM_OFFSETCOIEF] = m_Cal.m_fltOffsetCoief;

			m_Information.m_fltStatValue[(int)STAT_ITEM.STAT_ITEM_SAMEAVE1] = m_Cal.m_fltSameValue1;
			m_Information.m_fltStatValue[(int)STAT_ITEM.STAT_ITEM_SAMEAVE2] = m_Cal.m_fltSameValue2;
			m_Information.m_fltStatValue[(int)STAT_ITEM.STAT_ITEM_SAMEAVE3] = m_Cal.m_fltSameValue3;

			m_Information.m_fltValueVir = m_Cal.m_fltValueVir;
			m_Information.m_fltValueCrest = m_Cal.m_fltValueCrest;
			m_Information.m_fltValueForm = m_Cal.m_fltValueForm;
			m_Information.m_fltValueSkewness = m_Cal.m_fltValueSkewness;
			m_Information.m_fltValueKurtosis = m_Cal.m_fltValueKurtosis;
			m_Information.m_fltValuePulse = m_Cal.m_fltValuePulse;
			m_Information.m_fltValueClf = m_Cal.m_fltValueClf;
			m_Information.m_fltValueVir1 = m_Cal.m_fltValueVir1;
			m_Information.m_fltValueSlope = m_Cal.m_fltValueSlope;
			m_Information.m_fltValueTotal = 0;
		}
		

		//--------------------------------
		/// <summary>
		/// 计算跳变数据的最大最小值（跳过无数据区间）
		/// </summary>
		protected void CalJumpDataMaxMin()
		{
			// The gap list read by the loop below is taken for the visible range: offset 0,
			// covering ScreenDataCount points.
			this.GetRelativeNoDataInfoForLineDataCopy(0, m_LineCoordData.m_Position.ScreenDataCount);

			// If no jump record lies outside the gaps, max and min stay 0.
			float fltMax = 0, fltMin = 0;
			bool bFirstMaxMin = true;
			JUMPDATA jumpData;
			long lfPosition = 0;
			while (lfPosition < m_LineCoordData.m_aLineCoordJumpData.Length)
			{
				jumpData = m_LineCoordData.m_aLineCoordJumpData[lfPosition];
				float fltPos = jumpData.fltPos;
				bool bIsValid = true;
				int nNoDataPos = 0;
				while (nNoDataPos < m_lstNoDataInfo.Count)
				{
					// Each gap's bounds are converted from point counts to time by multiplying by
					// the point spacing. Gaps are relative to the window start and fltPos is not, so
					// the start is added back.
					long lGapStart = m_LineCoordData.m_Position.ScreenStartPos + m_lstNoDataInfo[nNoDataPos].nTotalDataPos;
					double fltNoDataStart = lGapStart * m_LineCoordData.m_dbDelta;
					double fltNoDataEnd = (lGapStart + m_lstNoDataInfo[nNoDataPos].nPerDataCount) * m_LineCoordData.m_dbDelta;
					// Bounds are inclusive. Example: start position 100, gap offset 10, 5 points
					// and spacing 0.001 give the gap 0.110 to 0.115, so a record at 0.115 is
					// skipped.
					if (fltPos >= fltNoDataStart && fltPos <= fltNoDataEnd)
					{
						bIsValid = false;
						break;
					}
					nNoDataPos++;
				}
				if (bIsValid)
				{
					// The first valid record seeds max and min, so real values are never compared
					// against the initial 0.
					if (bFirstMaxMin)
					{
						fltMax = jumpData.fltMax;
						fltMin = jumpData.fltMin;
						bFirstMaxMin = false;
					}
					else
					{
						if (fltMax < jumpData.fltMax)
						{
							fltMax = jumpData.fltMax;
						}
						if (fltMin > jumpData.fltMin)
						{
							fltMin = jumpData.fltMin;
						}
					}
				}
				lfPosition++;
			}
			m_Information.m_fltValueMax = fltMax;
			m_Information.m_fltValueMin = fltMin;

			ValueToArray();
		}
	}

}
