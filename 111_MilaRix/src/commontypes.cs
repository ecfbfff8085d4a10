/*
 * Declares small shared enums for count kinds, export format, machine wait status, real or
 * relative time, and trigger wait status.
 */
namespace MilaRix
{
    internal enum CountType
    {
        SnapCount = 0,
        StoreCount = 1,
        SurveyPointCount = 2,
        SurveyTimeCount = 3,
        FastStoreCount = 4,
    }

    public enum ExportType
    {
        Excle = 0,
        Text = 1,
        /// <summary>
        /// DataExport and TextExport are aliases with the same values as Excle and Text, so each
        /// pair compares equal.
        /// </summary>
        DataExport = Excle,
        TextExport = Text,
    }

    public enum MacStatus
    {
        WAIT_STATUS = 0,
        UNWAIT_STATUS = 1,
    }

    public enum TimeType
    {
        Real = 0,
        Relatively = 1,
    }

    public enum TrigStatus
    {
        WAIT_TRIG = 0,
        UNWAIT_TRIG = 1,
    }
}
