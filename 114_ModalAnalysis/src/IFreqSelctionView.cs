/*
 * Contract for a chart view that loads curve arrays, draws chosen items, raises Selected with an
 * index, undoes single selections, and holds sum and pen settings.
 */
using System;
using Display;
using System.Windows.Media;

namespace ModalAnalysis
{
    interface IFreqSelctionView
    {
        /// <summary>
        /// 绘制数据
        /// </summary>
        bool InitCurvesData(int count, double[] x, double[] y, double[] sum, int[] selection = null);
        bool DrawCurves(int[] drawingItems);

        event Action<int> Selected;

        void UnSelect(int index);
        bool SUM { get; set; }
        Pen[] DrawingPens { get; set; }
    }
}
