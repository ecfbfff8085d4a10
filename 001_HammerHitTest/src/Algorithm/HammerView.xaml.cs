/*
 * Settings dialog that edits the analysis options of a HammerGroup and links its source signals.
 * After construction, Init must be called: it detaches the change handlers, stores the group and
 * signal lookup, and hands the signal view a SignalDelegate whose callbacks create, delete and
 * look up the group's algorithms. It then fills the combo boxes and radio buttons from the group's
 * current values and only after that attaches the handlers. From then on each control change is
 * written to the group at once, so the OK and Cancel buttons just close the window. WpfGroup wraps
 * a Group with a change-notifying display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using HammerHitTest;

namespace Algorithm
{
    /// <summary>
    /// GroupName raises PropertyChanged on every set, even when the value is unchanged; m_Group
    /// raises no notification.
    /// </summary>
    public class WpfGroup : INotifyPropertyChanged
    {
        private string _GroupName;
        public string GroupName
        {
            get { return _GroupName; }
            set
            {
                _GroupName = value;
                OnPropertyChanged("GroupName");
            }
        }
        public Group m_Group { set; get; }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Callbacks the signal view uses to act on the algorithm owner. m_IsValid starts as a check
    /// that accepts every signal; the other three stay null until assigned.
    /// </summary>
    public class SignalDelegate
    {
        public Action<Signal, Signal, Signal, Signal> m_AddSignal;
        public Action<Signal> m_RemoveSignal;
        public Func<Signal, Signal> m_GetDesSiganl;
        public Func<Signal, bool> m_IsValid;

        public SignalDelegate()
        {
            m_IsValid = IsValid;
        }

        private bool IsValid(Signal siganl)
        {
            return true;
        }
    }
    /// <summary>
    /// HammerView.xaml 的交互逻辑
    /// </summary>
    public partial class HammerView : Window, IDisposable
    {
        private HammerGroup m_HammerGroup;
        private ILookupSignal m_ILookupSignal;
        public HammerView()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }
        /// <summary>
        /// RemoveEvent runs first so that a repeated Init does not attach each handler twice, since
        /// removing an unattached handler does nothing. It also keeps the values that InitUI sets
        /// from being written back to the group through the handlers; AddEvent runs last for the
        /// same reason.
        /// </summary>
        internal void Init(HammerGroup _Group, ILookupSignal _ilookupSignal)
        {
            RemoveEvent();
            m_HammerGroup = _Group;
            m_ILookupSignal = _ilookupSignal;
            InitSignal();
            InitUI();
            AddEvent();
        }
        /// <summary>
        /// The += on the new object's null fields simply assigns each method.
        /// </summary>
        private void InitSignal()
        {
            SignalDelegate delegates = new SignalDelegate();
            delegates.m_AddSignal += AddSignal;
            delegates.m_RemoveSignal += RemoveSignal;
            delegates.m_GetDesSiganl += GetDesSignal;

            signalView1.InitSignals(m_HammerGroup, m_ILookupSignal, delegates);
        }
        private void InitUI()
        {
            comBoSpectrumType.ItemsSource = GetSpectrumTypes();
            comBoWindow.ItemsSource = GetWindowTypes();
            comBoLineCount.ItemsSource = GetLineCounts();
            comBoSeparateCount.ItemsSource = GetSeparateCounts();
            comBoRepeat.ItemsSource = GetOverLaps();
            // The combo index is treated as the WIN_TYPE integer here and in
            // comBoWindow_SelectionChanged, so the window entries must stay in enum value order.
            comBoWindow.SelectedIndex = (int)m_HammerGroup.GetWindowType();
            // Lines = block size * 100 / 256, so 1024 gives 400; a block size whose result is not
            // in GetLineCounts leaves no item selected.
            comBoLineCount.SelectedValue = m_HammerGroup.GetAnalysisBlockSize() * 100 / 256;
            comBoSpectrumType.SelectedValue = m_HammerGroup.GetSpectrumType();
            comBoRepeat.Text = m_HammerGroup.GetOverlap().ToString();
            // Zero separation is shown as the None entry; other values are matched by their string
            // form, so 0.1 gives "0.1".
            if (m_HammerGroup.GetSeparateCount()!=0)
            {
                comBoSeparateCount.SelectedValue = m_HammerGroup.GetSeparateCount().ToString();
            }
            else
            {
                comBoSeparateCount.SelectedValue = "None";
            }
            txtAverageTime.Text = m_HammerGroup.GetAverageCount().ToString();
            txtExpValue.Text = m_HammerGroup.GetExpvalue().ToString();
            // Real time hides the averaging choice. Otherwise the averaging radio and the matching
            // sub-option are checked, and the exponential factor panel is shown only for
            // EXPONENTIAL.
            if (m_HammerGroup.GetAverageType() == AVERAGE_TYPE.REAL_TIME)
            {
                radioIsRealTime.IsChecked = true;
            }
            else
            {
                radioIsAverage.IsChecked = true;
                if (m_HammerGroup.GetAverageType() == AVERAGE_TYPE.LINEAR)
                {
                    radioLine.IsChecked = true;
                    expPanel.Visibility = Visibility.Collapsed;
                }
                else if (m_HammerGroup.GetAverageType() == AVERAGE_TYPE.KEEP_MAX)
                {
                    radioKeep.IsChecked = true;
                    expPanel.Visibility = Visibility.Collapsed;
                }
                else if (m_HammerGroup.GetAverageType() == AVERAGE_TYPE.EXPONENTIAL)
                {
                    radioExponent.IsChecked = true;
                    expPanel.Visibility = Visibility.Visible;
                }
            }
        }
        private Dictionary<int, string> GetSpectrumTypes()
        {
            Dictionary<int, string> spectrumTypes = new Dictionary<int, string>();
            spectrumTypes.Add(0, "幅值谱(EU)");
            spectrumTypes.Add(1, "有效值谱(EUrms)");
            spectrumTypes.Add(2, "功率谱(EU*EU)");
            spectrumTypes.Add(3, "有效值功率谱(EUrms*EUrms)");
            spectrumTypes.Add(4, "功率谱密度((EU*EU)/Hz)");
            spectrumTypes.Add(5, "有效功率谱密度((EUrms*EUrms)/Hz)");
            return spectrumTypes;
        }
        private Dictionary<WIN_TYPE, string> GetWindowTypes()
        {
            Dictionary<WIN_TYPE, string> windowTypes = new Dictionary<WIN_TYPE, string>();
            windowTypes.Add(WIN_TYPE.IP_WIN_RECT, "矩形窗");
            windowTypes.Add(WIN_TYPE.IP_WIN_HANNING, "汉窗");
            windowTypes.Add(WIN_TYPE.IP_WIN_HAMMING, "海明窗");
            windowTypes.Add(WIN_TYPE.IP_WIN_FLATTOP, "平顶窗");
            windowTypes.Add(WIN_TYPE.IP_WIN_TRIANGLE, "三角窗");
            windowTypes.Add(WIN_TYPE.IP_WIN_BLACKMAN, "布莱克曼窗");
            return windowTypes;
        }
        /// <summary>
        /// Each line count maps back to a block size of count * 256 / 100, so 50 gives 128 and
        /// 12800 gives 32768.
        /// </summary>
        private List<int> GetLineCounts()
        {
            List<int> lineCounts = new List<int>();
            lineCounts.Add(50);
            lineCounts.Add(100);
            lineCounts.Add(200);
            lineCounts.Add(400);
            lineCounts.Add(800);
            lineCounts.Add(1600);
            lineCounts.Add(3200);
            lineCounts.Add(6400);
            lineCounts.Add(12800);
            return lineCounts;
        }
        private List<string> GetSeparateCounts()
        {
            List<string> SeparateCounts = new List<string>();
            SeparateCounts.Add("None");
            SeparateCounts.Add("0.1");
            SeparateCounts.Add("0.2");
            SeparateCounts.Add("1");
            SeparateCounts.Add("2");
            SeparateCounts.Add("10");
            return SeparateCounts;
        }
        /// <summary>
        /// Overlap percentages; the editable box also accepts a typed 0 or whole number from 1 to
        /// 99.
        /// </summary>
        private List<int> GetOverLaps()
        {
            List<int> OverLap = new List<int>();
            OverLap.Add(0);
            OverLap.Add(25);
            OverLap.Add(50);
            OverLap.Add(66);
            OverLap.Add(75);
            return OverLap;
        }
        //  事件绑定
        private void RemoveEvent()
        {
            comBoWindow.SelectionChanged -= comBoWindow_SelectionChanged;
            comBoLineCount.SelectionChanged -= comBoLineCount_SelectionChanged;
            comBoSeparateCount.SelectionChanged -= comBoSeparateCount_SelectionChanged;
            comBoRepeat.SelectionChanged -= comBoRepeat_SelectionChanged;
            comBoRepeat.PreviewTextInput -= comBoRepeat_PreviewTextInput;
            comBoRepeat.LostFocus -= comBoRepeat_LostFocus;
            comBoSpectrumType.SelectionChanged -= comBoSpectrumType_SelectionChanged;
            radioLine.Checked -= radioLine_Checked;
            radioKeep.Checked -= radioLine_Checked;
            radioExponent.Checked -= radioLine_Checked;
            txtAverageTime.LostFocus -= txtAverageTime_LostFocus;
            txtAverageTime.PreviewTextInput -= txtAverageTime_PreviewTextInput;
            txtExpValue.PreviewTextInput -= txtExpValue_PreviewTextInput;
            txtExpValue.LostFocus -= txtExpValue_LostFocus;
        }
        private void AddEvent()
        {
            comBoWindow.SelectionChanged += new SelectionChangedEventHandler(comBoWindow_SelectionChanged);
            comBoLineCount.SelectionChanged += new SelectionChangedEventHandler(comBoLineCount_SelectionChanged);
            comBoSeparateCount.SelectionChanged += new SelectionChangedEventHandler(comBoSeparateCount_SelectionChanged);
            comBoRepeat.SelectionChanged += comBoRepeat_SelectionChanged;
            comBoRepeat.PreviewTextInput += comBoRepeat_PreviewTextInput;
            comBoRepeat.LostFocus += comBoRepeat_LostFocus;
            comBoSpectrumType.SelectionChanged += comBoSpectrumType_SelectionChanged;
            radioLine.Checked += radioLine_Checked;
            radioKeep.Checked += radioLine_Checked;
            radioExponent.Checked += radioLine_Checked;
            txtAverageTime.LostFocus += txtAverageTime_LostFocus;
            txtAverageTime.PreviewTextInput += txtAverageTime_PreviewTextInput;
            txtExpValue.PreviewTextInput += txtExpValue_PreviewTextInput;
            txtExpValue.LostFocus += txtExpValue_LostFocus;
        }
        /// <summary>
        /// An emptied box is reset to 0 before parsing, so leaving the field empty stores overlap
        /// 0.
        /// </summary>
        private void comBoRepeat_LostFocus(object sender, RoutedEventArgs e)
        {
            if (comBoRepeat.Text == "")
            {
                comBoRepeat.Text = "0";
            }
            m_HammerGroup.SetOverlap(int.Parse(comBoRepeat.Text));
        }

        /// <summary>
        /// Checks the text as it would be after appending the typed characters to the end of the
        /// current text. Only "0" or a whole number from 1 to 99 passes, and text that does not
        /// parse counts as 0 and is blocked. For example, "7" then "5" gives 75 and is accepted,
        /// while "10" then "0" gives 100 and is blocked, as is "0" then "0".
        /// </summary>
        private void comBoRepeat_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string txtTotal = comBoRepeat.Text + e.Text;
            if (txtTotal == "0")
            {
                return;
            }
            int iTemp = 0;
            int.TryParse(txtTotal, out iTemp);
            if (iTemp <= 0 || iTemp >= 100)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Blocks any input that contains a character other than a digit.
        /// </summary>
        private void txtAverageTime_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }

        /// <summary>
        /// Allows only digits and dots, so text like 1.2.3 can still be typed;
        /// txtExpValue_LostFocus then fails to parse it, and the group keeps its previous factor.
        /// </summary>
        private void txtExpValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex re = new Regex("[^0-9.]+");
            e.Handled = re.IsMatch(e.Text);
        }

        private void txtExpValue_LostFocus(object sender, RoutedEventArgs e)
        {
            float expValue;
            if (float.TryParse(txtExpValue.Text, out expValue))
            {
                m_HammerGroup.SetExpvalue(expValue);
            }
        }

        /// <summary>
        /// An emptied box is shown and stored as 0; text that does not parse, such as a number too
        /// large for an int, leaves the group's count unchanged.
        /// </summary>
        private void txtAverageTime_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtAverageTime.Text == "")
            {
                txtAverageTime.Text = "0";
            }
            int averageCount;
            if (int.TryParse(txtAverageTime.Text, out averageCount))
            {
                m_HammerGroup.SetAverageCount(averageCount);
            }
        }

        /// <summary>
        /// Shared by the three averaging radio buttons and dispatched on the button's Name, so a
        /// button with any other Name changes nothing.
        /// </summary>
        private void radioLine_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rBtn = sender as RadioButton;
            switch (rBtn.Name)
            {
                case "radioLine":
                    m_HammerGroup.SetAverageType(AVERAGE_TYPE.LINEAR);
                    expPanel.Visibility = Visibility.Collapsed;
                    break;
                case "radioKeep":
                    m_HammerGroup.SetAverageType(AVERAGE_TYPE.KEEP_MAX);
                    expPanel.Visibility = Visibility.Collapsed;
                    break;
                case "radioExponent":
                    m_HammerGroup.SetAverageType(AVERAGE_TYPE.EXPONENTIAL);
                    expPanel.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// SelectedIndex is -1 when the selection is cleared; returning then avoids reading a null
        /// SelectedValue.
        /// </summary>
        private void comBoSpectrumType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comBoSpectrumType.SelectedIndex == -1)
            {
                return;
            }
            m_HammerGroup.SetSpectrumType(int.Parse(comBoSpectrumType.SelectedValue.ToString()));
        }


        private void comBoRepeat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comBoRepeat.SelectedIndex == -1)
            {
                return;
            }
            m_HammerGroup.SetOverlap(int.Parse(comBoRepeat.SelectedValue.ToString()));
        }

        /// <summary>
        /// The None entry stores 0; every other entry is parsed as a float with the current
        /// culture.
        /// </summary>
        private void comBoSeparateCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comBoSeparateCount.SelectedIndex == -1)
            {
                return;
            }
            if (comBoSeparateCount.SelectedValue.ToString() == "None")
            {
                m_HammerGroup.SetSeparateCount(0);
            }
            else
            {
                m_HammerGroup.SetSeparateCount(float.Parse(comBoSeparateCount.SelectedValue.ToString()));
            }
        }

        /// <summary>
        /// Each call creates a new algorithm in the group and links all four signals to it.
        /// </summary>
        private void AddSignal(Signal signalX, Signal signalY, Signal signalZ, Signal signalP)
        {
            HammerAlgorithm alg = m_HammerGroup.CreateHammerAlogrithm();
            alg.LinkSourceSignal(signalX, signalY, signalZ, signalP);
        }
        /// <summary>
        /// The signal argument is not used; every algorithm in the group is deleted.
        /// </summary>
        private void RemoveSignal(Signal signal)
        {
            m_HammerGroup.DeleteAllAlgorithm();
        }
        /// <summary>
        /// Returns the first destination signal of the algorithm whose source is the given signal,
        /// or null when there is no such algorithm or it has no destination signals.
        /// </summary>
        private Signal GetDesSignal(Signal signal)
        {
            Signal desSignal = null;
            DHAlgorithm alg = m_HammerGroup.FindAlgBaseSourceSignal(signal);
            if (alg != null)
            {
                if (alg.DesSignals != null && alg.DesSignals.Count > 0)
                    desSignal = alg.DesSignals[0];
            }
            return desSignal;
        }

        /// <summary>
        /// Inverse of the mapping in InitUI: block size = lines * 256 / 100, so 400 lines gives
        /// 1024.
        /// </summary>
        private void comBoLineCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comBoLineCount.SelectedIndex == -1)
            {
                return;
            }
            m_HammerGroup.SetAnalysisBlockSize(ExtFunction.ToInt(comBoLineCount.SelectedItem.ToString()) * 256 / 100);
        }

        private void comBoWindow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comBoWindow.SelectedIndex == -1)
            {
                return;
            }
            m_HammerGroup.SetWindowType((WIN_TYPE)comBoWindow.SelectedIndex);
        }

        /// <summary>
        /// Closing does not undo the changes that the handlers have already written to the group.
        /// </summary>
        private void btnCancle(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnSure(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Dragging starts only when the press falls inside the top 20 units across the window's
        /// width.
        /// </summary>
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect FallBarArea = new Rect(0, 0, this.Width, 20);
            if (FallBarArea.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }


        #region 实时谱参数布局
        /// <summary>
        /// Real time is read as the averaging panel not being visible; the setter does nothing
        /// while panelAverage is null.
        /// </summary>
        private bool IsRealTime
        {
            get
            {
                return !(panelAverage.Visibility == Visibility.Visible);
            }
            set
            {
                if (panelAverage == null)
                    return;

                if (value)
                {
                    panelAverage.Visibility = Visibility.Collapsed;
                }
                else
                {
                    panelAverage.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Handles both states of the real-time radio. Checking it stores REAL_TIME, while leaving
        /// it when the group is still real time checks radioLine and stores LINEAR, so leaving real
        /// time selects linear averaging by default. Checking radioLine also runs radioLine_Checked
        /// when handlers are attached, which stores LINEAR again.
        /// </summary>
        private void radioIsRealTime_Checked(object sender, RoutedEventArgs e)
        {
            IsRealTime = radioIsRealTime.IsChecked.Value;
            if (radioIsRealTime.IsChecked.Value)
            {
                m_HammerGroup.SetAverageType(AVERAGE_TYPE.REAL_TIME);
            }
            else
            {
                if (m_HammerGroup.GetAverageType() == AVERAGE_TYPE.REAL_TIME)
                {
                    radioLine.IsChecked = true;
                    m_HammerGroup.SetAverageType(AVERAGE_TYPE.LINEAR);
                }
            }
        }
        #endregion
        /// <summary>
        /// Detaches the handlers attached by AddEvent; the window itself is not closed here.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
        }
    }
}
