/*
 * Dialog that edits one measurement template: its name, input voltage, result and error precision,
 * delay, average count and the ranges in gridUserDefine. The caller sets the properties before
 * showing the dialog, and the Loaded handler copies them into the text boxes and the grid. Submit
 * validates the input, reads everything back into the fields and closes with DialogResult true, so
 * the caller reads the edited values from the properties after a true result. Cancel and Escape
 * close without reading anything back. AntiFilterRangeValueConverter exposes
 * AntiFilterRangeValue's string conversions as static methods.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DH;

namespace DORVAREN.Demarcate.AntiFilter
{
    /// <summary>
    /// AntiFilterTemplateWnd.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AntiFilterTemplateWnd : Window
    {
        #region 멤버변수
        private List<MeasureRange<int, AntiFilterRangeValue>> m_measureRanges = new List<MeasureRange<int, AntiFilterRangeValue>>();
        private string m_sTemplateName = string.Empty;
        private int m_InputVoltage = 6500;
        private int _resultPrecision = 2;
        private int _errorPrecision = 3;
        private int _delay = 1000;
        private int _averageCount = 50;
        #endregion

        #region 생성자
        public AntiFilterTemplateWnd()
        {
            InitializeComponent();
        }
        #endregion

        #region 속성
        public List<MeasureRange<int, AntiFilterRangeValue>> MeasureRanges
        {
            get { return m_measureRanges; }
            set { m_measureRanges = value; }
        }

        public string TemplateName
        {
            get { return m_sTemplateName; }
            set { m_sTemplateName = value; }
        }

        public int InputVoltage
        {
            get { return m_InputVoltage; }
            set { m_InputVoltage = value; }
        }

        public int Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }

        public int AverageCount
        {
            get { return _averageCount; }
            set { _averageCount = value; }
        }

        public int ResultPrecision
        {
            get { return _resultPrecision; }
            set { _resultPrecision = value; }
        }

        public int ErrorPrecision
        {
            get { return _errorPrecision; }
            set { _errorPrecision = value; }
        }

        #endregion
   
        #region 메서드
        #region 클릭
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is copied back from the controls, so every property keeps the value it had
            // before the dialog opened.
            this.DialogResult = false;
            this.Close();
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // The name must contain at least one non-whitespace character; otherwise a message is
            // shown and the dialog stays open.
            if (txtTemplateName.Text.Trim().Length < 1)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(35484),
                                    ObdeVio.MultiLanguage.GetText(35333),
                                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // The grid's own validation decides whether the ranges are acceptable; on failure the
            // dialog stays open and no field is changed.
            if (!this.gridUserDefine.Validate())
            {
                return;
            }

            List<MeasureRange<int, AntiFilterRangeValue>> sensitis = this.gridUserDefine.ReadRanges();

            // The grid's list replaces the whole collection, so only ranges held by the grid are
            // kept after submit.
            this.m_measureRanges = sensitis;
            // Stored untrimmed; the trim above only tests for content.
            this.m_sTemplateName = txtTemplateName.Text;

            // The values passed to ToInt32 equal each field's initial value, except the input
            // voltage, which is given 0 instead of 6500.
            m_InputVoltage = txtInputVoltage.Text.ToInt32(0);
            _resultPrecision = txtResultPrecision.Text.ToInt32(2);
            _errorPrecision = txtErrorPrecision.Text.ToInt32(3);
            _averageCount = txtAverage.Text.ToInt32(50);
            _delay = txtDelay.Text.ToInt32(1000);
            
            this.DialogResult = true;
            this.Close();
        }

        private void DHWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // RowSampleCfg is 34 pixels high only when DemarcateEnv.IsInnerVersion is set; a
            // height of 0 hides it otherwise.
            int nRowHeight = DemarcateEnv.IsInnerVersion ? 34 : 0;
            RowSampleCfg.Height = new GridLength(nRowHeight);

            txtTemplateName.Text = this.m_sTemplateName;
            txtInputVoltage.Text = this.m_InputVoltage.ToString();

            txtErrorPrecision.Text = _errorPrecision.ToString();
            txtResultPrecision.Text = _resultPrecision.ToString();
            txtDelay.Text = _delay.ToString();
            txtAverage.Text = _averageCount.ToString();

            List<MeasureRange<int, AntiFilterRangeValue>> xAcceers = new List<MeasureRange<int, AntiFilterRangeValue>>();
            List<MeasureRange<int, AntiFilterRangeValue>> yAcceers = new List<MeasureRange<int, AntiFilterRangeValue>>();

            // With a null or empty collection, the grid receives an empty list.
            if (m_measureRanges != null && m_measureRanges.Count > 0)
            {
                foreach (MeasureRange<int, AntiFilterRangeValue> sensiti in m_measureRanges)
                {
                    foreach (AntiFilterRangeValue value in sensiti.Standards)
                    {
                        // Only ranges holding a standard of type UserDefine reach the grid.
                        if (value.RangeType == RangeValueType.UserDefine)
                        {
                            xAcceers.Add(sensiti);
                        }
                        else
                        {
                            yAcceers.Add(sensiti);
                        }
                    }
                }
            }

            this.gridUserDefine.MeasureRanges = xAcceers;
        }

        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // After confirmation the window closes without setting DialogResult or reading the
                // controls, so the properties keep their previous values.
                if (MessageBox.Show(ObdeVio.MultiLanguage.GetText(35485),
                                    ObdeVio.MultiLanguage.GetText(35333),
                                    MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
                {
                    this.Close();
                }
            }
        }

        #endregion
        #endregion
    }

    /// <summary>
    /// Static wrappers around AntiFilterRangeValue's string conversions, usable as method-group
    /// delegates.
    /// </summary>
    public sealed class AntiFilterRangeValueConverter
    {
        #region Methods
        public static string ToString(AntiFilterRangeValue obj)
        {
            return obj.ToString();
        }

        public static AntiFilterRangeValue ToAntiFilterRange(string range)
        {
            // Goes through the explicit string operator; a null string fails there with a
            // NullReferenceException from Replace.
            return (AntiFilterRangeValue)range;
        }
        #endregion Methods
    }
}
