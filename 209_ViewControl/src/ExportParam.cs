/*
 * Holds the settings for one export: where the data starts in seconds, how many values to take, a
 * result text, the number of decimal places to show, and whether Excel output puts channels in
 * rows. The constructor sets the defaults: zero start, zero count, an empty result, three decimal
 * places and channels not in rows. The two field-backed properties and the auto-properties only
 * store values; none of the setters shown here raises a change notification.
 */
using ObdeVio;

namespace ViewControl
{
    public class ExportParam : NotifyPropertyChanged
    {
        #region 公共属性变量

        /// <summary>
        /// 数据的起始位置(秒)
        /// </summary>
        private int m_StartIndex;
        public int StartIndex
        {
            get { return m_StartIndex; }
            set { m_StartIndex = value; }
        }

        /// <summary>
        /// 数据个数
        /// </summary>
        private int m_ValuesCount;
        public int ValuesCount
        {
            get { return m_ValuesCount; }
            set { m_ValuesCount = value; }
        }
        /// <summary>
        /// 输出结果信息
        /// </summary>
        public string OutputResult
        {
            get;
            set;
        }

        /// <summary>
        /// 输出结果显示精度（0.小数点后位数）
        /// </summary>
        public int DigitalCount
        {
            get;
            set;
        }

        /// <summary>
        /// Excel中通道数据按行输出
        /// </summary>
        public bool IsExcelChannelsIntoRows
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// 构造函数，初始化默认参数
        /// </summary>
        public ExportParam()
        {
            this.m_ValuesCount = 0;
            this.m_StartIndex = 0;
            this.OutputResult = "";
            this.DigitalCount = 3;
            this.IsExcelChannelsIntoRows = false;
        }
    }
}
