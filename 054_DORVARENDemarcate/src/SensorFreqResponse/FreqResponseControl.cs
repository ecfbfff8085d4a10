// The frequency-response settings page that FreqResponseHelper shows; no file of the first commit holds it.
namespace DORVAREN.Demarcate.SensorFreqResponse
{
    /// <summary>
    /// Holds the frequency-response device parameter; the sample frequency is read from the hardware on download.
    /// </summary>
    class FreqResponseControl : ADemarcateParameterControl
    {
        private readonly FreqResponseParameter m_parameter = new FreqResponseParameter();

        public override ADemarcateDeviceParameter Parameter
        {
            get { return m_parameter; }
        }

        public override void Download()
        {
            m_parameter.SampleFrequency = GetSampleFreq();
            m_parameter.SampleMode = GetSampleMode();
        }
    }
}
