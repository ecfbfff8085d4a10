namespace CommonReport.Lorravio
{
    using Display;

    /// <summary>
    /// Report chart whose only change from LorravioChart is creating a histogram module.
    /// </summary>
    public class HistogramChart : LorravioChart
    {

        #region 构造函数

        public HistogramChart(LorravioChartType lorravioChartType)
            : base(lorravioChartType)
        {

        }

        #endregion


        #region 设置initailizationParameter
        protected override ICreateModule CreateBaseModule()
        {
            return new HistogramCreateModule();
        }
        #endregion

    }
}
