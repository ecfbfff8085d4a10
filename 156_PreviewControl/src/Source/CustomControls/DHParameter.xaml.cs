/*
 * Provides a dialog for choosing the time window shown by a DataPreview: a start time, a length in
 * a chosen unit and, for some signals, an instant number. Init must be called first; it reads the
 * current settings from the DataPreview, sets up validation of the length text and fills the
 * controls. On OK, Save turns the inputs into start and end offsets in seconds from the preview's
 * start time and passes them back through SetTimeArea. Cancel closes the dialog and changes
 * nothing.
 */
using Algorithm;
using ObdeVio;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms.Integration;

namespace PreviewControl.Source.CustomControls
{
    /// <summary>
    /// DHParameter.xaml 的交互逻辑
    /// </summary>
    public partial class DHParameter : Window, IDisposable
    {
        /// <summary>
        /// Set by Init and read by every later method, so none of them may run before Init.
        /// </summary>
        private DataPreview m_dp;
        /// <summary>
        /// Largest allowed length, taken from the signal's total time and handed to the validator
        /// when the binding is built.
        /// </summary>
        private decimal dtIntervalMaximum;

        public DHParameter()
        {
            MultiLanguage.SetLanguageFormName(31, this);
            InitializeComponent();
            OK.Content = ObdeVio.MultiLanguage.GetText(92);
            Cancel.Content = ObdeVio.MultiLanguage.GetText(93);
            dtUnit.ItemsSource = ObdeVio.MultiLanguage.GetText(1110).Split(',');
            this.dtUnit.SelectedIndex = 0;
            groupBoxTimeLength.Header = ObdeVio.MultiLanguage.GetText(1111);
            groupBoxStartDisplayTime.Header = ObdeVio.MultiLanguage.GetText(1112);
            // The date picker is a Windows Forms DateTimePicker and shows whole seconds only, so
            // milliseconds are edited separately in dtMis.
            dtPicker.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            this.dtPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtPicker.ShowUpDown = true;
        }

        /// <summary>
        /// Disposes the Windows Forms host.
        /// </summary>
        public void Dispose()
        {
            wpfhost.Dispose();
        }

        /// <summary>
        /// DataBind
        /// </summary>
        private void ValidBinding()
        {
            // The length box's Text is bound to the validator's Interval property, so typed text
            // is checked against dtIntervalMaximum.
            RuleValidator ruleValidator = new RuleValidator();
            ruleValidator.dtIntervalMaximum = this.dtIntervalMaximum;
            DataErrorValidationRule dtIntervalErrorRule = new DataErrorValidationRule();
            {
                Binding dtIntervalBinding = new Binding("Interval");
                dtIntervalBinding.Source = ruleValidator;
                // Both exceptions thrown by the Interval setter and IDataErrorInfo errors mark the
                // box invalid, and Save checks this later.
                dtIntervalBinding.ValidatesOnExceptions = true;
                dtIntervalBinding.ValidationRules.Add(dtIntervalErrorRule);
                // The check runs on each keystroke, not only when the box loses focus.
                dtIntervalBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                this.dtInterval.SetBinding(TextBox.TextProperty, dtIntervalBinding);
            }
        }

        public void Init(DataPreview dp)
        {
            m_dp = dp;

            // This must be set before ValidBinding, which copies it into the validator.
            this.dtIntervalMaximum = (decimal)(m_dp.GetSignalTotalTime());
            ValidBinding();

            double iIntervalValue = m_dp.GetUserSetTime();
            string sIntervalValue = iIntervalValue.ToString();
            // For example, a user time of 12.5 shown as "12.5" stays as it is, and a string such
            // as "3.0" becomes "3".
            sIntervalValue = removeTailZero(sIntervalValue);
            // Setting the text after the binding exists sends the first value through validation
            // too.
            this.dtInterval.Text = sIntervalValue;
            DateTime dtUserBegin = m_dp.GetUserBegin();
            this.dtPicker.Value = dtUserBegin;
            this.dtMis.Text = dtUserBegin.Millisecond.ToString();
            SetInstantIndex();
            SetFocus();
        }
        /// <summary>
        /// IsInstan可见的
        /// </summary>
        private bool IsInstantVisible()
        {
            // Shown only when sampling is not continuous and there are two or more instants; with
            // a single instant it stays hidden.
            bool isVisible = false;
            //信号为连续采样时，Instant分组不可见
            bool isContinuSample = false;
            int instantCount = 0;
            isContinuSample = m_dp.IsContinueSample();
            instantCount = m_dp.GetInstantCount();
            if (isContinuSample)
            {
                isVisible = false;
            }
            else if (instantCount > 1) 
            {
                isVisible = true;
            }
            return isVisible;
        }
        /// <summary>
        /// 设置I
        /// </summary>
        private void SetInstantIndex() 
        {
            //如果DatePreview中没有Instant组件则隐藏设置项
            Visibility visibility;
            bool isVisible = IsInstantVisible();
            // When hidden, the row height is Auto and the collapsed group box takes no space.
            GridLength instantHeight = new GridLength(0, GridUnitType.Auto);
            if (isVisible)
            {
                visibility = Visibility.Visible;
            }
            else
            {
                visibility = Visibility.Collapsed;
            }
            if (isVisible)
            {
                int instantCount = m_dp.GetInstantCount();
                //设置当前Instant
                int gotInstantIndex = m_dp.GetIntantIndex();
                if (instantCount >= 1)
                {
                    // The list uses 1-based numbers, so with 3 instants it holds 1, 2 and 3.
                    List<int> instantItemsSource = new List<int>();
                    for (int index = 0; index < instantCount; index++)
                    {
                        instantItemsSource.Add(index + 1);
                    }
                    this.comBoInstant.ItemsSource = instantItemsSource;
                }
                // The stored index is 0-based, so index 0 selects item 1.
                this.comBoInstant.SelectedItem = gotInstantIndex + 1; 
                instantHeight = new GridLength(0.5, GridUnitType.Star);
            }
            this.groupBoxInstant.Visibility = visibility;
            instantColumn.Height = instantHeight;
        }
        /// <summary>
        /// 得到当前Instant
        /// </summary>
        private int GetNowInstantIndex() 
        {
            int instantIndex = m_dp.GetIntantIndex();
            bool isVisible = IsInstantVisible();
            if (isVisible == false)
            {
                // When the selector is hidden, the preview's current index is kept unchanged.
                return instantIndex;
            }
            //得到Instant Index
            string strNowInstant= this.comBoInstant.Text;

            int nowInstantValue = 1;
            // Text that is empty, not a number or outside 1 to the instant count leaves the
            // current index in place; for example "3" with 4 instants gives index 2.
            if (!string.IsNullOrEmpty(strNowInstant) && int.TryParse(strNowInstant,out nowInstantValue))
            {
                int instantCount = m_dp.GetInstantCount();
                if ((nowInstantValue >= 1) && (nowInstantValue <= instantCount))
                {
                    instantIndex = nowInstantValue - 1;
                }
            }

            return instantIndex;
        }

        /// <summary>
        /// 去掉尾部的0
        /// </summary>
        private string removeTailZero(string sValue) 
        {
            // Trailing zeros are dropped from the end, then the dot if it is reached: "12.500"
            // becomes "12.5" and "4.000" becomes "4". Strings with no dot, such as "100", are
            // returned whole so that their zeros stay.
            if (sValue.Contains("."))
            {  
                int deleteNum = 0;
                for (int index = 0; index < sValue.Length; index++)
                {
                    if (sValue[sValue.Length - 1 - index] != '0')
                    {
                        if (sValue[sValue.Length - 1 - index] == '.')
                        { 
                            deleteNum++;
                        }
                        break;
                    }
                    else 
                    { 
                        deleteNum++; 
                    }
                }
                return sValue.Substring(0, sValue.Length - deleteNum);
            }
            else 
            {
                return sValue;
            }
        }
        /// <summary>
        /// 设置焦点
        /// </summary>
        public void SetFocus()
        {
            this.dtInterval.Focus();
            this.dtInterval.SelectAll();
        }

        private void Save()
        {
            int tempSecond = 1;

            DateTime startTime = this.dtPicker.Value;

            // A start outside the signal's range, or an invalid length, makes Save return without
            // changing the preview.
            if (startTime < m_dp.m_starttime || startTime > m_dp.m_endtime)
            {
                return;
            }
            if (System.Windows.Controls.Validation.GetErrors(this.dtInterval).Count > 0)
            {
                return;
            }
            //按选择的时间单位（秒、分或时）换算为秒
            switch (dtUnit.SelectedIndex)
            {
                // Index 0, 1 and 2 stand for seconds, minutes and hours; any other index keeps the
                // factor of 1.
                case 0:
                    tempSecond = 1;
                    break;
                case 1:
                    tempSecond = 60;
                    break;
                case 2:
                    tempSecond = 3600;
                    break;
            }

            DateTime userBegin = new DateTime();
            double sUserValue = ObdeVio.ExtFun.ToDouble(this.dtMis.Text);
            // The picker's own milliseconds are swapped for the typed ones: a picker value of
            // 10:00:05 with "250" gives 10:00:05.250.
            userBegin = startTime.AddMilliseconds(sUserValue-startTime.Millisecond);
            m_dp.ChangeCurTypeToDefault();

            // Offsets are in seconds from the preview's start time; a length of 2 with minutes
            // chosen puts the end 120 seconds after the start.
            double startSecond = (userBegin - m_dp.m_starttime).TotalSeconds;
            double endSecond = startSecond + (ObdeVio.ExtFun.ToDouble(dtInterval.Text)) * tempSecond;

            PreviewInfo pi = new PreviewInfo();
            pi.InstantIndex = GetNowInstantIndex();
            pi.StartTime = startSecond;
            pi.EndTime = endSecond;
            // The current yellow line position is passed through unchanged.
            pi.YellowLinePos = m_dp.GetYellowLinePos();

            m_dp.SetTimeArea(pi);
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // The dialog closes even when Save returned early, so an invalid input is simply
            // dropped.
            Save();
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
