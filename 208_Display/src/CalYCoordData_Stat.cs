/*
 * Two classes supply statistics data to a chart. CalYCoordData_Stat_VA works from times: it either
 * joins buffered segments or maps times to file positions, then reduces the values with
 * GetChouDianData and optionally smooths Y. CalYCoordData_Stat works from sample indices: it lets
 * m_AxisDataCondition choose a mode from the screen point count, then reads from the file by index
 * or from the buffer by time.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Algorithm;

namespace Display
{
    public class CalYCoordData_Stat_VA : CalYCoordData
    {
        public override long GetData(int nInstantIndex, double dbStartTime, double dbEndStartTime, out long pos, out float[] aYData, out float[] aXData)
        {
            pos = 0;
            // In sampling mode the data is built from buffered segments, and pos stays 0.
            if (m_Chat.m_bSampling)
            {
                float startTime, endTime;
                startTime = (float)dbStartTime;
                endTime = (float)dbEndStartTime;

                object objStat;
                // TimeSegment maps the requested window to matching lists of segment start and end
                // times, Item1 holding starts and Item2 ends.
                m_AxisDataCondition.GetParamValue("TimeSegment",
                                                    new Tuple<float, float>(startTime, endTime), out objStat);
                Tuple<List<float>, List<float>> itemXY = (Tuple<List<float>, List<float>>)objStat;
                List<float> tStartTime = itemXY.Item1;
                List<float> tEndTime = itemXY.Item2;
                List<float[]> list = new List<float[]>();
                List<float[]> list2 = new List<float[]>();
                long iCountSum = 0;
                for (int row = 0; row < tStartTime.Count; ++row)
                {
                    float start = tStartTime[row];
                    float end = tEndTime[row];

                    float[] yBuffer = null;
                    float[] xBuffer = null;
                    List<float[]> listBuffer;
                    int count = m_AxisDataCondition.GetStatDataFromBuffer(nInstantIndex, start, end, out yBuffer, out xBuffer, out listBuffer);
                    // Empty segments are skipped so they add no gap to the output.
                    if (count == 0)
                        continue;
                    list.Add(xBuffer);
                    list2.Add(yBuffer);
                    iCountSum += count;
                }

                // Concatenates the segments in order. For example, segments of 3 and 2 points give
                // arrays of 5, with the second segment copied at offset 3. This needs each
                // segment's X and Y arrays to be the same length and to match its count.
                int nOffset = 0;
                aXData = new float[iCountSum];
                aYData = new float[iCountSum];
                for (int k = 0; k < list.Count; ++k)
                {
                    float[] copysource = list[k];
                    float[] copysource2 = list2[k];
                    Array.Copy(copysource, 0, aXData, nOffset, copysource.Length);
                    Array.Copy(copysource2, 0, aYData, nOffset, copysource2.Length);
                    nOffset += copysource.Length;
                }

                return iCountSum;
            }


            object objPos;
            // Converts each boundary time to a file position. If either lookup fails, the result
            // is empty arrays and 0.
            if (!m_AxisDataCondition.GetParamValue("Pos", dbStartTime, out objPos))
            {
                aYData = new float[0];
                aXData = new float[0];
                return 0;
            }
            long lIndex = (long)objPos;
            object objEnd;
            if (!m_AxisDataCondition.GetParamValue("Pos", dbEndStartTime, out objEnd))
            {
                aYData = new float[0];
                aXData = new float[0];
                return 0;
            }
            long lEnd = (long)objEnd;

            pos = lIndex;

            List<float[]> listFile;
            // The range is inclusive, so positions 100 and 149 read 50 points.
            m_AxisDataCondition.GetStatDataFromFile(nInstantIndex, lIndex, lEnd - lIndex + 1, out aYData, out aXData, out listFile);
            // Both arrays are reduced, and the point count is then taken from the reduced X array.
            aYData = GetChouDianData(aYData);
            aXData = GetChouDianData(aXData);

            long iCount = aXData.Length;
            if (iCount <= 0)
                return iCount;

            // m_SmoothType holds whether smoothing is on, the filter type and the smoothing count.
            // A missing tuple, a disabled flag or an unknown type leaves the data unsmoothed.
            Tuple<bool, int, int> itemSmooth = m_AxisDataCondition.m_SmoothType;
            if (itemSmooth == null)
                return iCount;

            if (itemSmooth.Item1 == false)
                return iCount;

            int iCountOfSmooth = itemSmooth.Item3;
            int type = itemSmooth.Item2;

            VABaseFilter filter = VAFilterFactroy.CreateFilter(type);
            if (filter == null)
                return iCount;
            filter.SetSmoothCount(iCountOfSmooth);
            // Only Y is filtered, in place, over the first iCount values.
            filter.Cal(aYData, 0, (int)iCount);

            return iCount;
        }

        /// <summary>
        /// Delegates the reduction to m_AxisDataCondition's GetChouDianDataOfFloat parameter and
        /// casts its result.
        /// </summary>
        float[] GetChouDianData(float[] data)
        {
            object objResult;
            m_AxisDataCondition.GetParamValue("GetChouDianDataOfFloat", data, out objResult);
            return (float[])objResult;
        }
    }

    public class CalYCoordData_Stat : CalYCoordData
    {
        public override long GetData(int nInstantIndex, long iStart, long iCount, ref float[] aCoordData, ref float[] AssociateData, bool bGetAssicateData, bool bSampleProcessGetData)
        {
            int iType;
            float startTime, endtime;

            // The mode is chosen from the current screen point count: a nonzero iType reads the
            // file by index, and zero reads the buffer by time.
            m_AxisDataCondition.ProcessGetStatDataType((int)m_Position.ScreenDataCount, out iType);

            // Event info for the requested range is gathered before either read.
            GetEventInfo(nInstantIndex, iStart, iCount);

            List<float[]> listStat;
            if (iType != 0)
                return m_AxisDataCondition.GetStatDataFromFile(nInstantIndex, iStart, iCount, out aCoordData, out AssociateData, out listStat);

            // Sample indices become seconds. With a sample frequency of 1000, start 2000 and count
            // 1000 give 2.0 to 3.0.
            startTime = (float)(iStart / m_AxisDataCondition.m_fltSampleFreq);
            endtime = (float)((iStart + iCount) / m_AxisDataCondition.m_fltSampleFreq);

            return m_AxisDataCondition.GetStatDataFromBuffer(nInstantIndex, startTime, endtime, out aCoordData, out AssociateData, out listStat);
        }

        public override long GetJumpData(int nBlockIndex, long iStart, long iCount, out Algorithm.JUMPDATA[] aData)
        {
            int iType;
            float startTime, endtime;

            // Uses the same mode choice and index-to-time conversion as GetData, but returns jump
            // records.
            m_AxisDataCondition.ProcessGetStatDataType((int)m_Position.ScreenDataCount, out iType);

            GetEventInfo(nBlockIndex, iStart, iCount);
            if (iType != 0)
            {
                aData = null;
                return m_AxisDataCondition.GetJumpOriginDataFromFile(nBlockIndex, iStart, iCount, out aData);
            }
            startTime = (float)(iStart / m_AxisDataCondition.m_fltSampleFreq);
            endtime = (float)((iStart + iCount) / m_AxisDataCondition.m_fltSampleFreq);

            return m_AxisDataCondition.GetJumpDataFromBuffer(startTime, endtime, out aData);
        }
    }
}
