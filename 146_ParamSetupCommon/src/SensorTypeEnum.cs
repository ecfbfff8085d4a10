/*
 * Public enumeration of four sensor kinds; Pluse, being value zero, is the default.
 */
namespace ParamSetupCommon
{
    public enum SensorTypeEnum
    {
        Pluse,
        Rennelia,
        Torgue,
        OnOff   //开关量
    }
}
