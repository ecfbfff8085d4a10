/*
 * Links a set of filter settings controls to a FilterGroup. SetGroup copies the group's mode,
 * type, window, rank and two frequencies into the controls, and only then attaches the change
 * handlers. Each handler writes its one value back into the group and raises DataUpdate. The
 * window combo works through lstype, which maps combo positions to WIN_TYPE values. Switching the
 * filter mode shows or hides the second frequency field, and resets both frequencies from the
 * sample rate when the current ones fail JudgeIsValidData.
 */
namespace Algorithm
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    public partial class FIR : UserControl, IFilterUserControl, IDisposable, IComponentConnector
    {
        /// <summary>
        /// Backing delegate for DataUpdate; Update reads it directly, and it is replaced only
        /// through the compare-and-swap loops below.
        /// </summary>
        private EventHandler dataUpdateHandler;
        private FilterGroup m_filterGroup;
        /// <summary>
        /// Maps each cmbWinType position to the WIN_TYPE value it stands for; the constructor fills
        /// it as 0,1,2,4,5, so position 3 means value 4.
        /// </summary>
        private List<int> lstype;

        public event EventHandler DataUpdate
        {
            add
            {
                // Combines onto a snapshot and publishes it only if no other thread replaced the
                // delegate meanwhile; otherwise it retries with the newer value, so concurrent
                // subscriptions are not lost.
                EventHandler handler;
                EventHandler handler2 = this.dataUpdateHandler;
                do
                {
                    handler = handler2;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler, value);
                    handler2 = Interlocked.CompareExchange<EventHandler>(ref this.dataUpdateHandler, handler3, handler);
                }
                while (handler2 != handler);
            }
            remove
            {
                // Same retry loop as add, removing the handler from the latest snapshot.
                EventHandler handler;
                EventHandler handler2 = this.dataUpdateHandler;
                do
                {
                    handler = handler2;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler, value);
                    handler2 = Interlocked.CompareExchange<EventHandler>(ref this.dataUpdateHandler, handler3, handler);
                }
                while (handler2 != handler);
            }
        }

        public FIR()
        {
            // Order matters: the list order is the order of the window combo entries, and SetGroup
            // searches this list to turn a stored WIN_TYPE back into a position.
            this.lstype = new List<int>();
            this.lstype.Add(0);
            this.lstype.Add(1);
            this.lstype.Add(2);
            this.lstype.Add(4);
            this.lstype.Add(5);
            this.InitializeComponent();
            FenbeVel.WpfExtFun.ValidateBinding(this.nbMinFact, "Order");
        }

        /// <summary>
        /// Called only after SetGroup has filled the controls, so filling them does not fire these
        /// handlers.
        /// </summary>
        private void AddEvent()
        {
            this.nbMinFact.ValueChanged += new RoutedEventHandler(this.nbMinFact_ValueChanged);
            this.cmbFilterMode.SelectionChanged += new SelectionChangedEventHandler(this.cmbFilterMode_SelectionChanged);
            this.cmbFilterType.SelectionChanged += new SelectionChangedEventHandler(this.cmbFilterType_SelectionChanged);
            this.cmbWinType.SelectionChanged += new SelectionChangedEventHandler(this.cmbWinType_SelectionChanged);
            this.nbPassDown.ValueChanged += new RoutedEventHandler(this.nbPassDown_ValueChanged);
            this.nbPassUp.ValueChanged += new RoutedEventHandler(this.nbPassUP_ValueChanged);
        }

        /// <summary>
        /// Modes 0 and 1 use a single frequency, so the second field and its unit label are hidden
        /// and txt1 gets one text; every other mode shows them and uses another text.
        /// </summary>
        private void ChangeShowFilterType(int type)
        {
            switch (type)
            {
                case 0:
                case 1:
                    this.txt1.Text = ObdeVio.MultiLanguage.GetText(0x1550);
                    this.txt2.Visibility = Visibility.Hidden;
                    this.nbPassUp.Visibility = Visibility.Hidden;
                    this.txthz.Visibility = Visibility.Hidden;
                    break;

                default:
                    this.txt2.Visibility = Visibility.Visible;
                    this.nbPassUp.Visibility = Visibility.Visible;
                    this.txthz.Visibility = Visibility.Visible;
                    this.txt1.Text = ObdeVio.MultiLanguage.GetText(0x1556);
                    break;
            }
        }

        /// <summary>
        /// Checks the current frequencies against the newly chosen mode before applying it; if they
        /// don't fit, initparam replaces them with defaults derived from the sample rate.
        /// </summary>
        private void cmbFilterMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (!this.JudgeIsValidData(box.SelectedIndex))
            {
                this.initparam(box.SelectedIndex);
            }
            this.ChangeShowFilterType(box.SelectedIndex);
            this.m_filterGroup.SetFilterMode(box.SelectedIndex);
            this.Update();
        }

        private void cmbFilterType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.m_filterGroup.SetFilterType(this.cmbFilterType.SelectedIndex);
            this.Update();
        }

        /// <summary>
        /// Positions beyond lstype are not forwarded to the group, but DataUpdate is still raised.
        /// </summary>
        private void cmbWinType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cmbWinType.SelectedIndex < this.lstype.Count)
            {
                this.m_filterGroup.SetWinType((WIN_TYPE) this.lstype[this.cmbWinType.SelectedIndex]);
            }
            this.Update();
        }

        /// <summary>
        /// Detaches the handlers before clearing the group, so a later control change does not call
        /// into a null group.
        /// </summary>
        public void Dispose()
        {
            this.DelEvent();
            this.m_filterGroup = null;
        }

        private void DelEvent()
        {
            this.nbMinFact.ValueChanged -= new RoutedEventHandler(this.nbMinFact_ValueChanged);
            this.cmbFilterMode.SelectionChanged -= new SelectionChangedEventHandler(this.cmbFilterMode_SelectionChanged);
            this.cmbFilterType.SelectionChanged -= new SelectionChangedEventHandler(this.cmbFilterType_SelectionChanged);
            this.cmbWinType.SelectionChanged -= new SelectionChangedEventHandler(this.cmbWinType_SelectionChanged);
            this.nbPassDown.ValueChanged -= new RoutedEventHandler(this.nbPassDown_ValueChanged);
            this.nbPassUp.ValueChanged -= new RoutedEventHandler(this.nbPassUP_ValueChanged);
        }

        /// <summary>
        /// Defaults are fractions of half the sample rate: with a sample rate of 1000, modes 0 and
        /// 1 get a lower value of 0.4*1000/2 = 200, and other modes get 150 and 350.
        /// </summary>
        private void initparam(int type)
        {
            switch (type)
            {
                case 0:
                case 1:
                    this.nbPassDown.Value = 0.4 * ((double) this.m_filterGroup.GetSampleFreq()) / 2.0;
                    break;

                default:
                    this.nbPassDown.Value = 0.3 * ((double) this.m_filterGroup.GetSampleFreq()) / 2.0;
                    this.nbPassUp.Value = 0.7 * ((double) this.m_filterGroup.GetSampleFreq()) / 2.0;
                    break;
            }
        }

        /// <summary>
        /// The ceiling is the sample rate divided by 2.56, so 390.625 for a rate of 1000. Modes
        /// below 2 check only the lower field. Other modes also require the upper field to be under
        /// the ceiling and not below the lower field, so 150 and 350 pass while 350 and 150 fail.
        /// </summary>
        private bool JudgeIsValidData(int type)
        {
            float nLow = (float) this.nbPassDown.Value;
            float nHigh = (float) this.nbPassUp.Value;
            if (type < 2)
            {
                if (nLow > (this.m_filterGroup.GetSampleFreq() / 2.56f))
                {
                    return false;
                }
            }
            else if ((nLow > (this.m_filterGroup.GetSampleFreq() / 2.56f)) || (nHigh > (this.m_filterGroup.GetSampleFreq() / 2.56f)) || (nLow > nHigh))
            {
                return false;
            }
            return true;
        }

        private void nbMinFact_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Skips the rank update while the bound text has validation errors; sender is expected
            // to be a TextBox.
            if (Validation.GetErrors(sender as TextBox).Count == 0)
            {
                this.m_filterGroup.SetRank((int) this.nbMinFact.Value);
                this.Update();
            }
        }

        private void nbPassDown_ValueChanged(object sender, RoutedEventArgs e)
        {
            // An invalid entry is sent to the group as 0 rather than left unchanged, and
            // DataUpdate is raised either way.
            if (this.nbPassDown.IsValid)
            {
                this.m_filterGroup.SetPssLowFreq((float) this.nbPassDown.Value);
            }
            else
            {
                this.m_filterGroup.SetPssLowFreq(0f);
            }
            this.Update();
        }

        private void nbPassUP_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Sends nbPassUp to SetBandLowFreq, using 0 for an invalid entry.
            if (this.nbPassUp.IsValid)
            {
                this.m_filterGroup.SetBandLowFreq((float) this.nbPassUp.Value);
            }
            else
            {
                this.m_filterGroup.SetBandLowFreq(0f);
            }
            this.Update();
        }

        public void SetGroup(FilterGroup group)
        {
            this.m_filterGroup = group;
            if (this.m_filterGroup != null)
            {
                // An out-of-range stored mode leaves the combo selection unchanged, and the layout
                // falls back to mode 0.
                int type = this.m_filterGroup.GetFilterMode();
                if (type >= this.cmbFilterMode.Items.Count)
                {
                    type = 0;
                }
                else
                {
                    this.cmbFilterMode.SelectedIndex = type;
                }
                this.ChangeShowFilterType(type);
                type = this.m_filterGroup.GetFilterType();
                if (type < this.cmbFilterType.Items.Count)
                {
                    this.cmbFilterType.SelectedIndex = type;
                }
                // Translates the stored WIN_TYPE into a combo position through lstype, so value 4
                // becomes 3. A value not in lstype is kept as it is, and used as a position only
                // if it is within the combo's range.
                type = (int) this.m_filterGroup.GetWinType();
                for (int i = 0; i < this.lstype.Count; i++)
                {
                    if (this.lstype[i] == type)
                    {
                        type = i;
                        break;
                    }
                }
                if (this.cmbWinType.HasItems && (type < this.cmbWinType.Items.Count))
                {
                    this.cmbWinType.SelectedIndex = type;
                }
                // These assignments run before AddEvent, so they do not write the values back into
                // the group.
                this.nbMinFact.Value = this.m_filterGroup.GetRank();
                this.nbPassDown.Value = ObdeVio.ExtFun.ToDouble(this.m_filterGroup.GetPssLowFreq());
                this.nbPassUp.Value = ObdeVio.ExtFun.ToDouble(this.m_filterGroup.GetBandLowFreq());
                this.AddEvent();
            }
        }

        private void Update()
        {
            // Raises DataUpdate with this control as sender and null arguments; does nothing when
            // there are no subscribers.
            if (this.dataUpdateHandler != null)
            {
                this.dataUpdateHandler(this, null);
            }
        }
    }
}
