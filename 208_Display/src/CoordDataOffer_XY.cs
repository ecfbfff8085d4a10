/*
 * Builds the X/Y line coordinates for a plot whose two axes each come from their own source,
 * m_CalCoordDataX and m_CalCoordDataY. GetCoordData turns the screen start time into a sample
 * position, then branches on the pair of data types in m_Condition. Both 0 reads samples, either
 * raw or reduced to per-interval statistics. Both 2 reads both sources as they come. A mix with
 * one side 2 resamples that side onto the other side's associated array. Segmented reads that do
 * not line up are merged by SyncData and PickData, and GetSyncStatData with PickNearStatValue does
 * the resampling; results go into the shared m_LineCoordData, while the GetYCoordData overloads
 * hand the same kinds of arrays back to the caller.
 */
using System;
using System.Collections.Generic;
using Algorithm;

namespace Display
{
    public class CoordDataOffer_XY:CoordDataOffer
    {
        /// <summary>
        /// Display options read only on the raw-series path: m_bCursorArrow enables reading the
        /// second signal into the time array, and m_bShowAbs folds X and Y to absolute values. It
        /// must be assigned before that path runs; otherwise the resulting exception is caught in
        /// GetCoordData and the line data is reset.
        /// </summary>
        public MiddleData m_MiddleData;
        /// <summary>
        /// Reused for every interval in GetDataTimeAndTime; each CalStat call overwrites its result
        /// fields, so they are read right after each call.
        /// </summary>
        private CalStatInfo m_CalStat;

        public override void GetCoordData()
        {
            // Any missing collaborator makes the call a no-op, leaving m_LineCoordData and the
            // screen position as they were.
            if (m_LineCoordData == null)
            {
                return;
            }

            if (m_OriginDataCondition == null)
            {
                return;
            }
            if (m_CalDelta == null)
            {
                return;
            }
            if (m_CalCoordDataY == null)
            {
                return;
            }
            m_LineCoordData.m_dbDelta = m_CalDelta.GetDelta();

            // Start position is the start time times the Y axis sample rate, truncated toward
            // zero: a start time of 2.5 at rate 1000 gives sample 2500. The Y rate is used even
            // when X is read from it.
            double fltSampleFreq = m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
            m_OriginDataCondition.m_Position.ScreenStartPos =
                (long) (m_OriginDataCondition.m_Position.ScreenStartTime*fltSampleFreq);

			try
			{
				// Failures while reading or aligning are logged with their stack trace and
				// m_LineCoordData is reset; the exception does not reach the caller.
				GetXYCoordData();
			}catch(Exception ex)
			{
				ObdeVio.Utility.WriteLog(
					"CoordDataOffer_Continue " + "GetCoordData " + ex.Message+"\r\n"+ex.StackTrace, 
					ObdeVio.Utility.LogLevel.Error);
				m_LineCoordData.ResetData();
			}
          
        }

        //不进行GetCoordData
        public override List<DATAPOS> GetYCoordData(int nBlockIndex, long nStartPos, long nDataCount
            , ref float[] yData, ref float[] xData, ref float[] zdata)
        {
            int nxType = m_Condition.m_XDataType;
            int nyType = m_Condition.m_YDataType;

            // A zero count or missing Y source gives three empty arrays and an empty segment list,
            // so the ref arrays are not left null on this path.
            if (nDataCount == 0 || m_CalCoordDataY == null)
            {
                xData = new float[0];
                yData = new float[0];
                zdata = new float[0];
                return new List<DATAPOS>();
            }

            if (nxType == 0 && nyType == 0)
            {
                // The X read's associated array is overwritten by the Y read through the same
                // zdata reference. zdata therefore holds Y's associated values, and SyncData picks
                // them through Y's segment list.
                m_CalCoordDataX.GetData(nBlockIndex, nStartPos, nDataCount, ref xData, ref zdata, false);
                m_CalCoordDataY.GetData(nBlockIndex, nStartPos, nDataCount, ref yData, ref zdata);

                // An empty associated array from Y ends the call before any alignment.
                if (zdata.Length == 0)
                {
                    return new List<DATAPOS>();
                }
                return SyncData(m_CalCoordDataX.m_lstXYDataInfo, m_CalCoordDataY.m_lstXYDataInfo, ref xData, ref yData,
                    ref zdata);
            }

            // Both sides type 2: arrays are read independently and only trimmed to a common
            // length, with no segment alignment.
            if (nxType == nyType && nxType == 2)
            {
                float[] xtime = null;
                float[] ytime = null;
                m_CalCoordDataX.GetData(nBlockIndex, nStartPos, nDataCount, ref xData, ref xtime);
                m_CalCoordDataY.GetData(nBlockIndex, nStartPos, nDataCount, ref yData, ref ytime);
                // zdata follows the shorter side: Y's associated array when X is longer or equal,
                // X's when X is shorter. For example, 120 X values and 100 Y values keep the first
                // 100 X values with ytime. BlockCopy counts bytes, hence 4 per float.
                zdata = ytime;
                if (xData.Length>yData.Length)
                {
                    float[] dst=new float[yData.Length];
                    Buffer.BlockCopy(xData, 0, dst, 0, yData.Length*4);
                    xData = dst;
                }
                else if(xData.Length<yData.Length)
                {
                    zdata = xtime;
                    float[] dsty = new float[xData.Length];
                    Buffer.BlockCopy(yData, 0, dsty, 0, xData.Length*4);
                    yData = dsty;
                }
                // This branch returns an empty list even when arrays were filled, so the bool
                // overload reports false for it.
                return new List<DATAPOS>();
            }

            float[] xpos = null;
            float[] ypos = null;
            m_CalCoordDataX.GetData(nBlockIndex, nStartPos, nDataCount, ref xData, ref xpos);
            m_CalCoordDataY.GetData(nBlockIndex, nStartPos, nDataCount, ref yData, ref ypos);
            // Mixed types: the type-2 side is resampled onto the other side's associated array,
            // which becomes zdata, and that other side's segment list is returned.
            bool bxAxiTime = m_Condition.m_XDataType==2;
            if (xpos.Length==0||ypos.LongLength==0)
            {
                return new List<DATAPOS>();
            }
            if (bxAxiTime)
            {
                zdata = ypos;
                // On failure GetSyncStatData has already emptied xData; yData and zdata are
                // emptied here so all three stay at length zero.
                if (!GetSyncStatData(ypos, ref xData, xpos))
                {
                    yData = new float[0];
                    zdata = new float[0];
                }
                return m_CalCoordDataY.m_lstXYDataInfo;
            }
            zdata = xpos;
            if (!GetSyncStatData(xpos, ref yData, ypos))
            {
                xData = new float[0];
                zdata = new float[0];
            }
            return m_CalCoordDataX.m_lstXYDataInfo;
        }

        public override bool GetYCoordData(int nBlockIndex, long nStartPos, long nDataCount,
           ref float[] aCoordData, ref float[] AssociateData, bool bGetAssicate, bool bSampleProcessGetData)
        {
            float[] zdata = null;

            // The result depends only on the segment list: true when at least one segment came
            // back. aCoordData receives the Y values and AssociateData the X values; the z array
            // is dropped.
            List<DATAPOS> lstxypos = GetYCoordData(nBlockIndex, nStartPos, nDataCount,
                   ref aCoordData, ref AssociateData,
                   ref zdata);
            if (lstxypos.Count == 0)
            {
                return false;
            }
            return true;
        }

        private void GetXYCoordData()
        {
            int nxType = m_Condition.m_XDataType;
            int nyType = m_Condition.m_YDataType;
            // The no-data list is replaced on every refresh, before branching, so entries from an
            // earlier call are not carried over.
            m_LineCoordData.m_lstNoDataInfo = new List<DATAPOS>();

            if (nxType == 0 && nyType == 0)
            {
                // ScreenTime is the screen sample count over the Y rate, e.g. 5000 / 1000 = 5.
                m_OriginDataCondition.m_Position.ScreenTime = m_OriginDataCondition.m_Position.ScreenDataCount/
                    m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
                GetDataTimeAndTime();
                return;
            }

            // Equal types other than 2 produce no new data. For type 2, ScreenTime is not
            // recomputed here, so GetDataStatAndStat uses the value it already holds.
            if (nxType == nyType)
            {
                if (nxType == 2)
                {
                    GetDataStatAndStat();
                }
                return;
            }

            // Differing types with neither equal to 2 leave the line data untouched apart from the
            // cleared no-data list.
            if (nxType == 2 || nyType == 2)
            {
                m_OriginDataCondition.m_Position.ScreenTime = m_OriginDataCondition.m_Position.ScreenDataCount/
                    m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
                GetDataTimeAndStat();
            }
        }

        //将多个数据在时间上进行对齐
        private List<DATAPOS> SyncData(List<DATAPOS> lstxpos, List<DATAPOS> lstypos,
            ref float[] lstxData, ref float[] lstydata, ref float[] lstzdata)
        {
            // Aligns two segmented reads. The outputs hold only the positions both sources cover,
            // packed back to back, and the returned list describes those packed segments.
            if (lstxpos.Count == 0 || lstypos.Count == 0)
            {
                lstxData = new float[0];
                lstydata = new float[0];
                lstzdata = new float[0];
                return new List<DATAPOS>();
            }
            //快速同步
            if (lstxpos.Count == lstypos.Count)
            {
                // When both sources report identical segments, index for index, the arrays already
                // line up. They are returned untouched along with X's list; the loop keeps
                // scanning after a mismatch, but only the flag matters.
                bool bFlag = true;
                for (int i = 0; i < lstxpos.Count; i++)
                {
                    if (lstxpos[i].nTotalDataPos != lstypos[i].nTotalDataPos ||
                        lstxpos[i].nPerDataCount != lstypos[i].nPerDataCount)
                    {
                        bFlag = false;
                    }
                }
                if (bFlag)
                {
                    return lstxpos;
                }
            }

            //先从头到尾将对应的坐标数据及数据点有数据段提取出
            List<DATAPOS> lstSync = ProcessData.GetDataSyncRange(new List<List<DATAPOS>> { lstxpos, lstypos });
            
            // lstSync holds the segments GetDataSyncRange returns for the two lists; an empty
            // result clears all outputs.
            if (lstSync.Count == 0)
            {
                lstxData = new float[0];
                lstydata = new float[0];
                lstzdata = new float[0];
                return new List<DATAPOS>();
            }

            // Output length is the sum of segment lengths, in lstSync order: segments of 40 and 60
            // give 100-element arrays, with the second segment starting at index 40.
            int nCount = 0;
            for (int i = 0; i < lstSync.Count; i++)
            {
                nCount += (int) lstSync[i].nPerDataCount;
            }

            float[] fltxData = new float[nCount];
            float[] fltyData = new float[nCount];
            float[] fltzData = new float[nCount];

            int ndesOffset = 0;
            for (int i = 0; i < lstSync.Count; i++)
            {
                long ntempDataPos = lstSync[i].nTotalDataPos;
                long ntempDataCount = lstSync[i].nPerDataCount;

                PickData(lstxpos, lstxData, ntempDataPos, ntempDataCount, fltxData, ndesOffset);
                PickData(lstypos, lstydata, ntempDataPos, ntempDataCount, fltyData, ndesOffset);
                // The z array came from the Y read, so it is located through Y's segment list, not
                // X's.
                PickData(lstypos, lstzdata, ntempDataPos, ntempDataCount, fltzData, ndesOffset);

                ndesOffset += (int) ntempDataCount;

            }

            lstxData = fltxData;
            lstydata = fltyData;
            lstzdata = fltzData;

            return lstSync;
        }

        //带统计数据的同步
        private List<DATAPOS> SyncData(List<DATAPOS> lstxpos, List<DATAPOS> lstypos,
            ref float[] lstxData, ref float[] lstydata, ref float[] lstzdata, ref float[] lstadata,
            bool badata = false)
        {
            // Same alignment as the overload above, with a fourth array carried along only when
            // badata is true; otherwise lstadata is neither cleared nor replaced.
            if (lstxpos.Count == 0 || lstypos.Count == 0)
            {
                lstxData = new float[0];
                lstydata = new float[0];
                lstzdata = new float[0];
                if (badata)
                {
                    lstadata = new float[0];
                }
                return new List<DATAPOS>();
            }
            //快速同步
            if (lstxpos.Count == lstypos.Count)
            {
                bool bFlag = true;
                for (int i = 0; i < lstxpos.Count; i++)
                {
                    if (lstxpos[i].nTotalDataPos != lstypos[i].nTotalDataPos ||
                        lstxpos[i].nPerDataCount != lstypos[i].nPerDataCount)
                    {
                        bFlag = false;
                    }
                }
                if (bFlag)
                {
                    // Like the other fast path, this returns without touching any of the four
                    // arrays.
                    return lstxpos;
                }
            }

            //先从头到尾将对应的坐标数据及数据点有数据段提取出
            List<DATAPOS> lstSync = ProcessData.GetDataSyncRange(new List<List<DATAPOS>> { lstxpos, lstypos });

            if (lstSync.Count == 0)
            {
                lstxData = new float[0];
                lstydata = new float[0];
                lstzdata = new float[0];
                if (badata)
                {
                    lstadata = new float[0];
                }
                return new List<DATAPOS>();
            }

            int nCount = 0;
            for (int i = 0; i < lstSync.Count; i++)
            {
                nCount += (int)lstSync[i].nPerDataCount;
            }

            float[] fltxData = new float[nCount];
            float[] fltyData = new float[nCount];
            float[] fltzData = new float[nCount];
            float[] fltaData = new float[nCount];

            int ndesOffset = 0;
            for (int i = 0; i < lstSync.Count; i++)
            {
                long ntempDataPos = lstSync[i].nTotalDataPos;
                long ntempDataCount = lstSync[i].nPerDataCount;

                PickData(lstxpos, lstxData, ntempDataPos, ntempDataCount, fltxData, ndesOffset);
                PickData(lstypos, lstydata, ntempDataPos, ntempDataCount, fltyData, ndesOffset);
                PickData(lstypos, lstzdata, ntempDataPos, ntempDataCount, fltzData, ndesOffset);
                if (badata)
                {
                    // The extra array is indexed through Y's segment list, so it must be laid out
                    // like the Y values.
                    PickData(lstypos, lstadata, ntempDataPos, ntempDataCount, fltaData, ndesOffset);
                }
                ndesOffset += (int)ntempDataCount;

            }

            lstxData = fltxData;
            lstydata = fltyData;
            lstzdata = fltzData;
            if (badata)
            {
                lstadata = fltaData;
            }

            return lstSync;
        }
        /// <summary>
        /// Copies nPerDataCount values starting at absolute position nTotalDataPos from lstSource
        /// into lstDes at nOffset. lstSource holds the segments of lstxpos packed back to back.
        /// </summary>
        private void PickData(List<DATAPOS> lstxpos, float[] lstSource, long nTotalDataPos, long nPerDataCount,
            float[] lstDes, int nOffset)
        {
            int nInterCount = 0;

            for (int i = 0; i < lstxpos.Count; i++)
            {
                long ntempxpos = lstxpos[i].nTotalDataPos;
                int ntempCount = (int) lstxpos[i].nPerDataCount;
                // Only the first segment containing the start position is used. Example: segments
                // (0, 100) and (200, 50) over 150 packed values, with start 210 and count 20: the
                // second segment matches, inner index 10, and source floats 110 to 129 are copied.
                if (nTotalDataPos >= ntempxpos && nTotalDataPos < ntempxpos + ntempCount)
                {
                    int nInerIndex = (int) (nTotalDataPos - ntempxpos);
                    // The copy is clipped at the segment's end; if no segment contains the start,
                    // nothing is copied and the destination keeps its zeros.
                    int nCopyCount = (int) Math.Min(nPerDataCount, ntempCount - nInerIndex);
                    Buffer.BlockCopy(lstSource, (nInterCount + nInerIndex)*4, lstDes, nOffset*4, nCopyCount*4);
                    return;
                }

                // Running offset into lstSource, advanced by each skipped segment's length.
                nInterCount += ntempCount;
            }
        }

        /// <summary>
        /// 同时刷新X\Y轴数据
        /// </summary>
        private void GetDataTimeAndTime()
        {
            // Stat type -1 skips statistics and reads the raw series.
            if (m_Condition.m_nStatType == -1)
            {
                GetSerialTimeData();
                return;
            }

            float[] aAssociateData = null;
            float[] aXData = null;
            float[] aYData = null;

            int nBlockIndex = m_OriginDataCondition.m_Position.BlockIndex;
            long nStartPos = m_OriginDataCondition.m_Position.ScreenStartPos;
            long nDataCount = m_OriginDataCondition.m_Position.ScreenDataCount;
            int nReadCount = 0;

            double fltSampleFreq = m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
            // Samples per statistic interval: stat space times Y rate, truncated, e.g. 0.1 × 1000
            // = 100. One sample or fewer per interval falls back to the raw series.
            int ndatatemp = (int) (m_Condition.m_dbStatSpace*fltSampleFreq);
            if (ndatatemp <= 1)
            {
                GetSerialTimeData();
                return;
            }

            // Points are appended incrementally: reading resumes after the samples behind the
            // points already held. With 30 points and 100 samples each, it starts 3000 samples
            // later; once the screen count is reached nothing is read.
            int nPrevCount = m_LineCoordData.Length;
            nStartPos += nPrevCount*ndatatemp;
            if (nPrevCount >= nDataCount)
            {
                return;
            }
            // The raw read covers the full screen count times the interval size, not reduced by
            // points already held.
            nDataCount *= ndatatemp;

            m_CalCoordDataX.GetData(nBlockIndex, nStartPos, nDataCount,
                ref aXData, ref aAssociateData, false);
            aAssociateData = null;

            nReadCount = (int) m_CalCoordDataY.GetData(nBlockIndex, nStartPos, nDataCount,
                ref aYData, ref aAssociateData, false);
            aAssociateData = null;

            // Only whole intervals count, based on the Y read length. With screen count 50, 30
            // points held and 5000 samples read, 50 intervals are clamped to 20.
            int nStatCount = nReadCount/ndatatemp;
            if (nStatCount <= 0)
            {
                return;
            }
            if (nPrevCount + nStatCount > m_OriginDataCondition.m_Position.ScreenDataCount)
            {
                nStatCount = (int) (m_OriginDataCondition.m_Position.ScreenDataCount - nPrevCount);
            }

            float[] aXStatData = new float[nStatCount];
            float[] aYStatData = new float[nStatCount];

            //对统计数据进行求统计量
            for (int i = 0; i < nStatCount; i++)
            {
                // Each interval is an inclusive sample range, e.g. 100 to 199 for i = 1 with 100
                // samples per interval.
                long nDataStart = i*ndatatemp;
                long nDataEnd = (i + 1)*ndatatemp - 1;

                m_CalStat.CalStat(nDataStart, nDataEnd, aXData);
                // Only stat types 2 and 4 fill values; any other type leaves zeros in both arrays.
                if (m_Condition.m_nStatType == 2)
                {
                    aXStatData[i] = m_CalStat.m_fltValueAve;
                }
                else if (m_Condition.m_nStatType == 4)
                {
                    aXStatData[i] = m_CalStat.m_fltValueVir1;
                }

                m_CalStat.CalStat(nDataStart, nDataEnd, aYData);
                if (m_Condition.m_nStatType == 2)
                {
                    aYStatData[i] = m_CalStat.m_fltValueAve;
                }
                else if (m_Condition.m_nStatType == 4)
                {
                    aYStatData[i] = m_CalStat.m_fltValueVir1;
                }
            }

            // The new statistics are appended to the points already in m_LineCoordData rather than
            // replacing them.
            m_LineCoordData.AddLineData(aXStatData, aYStatData, false, null, null);
        }
        //时间序列数据
        private void GetSerialTimeData()
        {
            float[] aStatDataNoAssi = null;

            int nBlockIndex = m_OriginDataCondition.m_Position.BlockIndex;
            long nStartPos = m_OriginDataCondition.m_Position.ScreenStartPos;
            long nDataCount = m_OriginDataCondition.m_Position.ScreenDataCount;

            // Previous arrays are dropped before the reads, which fill these fields through ref.
            m_LineCoordData.m_aXLineCoordData = null;
            m_LineCoordData.m_aYLineCoordData = null;
            m_LineCoordData.m_aZLineCoordData = null;

            // X's associated array is discarded; Y's associated array becomes the Z data.
            m_CalCoordDataX.GetData(nBlockIndex, nStartPos, nDataCount,
                ref m_LineCoordData.m_aXLineCoordData, ref aStatDataNoAssi,false);
            aStatDataNoAssi = null;
            m_CalCoordDataY.GetData(nBlockIndex, nStartPos, nDataCount,
                ref m_LineCoordData.m_aYLineCoordData, ref m_LineCoordData.m_aZLineCoordData);

            float[] flttime = null;
            int nTimeData = 0;
            bool bstat = false;
            // With the cursor arrow enabled and a second signal present, that signal is read over
            // the same range into m_aTimeData and carried through alignment.
            if (m_MiddleData.m_bCursorArrow == true &&
                m_OriginDataCondition.m_YAxisDataCondition.ChatSecondSignal != null)
            {
                nTimeData = (int)m_OriginDataCondition.m_YAxisDataCondition.ChatSecondSignal.ReadSerialDataFromFile(nBlockIndex,
                    nStartPos, nDataCount,
                    ref m_LineCoordData.m_aTimeData, ref flttime, false);

                // A shorter time array is zero-padded to the Y length: 80 values against 100 Y
                // values give 100 entries with the last 20 zero. A longer one is left as read.
                if (nTimeData< m_LineCoordData.m_aYLineCoordData.Length)
                {
                    flttime = new float[nTimeData];
                    Buffer.BlockCopy(m_LineCoordData.m_aTimeData, 0, flttime, 0, nTimeData*4);
                    m_LineCoordData.m_aTimeData = new float[m_LineCoordData.m_aYLineCoordData.Length];
                    Buffer.BlockCopy(flttime, 0, m_LineCoordData.m_aTimeData, 0, nTimeData*4);
                }
                bstat = true;
            }

            // The time array is aligned through Y's segment list, only when it was read.
            SyncData(m_CalCoordDataX.m_lstXYDataInfo, m_CalCoordDataY.m_lstXYDataInfo,
                ref m_LineCoordData.m_aXLineCoordData,ref m_LineCoordData.m_aYLineCoordData,ref m_LineCoordData.m_aZLineCoordData,
                ref m_LineCoordData.m_aTimeData,bstat);

            // Absolute values are applied after alignment, to the final X and Y arrays only.
            if (m_MiddleData.m_bShowAbs)
            {
                for (int j = 0; j < m_LineCoordData.m_aXLineCoordData.Length; j++)
                {
                    m_LineCoordData.m_aXLineCoordData[j] = Math.Abs(m_LineCoordData.m_aXLineCoordData[j]);
                }

                for (int i = 0; i < m_LineCoordData.m_aYLineCoordData.Length; i++)
                {
                    m_LineCoordData.m_aYLineCoordData[i] = Math.Abs(m_LineCoordData.m_aYLineCoordData[i]);
                }
            }
        }

        //时间数据为统计数据
        private void GetDataTimeAndStat()
        {
            int nBlockIndex = m_OriginDataCondition.m_Position.BlockIndex;
            long nStartPos = m_OriginDataCondition.m_Position.ScreenStartPos;
            long nDataCount = m_OriginDataCondition.m_Position.ScreenDataCount;

            float[] DataTimeX = null;
            float[] DataTimeY = null;
            // The type-2 axis is resampled onto the other axis's associated array, which also
            // becomes the Z data.
            bool bxAxiTime = m_Condition.m_XDataType == 2;
            if (bxAxiTime)
            {
                long nCountX = nDataCount;
                // The type-2 read covers at least as many samples as its axis's sample rate: 200
                // requested at rate 1000 reads 1000. This gives the resampling more entries to
                // choose from.
                if (nCountX < m_OriginDataCondition.m_XAxisDataCondition.m_fltSampleFreq)
                {
                    nCountX = (int)m_OriginDataCondition.m_XAxisDataCondition.m_fltSampleFreq;
                }
                m_CalCoordDataX.GetData(nBlockIndex, nStartPos, nCountX,
                            ref m_LineCoordData.m_aXLineCoordData, ref DataTimeX);
                m_CalCoordDataY.GetData(nBlockIndex, nStartPos, nDataCount,
                            ref m_LineCoordData.m_aYLineCoordData, ref DataTimeY);
                m_LineCoordData.m_aZLineCoordData = DataTimeY;
                // On failure the X array has already been emptied; Y and Z are emptied so all
                // three stay at length zero.
                if (!GetSyncStatData(DataTimeY, ref m_LineCoordData.m_aXLineCoordData, DataTimeX))
                {
                    m_LineCoordData.m_aYLineCoordData = new float[0];
                    m_LineCoordData.m_aZLineCoordData = new float[0];
                }
                return;
            }

            // Mirror of the branch above with Y as the type-2 side.
            m_CalCoordDataX.GetData(nBlockIndex, nStartPos, nDataCount,
                        ref m_LineCoordData.m_aXLineCoordData, ref DataTimeX);
            long nCountY = nDataCount;
            if (nCountY < m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq)
            {
                nCountY = (int)m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
            }
            m_CalCoordDataY.GetData(nBlockIndex, nStartPos, nCountY,
                        ref m_LineCoordData.m_aYLineCoordData, ref DataTimeY);
            m_LineCoordData.m_aZLineCoordData = DataTimeX;
            if (!GetSyncStatData(DataTimeX, ref m_LineCoordData.m_aYLineCoordData, DataTimeY))
            {
                m_LineCoordData.m_aXLineCoordData = new float[0];
                m_LineCoordData.m_aZLineCoordData = new float[0];
            }
        }

        /// <summary>
        /// Reads both type-2 sources over the same range without alignment. The count is ScreenTime
        /// times the Y rate, e.g. 5 × 1000 = 5000 samples.
        /// </summary>
        private void GetDataStatAndStat()
        {
            if (m_Condition.m_XDataType != 2 || m_Condition.m_YDataType != 2)
            {
                return;
            }

            int nBlockIndex = m_OriginDataCondition.m_Position.BlockIndex;
            long nStartPos = m_OriginDataCondition.m_Position.ScreenStartPos;
            double fltSampleFreq = m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;
            long nDataCount = (long) (m_OriginDataCondition.m_Position.ScreenTime*fltSampleFreq);

            float[] DataTimeX = null;
            m_LineCoordData.m_aXLineCoordData = null;
            m_LineCoordData.m_aYLineCoordData = null;
            m_LineCoordData.m_aZLineCoordData = null;

            m_CalCoordDataX.GetData(nBlockIndex, nStartPos, nDataCount,
                        ref m_LineCoordData.m_aXLineCoordData, ref DataTimeX, false);
            // Y's associated array becomes the Z data; X's is discarded.
            m_CalCoordDataY.GetData(nBlockIndex, nStartPos, nDataCount,
                        ref m_LineCoordData.m_aYLineCoordData, ref m_LineCoordData.m_aZLineCoordData);
        }

        /// <summary>
        /// Resamples statdata, one value per stattime entry, onto timeserialdata; on success the
        /// result has exactly timeserialdata.Length values. Either input empty empties statdata and
        /// returns false.
        /// </summary>
        private bool GetSyncStatData(float[] timeserialdata,ref float[] statdata,float[] stattime)
        {
            if (timeserialdata.Length == 0)
            {
                statdata = new float[0];
                return false;
            }
            if (statdata.Length == 0)
            {
                statdata = new float[0];
                return false;
            }
            // A single value is repeated for every time: [7] onto four times gives [7, 7, 7, 7].
            if (statdata.Length == 1)
            {
                float fltdata = statdata[0];
                statdata = new float[timeserialdata.Length];
                for (int i = 0; i < statdata.Length; i++)
                {
                    statdata[i] = fltdata;
                }
                return true;
            }

            // Each time is looked up by binary search, so stattime must be ascending.
            float[] statdataTemp = new float[timeserialdata.Length];
            for (int i = 0; i < timeserialdata.Length; i++)
            {
                statdataTemp[i] = PickNearStatValue(timeserialdata[i], statdata, stattime, 0, statdata.Length);
            }
            statdata = statdataTemp;
            return true;
        }

        /// <summary>
        /// Binary search over nCount entries from nOffsetcount: returns the value at the last stat
        /// time not after fltTime, or the first value if fltTime precedes all. Times {0, 1, 2, 3}
        /// with 2.5 give statdata[2]; with -1 they give statdata[0].
        /// </summary>
        private float PickNearStatValue(float fltTime, float[] statdata,float[] stattime,int nOffsetcount,int nCount)
        {
            int nUsedcount;
            if (nCount <= 1)
            {
                return statdata[nOffsetcount];
            }
            else
            {
                // Middle index splits the range: a larger time keeps the lower half, a smaller one
                // keeps the middle and everything above it.
                nUsedcount = nCount/2;
                if (stattime[nOffsetcount + nUsedcount] > fltTime)
                {
                    return PickNearStatValue(fltTime, statdata, stattime, nOffsetcount, nUsedcount);
                }
                if (stattime[nOffsetcount + nUsedcount] < fltTime)
                {
                    return PickNearStatValue(fltTime, statdata, stattime, nOffsetcount + nUsedcount, (nCount - nUsedcount));
                }
                else
                {
                    // An exact time match returns that entry directly.
                    return statdata[nOffsetcount + nUsedcount];
                }
            }
        }
        /// <summary>
        /// m_CalStat is created only here, so it is ready before any statistics pass.
        /// </summary>
        public CoordDataOffer_XY()
        {
            m_CalStat = new CalStatInfo();
        }
    }
}
