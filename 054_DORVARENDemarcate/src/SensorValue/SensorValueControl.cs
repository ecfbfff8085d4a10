// The sensor-value settings page that SensorValueHelper shows; no file of the first commit holds it.
namespace DORVAREN.Demarcate.SensorValue
{
    /// <summary>
    /// Holds the sensor-value device parameter; the sample frequency is read from the hardware on download.
    /// </summary>
    class SensorValueControl : ADemarcateParameterControl
    {
        private readonly SensorValueParameter m_parameter = new SensorValueParameter();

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
