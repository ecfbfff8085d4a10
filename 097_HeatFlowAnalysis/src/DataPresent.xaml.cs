/*
 * Displays calculation results as lines on an XY chart, picked through three combo boxes: line
 * type, coordinate type and point position. The line-type index selects a result list from
 * DataCal, and the point-position list is rebuilt from that list's entries. Any selection change
 * ends in ReSetChartLines, which fetches the list again, turns it into named point series via
 * HFGlobal.GetXYData and draws one chart line per series. Init must run once the control is shown
 * so that the combos are filled and the handlers are attached.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace HeatFlowAnalysis
{
    public partial class DataPresent : UserControl
    {
        public DataPresent()
        {
            InitializeComponent();
        }

        public void Init()
        {
            // Handlers are detached first so the manual refresh below cannot trigger extra
            // redraws, and a second Init call does not subscribe them twice.
            RemoveEvent();
            // Both arguments are ignored by the handler, so passing null works as a direct refresh
            // of the position list and the chart.
            comBoLineType_SelectionChanged(null, null);
            AddEvent();
        }

        private void RemoveEvent()
        {
            comBoCoordiType.SelectionChanged -= comBoCoordiType_SelectionChanged;
            comBoLineType.SelectionChanged -= comBoLineType_SelectionChanged;
        }

        private void AddEvent()
        {
            comBoCoordiType.SelectionChanged += comBoCoordiType_SelectionChanged;
            comBoLineType.SelectionChanged += comBoLineType_SelectionChanged;
        }

        /// <summary>
        /// Collects distinct, non-empty m_PointPosition values in first-seen order; for example,
        /// positions "A", "B", "A" and "" yield ["A", "B"]. It then selects the first one, or none,
        /// and redraws once.
        /// </summary>
        private void comBoLineType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<MSOffice.CalcResult> results;
            string yUnit;
            GetCurrentResult(out results, out yUnit);
            List<string> positions = new List<string>();
            foreach (MSOffice.CalcResult result in results)
            {
                string position = result.m_PointPosition;
                if (!string.IsNullOrEmpty(position) && !positions.Contains(position))
                {
                    positions.Add(position);
                }
            }
            // Detached while ItemsSource and SelectedIndex change so the position handler does not
            // redraw mid-update; ReSetChartLines at the end does the single redraw.
            comBoPointPosition.SelectionChanged -= comBoPointPosition_SelectionChanged;
            comBoPointPosition.ItemsSource = positions;
            if (positions.Count > 0)
            {
                comBoPointPosition.SelectedIndex = 0;
            }
            else
            {
                comBoPointPosition.SelectedIndex = -1;
            }
            comBoPointPosition.SelectionChanged += comBoPointPosition_SelectionChanged;
            ReSetChartLines();
        }

        private void comBoCoordiType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ReSetChartLines();
        }

        private void comBoPointPosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ReSetChartLines();
        }

        /// <summary>
        /// Maps line-type index 0 or 1 to a DataCal result list and a y-axis label. Returns false
        /// when nothing is selected or the chosen list is empty; any other index leaves an empty
        /// list and an empty label.
        /// </summary>
        private bool GetCurrentResult(out List<MSOffice.CalcResult> lstCalResult, out string yUnit)
        {
            lstCalResult = new List<MSOffice.CalcResult>();
            yUnit = "";
            int lineType = comBoLineType.SelectedIndex;
            if (lineType == -1)
            {
                return false;
            }
            switch (lineType)
            {
                case 0:
                    lstCalResult = DataCal.TemResults;
                    yUnit = ObdeVio.MultiLanguage.GetText(18181);
                    break;
                case 1:
                    lstCalResult = DataCal.PressResults;
                    yUnit = ObdeVio.MultiLanguage.GetText(18182);
                    break;
            }
            return lstCalResult.Count > 0;
        }

        /// <summary>
        /// The chart is cleared before any check, so every early return leaves it empty. The
        /// coordinate combo's index is cast straight to CoordinateType, so the combo items must
        /// stay in the enum's order.
        /// </summary>
        private void ReSetChartLines()
        {
            dHXYChart.ClearLines();
            int coordinateIndex = comBoCoordiType.SelectedIndex;
            if (coordinateIndex == -1)
            {
                return;
            }
            List<MSOffice.CalcResult> results;
            string yUnit;
            bool hasResult = GetCurrentResult(out results, out yUnit);
            if (!hasResult)
            {
                return;
            }
            // The tip is shown while the series are built and hidden once the axes and no-data
            // text are set.
            HFGlobal.MainCtrl.ShowTip(ObdeVio.MultiLanguage.GetText(18195), false);
            string pointPosition = "";
            // With no position selected, an empty string is passed to GetXYData.
            if (comBoPointPosition.SelectedItem != null)
            {
                pointPosition = comBoPointPosition.SelectedItem.ToString();
            }
            CoordinateType coordinateType = (CoordinateType)coordinateIndex;
            Dictionary<string, List<PointAndColor>> xyData = HFGlobal.GetXYData(results, coordinateType, pointPosition);
            AddLines(xyData);
            bool isExistLine = xyData.Count > 0;
            dHXYChart.YAxieText = yUnit;
            dHXYChart.XAxieText = ObdeVio.MultiLanguage.GetText(18180);
            IstxtDataNullInfoVisible(isExistLine);
            HFGlobal.MainCtrl.HideTip();
        }

        /// <summary>
        /// Shows the no-data text only when GetXYData returned no series.
        /// </summary>
        private void IstxtDataNullInfoVisible(bool isExistLine)
        {
            if (isExistLine)
            {
                txtDataNullInfo.Visibility = Visibility.Collapsed;
                return;
            }
            txtDataNullInfo.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Each dictionary key becomes one chart line named by that key and colored from its first
        /// point. Empty lists are skipped, which also keeps the [0] lookup from failing.
        /// </summary>
        private void AddLines(Dictionary<string, List<PointAndColor>> temDicXY)
        {
            foreach (string name in temDicXY.Keys)
            {
                if (temDicXY[name].Count != 0)
                {
                    List<QUANOFEN.DataPoint> points = new List<QUANOFEN.DataPoint>();
                    foreach (PointAndColor item in temDicXY[name])
                    {
                        points.Add(new QUANOFEN.DataPoint { Point = new Point { X = item.m_XY.X, Y = item.m_XY.Y } });
                    }
                    QUANOFEN.View view = new QUANOFEN.View { SourceData = points, Color = temDicXY[name][0].color, NickName = name };
                    view.ViewType = (QUANOFEN.ViewType)1;
                    dHXYChart.AddLine(view);
                }
            }
        }

        /// <summary>
        /// Exports the chart control as a picture through the shared WPF utility.
        /// </summary>
        private void btnOutputToJPG_Click(object sender, RoutedEventArgs e)
        {
            FenbeVel.WpfUtil.ExportToPicture(dHXYChart, true, 1f, null);
        }

        private void btnOuputToExcel_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
