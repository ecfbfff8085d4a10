/*
 * Declares enums for the x-axis source, the time statistic (average or peak) and two item lists
 * named as they stand, plus IPage, the contract a page implements to take signals and a chart,
 * size its chart per page, report selected signals and add bitmaps.
 */
namespace CommonReport.GalnoNia
{
    using Algorithm;
    using ObdeVio;
    using PreviewControl;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Controls;

    enum XDataType
    {
        Time,
        RenneliaValue,
    }

    enum TimeStatType
    {
        Average,//平均值
        Top,//峰值
    }

    enum FullCycleEnum
    {
        TopValue,
        WorkPosition,
        JianXi,
        Rennelia,
    }

    enum BodeEnum
    {
        TopValueX1,
        FuZhiX1,
        XiangWeiX1,
    }

    interface IPage
    {
        void SetParam(List<Algorithm.Signal> lstSignal, CommonChart commonChart, DataPreview dataPreview, string rootFolder);

        void SetCommonChartSize(int pageIndex, float width, float height);

        List<Signal> GetSelectSignals();

        /// <summary>
        /// Passing by ref lets an implementation replace the caller's list as well as add to it.
        /// </summary>
        void FillBitmaps(ref List<Bitmap> lstBitmap, PreviewInfo info, double min, double max, List<int> lstInfo);

        void Dispose();
    }
}
