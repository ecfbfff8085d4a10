/*
 * Provides a modal dialog for voltage-zero settings: warm-up minutes, a list of zero-interval
 * minutes, precision, and, when DemarcateEnv.IsInnerVersion is set, sampling delay and average
 * count. The caller sets the properties before showing the window, and the Loaded handler copies
 * them into the controls. On submit, the text is validated and parsed back into the same fields,
 * and the dialog result is true. Closing or a confirmed Escape sets the result to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ObdeVio;
using FenbeVel;
using DH;

namespace DORVAREN.Demarcate.VoltageZero
{
    /// <summary>
    /// 电压置零配置窗口
    /// </summary>
    public partial class VoltageZeroTemplateWnd : Window
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public VoltageZeroTemplateWnd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 窗口加载事件处理器
        /// </summary>
        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Rows are 34 high when DemarcateEnv.IsInnerVersion is set and 0 otherwise, so outside
            // that mode the delay and average inputs are collapsed out of view.
            int height = DemarcateEnv.IsInnerVersion ? 34 : 0;
            RowSampleAverage.Height = RowSampleDelay.Height = new GridLength(height);
            txtWarmup.Text = _warmupMinutes.ToString();
            txtIntervals.Text = string.Empty;
            cbPrecision.Value = _precision;
            txtDelay.Text = _delay.ToString();
            txtAvgCount.Text = _averageCount.ToString();
            // Each interval is written on its own line, for example [5, 10] becomes "5\r\n10\r\n".
            // OnSubmitClicked splits on the same line break.
            foreach (int time in _zeroIntervalTimes)
            {
                txtIntervals.Text += time + "\r\n";
            }
        }

        private int _delay = 1000;
        /// <summary>
        /// 采集延时
        /// </summary>
        public int Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }

        private int _averageCount = 100;
        /// <summary>
        /// 平均次数
        /// </summary>
        public int AverageCount
        {
            get { return _averageCount; }
            set { _averageCount = value; }
        }

        private int _precision;
        /// <summary>
        /// 精度
        /// </summary>
        public int Precision
        {
            get { return _precision; }
            set { _precision = value; }
        }

        private int _warmupMinutes;
        /// <summary>
        /// 预热时间（分钟）
        /// </summary>
        public int WarmupMinutes
        {
            get { return _warmupMinutes; }
            set { _warmupMinutes = value; }
        }

        /// <summary>
        /// OnSubmitClicked clears and refills this same list instance, so a list handed in through
        /// ZeroIntervalMinutes is updated in place.
        /// </summary>
        private List<int> _zeroIntervalTimes = new List<int>();
        /// <summary>
        /// 置零间隔时间（分钟）
        /// </summary>
        public List<int> ZeroIntervalMinutes
        {
            get { return _zeroIntervalTimes; }
            set { _zeroIntervalTimes = value; }
        }

        /// <summary>
        /// 预览键按下事件处理器
        /// </summary>
        private void OnPreviewKeyDown( object sender , System.Windows.Input.KeyEventArgs e )
        {
            // Escape cancels only after the user confirms with OK.
            if ( e.Key == Key.Escape )
            {
                if ( MessageBox.Show( MultiLanguage.GetText( 35674 ) , MultiLanguage.GetText( 35333 ) , System.Windows.MessageBoxButton.OKCancel , System.Windows.MessageBoxImage.Asterisk ) == System.Windows.MessageBoxResult.OK )
                {
                    DialogResult = false;
                    Close();
                }
            }
        }

        /// <summary>
        /// 关闭点击事件处理器
        /// </summary>
        private void OnCloseClicked(object sender, RoutedEventArgs e) {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// 确定点击事件处理器
        /// </summary>
        private void OnSubmitClicked(object sender, RoutedEventArgs e) {
            int temp;
            // An empty warm-up box means 0 minutes. Non-numeric text shows a message and returns
            // before any field is changed.
            if (txtWarmup.Text.Trim().Length > 0) {
                if (!int.TryParse(txtWarmup.Text.Trim(), out temp)) {
                    MessageBox.Show(
                        MultiLanguage.GetText(35607),
                        MultiLanguage.GetText(35333),
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk);
                    return;
                }
                _warmupMinutes = temp;
            } else {
                _warmupMinutes = 0;
            }

            // Returning here leaves the dialog open, but _warmupMinutes has already been updated
            // above.
            if (txtIntervals.Text.Trim().Length < 1) {
                MessageBox.Show(
                    MultiLanguage.GetText(35608),
                    MultiLanguage.GetText(35333),
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
                return;
            }
            _precision = cbPrecision.Value;
            // The values passed to ToInt32 here (100 and 50) differ from the field initialisers,
            // which are 100 and 1000.
            _averageCount = txtAvgCount.Text.ToInt32(100);
            _delay = txtDelay.Text.ToInt32(50);
            List<int> intervals = new List<int>();
            // Line breaks are turned into '-' so one Split handles both lines and dashes. For
            // example, "5\r\n10\r\n" becomes "5-10-", which splits into "5", "10" and "", giving
            // [5, 10]. A dash typed inside a line also acts as a separator.
            string time = txtIntervals.Text.Replace("\r\n", "-");
            foreach (string s in time.Split('-')) {
                if (s.Trim().Length < 1) {
                    continue;
                }
                int value = s.ToInt32(0);
                intervals.Add(value);
            }
            // This second check catches text that held only separators or blanks, which passed the
            // trimmed-length test above.
            if (intervals.Count < 1) {
                MessageBox.Show(
                    MultiLanguage.GetText(35608),
                    MultiLanguage.GetText(35333),
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
                return;
            }
            // The old intervals are replaced only after every earlier check has passed.
            _zeroIntervalTimes.Clear();
            _zeroIntervalTimes.AddRange(intervals);
            DialogResult = true;
            Close();


        }

    }
}
