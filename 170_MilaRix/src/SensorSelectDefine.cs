/*
 * Holds the string that SensitiveModule assigns as its module type.
 */
namespace MilaRix
{
    class SensorSelectDefine
    {
        public const string SensorSelect_Module = "SensorSelectModule";
    }

}
