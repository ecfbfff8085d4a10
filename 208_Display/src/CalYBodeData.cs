/*
 * Builds Y-axis values for a display from per-point statistical records, each a float array of
 * value pairs. The records come from a file or from a live buffer, depending on the flag that
 * ProcessGetStatDataType returns for the current screen span. GetBodeData and GetData follow the
 * same flow: fetch the records, give up when the record count differs from the returned length or
 * is zero, reduce each record through the protected GetData(float[]) according to
 * m_Condition.m_nYCalType, and, for torsion-time values, shift large jumps by 360 so the curve
 * stays continuous. GetPosition uses the same flag to choose between a buffer-based position and a
 * file-based one.
 */
using System;
using System.Collections.Generic;
using Algorithm;

namespace Display
{
    public class CalYBodeData : CalYCoordData
    {
        /// <summary>
        /// Supplies the Y calculation type and the cycle settings that fix each record's expected
        /// length and which pair is read; every data method dereferences it without a null check,
        /// so it must be assigned first.
        /// </summary>
        public Condition m_Condition;
        public override long GetBodeData(int nInstantIndex, long iStart, long iCount, ref float[] aCoordData, ref float[] tachodata, ref float[] timedata)
        {
            int flag = 0;
            // A nonzero flag reads from the file by index range; zero reads from the buffer by
            // position range.
            m_AxisDataCondition.ProcessGetStatDataType((int)m_Position.ScreenDataCount, out flag);

            List<float[]> data;
            long ncount;

            if (flag != 0)
            {
                ncount = m_AxisDataCondition.GetStatDataFromFile(nInstantIndex, iStart, iCount, out tachodata, out timedata, out data);
            }
            else
            {
                // The buffer read takes positions, not indices, so the index range is scaled by
                // m_dbDelta: with delta 0.01, iStart 100 and iCount 50, the range is 1.0 to 1.5.
                ncount = m_AxisDataCondition.GetStatDataFromBuffer(nInstantIndex,
                    (float)(iStart * m_LineCoordData.m_dbDelta), (float)((iStart + iCount) * m_LineCoordData.m_dbDelta), out tachodata, out timedata, out data);
            }

            // A count mismatch is handled like no data, with all three outputs emptied and 0
            // returned, so the loop below never indexes past the list.
            if (data.Count != ncount)
            {
                aCoordData = new float[0];
                tachodata = new float[0];
                timedata = new float[0];
                return 0;
            }
            if (ncount == 0)
            {
                aCoordData = new float[0];
                tachodata = new float[0];
                timedata = new float[0];
                return 0;
            }

            // z is twice the pair count, and a usable record holds z*2+4 floats: with m_nOrderUp 2
            // and m_nCyclesNormal 3, z is 12 and a record must hold 28 floats. Records of any
            // other length leave their slot at the array default of 0.
            int z = m_Condition.m_CycleMachine.m_nOrderUp * m_Condition.m_CycleMachine.m_nCyclesNormal * 2;
            aCoordData = new float[ncount];
            for (int i = 0; i < ncount; i++)
            {
                if (data[i].Length == z * 2 + 4)
                {
                    aCoordData[i] = GetData(data[i]);
                }
            }

            if (m_Condition.m_nYCalType == SIGNAL_CAL_TYPE.CAL_TYPE_Y_TORSION_TIME)
            {
                // Unwraps angles. From the second point on, a jump whose size lies strictly
                // between 200 and 560 is moved back by 360 toward the previous point: previous 170
                // and current -175 give d 345, so the current point becomes 185. Each point is
                // compared with the already adjusted previous one, so corrections carry forward.
                for (int i = 1; i < aCoordData.Length; i++)
                {
                    double d = Math.Abs(aCoordData[i] - aCoordData[i - 1]);
                    if (d > 200 && d < 560)
                    {
                        if (aCoordData[i] < aCoordData[i - 1])
                            aCoordData[i] += 360;
                        else if (aCoordData[i] > aCoordData[i - 1])
                            aCoordData[i] -= 360;
                    }
                }
            }

            return ncount;
        }

        /// <summary>
        /// Runs the same fetch, validation, reduction and unwrapping as GetBodeData, but exposes
        /// only the Y values and one associated array; the second array from the fetch stays in a
        /// local.
        /// </summary>
        public override long GetData(int nInstantIndex, long iStart, long iCount, ref float[] aCoordData, ref float[] AssociateData, bool bGetAssicateData, bool bSampleProcessGetData)
        {
            int flag = 0;
            m_AxisDataCondition.ProcessGetStatDataType((int)m_Position.ScreenDataCount, out flag);

            float[] tachodimtorv;
            List<float[]> complex_data;
            long iLength;
            if (flag != 0)
            {
                iLength = m_AxisDataCondition.GetStatDataFromFile(nInstantIndex, iStart, iCount, out AssociateData, out tachodimtorv, out complex_data);
            }
            else
            {
                // Same as the file/buffer split in GetBodeData. Here AssociateData receives the
                // rennelia output.
                iLength = m_AxisDataCondition.GetStatDataFromBuffer(nInstantIndex, (float)(iStart * m_LineCoordData.m_dbDelta), (float)((iStart + iCount) * m_LineCoordData.m_dbDelta), out AssociateData, out tachodimtorv, out complex_data);
            }
            if (complex_data.Count != iLength)
            {
                aCoordData = new float[0];
                AssociateData = new float[0];
                return 0;
            }
            if (iLength == 0)
            {
                aCoordData = new float[0];
                AssociateData = new float[0];
                return 0;
            }

            aCoordData = new float[iLength];

            int z = m_Condition.m_CycleMachine.m_nOrderUp * m_Condition.m_CycleMachine.m_nCyclesNormal * 2;
            for (int i = 0; i < iLength; i++)
            {
                if (complex_data[i].Length == z * 2 + 4)
                {
                    aCoordData[i] = GetData(complex_data[i]);
                }
                else
                {
                    // Records of the wrong length are set to 0 here explicitly, which matches the
                    // default GetBodeData leaves.
                    aCoordData[i] = 0;
                }
            }
            if (m_Condition.m_nYCalType == SIGNAL_CAL_TYPE.CAL_TYPE_Y_TORSION_TIME)
            {
                for (int i = 1; i < aCoordData.Length; i++)
                {
                    double d = Math.Abs(aCoordData[i] - aCoordData[i - 1]);
                    if (d > 200 && d < 560)
                    {
                        if (aCoordData[i] < aCoordData[i - 1])
                            aCoordData[i] += 360;
                        else if (aCoordData[i] > aCoordData[i - 1])
                            aCoordData[i] -= 360;
                    }
                }
            }
            return iLength;
        }
        /// <summary>
        /// Reduces one record to a single value. A negative m_nShowOrderIndex selects the last
        /// pair, count-1. For phase and torsion-time types, an index at or past count is clamped to
        /// the last pair, and that pair goes to CalPhaseToAngle. For other types, an out-of-range
        /// index yields the root of the summed squares of all count pairs, so pairs (3,4) and (0,0)
        /// give 5; otherwise the single pair goes to CalAmp.
        /// </summary>
        protected float GetData(float[] data)
        {
            int count = m_Condition.m_CycleMachine.m_nCyclesNormal * m_Condition.m_CycleMachine.m_nOrderUp;
            int numRef = m_Condition.m_CycleMachine.m_nShowOrderIndex;
            if (numRef < 0)
            {
                numRef = count - 1;
            }
            // flag records whether numRef lies past the last pair; only the default branch reads
            // it.
            bool flag = numRef >= count;
            float v = 0;

            switch (m_Condition.m_nYCalType)
            {
                case SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE:
                case SIGNAL_CAL_TYPE.CAL_TYPE_Y_TORSION_TIME:
                    if (numRef >= count)
                    {
                        numRef = count - 1;
                    }
                    v = ObdeVio.Utility.CalPhaseToAngle(data[numRef * 2], data[numRef * 2 + 1]);
                    return v;
                default:
                    if (flag)
                    {
                        for (int pt = 0; pt < count; pt++)
                        {
                            v += data[pt * 2] * data[pt * 2] + data[pt * 2 + 1] * data[pt * 2 + 1];
                        }
                        v = (float)Math.Sqrt(v);
                    }
                    else
                    {
                        v = ObdeVio.Utility.CalAmp(data[numRef * 2], data[numRef * 2 + 1]);
                    }
                    return v;
            }
        }

        /// <summary>
        /// 根据显示的起止位置，查找所在的块，以及块的起止位置，这里是坐标
        /// </summary>
        public override void GetPosition(out int blockIndex, out long startPos, out long count)
        {
            int flag = 0;
            m_AxisDataCondition.ProcessGetStatDataType((int)m_Position.ScreenDataCount, out flag);
            // Uses the same flag test as the data reads, so the position matches the source being
            // read.
            if (flag == 0)
            {
                CalRealTimePosition(out blockIndex, out startPos, out count);
            }
            else
            {
                CalAnalysisPosition(out blockIndex, out startPos, out count);
            }
        }
        /// <summary>
        /// 计算实时显示的情况下的位置
        /// </summary>
        private void CalRealTimePosition(out int blockIndex, out long startPos, out long count)
        {
            // startPos starts at 0, so the check below moves it to the buffer's minimum stat
            // position times the sample frequency whenever that is positive and count is positive:
            // 2.5 at 1000 Hz gives 2500.
            startPos = 0;
            blockIndex = m_Position.BlockIndex;

            long realMinPos = (long)(m_AxisDataCondition.GetBufferMinStatPos() * m_AxisDataCondition.m_fltSampleFreq);
            STATDATA realLastTachData = m_AxisDataCondition.GetBufferLastStatData();

            // With no last record, count spans the screen width ScreenDataCount scaled by sample
            // frequency; otherwise it is the last record's time scaled plus one, so time 4.0 at
            // 1000 Hz gives 4001.
            if (realLastTachData.zData == null || realLastTachData.zData.Length <= 0)
            {
                count = (long)(m_Position.ScreenDataCount * m_AxisDataCondition.m_fltSampleFreq);
            }
            else
            {
                count = (long)(realLastTachData.time * m_AxisDataCondition.m_fltSampleFreq + 1);
            }

            if (startPos < realMinPos)
            {
                if (count > 0)
                {
                    startPos = realMinPos;
                }
            }
        }
        /// <summary>
        /// 在计算分析中
        /// </summary>
        private void CalAnalysisPosition(out int blockIndex, out long startPos, out long count)
        {
            float[] analysisPos;
            float[] tachodimtorv;
            List<float[]> statData;
            startPos = count = 0;
            blockIndex = m_Position.BlockIndex;
            // The screen range is read from the file only to learn the last time; that time lands
            // in analysisPos, the slot GetBodeData calls timedata.
            m_AxisDataCondition.GetStatDataFromFile(blockIndex, m_Position.ScreenStartPos, m_Position.ScreenDataCount, out tachodimtorv, out analysisPos, out statData);

            // On null or empty times, startPos and count stay at the 0 set above.
            if (analysisPos == null)
            {
                return;
            }

            if (analysisPos.Length <= 0)
            {
                return;
            }

            // The start comes from the buffer minimum even here, and count has no +1, unlike the
            // real-time case.
            startPos = (long)(m_AxisDataCondition.GetBufferMinStatPos() * m_AxisDataCondition.m_fltSampleFreq);
            count = (long)(analysisPos[analysisPos.Length - 1] * m_AxisDataCondition.m_fltSampleFreq);
        }
    }
}
