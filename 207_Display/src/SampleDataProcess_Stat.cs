/*
 * Advances a statistics plot line by one step. It reads the latest buffered statistic and works
 * out how many sample positions are still missing from the current screen. It then either appends
 * newly fetched Y data to the line, or signals a move to a new screen. Data comes from the
 * controller's origin condition and line coordinates, is fetched through the coordinate offer by a
 * bode path or a normal path, is turned into pixel points by the pels offer, and is shown by the
 * draw graph. A returned CROSS_SCREEN_PRC always follows a reset of the start position to the
 * latest statistic's sample position.
 */
using System.Drawing;

namespace Display
{
    public class SampleDataProcess_Stat : SampleDataProcessor_Time
    {
        private const int SIGNAL_TYPE_RENNELIA_BODE = 40;

        /// <summary>
        /// Returns NONE_PROCESS without work when the Y axis is frozen or the serial is not a
        /// statistics serial, and hands off to ProcessDirection when the pels position's direction
        /// flag is set.
        /// </summary>
        public override RSD_PROCESS ProcessParticular()
        {
            RSD_PROCESS ret = RSD_PROCESS.NONE_PROCESS;


            if (m_SingleLineController.GetOriginDataCondition().m_YAxisDataCondition.m_bFreeze)
                return ret;
            if (true == m_SingleLineController.GetPelsPosition().m_bDirection)
            {
                return ProcessDirection();
            }

            int serialIndex;
            int nInstantIndex;
            DrawGraph drawGraph;
            CoordDataOffer sampleDataOffer;
            PelsDataOffer pelsDataOffer;

            LineCoordData lLineCoordData;
            Algorithm.STATDATA lastStatClsCfg;
            AxisDataCondition YAxisDataCondition;
            long offsetBlockIndex;
            long endPos;
            long statEndPos;
            long sampleNum;
            PelsPosition pelsPosition;
            float[] values;
            float[] times;
            float[] maxValues;
            Point[] sampDataArry;
            int lineCoordDataCnt;
            bool bChangeMaxMinCoord;
            bool bCrossScreen;
            bool bGetData;

            OriginDataCondition ODataCondition;
            int nSignalType;
            int nCalInfo;

            ODataCondition = m_SingleLineController.GetOriginDataCondition();
            YAxisDataCondition = ODataCondition.m_YAxisDataCondition;
            lLineCoordData = m_SingleLineController.GetLineCoordData();
            serialIndex = ODataCondition.m_Position.BlockIndex;
            if (!YAxisDataCondition.IsStatSerial())
                return ret;

            lastStatClsCfg = YAxisDataCondition.GetBufferLastStatData();
            nInstantIndex = lastStatClsCfg.instantIndex;
            // Converts the latest statistic's time into a sample position; for example, 12.5 s at
            // 100 Hz gives 1250.
            statEndPos = (long)(lastStatClsCfg.time * ODataCondition.m_YAxisDataCondition.m_fltSampleFreq);
            nSignalType = m_SingleLineController.GetOriginDataCondition().m_YAxisDataCondition.m_nSignalType;
            if (nSignalType == SIGNAL_TYPE_RENNELIA_BODE && m_SingleLineController.GetCondition().IsBodeShowRenneliaValue() == true)
            {
                // The bode rennelia view uses a fixed window of 86400 seconds, one day, so it
                // normally never crosses a screen.
                ODataCondition.m_Position.ScreenTime = 86400;
                endPos = (long)(ODataCondition.m_Position.ScreenTime * ODataCondition.m_YAxisDataCondition.m_fltSampleFreq);
                offsetBlockIndex = 0;
                if (lastStatClsCfg.time > 0)
                {
                    // Counts how many delta steps the latest statistic's time covers; for example,
                    // time 30 with delta 0.5 gives 60, so fetching starts there.
                    offsetBlockIndex = (long)(lastStatClsCfg.time / lLineCoordData.m_dbDelta);
                }
            }
            else
            {
                // A screen time below 3 is replaced by a 60-second window that starts at the
                // latest statistic, and the method returns at once without fetching or drawing.
                if (ODataCondition.m_Position.ScreenTime < 3)
                {
                    ODataCondition.m_Position.ScreenTime = 60;
                    ODataCondition.SetStartPos(statEndPos);
                    return RSD_PROCESS.CROSS_SCREEN_PRC;
                }
                endPos = ODataCondition.m_Position.ScreenEndPos;
                offsetBlockIndex = 0;
                if (lLineCoordData.Length > 0)
                {
                    // Takes the offset from the last X coordinate already on the line, so only
                    // points after it are fetched; an empty line starts from 0.
                    offsetBlockIndex = (long)(lLineCoordData.m_aXLineCoordData[lLineCoordData.Length - 1] / lLineCoordData.m_dbDelta);
                }
            }

            // Positions still to fetch; for example, endPos 600 and offset 580 give 20, while zero
            // or less skips fetching.
            sampleNum = endPos - offsetBlockIndex;
            bCrossScreen = false;
            if (endPos < statEndPos)
            {
                bCrossScreen = true;
            }

            // A block index that differs from the statistic's instant index moves the line to that
            // instant and forces a screen change, and no data is fetched in this call.
            if (serialIndex != nInstantIndex)
            {
                bCrossScreen = true;
                ODataCondition.m_Position.BlockIndex = nInstantIndex;
            }
            else if (sampleNum > 0)
            {
                values = null;
                times = null;
                maxValues = null;
                sampDataArry = null;
                sampleDataOffer = m_SingleLineController.GetCoordDataOffer();
                pelsDataOffer = m_SingleLineController.GetPelsDataOffer();
                drawGraph = m_SingleLineController.GetDrawGraph();
                lineCoordDataCnt = lLineCoordData.Length;

                if (nSignalType == SIGNAL_TYPE_RENNELIA_BODE && m_SingleLineController.GetCondition().IsBodeShowRenneliaValue() == true)
                {
                    // A nonzero result from GetBodeData counts as success; only this path can fill
                    // maxValues, which stays null on the normal path.
                    bGetData = sampleDataOffer.m_CalCoordDataY.GetBodeData(0, offsetBlockIndex, sampleNum, ref values, ref times, ref maxValues) != 0;
                    if (bGetData)
                    {
                        ODataCondition.m_Position.SampleTime = sampleDataOffer.m_CalCoordDataY.GetSampleTime(ODataCondition.m_Position.BlockIndex);
                    }
                }
                else
                {
                    bGetData = sampleDataOffer.GetYCoordData(0, offsetBlockIndex, sampleNum, ref values, ref times, true, true);
                }

                if (bGetData)
                {
                    // While crossing, fetched points are drawn but neither appended to the line
                    // coordinates nor added to the pels position, because the screen restarts
                    // below.
                    if (bCrossScreen)
                    {
                        pelsDataOffer.CalSamplePelsData(lLineCoordData.Length, times, values, out sampDataArry);
                        m_SingleLineController.GetStatInfo_Second();
                        drawGraph.ShowSampleData(sampDataArry);
                        drawGraph.ShowStatInfo();
                    }
                    else
                    {
                        // Appends the new points, then raises ret to the higher of PELS_PROCESS
                        // (set only on a max/min range change) and the code returned by
                        // UseSampleDataCalInfo.
                        lLineCoordData.AddLineData(times, values, false, null, maxValues);
                        bChangeMaxMinCoord = false;
                        if (m_ChangeMaxMin.IsChangeMaxMinValue(null, values))
                        {
                            bChangeMaxMinCoord = true;
                            ret = RSD_PROCESS.PELS_PROCESS;
                        }

                        nCalInfo = m_SingleLineController.UseSampleDataCalInfo(values, bChangeMaxMinCoord);
                        if ((int)ret < nCalInfo)
                        {
                            ret = (RSD_PROCESS)nCalInfo;
                        }

                        // Incremental pixels are computed, stored and drawn only while ret stays
                        // below 3; otherwise nothing is drawn here and the code is returned.
                        if ((int)ret < 3)
                        {
                            // Uses the line length captured before AddLineData, so the pixel
                            // conversion is based on the count from before the append.
                            pelsDataOffer.CalSamplePelsData(lineCoordDataCnt, times, values, out sampDataArry);
                            pelsPosition = m_SingleLineController.GetPelsPosition();
                            m_SingleLineController.GetStatInfo_Second();
                            pelsPosition.AddLinePelsData(sampDataArry);
                            drawGraph.ShowSampleData(sampDataArry);
                            drawGraph.ShowStatInfo();
                        }
                    }
                }
            }

            if (!bCrossScreen)
            {
                return ret;
            }
            // The next screen starts at the latest statistic's sample position.
            ODataCondition.SetStartPos(statEndPos);
            ret = RSD_PROCESS.CROSS_SCREEN_PRC;

            return ret;
        }
    }
}
