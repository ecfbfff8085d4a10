/*
 * Gives the per-minute count of blocks: 60 times sample frequency over block size, so 1000 Hz with
 * blocks of 500 gives 120.
 */
namespace Display
{
    /// <summary>
    /// 计算单刻度内脉冲数
    /// </summary>
    public class CalDelta_RPM : CalDelta
    {
        public override double GetDelta()
        {
            double sampleFreq;
            long blockSize;
            if (this.m_OriginDataCondition != null)
            {
                blockSize = this.m_OriginDataCondition.m_Position.BlockSize;
                sampleFreq = this.m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;

                return 60.0 * sampleFreq / blockSize;

            }
            // Without an origin condition the step defaults to 1.
            return 1;
        }
    }


}
