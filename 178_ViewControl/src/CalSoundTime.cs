/*
 * Estimates a decay time from the statistic data of several signals inside a time window. The
 * points of each signal between startTime and endTime are fitted with a least-squares line of
 * order 1. The time for that line to change by 60 is taken from its slope, and the results for all
 * signals are averaged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;

namespace ViewControl
{
    public class CalSoundTime
    {
        public static float Cal(List<Signal> lstSignal, int instantIndex, float startTime, float endTime)
        {
            var lstSoundTime = new List<float>();
            var calibration = new Calibration();
            calibration.SetParam((int)CALIBRATION_TYPE.Least, 1);

            float[] lstTime = null, lstValue = null;
            List<float[]> lstBack = null;
            foreach (var item in lstSignal)
            {
                var count = item.ReadStatDataFromBuffer(instantIndex, startTime, endTime, out lstTime, out lstValue, out lstBack);
                // A signal with no points in the window is skipped and does not count toward the
                // average.
                if (count == 0)
                {
                    continue;
                }

                calibration.CalCalibrationInfo((int)CALIBRATION_TYPE.Least, 1, count, lstValue, lstTime);
                var slant = calibration.m_fCoefficient[1];
                // With dB over seconds, this is the time for a 60 dB change. For example, a slope
                // of -20 gives |60 / -20| = 3. A zero slope is recorded as 0 instead of being
                // divided by.
                if (slant == 0)
                {
                    lstSoundTime.Add(0);
                }
                else
                {
                    lstSoundTime.Add(Math.Abs(60 / slant));
                }
            }


            // If no signal has data, the result is 0.
            if (lstSoundTime.Count == 0)
            {
                return 0;
            }

            return lstSoundTime.Average();
        }
    }
}
