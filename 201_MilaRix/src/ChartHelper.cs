/*
 * Static helpers that configure a CommonPreview chart for two views of a Signal: a time trace
 * limited to an X range, and a spectrum of one block of samples around a chosen time. Every
 * setting is sent through the chart's SendCmd with an eChartCommandType code, and each private
 * helper wraps exactly one such command. CreateChart builds and styles the control. The Refresh
 * methods then swap the selected line and reapply legend and scale settings on each call.
 * RefreshFFTChart needs an FFTCal whose SetParam used the same block size and the signal's sample
 * rate, because the calculator relies on those stored values.
 */
using System.Collections.Generic;
using Algorithm;
using Common;
using Display;
using PreviewControl;
using ViewControl; 

namespace MilaRix
{
    /// <summary>
    /// chart辅助类
    /// </summary>
    class ChartHelper
    {
        /// <summary>
        /// Besides selecting the signal and clamping the X axis, this hides the yellow line, resets
        /// to the default scale and turns on the statistics display.
        /// </summary>
        public static void RefreshTimeChart(CommonPreview commonPreview, Signal signal, float minTime, float maxTime)
        {
            commonPreview.ChangeSelectLine(signal, false);
            SetCommonChatXCoorMinMax(commonPreview, minTime, maxTime);
            DisplayLengend(commonPreview, true);
            ShowYellowLine(commonPreview, false);
            ChangeScaleType(commonPreview, SCALE_TYPE.SCALE_TYPE_DEFAULT);
            ShowStatInfo(commonPreview);
        }

        public static void RefreshFFTChart(CommonPreview commonPreview, Signal signal, float time
            , int analysisBlockSize, FFTCal fftCal)
        {
            int halfAnalysisBlockSize = analysisBlockSize / 2;
            // Converts the time to a zero-based sample index, and the block is centred on it.
            // Example: 1.0 s at 1000 Hz gives index 999, so a 1024-point block starts at 999 + 1 -
            // 512 = 488.
            long timeIndex = (long)(time * signal.GetSampleFreq()) - 1;
            if (timeIndex < 0)
            {
                timeIndex = 0;
            }

            long startPos = timeIndex + 1 - halfAnalysisBlockSize;
            if (startPos < 0)
            {
                startPos = 0;
            }
            else
            {
                // Near the end the block is shifted back to fit. With 1200 samples, 488 + 1024
                // exceeds 1200, so startPos becomes 176. If the signal is shorter than a block,
                // the next check resets it to 0.
                long totalDataCount = signal.GetTotalDataCount();
                if (startPos + analysisBlockSize > totalDataCount)
                {
                    startPos = totalDataCount - analysisBlockSize;
                }
                if (startPos < 0)
                {
                    startPos = 0;
                }
            }
            float[] yData = null;
            float[] xData = null;
            long retCount = signal.ReadSerialDataFromFile(0, startPos, analysisBlockSize, ref yData, ref xData, false);

            BlockSignal blockSignal = null;
            // The FFT runs only when a full block was read. Otherwise blockSignal stays null, and
            // that null is passed to the chart as the selected line.
            if (retCount == analysisBlockSize)
            {
                // CalFFT works in place, so yData holds the spectrum amplitudes afterwards, and
                // xData is replaced by the calculator's frequency axis.
                fftCal.CalFFT(yData);
                xData = fftCal.GetXData();

                blockSignal = BlockSignal.CreateBlockSignal(signal);
                // Only the first (int)(N / 2.56) + 1 points are stored, for example 401 of 1024
                // when N is 1024.
                blockSignal.SaveBlockDataToBuffer(0, (int)(analysisBlockSize / 2.56) + 1, yData, xData, false, false);
            }

            commonPreview.ChangeSelectLine(blockSignal, true);
            DisplayLengend(commonPreview, true);
            ChangeScaleType(commonPreview, SCALE_TYPE.SCALE_TYPE_DEFAULT);
        }

        public static CommonPreview CreateChart()
        {
            CommonPreview commonPreview = new CommonPreview();
            commonPreview.InitChat(null);

            ChartStyleParamSet chartStyleParamSet = new ChartStyleParamSet();
            chartStyleParamSet.SetStyle(CHART_STYLE.DEFAULT, true);
            commonPreview.GetChat().SetStyleParam(chartStyleParamSet.GetStyle());

            return commonPreview;
        }

        private static void SetCommonChatXCoorMinMax(CommonControl control, double min, double max)
        {
            control.GetChat().SendCmd((int)eChartCommandType.eCCT_sXCoordinateMinMaxValue, min, max);
        }

        private static void ShowYellowLine(CommonControl control, bool isShow)
        {
            control.GetChat().SendCmd((int)eChartCommandType.eCCT_bYellowLineVisible, isShow);
        }

        private static void SetXType(CommonControl commonControl, int xType)
        {
            commonControl.GetChat().SendCmd((int)eChartCommandType.eCCT_sXType, xType);
        }

        private static void DisplayLengend(CommonControl commonControl, bool isShowLengend)
        {
            commonControl.GetChat().SendCmd((int)eChartCommandType.eCCT_IsDisplayLengend, isShowLengend);
        }

        private static void ChangeScaleType(CommonControl commonControl, SCALE_TYPE scaleType)
        {
            commonControl.GetChat().SendCmd((int)eChartCommandType.eCCT_eScaleType, scaleType);
        }

        private static void ShowStatInfo(CommonControl commonControl)
        {
            // Two statistic types, the selected line and the yellow line, are each switched on
            // with a separate command.
            List<int> lstStatType = new List<int>();
            lstStatType.Add((int)eStatInfoType.eSIT_SelectLine);
            lstStatType.Add((int)eStatInfoType.eSIT_Yellow);
            foreach (int statType in lstStatType)
            {
                commonControl.GetChat().SendCmd((int)eChartCommandType.eCCT_StatInfo, statType, true);
            }
        }
    }
}
