/*
 * Shows the incident, reflected and transmitted waves overlaid so the user can align them. On
 * load, the chart draws from values already stored in the HopkinsonModel. It writes the user's
 * start and end indices back into the model. Three pairs of numeric boxes hold per-wave X and Y
 * offsets. These are kept in step with the chart in both directions, and each offset change shows
 * a recalculated norm of the three waves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;
using Algorithm;

namespace ViewControl.Views
{
    /// <summary>
    /// WaveAligningView.xaml 的交互逻辑
    /// </summary>
    public partial class WaveAligningView : UserControl
    {
        HopkinsonModel hopkinson;

        public WaveAligningView(HopkinsonModel hopkinsonModel)
        {
            InitializeComponent();
            hopkinson = hopkinsonModel;
            waveAlignChart.IndexChanged += OnIndexChanged;
        }

        /// <summary>
        /// Nothing is drawn until both calculated signals exist in the model.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (hopkinson.IncidentCalSignal == null || hopkinson.PenetrableCalSignal == null)
            {
                return;
            }
            UpdateControls(hopkinson.CalculateMethod);

            // 之前算过现在用存储的
            int type = 3;
            switch (hopkinson.CalculateMethod)
            {
                case CalculateMethod.IncidenceReflect:
                    type = 2;
                    break;
                case CalculateMethod.IncidenceTransmission:
                    type = 1;
                    break;
            }
            // All inputs come from the model, so reopening the view reproduces the earlier
            // alignment without recalculating.
            waveAlignChart.DrawWaveAlign(hopkinson.X1, hopkinson.X2, hopkinson.IndexCutff, hopkinson.Baselines, hopkinson.Offset, hopkinson.SampleFreq, type, hopkinson.IndexStart, hopkinson.IndexEnd, 3, 3);
        }

        private void UpdateControls(CalculateMethod method)
        {
            // Blue is hidden for incidence-transmission and green for incidence-reflect. The red row
            // always shows.
            gridOffsetBlue.Visibility = gridLegendBlue.Visibility = method == CalculateMethod.IncidenceTransmission ? Visibility.Collapsed : Visibility.Visible;
            gridOffsetGreen.Visibility = gridLegendGreen.Visibility = method == CalculateMethod.IncidenceReflect ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// All three offsets are sent again whenever any of the six boxes changes.
        /// </summary>
        private void OnValueChanged(object sender, RoutedEventArgs e)
        {
            waveAlignChart.ChangeOffset(0, nbWave0X.Value, nbWave0Y.Value);
            waveAlignChart.ChangeOffset(1, nbWave1X.Value, nbWave1Y.Value);
            waveAlignChart.ChangeOffset(2, nbWave2X.Value, nbWave2Y.Value);
        }

        /// <summary>
        /// The chart's selected index range is stored straight into the model.
        /// </summary>
        private void OnIndexChanged(int start,int end)
        {
            hopkinson.IndexStart = start;
            hopkinson.IndexEnd = end;
        }

        private void OnOffsetChanged(int waveID,double offsetX,double offsetY)
        {
            // Handlers are removed so that writing the chart's offsets into the boxes does not
            // send them back to the chart through OnValueChanged.
            nbWave0X.ValueChanged -= OnValueChanged;
            nbWave0Y.ValueChanged -= OnValueChanged;
            nbWave1X.ValueChanged -= OnValueChanged;
            nbWave1Y.ValueChanged -= OnValueChanged;
            nbWave2X.ValueChanged -= OnValueChanged;
            nbWave2Y.ValueChanged -= OnValueChanged;
            // A waveID outside 0 to 2 updates no box, but the norm is still recalculated.
            switch (waveID)
            {
                case 0:
                    nbWave0X.Value = offsetX;
                    nbWave0Y.Value = offsetY;
                    break;
                case 1:
                    nbWave1X.Value = offsetX;
                    nbWave1Y.Value = offsetY;
                    break;
                case 2:
                    nbWave2X.Value = offsetX;
                    nbWave2Y.Value = offsetY;
                    break;
            }
            nbWave0X.ValueChanged += OnValueChanged;
            nbWave0Y.ValueChanged += OnValueChanged;
            nbWave1X.ValueChanged += OnValueChanged;
            nbWave1Y.ValueChanged += OnValueChanged;
            nbWave2X.ValueChanged += OnValueChanged;
            nbWave2Y.ValueChanged += OnValueChanged;
            CalcNorm();
        }

        private void CalcNorm()
        {
            // The chart is given the model's cutoff and offset values before the model's waves are
            // read.
            waveAlignChart.GetCutoff(hopkinson.IndexCutff, hopkinson.Offset);
            Hopkinson hopk = new Hopkinson();
            float[][] waves = hopkinson.GetHopkinsonWaves();
            // The norm is computed from the three wave arrays returned by the model, and the
            // result is displayed.
            float min = hopk.CalcNorm(waves[0], waves[1], waves[2]);
            waves = null;
            tbNorm.Text = String.Format("    {0}", min);
        }

        /// <summary>
        /// Key presses are forwarded to the chart, which uses them to bring the chart back after a
        /// screenshot.
        /// </summary>
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // 截图完成后，点击键盘任何键显示图形控件
            waveAlignChart.FireKeyDown(sender, e);
        }

        public void Dispose()
        {

        }
    }
}
