/*
 * Rewrites the voltage block so that any reading with magnitude below 1 becomes exactly 0, leaving
 * currents untouched.
 */
using System;

namespace DrateZa
{
    /// <summary>
    /// OpenCircuitZero波形
    /// </summary>
    public class OpenCircuitZero : FakeInfo
    {
        public OpenCircuitZero(int experimentIndex)
            : base(experimentIndex)
        {
        }

        /// <summary>
        /// The test is strict: 0.73 and -0.99 become 0, while 1 and -1.2 are kept.
        /// </summary>
        public static void GetOpenCircuitValue(ref float val)
        {
            if (Math.Abs(val) < 1)
            {
                val = 0f;
            }
        }

        public override void DealData(long startIndex, int dataCount, float startTime,
            float[] time, ref float[] lstVol, ref float[] lstCurrent)
        {
            // Only indices 0 to dataCount - 1 are touched. startIndex, startTime and time are not
            // read.
            for (int i = 0; i < dataCount; ++i)
            {
                float val = lstVol[i];
                GetOpenCircuitValue(ref val);
                lstVol[i] = val;
            }
        }

        public override FakeType FakeType
        {
            get
            {
                return FakeType.OpenCircuitZero;
            }
        }
    }
}
