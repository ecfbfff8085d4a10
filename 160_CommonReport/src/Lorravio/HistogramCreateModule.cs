/*
 * Configures a creation module for histogram lines by installing the histogram draw-line builder
 * and the common pickup-precision builder.
 */
namespace CommonReport.Lorravio
{
    using Display;

    /// <summary>
    /// 创建直方条使用的创建类
    /// </summary>
    class HistogramCreateModule : CreateCommonModule
    {
        /// <summary>
        /// 构造
        /// </summary>
        public HistogramCreateModule()
        {
            this.m_DrawLineBuilder = new CreateDrawLine_Histogram_Builder();
            this.m_PickupPrecBuilder = new CreateLorravioPickupPrec_Common_Builder();
        }
    }
}
