// The text ids SensorParam names its default texts and messages by; no file records them, so they are
// chosen ids 62670-62676.
namespace DORVAREN.Demarcate.Sensor.Model
{
    internal enum LangDef
    {
        DM81 = 62670, // chosen id: default sensor type, "Accelerometer"
        DM86 = 62671, // chosen id: default output type, "Charge"
        DM87 = 62672, // chosen id: default direction, "Vertical"
        DM92 = 62673, // chosen id: default calibration unit, "Back-to-back comparison"
        DM93 = 62674, // chosen id: "Enter the maker and the model."
        DM94 = 62675, // chosen id: "Enter the reference frequency."
        DM95 = 62676  // chosen id: "The sensitivity error must lie between 0 and 100."
    }
}
