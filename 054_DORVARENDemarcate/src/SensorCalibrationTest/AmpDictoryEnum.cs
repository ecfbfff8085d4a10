// The column text ids of the sensor calibration test grid; no file records them, so they are chosen
// ids 62690-62694.
namespace DORVAREN.Demarcate.SensorCalibrationTest
{
    internal enum AmpDictoryEnum
    {
        Range = 62690,     // chosen id: "Range"
        Frequency = 62691, // chosen id: "Frequency (Hz)"
        RealCoef = 62692,  // chosen id: "Reference coefficient"
        Sensity = 62693,   // chosen id: "Sensitivity coefficient"
        Error = 62694      // chosen id: "Error (%)"
    }
}
