namespace DrateZa
{
    /// <summary>
    /// Base for generators that write simulated voltages into a caller's array. Subclasses keep
    /// state across calls until Reset.
    /// </summary>
    public abstract class PotentiostaticAlg
    {
        protected const float Coief = 1000; //uV THE ORIGNIAL VALUE IS mV
        protected float m_InitVol;

        public PotentiostaticAlg(float initVol)
        {
            m_InitVol = initVol;
        }

        public abstract void Reset();

        /// <summary>
        /// APPLY SOME ALG ON THE CURRENT DATA.
        /// ! NOTE ! THE DATA MUST BE ON mV ! if uV need to multiply 1000
        /// !--------------------------------------------------------!
        /// </summary>
        /// <param name="dataCount">DATA POINT COUNT</param>
        /// <param name="offset">OFFSET OF THE DATA LIST START</param>
        /// <param name="lstVol">VOLTAGE DATA LIST</param>
        public abstract void DealData(int dataCount, int offset, ref float[] lstVol);

        protected static void MultiplyNegativeOne(int dataCount, int offset, ref float[] lstVol)
        {
            // Only the range from offset to offset + dataCount is touched.
            for (int i = offset; i < dataCount + offset; i++)
            {
                lstVol[i] = lstVol[i] * -1;
            }
        }
    }
}
