/*
 * Static helpers that fill an OrderAlgorithm's work buffers: a signal-type filter, a copy of the
 * first analysis block into the FFT buffer, and a resampler. The resampler picks values at
 * multiples of a fractional step, drawing a straight line between neighbouring samples.
 * GetResampleStep derives that step from sample rate, reference speed and order upper limit;
 * TimeHelper stores it in MiddleParam.nStep, which callers pass to the resampler.
 */
namespace Algorithm
{
    public class OrderAlgorithmHelper
    {
        /// <summary>
        /// True only for the six listed SignalType values.
        /// </summary>
        public static bool ValidationSignalType(Signal signal)
        {
            int iSignalType = signal.GetSignalType();
            return (iSignalType == SignalType.VibAcc) || (iSignalType == SignalType.VibVel) || (iSignalType == SignalType.Torque)
                || (iSignalType == SignalType.Speed) || (iSignalType == SignalType.ShaftSpeed) || (iSignalType == SignalType.CombustionSignal);
        }

        /// <summary>
        /// 设置计算FFT数据
        /// </summary>
        public static void SetCycleData(float[] yArray, OrderAlgorithm alg)
        {
            // An input shorter than the block returns early and leaves the buffer with its
            // previous contents.
            if (alg.OrderParam.AnalysisBlockSize > yArray.Length)
                return;
            // The buffer is reallocated only when its length differs, so same-size calls reuse it.
            if (alg.TmpDealFFTDataBuffer.Length != alg.OrderParam.AnalysisBlockSize)
            {
                alg.TmpDealFFTDataBuffer = null;
                alg.TmpDealFFTDataBuffer = new float[alg.OrderParam.AnalysisBlockSize];
            }

            for (int nIndex = 0; nIndex < alg.OrderParam.AnalysisBlockSize; nIndex++)
            {
                alg.TmpDealFFTDataBuffer[nIndex] = yArray[nIndex];
            }
        }

        /// <summary>
        /// 重采样
        /// </summary>
        public static int GetReampData(float[] yArray, double step, int count, OrderAlgorithm alg, double startTime = 0)
        {
            // A step of exactly 1 is a plain copy of at most count values.
            if (step == 1)
            {
                int t_count = yArray.Length > count ? count : yArray.Length;
                if (alg.TmpDataBuffer.Length != t_count)
                {
                    alg.TmpDataBuffer = null;
                    alg.TmpDataBuffer = new float[t_count];
                }

                for (int i = 0; i < t_count; i++)
                {
                    alg.TmpDataBuffer[i] = yArray[i];
                }
                return t_count;
            }

            // Output length is min((int)(length / step), count); e.g. 1000 samples at step 2.5
            // give 400, capped by count.
            int oriCount = (int)(yArray.Length / step);
            int levelCount = oriCount > count ? count : oriCount;

            if (alg.TmpDataBuffer.Length != levelCount)
            {
                alg.TmpDataBuffer = null;
                alg.TmpDataBuffer = new float[levelCount];
            }

            for (int nLevelPointIndex = 0; nLevelPointIndex < levelCount; nLevelPointIndex++)
            {
                if (nLevelPointIndex == 0)
                {
                    alg.TmpDataBuffer[nLevelPointIndex] = yArray[nLevelPointIndex];
                    continue;
                }

                // Output k sits at input position k * step: with step 2.5, k = 2 hits index 5
                // exactly, while k = 1 lies at 2.5 and is interpolated from indices 2 and 3. For a
                // step above 1, preIndex + 1 stays inside yArray because k * step is at most
                // length - step.
                int preIndex = (int)(nLevelPointIndex * step);

                if ((int)(nLevelPointIndex * step) == (nLevelPointIndex * step))
                {
                    alg.TmpDataBuffer[nLevelPointIndex] = yArray[preIndex];
                }
                else
                {
                    alg.TmpDataBuffer[nLevelPointIndex] = CalResult((float)(nLevelPointIndex * step), preIndex, yArray[preIndex],
                        preIndex + 1, yArray[preIndex + 1]);
                }
            }

            return levelCount;
        }

        /// <summary>
        /// Evaluates at n the line through (x1, y1) and (x2, y2); equal x values return y1 instead
        /// of dividing by zero.
        /// </summary>
        private static float CalResult(float n, double x1, float y1, double x2, float y2)
        {

            if (x2 == x1)
                return y1;

            float fResult = 0;
            double k = (y2 - y1) / (x2 - x1);
            double b = y2 - k * x2;
            fResult = (float)(k * n + b);
            return fResult;
        }

        /// <summary>
        /// Step = 60 * fltSampFreq / (2 * orderUpLimit * fltRefSpeed), clamped to at least 1: 25600
        /// Hz, speed 3000 and limit 16 give 1536000 / 96000 = 16. A zero or negative reference
        /// speed leaves the step at 1.
        /// </summary>
        public static double GetResampleStep(int orderUpLimit, float fltSampFreq, float fltRefSpeed)
        {
            double nStep = 1;
            double nUpLimitFreq = 60.0f * fltSampFreq;
            double nAdd = fltRefSpeed * orderUpLimit * 2.0f;

            if (nAdd > 1E-18)
            {
                nStep = nUpLimitFreq / nAdd;
            }

            if (nStep < 1)
            {
                nStep = 1;
            }

            return nStep;
        }
    }
}
