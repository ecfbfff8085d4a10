/*
 * Implements a user control for a test analysis panel: the user picks a trial type, two signal
 * channels and section dimensions, and the control computes a curve and result values from the
 * recorded data. When the control loads, SetDisplay caches the localized texts, the signal lists
 * are filled, and LoadChannels sets the layout for the current trial type and rebuilds the
 * parameter inputs through FaceType_Changed. Clicking calculate runs ReadChannelData, checks the X
 * range, then ReLoadLine builds and draws the points and UpdateResult fills the result list.
 * _trialInfo is the DataContext and holds the inputs and results, and m_AllPoints and
 * m_SelectedPoints are later read by SaveExcel for export. Project and IMainController must be set
 * before the control loads, and m_DataPreView must be set before any calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Algorithm;
using QUANOFEN;
using ObdeVio;
using Display;
using FenbeVel;
using Microsoft.Win32;

namespace ViewControl.Views
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// Queried on load for the active run signals offered in both channel combo boxes.
        /// </summary>
        public Algorithm.IProject Project { get; set; }
        /// <summary>
        /// Used to show and hide a tip while drawing and exporting.
        /// </summary>
        public Common.IMainController IMainController { get; set; }

        /// <summary>
        /// Supplies the time window that ReadChannelData reads; it must be assigned before
        /// calculating.
        /// </summary>
        public IDataPreview m_DataPreView = null;
        /// <summary>
        /// Number of decimal places used to round the elasticity and yield results shown in the
        /// list.
        /// </summary>
        private int m_DigitalCount = 4;

        /// <summary>
        /// Rows shown in icResults; UpdateResult clears and refills this same list instance.
        /// </summary>
        List<TitleValue> _results = new List<TitleValue>();
        private List<Algorithm.Signal> _loadSignals = new List<Algorithm.Signal>();
        private List<Algorithm.Signal> _changeSignals = new List<Algorithm.Signal>();

        /// <summary>
        /// Both channel arrays are replaced by each ReadChannelData call and index-aligned with
        /// each other; _tempValues is the extra ref buffer filled by the channel reads and later
        /// read by SaveExcel.
        /// </summary>
        float[] m_SecondChannelData = null, m_FirstChannelData = null, _tempValues = null;
        /// <summary>
        /// X is the second-channel value, Y the CalStress output and Z the CalResultValue output,
        /// one per kept sample, sorted by X after ReLoadLine.
        /// </summary>
        List<System.Windows.Media.Media3D.Point3D> _viewPoints = new List<System.Windows.Media.Media3D.Point3D>();
        TrialInfo _trialInfo = new TrialInfo();
        Helper _helper = new Helper();
        Calibration _calibration = new Calibration();

        /// <summary>
        /// Parameter labels from consecutive text ids; code indexes 0 through 13, so all fourteen
        /// entries SetDisplay adds are needed.
        /// </summary>
        List<string> _lParamStr = new List<string>();
        string _lLoad = null,  _lChange = null, _lStress = null, _lVChange = null, _lHChange = null, _lBSB = null;
        string _lElasticity = null, _lSuccumb = null, _lMax = null;
        /// <summary>
        /// Face type names split on ';'; the position of each name becomes the SectionTypes value
        /// in FaceType_Changed.
        /// </summary>
        string[] _pullFaceTypes = null, _bendFaceTypes = null;

        /// <summary>
        /// Every plotted point, with a DataPointTag holding its original sample index and its Z
        /// result; m_SelectedPoints is the subset inside the X range.
        /// </summary>
        List<DataPoint> m_AllPoints = new List<DataPoint>();
        List<DataPoint> m_SelectedPoints = new List<DataPoint>();

        public MainPanel()
        {
            InitializeComponent();
            // Signal lists and channel layout wait for Loaded, because Project is assigned after
            // construction.
            this.Loaded += new RoutedEventHandler(MainPanel_Loaded);
            xyView.XYLineType = XYLineType.Both;
            // Rebuilds the section parameter inputs whenever the face type changes; LoadChannels
            // also calls the handler directly with null arguments.
            cmbFaceTypes.SelectionChanged += new SelectionChangedEventHandler(FaceType_Changed);
        }       
        private void MainPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Texts must be cached first, because LoadChannels and FaceType_Changed build labels
            // from them.
            SetDisplay();

            // Fills each list by ref; the lists are then bound as combo box item sources.
            Project.FindActiveRunSignal(MaterialDefine.LoadTypeIDs, ref _loadSignals, true, false);
            Project.FindActiveRunSignal(MaterialDefine.LoadTypeIDs, ref _changeSignals, true, false);

            cmbFirstSignals.ItemsSource = _loadSignals;
            cmbSecondSignals.ItemsSource = _changeSignals;
            // Binding the whole panel to _trialInfo lets bound controls and ParamItems write
            // straight into it.
            DataContext = _trialInfo;

            LoadChannels(_trialInfo.TrialType);
        }
        /// <summary>
        /// Caches localized labels by text id so the UI and chart builders can compose strings
        /// without repeated lookups.
        /// </summary>
        private void SetDisplay()
        {
            _lLoad = ObdeVio.MultiLanguage.GetText(5107);
            _lChange = ObdeVio.MultiLanguage.GetText(5108);
            _lStress = ObdeVio.MultiLanguage.GetText(5109);
            _lVChange = ObdeVio.MultiLanguage.GetText(5110);
            _lHChange = ObdeVio.MultiLanguage.GetText(5111);
            _lBSB = ObdeVio.MultiLanguage.GetText(5130);
            _lElasticity = ObdeVio.MultiLanguage.GetText(5131);
            _lSuccumb = ObdeVio.MultiLanguage.GetText(5132);
            _lMax = ObdeVio.MultiLanguage.GetText(5133);
            _pullFaceTypes = ObdeVio.MultiLanguage.GetText(5114).Split(';');
            _bendFaceTypes = ObdeVio.MultiLanguage.GetText(5115).Split(';');
            for (int i = 5116; i < 5130; i++)
            {
                _lParamStr.Add(ObdeVio.MultiLanguage.GetText(i));
            }
        }
        /// <summary>
        /// Picks the chart axis captions from the trial type: BSB plots the vertical change against
        /// the horizontal change, and every other known type plots stress against change; unknown
        /// types leave both captions empty.
        /// </summary>
        private void GetChartUnit(out string XAxieText, out string YAxieText)
        {
            XAxieText = "";
            YAxieText = "";

            switch (_trialInfo.TrialType)
            {
                case TrialType.Elas:
                    XAxieText = _lChange + "(με)";
                    YAxieText = _lStress + "(Mpa)";
                    break;
                case TrialType.Press:
                    XAxieText = _lChange + "(με)";
                    YAxieText = _lStress + "(Mpa)";
                    break;
                case TrialType.Pull:
                    XAxieText = _lChange + "(με)";
                    YAxieText = _lStress + "(Mpa)";
                    break;
                case TrialType.Bend:
                    XAxieText = _lChange + "(με)";
                    YAxieText = _lStress + "(Mpa)";
                    break;
                case TrialType.BSB:
                    XAxieText = _lHChange + "(με)";
                    YAxieText = _lVChange + "(με)";
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Resets the shared layout to its default first and then changes only what the given trial
        /// type needs, so switching types does not keep visibility settings from the type shown
        /// before.
        /// </summary>
        private void LoadChannels(TrialType type)
        {
            cmbSecondSignals.ItemsSource = _changeSignals;
            tbFirstSignal.Text = _lLoad;
            tbSecondSignal.Text = _lChange;
            stkpRange.Visibility = System.Windows.Visibility.Visible;
            imgCutline1.Visibility = System.Windows.Visibility.Collapsed;
            uGridParameters.Visibility = System.Windows.Visibility.Visible;
            bdAbs.Visibility = System.Windows.Visibility.Collapsed;

            switch (type)
            {
                case TrialType.Bend:
                    cmbFirstSignals.ItemsSource = _loadSignals;
                    // Bend, Press and Pull restore the face type from _trialInfo.SectionType;
                    // setting SelectedIndex can also raise FaceType_Changed through the event.
                    cmbFaceTypes.ItemsSource = _bendFaceTypes;

                    imgCutline0.Fill = this.Resources["IconBend"] as ImageBrush;
                    cmbFaceTypes.SelectedIndex = (int)_trialInfo.SectionType;
                    runResultName.Text = _lStress;
                    break;
                case TrialType.Elas:
                    cmbFirstSignals.ItemsSource = _loadSignals;

                    imgCutline0.Fill = this.Resources["IconElasticity"] as ImageBrush;
                    runResultName.Text = _lElasticity;
                    tbDivisor.Text = _lLoad;
                    tbDivisored.Text = string.Format("{0}×{1}", _lParamStr[13], _lChange);
                    // Elas puts one zero-valued placeholder row into _results before any
                    // calculation.
                    _results.Add(new TitleValue() { Title = _lElasticity, Value = 0.0f });
                    break;
                case TrialType.BSB:
                    // BSB uses change signals for both channels and hides the range panel, and
                    // both channels are labelled as changes.
                    cmbFirstSignals.ItemsSource = _changeSignals;
                    stkpRange.Visibility = System.Windows.Visibility.Collapsed;

                    imgCutline0.Fill = this.Resources["IconBosongbi"] as ImageBrush;
                    runResultName.Text = _lBSB;

                    tbFirstSignal.Text = tbDivisor.Text = _lHChange;
                    tbSecondSignal.Text = tbDivisored.Text = _lVChange;
                    bdAbs.Visibility = System.Windows.Visibility.Visible;
                    break;
                case TrialType.Press:
                    cmbFirstSignals.ItemsSource = _loadSignals;
                    cmbFaceTypes.ItemsSource = _pullFaceTypes;

                    imgCutline0.Fill = this.Resources["IconRectanglePress"] as ImageBrush;
                    cmbFaceTypes.SelectedIndex = (int)_trialInfo.SectionType;
                    runResultName.Text = _lStress;
                    break;
                case TrialType.Pull:
                    cmbFirstSignals.ItemsSource = _loadSignals;
                    cmbFaceTypes.ItemsSource = _pullFaceTypes;

                    imgCutline0.Fill = this.Resources["IconRectanglePull"] as ImageBrush;
                    cmbFaceTypes.SelectedIndex = (int)_trialInfo.SectionType;
                    runResultName.Text = _lStress;
                    break;
                default:
                    break;
            }
            // Called explicitly so the parameter grid is rebuilt even when the selected index did
            // not change and no event was raised.
            FaceType_Changed(null, null);

            // Reselects the saved channel when there is one, otherwise the first item, which sets
            // no item if the list is empty.
            if (_trialInfo.ChannelFirst != null)
                cmbFirstSignals.SelectedItem = _trialInfo.ChannelFirst;
            else
                cmbFirstSignals.SelectedIndex = 0;
            if (_trialInfo.ChannelSecond != null)
                cmbSecondSignals.SelectedItem = _trialInfo.ChannelSecond;
            else
                cmbSecondSignals.SelectedIndex = 0;
            string xAxie, yAxie;
            GetChartUnit(out xAxie, out yAxie);
            xyView.XAxieText = xAxie;
            xyView.YAxieText = yAxie;
        }
        /// <summary>
        /// Rebuilds uGridParameters from scratch: the selected face index becomes
        /// _trialInfo.SectionType, and each section shape adds ParamItems bound by property name to
        /// _trialInfo, plus the formula text in tbDivisor and tbDivisored.
        /// </summary>
        private void FaceType_Changed(object sender, SelectionChangedEventArgs e)
        {
            imgCutline1.Visibility = System.Windows.Visibility.Visible;

            int index = cmbFaceTypes.SelectedIndex;
            _trialInfo.SectionType = (SectionTypes)index;
            uGridParameters.Children.Clear();

            TrialType type = _trialInfo.TrialType;
            // Elas shows only the sectional area input and BSB shows no inputs; neither uses face
            // types.
            if (type != TrialType.Pull && type != TrialType.Press && type != TrialType.Bend)
            {
                if (type == TrialType.Elas)
                    uGridParameters.Children.Add(sectionAreaPanel);
                return;
            }

            // The face type selector stays first in the grid, ahead of the shape-specific inputs.
            uGridParameters.Children.Add(stkpTypes);
            switch (index)
            {
                // Index 0 is a rectangle: Bend needs height, width and span, while Press and Pull
                // need only the two side lengths.
                case 0:
                    imgCutline1.Fill = this.Resources["IconRectangle"] as ImageBrush;
                    switch (type)
                    {
                        case TrialType.Bend:
                            uGridParameters.Children.Add(new ParamItem(_lParamStr[5] + "(h)", "mm", _trialInfo, "Length", null));
                            uGridParameters.Children.Add(new ParamItem(_lParamStr[6] + "(b)", "mm", _trialInfo, "Width", null));
                            uGridParameters.Children.Add(new ParamItem(_lParamStr[3] + "(l)", "mm", _trialInfo, "SpanValue", null));
                            tbDivisor.Text = string.Format("6×{0}×{1}", _lLoad, _lParamStr[3]);
                            tbDivisored.Text = string.Format("{0}×{1}²", _lParamStr[6], _lParamStr[5]);
                            break;
                        case TrialType.Press:
                        case TrialType.Pull:
                            uGridParameters.Children.Add(new ParamItem(_lParamStr[0] + "(a)", "mm", _trialInfo, "Length", null));
                            uGridParameters.Children.Add(new ParamItem(_lParamStr[1] + "(b)", "mm", _trialInfo, "Width", null));
                            tbDivisor.Text = _lLoad;
                            tbDivisored.Text = string.Format("{0}×{1}", _lParamStr[0], _lParamStr[1]);
                            break;
                        default:
                            break;
                    }
                    break;
                // Index 1 is a solid circle: Pull and Press need only the diameter, and Bend also
                // needs the span.
                case 1:
                    imgCutline1.Fill = this.Resources["IconCircle"] as ImageBrush;
                    switch (type)
                    {
                        case TrialType.Pull:
                            uGridParameters.Children.Add(new ParamItem(_lParamStr[2] + "(D)", "mm", _trialInfo, "Diameter", null));
                            tbDivisor.Text = "4 × " + _lLoad;
                            tbDivisored.Text = string.Format("π  × {0}²", _lParamStr[2]);
                            break;
                        case TrialType.Press:
                            uGridParameters.Children.Add(new ParamItem(_lParamStr[2] + "(D)", "mm", _trialInfo, "Diameter", null));
                            tbDivisor.Text = "4 ×" + _lLoad;
                            tbDivisored.Text = string.Format("π×{0}²", _lParamStr[2]);
                            break;
                        case TrialType.Bend:
                            uGridParameters.Children.Add(new ParamItem(_lParamStr[4] + "(D)", "mm", _trialInfo, "Diameter", null));
                            uGridParameters.Children.Add(new ParamItem(_lParamStr[3] + "(l)", "mm", _trialInfo, "SpanValue", null));
                            tbDivisor.Text = string.Format("32 ×{0}× {1}", _lLoad, _lParamStr[3]);
                            tbDivisored.Text = string.Format("π ×{0}³", _lParamStr[4]);
                            break;
                        default:
                            break;
                    }
                    break;
                // Indices 2 and 3 add the same inputs whatever the trial type; index 2 is a hollow
                // circle with outer and inner diameters and a span.
                case 2:
                    imgCutline1.Fill = this.Resources["IconHollowCircle"] as ImageBrush;

                    uGridParameters.Children.Add(new ParamItem(_lParamStr[7] + "(D)", "mm", _trialInfo, "Diameter", null));
                    uGridParameters.Children.Add(new ParamItem(_lParamStr[8] + "(d)", "mm", _trialInfo, "HollowDiameter", null));
                    uGridParameters.Children.Add(new ParamItem(_lParamStr[3] + "(l)", "mm", _trialInfo, "SpanValue", null));
                    tbDivisor.Text = string.Format("32 ×{0}×{1}", _lLoad, _lParamStr[3]);
                    tbDivisored.Text = string.Format("π×{0}³(1-{1}²×{1}²)", _lParamStr[7], _lParamStr[8]);
                    break;
                // Index 3 is a hollow rectangle; its two outer ParamItems get "0" as the last
                // argument, unlike every other item.
                case 3:
                    imgCutline1.Fill = this.Resources["IconHollowRectangle"] as ImageBrush;

                    uGridParameters.Children.Add(new ParamItem(_lParamStr[9] + "(h", "mm", _trialInfo, "Length", "0"));
                    uGridParameters.Children.Add(new ParamItem(_lParamStr[10] + "(b", "mm", _trialInfo, "Width", "0"));
                    uGridParameters.Children.Add(new ParamItem(_lParamStr[11] + "(h)", "mm", _trialInfo, "HollowLength", null));
                    uGridParameters.Children.Add(new ParamItem(_lParamStr[12] + "(b)", "mm", _trialInfo, "HollowWidth", null));
                    uGridParameters.Children.Add(new ParamItem(_lParamStr[3] + "(l)", "mm", _trialInfo, "SpanValue", null));

                    tbDivisor.Text = string.Format("6 × {0} × {1} × {2}", _lLoad, _lParamStr[3], _lParamStr[9]);
                    tbDivisored.Text = string.Format("{0}×{1}³ -{2}×{3}³", _lParamStr[10], _lParamStr[9], _lParamStr[12], _lParamStr[11]);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Public entry for switching the trial type: the name and type are stored at once, and the
        /// layout is rebuilt only if the control is already loaded, since the Loaded handler calls
        /// LoadChannels itself.
        /// </summary>
        public void ChangedTrialType(KeyValuePair<TrialType, string> kv)
        {
            runTrialName.Text = kv.Value;
            _trialInfo.TrialType = kv.Key;

            if (this.IsLoaded)
               LoadChannels(kv.Key);
        }
        /// <summary>
        /// Turns the two channel arrays into sorted chart points, keeps those inside the X range as
        /// the selection, draws both sets and refreshes the results.
        /// </summary>
        private void ReLoadLine()
        {
            _viewPoints.Clear();
            if (m_SecondChannelData == null || m_SecondChannelData.Length == 0)
                return;
            List<SortXValue> sortValues = new List<SortXValue>();
            // For Elas and BSB, samples whose second-channel value is exactly zero are dropped, so
            // the point list can be shorter than the arrays.
            bool skipZero = _trialInfo.TrialType == TrialType.Elas || _trialInfo.TrialType == TrialType.BSB;
            for (int i = 0; i < m_SecondChannelData.Length; i++)
            {
                if (skipZero && m_SecondChannelData[i] == 0)
                    continue;

                // Both inputs are rounded to 3 decimals before the stress and result calculations,
                // e.g. 12.34567 becomes 12.346.
                float value1 = ObdeVio.ExtFun.Round(m_FirstChannelData[i], 3);
                float value2 = ObdeVio.ExtFun.Round(m_SecondChannelData[i], 3);

                System.Windows.Media.Media3D.Point3D point = new System.Windows.Media.Media3D.Point3D();
                point.X = ObdeVio.ExtFun.ToDouble(value2.ToString());
                float stress = _helper.CalStress(_trialInfo, value1);
                point.Y = ObdeVio.ExtFun.ToDouble(stress.ToString());
                float result = _helper.CalResultValue(_trialInfo, value1, value2);
                point.Z = ObdeVio.ExtFun.Round(ObdeVio.ExtFun.ToDouble(result.ToString()), 3);

                _viewPoints.Add(point);
                // Records each point's original sample index so it can still be found after
                // sorting by X.
                sortValues.Add(new SortXValue() { m_X = point.X, m_Index = i });
            }
            // Both lists are sorted by the same X values in the same insertion order, and LINQ
            // OrderBy is stable, so position i of each list still refers to the same sample.
            _viewPoints = _viewPoints.OrderBy<System.Windows.Media.Media3D.Point3D, double>(F => F.X).ToList();
            sortValues = sortValues.OrderBy<SortXValue, double>(F => F.m_X).ToList();

            float minX = (float)_trialInfo.StartChange;
            float maxX = (float)_trialInfo.EndChange;

            System.Windows.Media.Media3D.Point3D firstPoint = _viewPoints.First();
            System.Windows.Media.Media3D.Point3D lastPoint = _viewPoints.Last();

            m_AllPoints.Clear();
            m_SelectedPoints.Clear();

            // The first and last points are added outside the loop; the loop covers only the inner
            // positions.
            m_AllPoints.Add(new DataPoint()
            {
                Point = new System.Windows.Point(firstPoint.X, firstPoint.Y),
                Tag = new DataPointTag(sortValues[0].m_Index, firstPoint.Z)
            });
            for (int i = 1; i < _viewPoints.Count - 1; i++)
            {
                System.Windows.Point nowpoint = new System.Windows.Point(_viewPoints[i].X, _viewPoints[i].Y);

                m_AllPoints.Add(new DataPoint()
                {
                    Point = nowpoint,
                    Tag = new DataPointTag(sortValues[i].m_Index, _viewPoints[i].Z)
                });
            }
            m_AllPoints.Add(new DataPoint()
            {
                Point = new System.Windows.Point(lastPoint.X, lastPoint.Y),
                Tag = new DataPointTag(sortValues[sortValues.Count - 1].m_Index, lastPoint.Z)
            });

            // Inclusive range test, e.g. with StartChange 0 and EndChange 500, points at X 0 and X
            // 500 are both selected.
            m_SelectedPoints = m_AllPoints.FindAll(F => F.Point.X >= minX && F.Point.X <= maxX);

            float[] allXValues = m_AllPoints.Select(s => (float)s.Point.X).ToArray();
            float[] allYValues = m_AllPoints.Select(s => (float)s.Point.Y).ToArray();
            float[] selectedXValues = m_SelectedPoints.Select(s => (float)s.Point.X).ToArray();
            float[] selectedYValues = m_SelectedPoints.Select(s => (float)s.Point.Y).ToArray();

            xyView.ClearLines();
            List<float[]> xValues = new List<float[]>();
            xValues.Add(allXValues);
            xValues.Add(selectedXValues);
            List<float[]> yValues = new List<float[]>();
            yValues.Add(allYValues);
            yValues.Add(selectedYValues);
            List<Brush> brushes = new List<Brush>();
            brushes.Add(Brushes.Blue);
            brushes.Add(Brushes.Red);

            // Any exception from drawing is swallowed; the finally block always hides the tip, and
            // the results are still updated afterwards.
            try
            {
                IMainController.ShowTip(ObdeVio.MultiLanguage.GetText(16248), false);
                xyView.AddLines(xValues, yValues, brushes, 2, 2);
            }
            catch (Exception)
            { }
            finally
            {
                IMainController.HideTip();
            }

            UpdateResult(m_SelectedPoints);
        }
        /// <summary>
        /// Fills _results and _trialInfo from the selected points for the current trial type; an
        /// empty or null selection returns at once and leaves the previous results on screen.
        /// </summary>
        private void UpdateResult(List<DataPoint> selectedPoints)
        {
            float a, b;

            if (selectedPoints == null || selectedPoints.Count == 0)
                return;
            float[] noteValue = selectedPoints.Select(s => (float)s.Point.X).ToArray();
            float[] chageValue = selectedPoints.Select(s => (float)s.Point.Y).ToArray();
            _results.Clear();

            switch (_trialInfo.TrialType)
            {
                case TrialType.Pull:
                case TrialType.Press:
                    {
                        // Selects from _viewPoints with the same range test as m_SelectedPoints,
                        // because the Z values kept there are used for the maximum load.
                        System.Windows.Media.Media3D.Point3D[] points_Max = _viewPoints.Where(F => F.X >= _trialInfo.StartChange && F.X <= _trialInfo.EndChange).ToArray();
                        _trialInfo.RMaxLoad = (float)points_Max.Max(F => Math.Abs(F.Z));
                        _trialInfo.RMaxStress = (float)selectedPoints.Max(F => Math.Abs((F.Point.Y)));
                        _trialInfo.RMaxChange = (float)selectedPoints.Max(F => Math.Abs(F.Point.X));

                        // Fits X (change) to Y (stress) by least squares; the a output times 1000
                        // is stored as elasticity, e.g. a = 0.2 gives 200, then rounded to
                        // m_DigitalCount places for display.
                        _calibration.LeastSquare(noteValue, chageValue, noteValue.Length, out a, out b);
                        _trialInfo.RElasticity = a * 1000;
                        // Yield is set equal to the maximum stress found in the range.
                        _trialInfo.RSuccumb = _trialInfo.RMaxStress;

                        _results.Add(new TitleValue() { Title = _lMax + _lLoad, Value = _trialInfo.RMaxLoad, Unit = "N", IsBlockVisible = "Visible", IsBoxVisible = "Collapsed" });
                        _results.Add(new TitleValue() { Title = _lMax + _lStress, Value = _trialInfo.RMaxStress, Unit = "MPa", IsBlockVisible = "Visible", IsBoxVisible = "Collapsed" });
                        _results.Add(new TitleValue() { Title = _lElasticity, Value = Math.Round(_trialInfo.RElasticity, m_DigitalCount), Unit = "GPa", IsBlockVisible = "Collapsed", IsBoxVisible = "Visible" });
                        _results.Add(new TitleValue() { Title = _lMax + _lChange, Value = _trialInfo.RMaxChange, Unit = "με", IsBlockVisible = "Visible", IsBoxVisible = "Collapsed" });
                        _results.Add(new TitleValue() { Title = _lSuccumb, Value = Math.Round(_trialInfo.RSuccumb, m_DigitalCount), Unit = "MPa", IsBlockVisible = "Collapsed", IsBoxVisible = "Visible" });
                        break;
                    }
                case TrialType.BSB:
                    {
                        List<System.Windows.Media.Media3D.Point3D> points = _viewPoints.FindAll(F => F.X >= _trialInfo.StartChange && F.X <= _trialInfo.EndChange);
                        // The ratio is the mean Z over the range; Average throws if no point falls
                        // inside it.
                        _trialInfo.RBSB = (float)points.Average(F => F.Z);

                        _results.Add(new TitleValue() { Title = _lBSB, Value = _trialInfo.RBSB, Unit = "", IsBlockVisible = "Visible", IsBoxVisible = "Collapsed" });
                        break;
                    }
                case TrialType.Elas:
                    {
                        // Elas reports only the fitted elasticity, with no maximum values.
                        _calibration.LeastSquare(noteValue, chageValue, noteValue.Length, out a, out b);
                        _trialInfo.RElasticity = a * 1000;

                        _results.Add(new TitleValue() { Title = _lElasticity, Value = Math.Round(_trialInfo.RElasticity, m_DigitalCount), Unit = "GPa", IsBlockVisible = "Collapsed", IsBoxVisible = "Visible" });
                        break;
                    }
                // Bend reports the same values as Pull and Press except for the yield row.
                case TrialType.Bend:
                    {
                        System.Windows.Media.Media3D.Point3D[] points_Max = _viewPoints.Where(F => F.X >= _trialInfo.StartChange && F.X <= _trialInfo.EndChange).ToArray();
                        _trialInfo.RMaxLoad = (float)points_Max.Max(F => Math.Abs(F.Z));

                        _trialInfo.RMaxStress = (float)selectedPoints.Max(F => Math.Abs(F.Point.Y));
                        _trialInfo.RMaxChange = (float)selectedPoints.Max(F => Math.Abs(F.Point.X));

                        _calibration.LeastSquare(noteValue, chageValue, noteValue.Length, out a, out b);
                        _trialInfo.RElasticity = a * 1000;

                        _results.Add(new TitleValue() { Title = _lMax + _lLoad, Value = _trialInfo.RMaxLoad, Unit = "N", IsBlockVisible = "Visible", IsBoxVisible = "Collapsed" });
                        _results.Add(new TitleValue() { Title = _lMax + _lStress, Value = _trialInfo.RMaxStress, Unit = "MPa", IsBlockVisible = "Visible", IsBoxVisible = "Collapsed" });
                        _results.Add(new TitleValue() { Title = _lElasticity, Value = Math.Round(_trialInfo.RElasticity, m_DigitalCount), Unit = "GPa", IsBlockVisible = "Collapsed", IsBoxVisible = "Visible" });
                        _results.Add(new TitleValue() { Title = _lMax + _lChange, Value = _trialInfo.RMaxChange, Unit = "με", IsBlockVisible = "Visible", IsBoxVisible = "Collapsed" });
                        break;
                    }
                default:
                    break;
            }

            // Clearing ItemsSource first forces the view to refresh, because the same list
            // instance is assigned again.
            icResults.ItemsSource = null;
            icResults.ItemsSource = _results;
        }
        /// <summary>
        /// Reads both channels over the preview time window into the channel arrays and trims the
        /// longer one, so that both arrays end up the same length.
        /// </summary>
        private void ReadChannelData()
        {
            if (_trialInfo.ChannelFirst == null || _trialInfo.ChannelSecond == null)
                return;

            float signalFreq = _trialInfo.ChannelFirst.GetSampleFreq();
            PreviewInfo timeArea = m_DataPreView.GetTimeArea();
            double timeAreaBegin = timeArea.StartTime;
            double timeAreaEnd = timeArea.EndTime;
            // Times are turned into sample indices with the first channel's rate, e.g. 1000 Hz
            // from 2.0 s to 3.5 s gives begin 2000 and count ceil(1500)+1 = 1501.
            long indexBegin = (long)(timeAreaBegin * signalFreq);
            long indexCount = (long)Math.Ceiling(signalFreq * (timeAreaEnd - timeAreaBegin)) + 1;

            if (indexCount <= 0)
            {
                return;
            }
            // The read is capped at four million samples.
            if (indexCount > 4000000L)
            {
                indexCount = 4000000L;
            }

            // Cleared before reading so the ref arguments start empty and no earlier data is left
            // behind.
            m_FirstChannelData = null;
            m_SecondChannelData = null;

            // Both reads share _tempValues, so after both calls it holds what the first-channel
            // read left in it.
            long secondCount = _trialInfo.ChannelSecond.ReadSerialDataFromFile(0, indexBegin, indexCount, ref m_SecondChannelData, ref _tempValues, true);
            long firstCount = _trialInfo.ChannelFirst.ReadSerialDataFromFile(0, indexBegin, indexCount, ref m_FirstChannelData, ref _tempValues, true);

            // Keeps the shorter count, e.g. 1200 and 1501 leave both arrays with 1200 values.
            if (secondCount < firstCount)
            {
                float[] channelTempValues = new float[secondCount];
                Array.Copy(m_FirstChannelData, 0L, channelTempValues, 0L, secondCount);
                m_FirstChannelData = channelTempValues;
            }
            else if (secondCount > firstCount)
            {
                float[] channelTempValues = new float[firstCount];
                Array.Copy(m_SecondChannelData, 0L, channelTempValues, 0L, firstCount);
                m_SecondChannelData = channelTempValues;
            }
        }
        /// <summary>
        /// The numeric boxes write the range to _trialInfo straight away; btnCal_Click checks it
        /// before it is used.
        /// </summary>
        private void nbStart_ValueChanged(object sender, RoutedEventArgs e)
        {
            _trialInfo.StartChange = nbStart.Value;
        }
        private void nbEnd_ValueChanged(object sender, RoutedEventArgs e)
        {
            _trialInfo.EndChange = nbEnd.Value;
        }
        /// <summary>
        /// Only the header line's fill follows the style's title color.
        /// </summary>
        public void ResetStyle(StyleParamter param)
        {
            bdHLine.Fill = FenbeVel.ElriTix.GetColorBrush(param.ClrTitle);
        }

        /// <summary>
        /// Writes the full or selected point set to an Excel workbook with columns for time, Y, X
        /// and result. It returns an empty string when there is no data or no channel and also
        /// after writing, and returns a localized message only when the chosen set is empty.
        /// </summary>
        public string SaveExcel(string filePath, bool isSelctRange ,bool isRelative)
        {
            if (_tempValues == null || _tempValues.Length == 0)
                return "";
            if (_trialInfo.ChannelFirst == null)
                return "";

            string strUnitValue, strUnitChange;

            // The fourth column header is the result name, with a unit in parentheses only when
            // the unit is not empty.
            switch (_trialInfo.TrialType)
            {
                case TrialType.Pull:
                case TrialType.Press:
                case TrialType.Bend:
                    strUnitValue = ObdeVio.MultiLanguage.GetText(5139);
                    strUnitChange = "N";
                    break;
                case TrialType.Elas:
                    strUnitValue = ObdeVio.MultiLanguage.GetText(5131);
                    strUnitChange = "GPa";
                    break;
                case TrialType.BSB:
                    strUnitValue = ObdeVio.MultiLanguage.GetText(5130);
                    strUnitChange = "";
                    break;
                default:
                    strUnitValue = "";
                    strUnitChange = "";
                    break;
            }
            string strValue = strUnitValue;

            if (!string.IsNullOrEmpty(strUnitChange))
                strValue += "(" + strUnitChange + ")";

            List<DataPoint> results;
            if (isSelctRange)
            {
                results = m_SelectedPoints;
            }
            else
            {
                results = m_AllPoints;
            }
            if (results.Count == 0)
                return ObdeVio.MultiLanguage.GetText(5140);

            // Errors while writing are swallowed, and the finally block always formats and closes
            // the workbook and hides the tip.
            try
            {
                IMainController.ShowTip(ObdeVio.MultiLanguage.GetText(3712), false);

                // Row 1 is the header row; the first header text depends on whether times are
                // relative or absolute.
                MSOffice.MSExcel.Create(false);
                if (isRelative)
                    MSOffice.MSExcel.SetCellValue(1, 1, ObdeVio.MultiLanguage.GetText(186));
                else
                    MSOffice.MSExcel.SetCellValue(1, 1, ObdeVio.MultiLanguage.GetText(187));

                MSOffice.MSExcel.SetCellValue(1, 2, xyView.YAxieText);
                MSOffice.MSExcel.SetCellValue(1, 3, xyView.XAxieText);
                MSOffice.MSExcel.SetCellValue(1, 4, strValue);

                long sampleBeginTime = _trialInfo.ChannelFirst.GetStartSampleTime(0);
                int timeDigital = Signal.GetXDigitalCount(_trialInfo.ChannelFirst);
                string timeFormatString = GetTimeFormatString(timeDigital);
                // Each point's tag leads back to its original sample index, so the matching
                // _tempValues entry gives that row's time.
                for (int k = 0; k < results.Count; k++)
                {
                    DataPoint item = results[k];
                    DataPointTag tag = item.Tag as DataPointTag;
                    if (_tempValues.Length < tag.m_Index)
                        break;
                    float temper = _tempValues[tag.m_Index];
                    string strValueOut;
                    // Relative output writes the raw value; absolute output passes it to
                    // GetValueTime with the channel start time and formats the result with
                    // GetTimeFormatString.
                    if (isRelative)
                    {
                        strValueOut = temper.ToString();
                    }
                    else
                    {
                        int valueIndex;
                        strValueOut = _trialInfo.ChannelFirst.GetValueTime(sampleBeginTime, (double)temper, 0, out valueIndex, 0L).ToString(timeFormatString);
                    }

                    // The leading apostrophe makes Excel keep the time as text instead of
                    // converting it.
                    MSOffice.MSExcel.SetCellValue(2 + k, 1, "'" + strValueOut);
                    MSOffice.MSExcel.SetCellValue(2 + k, 2, item.Point.Y.ToString());
                    MSOffice.MSExcel.SetCellValue(2 + k, 3, item.Point.X.ToString());
                    MSOffice.MSExcel.SetCellValue(2 + k, 4, tag.m_Result.ToString());
                }
                MSOffice.MSExcel.Save(filePath, true);

            }
            catch
            { }
            finally
            {
                MSOffice.MSExcel.Format();
                MSOffice.MSExcel.Close();
                IMainController.HideTip();
            }
            return "";
        }
        /// <summary>
        /// Builds a date-time format whose fraction digits follow the channel's digit count,
        /// clamped to one to three: 0 or 1 gives ".f", 2 gives ".ff", and 3 or more gives ".fff".
        /// </summary>
        private string GetTimeFormatString(int timeDigital)
        {
            const string tip1 = "yyyy-MM-dd HH:mm:ss.f";

            string timeFormatString = tip1;
            if (timeDigital < 2)
                return timeFormatString;
            if (timeDigital >= 3)
                timeDigital = 3;
            int cntDebug = 2;
            while (cntDebug <= timeDigital)
            {
                timeFormatString += "f";
                ++cntDebug;
            }
            return timeFormatString;
        }
        /// <summary>
        /// Stores a new sectional area only when the text parses as a positive float that differs
        /// from the current value; empty, invalid or non-positive input is ignored without any
        /// message.
        /// </summary>
        private void nbSectionArea_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(nbSectionArea.Text))
                return;
            float result;
            if (!float.TryParse(nbSectionArea.Text, out result))
                return;
            if (result <= 0)
                return;
            if (_trialInfo.SectionalArea == result)
                return;
            _trialInfo.SectionalArea = result;
        }
        /// <summary>
        /// Enter applies the area in the same way as leaving the box.
        /// </summary>
        private void nbSectionArea_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
                nbSectionArea_LostFocus(null, null);
        }
        /// <summary>
        /// Runs a full calculation: reads the data, checks that both arrays are non-empty and of
        /// equal length, sets or validates the X range, then redraws and recomputes.
        /// </summary>
        private void btnCal_Click(object sender, RoutedEventArgs e)
        {
            ReadChannelData();

            if (m_FirstChannelData == null || m_FirstChannelData.Length == 0)
                return;
            if (m_SecondChannelData == null || m_SecondChannelData.Length != m_FirstChannelData.Length)
                return;

            // The range limits come from the second channel rounded to 3 decimals, e.g. values
            // from -12.3456 to 850.0004 give -12.346 and 850.
            float max = m_SecondChannelData.Max();
            double cropEnd = ObdeVio.ExtFun.Round(ObdeVio.ExtFun.ToDouble(max.ToString()), 3);
            float minValue = m_SecondChannelData.Min();
            double min = ObdeVio.ExtFun.Round(ObdeVio.ExtFun.ToDouble(minValue.ToString()), 3);

            // With a custom range checked, the user's start and end must be in order and inside
            // the data limits, otherwise a warning is shown and nothing is recalculated; without
            // it, the whole data range is used.
            if (cbRange.IsChecked.Value)
            {
                if (nbEnd.Value < nbStart.Value)
                {
                    FenbeVel.WpfUtil.WinMsgBox(18535, DHMsgBoxIcon.Warning);
                    return;
                }
                if (nbStart.Value < min)
                {
                    FenbeVel.WpfUtil.WinMsgBox(string.Format(ObdeVio.MultiLanguage.GetText(18514), min), DHMsgBoxIcon.Warning);
                    return;
                }
                if (nbEnd.Value > cropEnd)
                {
                    FenbeVel.WpfUtil.WinMsgBox(string.Format(ObdeVio.MultiLanguage.GetText(18513), cropEnd), DHMsgBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                _trialInfo.StartChange = min;
                _trialInfo.EndChange = cropEnd;
            }

            ReLoadLine();
        }
    }
}
