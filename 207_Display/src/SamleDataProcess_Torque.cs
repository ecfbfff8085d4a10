/*
 * Handles newly arrived sample data for one plotted line. When the latest sample lies past the
 * current screen's end, it moves the screen start time forward and returns CROSS_SCREEN_PRC.
 * Otherwise it reads Y data from where the line left off up to the screen end and appends it to
 * the line's coordinates. If no step yields a result of 3 or more, it turns the new points into
 * pixels and draws them. Frequency X mode compares sample indices, and other modes compare sample
 * time times sample frequency.
 */
namespace Display
{
    using System.Drawing;
    using Algorithm;

    public class SamleDataProcess_Torque : SampleDataProcessor_Time
    {
        public override RSD_PROCESS ProcessSampleData()
        {
            RSD_PROCESS process = RSD_PROCESS.NONE_PROCESS;
            BaseLineController lineController = this.m_SingleLineController;
            OriginDataCondition originDataCondition = lineController.GetOriginDataCondition();
            AxisDataCondition axisDataCondition = originDataCondition.m_YAxisDataCondition;
            LineCoordData lineCoordData = this.m_SingleLineController.GetLineCoordData();
            Position position = originDataCondition.m_Position;

            // In non-frequency X modes with the direction flag set, all handling goes to the
            // inherited ProcessDirection instead.
            if ((lineController.GetCondition().m_nXCalType != CAL_TYPE_X.CAL_TYPE_X_FREQUENCY) && lineController.GetPelsPosition().m_bDirection)
            {
                return this.ProcessDirection();
            }

            // Without serial stat data there is no latest position to compare, so NONE_PROCESS is
            // returned.
            if (!axisDataCondition.IsStatSerial())
            {
                return process;
            }

            STATDATA statData = axisDataCondition.GetBufferLastStatData();
            long screenEndPos = position.ScreenEndPos;
            long startPos = 0L;
            long readCount = 0L;
            bool readData = false;

            if (lineController.GetCondition().m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_FREQUENCY)
            {
                if (statData.nSaveIndex > screenEndPos)
                {
                    // Integer division picks the screen holding the latest index, e.g. nSaveIndex
                    // 2500 with ScreenDataCount 1000 gives screen 2, so the start time becomes 2 ×
                    // ScreenTime.
                    int screenIndex = (int) (statData.nSaveIndex / position.ScreenDataCount);
                    position.ScreenStartTime = position.ScreenTime * screenIndex;
                    process = RSD_PROCESS.CROSS_SCREEN_PRC;
                }
                else
                {
                    readData = true;
                    // Reading resumes just after the points already on the line.
                    startPos = position.ScreenStartPos + lineCoordData.Length;
                    readCount = screenEndPos - startPos;
                }
            }
            else
            {
                // Converts the latest sample time to a sample position, e.g. 2.5 s at 1000 Hz
                // gives 2500.
                long lastPos = (long) (statData.time * originDataCondition.m_YAxisDataCondition.m_fltSampleFreq);
                if (lastPos > screenEndPos)
                {
                    int screenIndex = (int) (statData.time / position.ScreenTime);
                    position.ScreenStartTime = position.ScreenTime * screenIndex;
                    process = RSD_PROCESS.CROSS_SCREEN_PRC;
                }
                else
                {
                    // The X value of the last plotted point is a time, so an empty line resumes
                    // from time 0.
                    double lastTime = (lineCoordData.Length > 0) ? lineCoordData.m_aXLineCoordData[lineCoordData.Length - 1] : 0f;
                    startPos = (long) (lastTime * originDataCondition.m_YAxisDataCondition.m_fltSampleFreq);
                    readCount = screenEndPos - startPos;
                    readData = true;
                }
            }

            if (!readData)
            {
                return process;
            }

            float[] fArray = null;
            float[] pfSecondAxisData = null;
            CoordDataOffer coordDataOffer = lineController.GetCoordDataOffer();
            PelsDataOffer pelsDataOffer = lineController.GetPelsDataOffer();
            DrawGraph graph = lineController.GetDrawGraph();
            // Captured before AddLineData so the pixel step starts at the first newly added point.
            int oldLength = lineCoordData.Length;

            if (!coordDataOffer.GetYCoordData(0, startPos, readCount, ref fArray, ref pfSecondAxisData, true, true))
            {
                return process;
            }

            lineCoordData.AddLineData(pfSecondAxisData, fArray, false, null, null);

            bool changeMaxMinCoord = false;
            // A max/min change raises the result to PELS_PROCESS and tells the calculation step
            // that coordinates changed.
            if (this.m_ChangeMaxMin.IsChangeMaxMinValue(null, fArray))
            {
                changeMaxMinCoord = true;
                process = RSD_PROCESS.PELS_PROCESS;
            }

            int calResult = lineController.UseSampleDataCalInfo(fArray, changeMaxMinCoord);
            // The larger of the two results wins.
            if ((int) process < calResult)
            {
                process = (RSD_PROCESS) calResult;
            }

            // Results of 3 or more return before any incremental drawing.
            if ((int) process >= 3)
            {
                return process;
            }

            Point[] coprocessorPoints = null;
            // New samples become pixel points, which are appended to the line's pixel data and
            // then drawn with the stat info.
            pelsDataOffer.CalSamplePelsData(oldLength, pfSecondAxisData, fArray, out coprocessorPoints);

            PelsPosition pelsPosition = lineController.GetPelsPosition();
            lineController.GetStatInfo_Second();
            pelsPosition.AddLinePelsData(coprocessorPoints);

            graph.ShowSampleData(coprocessorPoints);
            graph.ShowStatInfo();
            return process;
        }

        public SamleDataProcess_Torque() : base()
        {
        }
    }
}
