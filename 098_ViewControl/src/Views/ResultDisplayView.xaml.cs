/*
 * Runs the Hopkinson analysis on the model's three calculation waves and plots the results in five
 * charts: strain rate, strain, stress, stress against strain, and energy. The model's AnalysedData
 * event and the Loaded handler both call OnAnalysedData. It fills the per-method result arrays,
 * maps the model's calculation method to a row index cm, and then draws that row. GetOutputData
 * formats the same stored arrays as strings for export, so an analysis must have run first. A
 * double-click on a chart header switches between the normal grid and one enlarged chart.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ViewControl.Views
{
    /// <summary>
    /// ResultDisplayView.xaml 的交互逻辑
    /// </summary>
    public partial class ResultDisplayView : UserControl
    {
        #region ===============字段定义=================

        /// <summary>
        /// Row index 0, 1 or 2 chosen from the calculation method; every draw and export reads only
        /// this row of the three-row result arrays. If the method matches no case it keeps its
        /// previous value, initially 0.
        /// </summary>
        private int cm;

        private float[] xData;//x轴数据
        private float[] energyData;//能量曲线数据
        /// <summary>
        /// yblData, ybData and ylData each hold three rows indexed by cm, each as long as the
        /// model's shortest wave.
        /// </summary>
        private float[][] yblData;//应变率
        private float[][] ybData;//应变
        private float[][] ylData;//应力

        private HopkinsonModel hm;//主模型
        /// <summary>
        /// Created on the first analysis and reused by every later one.
        /// </summary>
        private Algorithm.Hopkinson ha;//算法
        //大曲线是否显示
        private bool m_IsBlow = false;

        #endregion

        #region ================构造函数=================

        /// <summary>
        /// The subscription keeps this view reachable from the model until Dispose removes it.
        /// </summary>
        public ResultDisplayView(HopkinsonModel hopkinsonModel)
        {
            InitializeComponent();

            hm = hopkinsonModel;
            hm.AnalysedData += OnAnalysedData;
        }

        private void OnAnalysedData()
        {
            // Without both the incident and the transmitted calculation signals no analysis runs,
            // and the charts keep whatever they last showed.
            if (hm.IncidentCalSignal == null || hm.PenetrableCalSignal == null)
            {
                return;
            }

            if (ha == null)
            {
                ha = new Algorithm.Hopkinson();
            }

            //准备输入信号数据
            float[][] waveData = hm.GetHopkinsonWaves();

            // The algorithm takes the sample frequency, the model's info and the three waves from
            // GetHopkinsonWaves, in index order 0, 1, 2.
            ha.DataAnalyse(hm.SampleFreq, hm.GetHopkinsonInfo(),
                waveData[0], waveData[1], waveData[2]);
            waveData = null;//清空waveData

            int i = 0;
            int gCount = 3;
            // The result buffers are allocated here and filled in place by ha, so each is sized
            // from the model's minimum wave length.
            yblData = new float[gCount][];
            ybData = new float[gCount][];
            ylData = new float[gCount][];
            long minLen = hm.GetMinWaveLength();
            energyData = new float[minLen];

            for (i = 0; i < gCount; i++)
            {
                yblData[i] = new float[minLen];
                ybData[i] = new float[minLen];
                ylData[i] = new float[minLen];
            }

            ha.GetAnalysedData(yblData, ybData, ylData);
            ha.GetEnergyData(energyData);
            xData = new float[minLen];
            ha.GetXData(xData);

            if (yblData == null ||
                ybData == null ||
                ylData == null ||
                xData == null)
            {
                return;
            }

            // Example: IncidenceTransmission gives cm = 1, so every chart and export uses row 1 of
            // each result set.
            switch (hm.CalculateMethod)
            {
                case CalculateMethod.IncidenceReflect:
                    cm = 0;
                    break;
                case CalculateMethod.IncidenceTransmission:
                    cm = 1;
                    break;
                case CalculateMethod.IncidenceReflectTransmission:
                    cm = 2;
                    break;
                default:
                    break;
            }

            DrawAnalysedData(xData, yblData, ybData, ylData, energyData);

        }

        /// <summary>
        /// Reruns the analysis each time the control loads, so the charts reflect the model's
        /// current signals.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            OnAnalysedData();
        }

        #endregion

        #region ================公共方法=================

        /// <summary>
        /// Each time chart gets row cm of its result set against xdt, labelled in microseconds. The
        /// stress-strain chart gets one line, with strain as x and stress as y.
        /// </summary>
        private void DrawAnalysedData(float[] xdt, float[][] ybl, float[][] yb, float[][] yl, float[] energyData)
        {
            yblChat.DrawAnalysedData(ybl[cm], xdt, "με/s", "us", hm.m_YDigialCount, hm.m_XDigitalCount);

            ybChat.DrawAnalysedData(yb[cm], xdt, "με", "us", hm.m_YDigialCount, hm.m_XDigitalCount);

            ylChat.DrawAnalysedData(yl[cm], xdt, "MPa", "us", hm.m_YDigialCount, hm.m_XDigitalCount);

            // Clearing first means a new analysis replaces the earlier stress-strain line instead
            // of adding a second one.
            ylybChat.ClearLines();
            ylybChat.XAxieText = "με";
            ylybChat.YAxieText = "MPa";
            List<float[]> xsList = new List<float[]>();
            xsList.Add(yb[cm]);
            List<float[]> ysList = new List<float[]>();
            ysList.Add(yl[cm]);
            List<System.Windows.Media.Brush> colorList = new List<System.Windows.Media.Brush>();
            colorList.Add(System.Windows.Media.Brushes.WhiteSmoke);
            ylybChat.AddLines(xsList, ysList, colorList, hm.m_YDigialCount, hm.m_XDigitalCount);

            nlxhChat.DrawAnalysedData(energyData, xdt, "J", "us", hm.m_YDigialCount, hm.m_XDigitalCount);
        }

        /// <summary>
        /// Each column is filled only when its model flag is set. A disabled column is an array of
        /// len null strings, so every column has the same length. Values use E notation with
        /// m_YDigialCount digits; for example, with 3 digits 1234 becomes "1.234E+003". Energy uses
        /// the default float format.
        /// </summary>
        public void GetOutputData(out string[] xdt, out string[] yl, out string[] yb, out string[] ybl, out string[] energy)
        {

            {
                int len = xData.Length;

                xdt = Array.ConvertAll(xData, (C) => C.ToString("E" + hm.m_YDigialCount));

                if (hm.OutputStress || hm.OutputStrain_OutputStress)
                {
                    yl = Array.ConvertAll(ylData[cm], (C) => C.ToString("E" + hm.m_YDigialCount));
                }
                else
                {
                    yl = new string[len];
                }

                if (hm.OutputStrain || hm.OutputStrain_OutputStress)
                {
                    yb = Array.ConvertAll(ybData[cm], (C) => C.ToString("E" + hm.m_YDigialCount));
                }
                else
                {
                    yb = new string[len];
                }

                if (hm.OutputStrainRate)
                {
                    ybl = Array.ConvertAll(yblData[cm], (C) => C.ToString("E" + hm.m_YDigialCount));
                }
                else
                {
                    ybl = new string[len];
                }

                if (hm.OutputEnergy)
                {
                    energy = Array.ConvertAll(energyData, (C) => C.ToString());
                }
                else
                {
                    energy = new string[len];
                }
            }
        }

        #endregion

        #region ================资源释放=================

        /// <summary>
        /// Removes the handler added in the constructor so the model no longer calls into this
        /// view.
        /// </summary>
        public void Dispose()
        {
            if (hm != null)
            {
                hm.AnalysedData -= OnAnalysedData;
            }
        }

        #endregion

        #region ================事件定义=================

        private void ChartHeader_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Toggles the enlarged state and lays out the charts again, with the clicked header as
            // the chart to enlarge.
            m_IsBlow = !m_IsBlow;
            ResetLayOutChart(sender);
        }

        /// <summary>
        /// All five group boxes are removed first because WPF refuses to add an element that is
        /// already a child. When enlarged, only the sender is re-added, spanning rows 1–2 and all
        /// six columns. When not enlarged, row 1 holds three boxes of two columns each and row 2
        /// holds two boxes of three columns each.
        /// </summary>
        private void ResetLayOutChart(object sender)
        {
            m_RootPanel.Children.Remove(ybGroupBox);
            m_RootPanel.Children.Remove(ylGroupBox);
            m_RootPanel.Children.Remove(ylybGroupBox);
            m_RootPanel.Children.Remove(yblGroupBox);
            m_RootPanel.Children.Remove(nlxhGroup);

            if (m_IsBlow)
            {
                GroupBox group = sender as GroupBox;

                AddToGrid(group, 1, 0, 2, 6);
            }
            else
            {
                AddToGrid(ybGroupBox, 1, 0, 1, 2);
                AddToGrid(ylGroupBox, 1, 2, 1, 2);
                AddToGrid(ylybGroupBox, 1, 4, 1, 2);
                AddToGrid(yblGroupBox, 2, 0, 1, 3);
                AddToGrid(nlxhGroup, 2, 3, 1, 3);
            }
        }

        /// <summary>
        /// Sets the Grid attached properties before adding the element, so it appears in its target
        /// cell.
        /// </summary>
        private void AddToGrid(FrameworkElement element, int row, int column, int rowSpan, int columnSpan)
        {
            element.SetValue(Grid.RowProperty, row);
            element.SetValue(Grid.ColumnProperty, column);
            element.SetValue(Grid.RowSpanProperty, rowSpan);
            element.SetValue(Grid.ColumnSpanProperty, columnSpan);

            m_RootPanel.Children.Add(element);
        }

        /// <summary>
        /// Applies one x-axis digit count to all five charts so they stay consistent.
        /// </summary>
        public void ChangeXDigitalCount(int xDigitalCount)
        {
            ybChat.XDigitalCount = xDigitalCount;
            ylChat.XDigitalCount = xDigitalCount;
            ylybChat.XDigitalCount = xDigitalCount;
            yblChat.XDigitalCount = xDigitalCount;
            nlxhChat.XDigitalCount = xDigitalCount;
        }

        /// <summary>
        /// Applies one y-axis digit count to all five charts so they stay consistent.
        /// </summary>
        public void ChangeYDigitalCount(int yDigitalCount)
        {
            ybChat.YDigitalCount = yDigitalCount;
            ylChat.YDigitalCount = yDigitalCount;
            ylybChat.YDigitalCount = yDigitalCount;
            yblChat.YDigitalCount = yDigitalCount;
            nlxhChat.YDigitalCount = yDigitalCount;
        }

        /// <summary>
        /// Sets the state directly instead of toggling it, so repeated calls with the same flag
        /// give the same layout.
        /// </summary>
        public void ForceBlowUp(FrameworkElement element, bool isBlowUp)
        {
            m_IsBlow = isBlowUp;
            ResetLayOutChart(element);

            // Forces measure and arrange now, so the new layout takes effect at once.
            element.UpdateLayout();//重绘

        }
        #endregion

    }
}
