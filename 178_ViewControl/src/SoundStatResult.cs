/*
 * Pairs a center frequency with the sound time computed for it. WpfResult copies both values into
 * its bindable fields.
 */
namespace ViewControl
{
    public struct SoundStatResult
    {
        public SoundStatResult(double centerFreq, float soundTime)
        {
            m_CenterFreq = centerFreq;
            m_SoundTime = soundTime;
        }

        public double m_CenterFreq;

        public float m_SoundTime;
    }
}
