/*
 * Alarm-type names and time units that other code matches by exact string equality.
 */
namespace ViewControl
{
    public class STR_PARAM_DEFINE
    {
        public const string STR_SLOPE_ALARM = "斜率报警";
        public const string STR_EQUAL_ALARM = "等值报警";
        public const string STR_NO_EQUAL_ALARM = "非等值报警";
        public const string STR_UP_ALRAM = "超值报警";
        public const string STR_LOW_ALARM = "低值报警";

        /// <summary>
        /// CompareTimeValueMin converts only these two units.
        /// </summary>
        public const string STR_TIMEUNIT_MIN = "min";
        public const string STR_TIMEUNIT_SEC = "s";
    }
}
