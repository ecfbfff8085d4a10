/*
 * Holds one flag per customizable aspect of a line: cursor, axis scales, statistics, peak and
 * valley lists, digits, axis types and square-wave list. Each flag states whether that aspect uses
 * a custom setting. The constructor sets every flag to false, so a new instance starts with no
 * customization at all.
 */
namespace Display
{
    public class UseLineCustom
    {
        public bool m_bCustomCursor; //自定义游标
        public bool m_bCustomXScale; //自定义坐标
        public bool m_bCustomYScale; //自定义坐标

        public bool m_bCustomStat; //自定义统计值

        public bool m_bCustomPeakList; //自定义峰值点号

        public bool m_bCustomValleyList; //自定义谷值点号

        public bool m_bCustomDigits;

        public bool m_bCustomXType; //自定义类型
        public bool m_bCustomYType; //自定义类型
        public bool m_bCustomCalXType; //自定义类型
        public bool m_bCustomFzList; //自定义方波list

        /// <summary>
        /// Every flag is set to false here, so a newly created instance opts into none of the
        /// custom settings.
        /// </summary>
        public UseLineCustom()
        {
            m_bCustomCursor = false; //自定义游标
            m_bCustomXScale = false; //自定义坐标
            m_bCustomYScale = false; //自定义坐标

            m_bCustomStat = false; //自定义统计值

            m_bCustomPeakList = false; //自定义峰值点号

            m_bCustomValleyList = false; //自定义谷值点号

            m_bCustomDigits = false;

            m_bCustomXType = false; //X轴自定义类型
            m_bCustomYType = false; //Y轴自定义类型
            m_bCustomCalXType = false; //校正X轴自定义类型
            m_bCustomFzList = false; //自定义方波list
        }
    }

}
