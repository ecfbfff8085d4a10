/*
 * Builds the Y values of a Bode-style statistic plot for one instant. The axis condition picks the
 * source: a file read by sample index, or a buffer read by time. Each associate record is then
 * reduced to one value by the single-record GetData overload. A record count that disagrees with
 * the read count, or a zero count, gives empty arrays. Torsion-over-time results are unwrapped so
 * angle jumps across 360 stay continuous.
 */
using System;
using System.Collections.Generic;

namespace Display
{
    public partial class CalYBodeData_Stat:CalYBodeData
    {
        public override long GetData(int nInstantIndex, long iStart, long iCount, ref float[] aCoordData,
                   ref float[] AssociateData, bool bGetAssicateData, bool bSampleProcessGetData)
        {
            long nCountRead = 0;

            int nStatDataType;
            // A nonzero stat type reads from file by sample index; zero reads from the buffer by
            // time.
            m_AxisDataCondition.ProcessGetStatDataType((int)m_Position.ScreenDataCount, out nStatDataType);
            GetEventInfo(nInstantIndex, iStart, iCount);

            List<float[]> aAssociateDataByFile = new List<float[]>();
            if (nStatDataType != 0)
            {
                nCountRead = m_AxisDataCondition.GetStatDataFromFile(nInstantIndex, iStart, iCount, out aCoordData, out AssociateData, out aAssociateDataByFile);
            }
            else
            {
                // Buffer reads take seconds, so sample indices are divided by the sample rate:
                // start 1000 at 500 Hz gives 2.0 s.
                float fStart = (float)(iStart / m_AxisDataCondition.m_fltSampleFreq);
                float fEnd = (float)((iStart + iCount) / m_AxisDataCondition.m_fltSampleFreq);
                nCountRead = m_AxisDataCondition.GetStatDataFromBuffer(nInstantIndex, fStart, fEnd, out aCoordData, out AssociateData, out aAssociateDataByFile);
            }

            if (aAssociateDataByFile.Count != nCountRead || nCountRead == 0)
            {
                aCoordData = new float[0];
                AssociateData = new float[0];
                return 0;
            }

            int nCycleHarCount = m_Condition.m_CycleMachine.m_nOrderUp * m_Condition.m_CycleMachine.m_nCyclesNormal * 2;
            // The array returned by the reader is replaced; AssociateData is kept as the reader
            // returned it.
            aCoordData = new float[nCountRead];
            for(int i = 0; i < nCountRead; i++)
            {
               // Records of any other length are skipped and stay 0. For example, m_nOrderUp 4 and
               // m_nCyclesNormal 2 give 16, so only 36-value records are used.
               if(aAssociateDataByFile[i].Length == nCycleHarCount * 2 + 4)
               {
                   aCoordData[i] = GetData(aAssociateDataByFile[i]);
               }
            }


            if (m_Condition.m_nYCalType == SIGNAL_CAL_TYPE.CAL_TYPE_Y_TORSION_TIME)
            {
                float value;
                // Each point is compared with the already adjusted previous one: 10 after 350
                // differs by 340, so it becomes 370.
                for (int i = 1; i < aCoordData.Length; i ++)
                {
                    value = Math.Abs(aCoordData[i] - aCoordData[i - 1]);
                    if (value > 200 && value < 360 + 200)
                    {
                        if (aCoordData[i] < aCoordData[i-1])
                        {
                            aCoordData[i] += 360;
                        }
                        else if (aCoordData[i] > aCoordData[i-1])
                        {
                            aCoordData[i] -= 360;
                        }
                    }
                }
            }

            return nCountRead;
        }
    }
}
