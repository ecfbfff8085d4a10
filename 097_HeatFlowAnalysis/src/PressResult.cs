/*
 * Converts a measured value to pressure as (fltU − sensorInter) / sensorSlope, returning the
 * offset-only difference when the slope is zero.
 */
using Algorithm;

namespace HeatFlowAnalysis
{
    class PressResult
    {
        public static double GetPressResult(double fltU, float sensorSlope, float sensorInter)
        {
            double data = fltU - sensorInter;
            if (sensorSlope == 0)
                return data;
            return data / sensorSlope;
        }
    }
}
