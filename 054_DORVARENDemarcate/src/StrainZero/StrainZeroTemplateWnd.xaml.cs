/*
 * Dialog for editing the strain zero template: the caller sets the properties, Loaded copies them
 * into the controls, and Submit parses the controls back into the fields and closes with
 * DialogResult true, while Close and a confirmed Escape close with false. The caller reads the
 * properties afterwards; Submit writes some fields before its last checks, so an early return can
 * still leave warm-up, precision, delay and average count changed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using ObdeVio;
using System.Collections.Generic;
using DH;

namespace DORVAREN.Demarcate.StrainZero
{
    /// <summary>
    /// StrainZeroTemplateWnd.xaml 的交互逻辑
    /// </summary>
    public partial class StrainZeroTemplateWnd : Window
    {
        private int _delay = 1000;

        public int Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }

        private int _averageCount = 50;

        public int AverageCount
        {
            get { return _averageCount; }
            set { _averageCount = value; }
        }

        private int _precision;
        public int Precision
        {
            get { return _precision; }
            set { _precision = value; }
        }


        private int _warmupMinutes;
        public int WarmupMinutes
        {
            get { return _warmupMinutes; }
            set { _warmupMinutes = value; }
        }

        private List<int> _zeroIntervalTimes = new List<int>();
        /// <summary>
        /// 归零时间间隔,单位分钟
        /// </summary>
        public List<int> ZeroIntervalMinutes
        {
            get { return _zeroIntervalTimes; }
            set{_zeroIntervalTimes = value;}
        }

        public StrainZeroTemplateWnd()
        {
            InitializeComponent();
        }

        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {

            // The sample delay and averaging rows are 34 units high in the inner version and
            // collapsed to zero height otherwise, hiding those inputs.
            int nAverageInterval = DemarcateEnv.IsInnerVersion ? 34 : 0;
            this.RowSampleDelay.Height = this.RowSampleAverage.Height = new GridLength(nAverageInterval);
            this.txtWarmup.Text = _warmupMinutes.ToString();
            this.txtIntervals.Text = string.Empty;
            this.cbPrecision.Value = _precision;
            this.txtAvgCount.Text = _averageCount.ToString();
            this.txtDelay.Text = _delay.ToString();

            // Each interval goes on its own line, each followed by a line break.
            foreach (int nMin in this._zeroIntervalTimes)
            {
                this.txtIntervals.Text += nMin + "\r\n";
            }
        }

        /// <summary>
        /// 当按下esc键时，询问用户是否真的退出对话框，如果是则退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Only OK closes the dialog; Cancel leaves it open with nothing changed.
                if (MessageBox.Show(MultiLanguage.GetText(35606),
                                    MultiLanguage.GetText(35333),
                                    MessageBoxButton.OKCancel,
                                    MessageBoxImage.Asterisk) == MessageBoxResult.OK)
                {
                    this.DialogResult = false;
                    this.Close();
                }
            }
        }

        private void OnCloseClicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void OnSubmitClicked(object sender, RoutedEventArgs e)
        {
            int number;
            // A blank warm-up means 0; text that is not an integer shows a message and keeps the
            // dialog open.
            if (this.txtWarmup.Text.Trim().Length > 0)
            {
                if (!int.TryParse(this.txtWarmup.Text.Trim(), out number))
                {
                    MessageBox.Show(MultiLanguage.GetText(35607),
                               MultiLanguage.GetText(35333),
                               MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                _warmupMinutes = number;
            }
            else
            {
                _warmupMinutes = 0;
            }

            if (this.txtIntervals.Text.Trim().Length < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(35608),
                    MultiLanguage.GetText(35333),
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            _precision = this.cbPrecision.Value;
            // Their initial values, 1000 and 50, are passed as the conversion's fallback.
            _delay = this.txtDelay.Text.ToInt32(1000);
            _averageCount = this.txtAvgCount.Text.ToInt32(50);


            List<int> timeList = new List<int>();
            string text = this.txtIntervals.Text.Replace("\r\n", "-");
            foreach (var subtext in text.Split('-'))
            {
                if (subtext.Trim().Length >= 1)
                {
                    // 0 is passed as the fallback value for an entry that does not convert.
                    number = subtext.ToInt32(0);
                    timeList.Add(number);
                }
            }

            if (timeList.Count < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(35608),
                    MultiLanguage.GetText(35333),
                       MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // The existing list is cleared and refilled in place, so a list handed in through
            // ZeroIntervalMinutes is changed too.
            _zeroIntervalTimes.Clear();
            _zeroIntervalTimes.AddRange(timeList);

            this.DialogResult = true;
            this.Close();
        }
    }
}
