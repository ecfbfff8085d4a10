/*
 * Extends the serial model with a balance switch. When the switch is off, every Y value in the
 * table is shown as one fixed localized text instead of its number, and changing the switch forces
 * the next refresh to rebuild the rows.
 */
using System.Windows;
using ObdeVio;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 支持时间的串行数据模型类 
    /// </summary>
    class TimeSerialModel : SerialModel
    {
        // 用于显示左右有没有平衡点的文字
        private readonly string NoBalance;
        // 是否需要显示电平线
        private bool m_IsBalance;

        public TimeSerialModel(Signal signal, string runSerial, int digitalCount, PreviewInfo previewInfo,
            bool isRelative, bool isSFM, int rowCount, bool isStoreData, bool isValrolorCFileSignal, bool isBalance)
            : base(signal, runSerial, digitalCount, previewInfo, isRelative, isSFM, rowCount, isStoreData, isValrolorCFileSignal)
        {
            m_ModelType = ModelType.TimeSignalData;
            // The text is read once here into a read-only field.
            NoBalance = MultiLanguage.GetText(7336);
            m_IsBalance = isBalance;
        }
        /// <summary>
        /// 设置是否需要显示电平线
        /// </summary>
        /// <param name="isBalance"></param>
        public void SetBalance(bool isBalance)
        {
            // m_IsForce makes the next RefreshTableData skip the section comparison, so rows are
            // rebuilt with the new Y text even when the data has not changed.
            m_IsBalance = isBalance;
            // 强制刷新文本
            m_IsForce = true;
        }

        /// <summary>
        /// 获取Y轴的数据转成文本
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        protected override string GetYData(double val)
        {
            // Only when balance is on does the base class format the number.
            if (m_IsBalance)
            {
                return base.GetYData(val);
            }
            else
            {
                return NoBalance;
            }
        }

    }
}
