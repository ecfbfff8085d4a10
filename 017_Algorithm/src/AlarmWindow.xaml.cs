/*
 * Shows an alarm group's alarm algorithms as editable grid rows, each pairing one source signal
 * with an alarm threshold. Init stores the group, lookup and link flag, then builds the candidate
 * signal list and one row per existing algorithm. Picking a signal in a row creates or relinks
 * that row's algorithm through the row's SelectSignalChanged callback, and removing a row deletes
 * its algorithm. Editing the threshold text pushes positive values into the matching algorithm.
 * After each group change the group is updated, and the link-dependent follow-up runs only when
 * the link flag is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Input;
using TalveDor;

using Algorithm;
using Algorithm.Alarm;





namespace Algorithm
{
    /// <summary>
    /// 报警设置窗口
    /// </summary>
    public partial class AlarmWindow : Window, IMath, IDisposable
    {
        /// <summary>
        /// Candidate input signals offered in every row's dropdown, filled by InitSignal from the
        /// group's inputs.
        /// </summary>
        private List<Signal> m_lstAllSignal;
        /// <summary>
        /// Rows bound to the grid; each row is subscribed to WpfSignal_SelectSignalChanged for as
        /// long as it is in this collection.
        /// </summary>
        private ObservableCollection<WpfSignal> m_Signals;
        ILookupSignal m_LookupSignal;
        AlarmGroup m_AlarmGroup;
        /// <summary>
        /// Passed to the input-signal query and required before DesGroupAutoCreateAlg touches the
        /// group.
        /// </summary>
        bool m_IsConsiderLink;


        public AlarmWindow()
        {

            InitializeComponent();

            m_lstAllSignal = new List<Signal>();

            m_Signals = new ObservableCollection<WpfSignal>();

            m_DataGrid.ItemsSource = m_Signals;

            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);


        }


        /// <summary>
        /// Commits a threshold only when the text parses as a float greater than zero and differs
        /// from the row's value; for example "0", "-5" or "abc" all fall through to the
        /// reassignment at the end.
        /// </summary>
        void AlarmValue_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                WpfSignal wpfSignal = textBox.DataContext as WpfSignal;
                if (wpfSignal != null)
                {
                    string text = textBox.Text;

                    if (!string.IsNullOrEmpty(text))
                    {
                        float alarmValue = 0.0f;
                        if (float.TryParse(text, out alarmValue))
                        {

                            if (alarmValue > 0 && alarmValue != wpfSignal.AlarmValue)
                            {

                                // The algorithm is looked up by the row's selected signal, so a
                                // row with no signal yet updates only its own value.
                                DHAlgorithm dhAlgorithm = m_AlarmGroup.FindAlgBaseSourceSignal(wpfSignal.SelectSignal);
                                if (dhAlgorithm != null)
                                {
                                    AlarmAlgorithm alarmAlgorithm = dhAlgorithm as AlarmAlgorithm;
                                    {
                                        alarmAlgorithm.SetAlaramValue(alarmValue);

                                    }
                                }

                                wpfSignal.AlarmValue = alarmValue;
                                return;
                            }


                        }

                    }

                    // Reassigns the stored value to itself so the row's setter runs again with the
                    // unchanged threshold after rejected input.
                    wpfSignal.AlarmValue = wpfSignal.AlarmValue;
                }

            }
        }

        /// <summary>
        /// 按下回车键失去焦点
        /// </summary>
        void AlarmValue_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits through the same path as losing focus.
            if (e.Key == Key.Return)
            {
                AlarmValue_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Must run before the window is used, since every handler reads the group stored here.
        /// </summary>
        public void Init(Group group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            m_AlarmGroup = group as AlarmGroup;
            m_LookupSignal = ilookupSignal;
            m_IsConsiderLink = isConsiderLink;

            InitSignal();

            // Detaching before attaching keeps repeated Init calls from stacking a second copy of
            // the button handlers.
            RemoveEvent();
            AddEvent();
        }

        private void InitSignal()
        {
            RemoveAllSignal();

            List<Signal> lstInputSignals = SignalHelper.GetInputSignals(m_AlarmGroup, m_LookupSignal, 0, m_IsConsiderLink);

            ZalneBex.AlgoUtil.ReomveSignalOfStatType(lstInputSignals);
            foreach (Signal signal in lstInputSignals)
            {
                m_lstAllSignal.Add(signal);

            }

            foreach (DHAlgorithm algorithm in m_AlarmGroup.Algorithms)
            {
                // Algorithms with a null or empty source list get no row; otherwise only the first
                // source signal is shown.
                List<Signal> lstSourceSignals = algorithm.SourceSignals;
                if (lstSourceSignals != null)
                {
                    if (lstSourceSignals.Count == 0)
                    {
                        continue;
                    }

                    Signal signal = lstSourceSignals[0];
                    AlarmAlgorithm alramAlg = algorithm as AlarmAlgorithm;
                    WpfSignal wpfSignal = new WpfSignal(m_lstAllSignal, signal, alramAlg.GetAlarmValue());

                    AddSignal(wpfSignal);
                }
            }


            // Numbers rows 1..n after the rebuild.
            SetId();

        }

        private void AddEvent()
        {
            btnAdd.Click += new RoutedEventHandler(btnAdd_Click);
            btnRemove.Click += new RoutedEventHandler(btnRemove_Click);
        }

        private void RemoveEvent()
        {
            btnAdd.Click -= new RoutedEventHandler(btnAdd_Click);
            btnRemove.Click -= new RoutedEventHandler(btnRemove_Click);
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (m_DataGrid.SelectedItem != null)
            {
                WpfSignal wpfSignal = m_DataGrid.SelectedItem as WpfSignal;
                RemoveSignal(wpfSignal);


                // A row that never had a signal has no algorithm, so only the row itself is
                // removed.
                if (wpfSignal.SelectSignal != null)
                {
                    DHAlgorithm algorithm = m_AlarmGroup.FindAlgBaseSourceSignal(wpfSignal.SelectSignal);
                    m_AlarmGroup.DeleteAlgorithm(algorithm);
                    m_AlarmGroup.UpdateGroup();
                    DesGroupAutoCreateAlg();

                }


                SetId();


            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // New rows start with no signal and a threshold of 50; the algorithm is created later,
            // when a signal is first chosen.
            WpfSignal wpfSignal = new WpfSignal(m_lstAllSignal, null, 50.0f);
            AddSignal(wpfSignal);

            SetId();
        }

        private void AddSignal(WpfSignal wpfSignal)
        {
            wpfSignal.SelectSignalChanged += new Func<Signal, Signal, Signal>(WpfSignal_SelectSignalChanged);
            m_Signals.Add(wpfSignal);
        }

        private void RemoveSignal(WpfSignal wpfSignal)
        {
            wpfSignal.SelectSignalChanged -= new Func<Signal, Signal, Signal>(WpfSignal_SelectSignalChanged);
            m_Signals.Remove(wpfSignal);
        }

        private void RemoveAllSignal()
        {
            while (m_Signals.Count > 0)
            {
                // Always takes index 0 because RemoveSignal shrinks the collection, which a
                // foreach over it would not allow.
                RemoveSignal(m_Signals[0]);
            }
        }

        /// <summary>
        /// A null old signal marks the first selection for a row, which creates a new alarm
        /// algorithm; otherwise the algorithm already tied to the old signal is relinked to the new
        /// one.
        /// </summary>
        private Signal WpfSignal_SelectSignalChanged(Signal newSignal, Signal oldSignal)
        {
            DHAlgorithm dhAlgorithm = null;

            if (oldSignal == null)//一次添加
            {
                dhAlgorithm = m_AlarmGroup.CreateAlarmAlgorithm();

            }
            else
            {
                dhAlgorithm = m_AlarmGroup.FindAlgBaseSourceSignal(oldSignal);
            }


            // The first signal returned by LinkSignal, or null when it returns none, goes back to
            // the row; the group is updated in both cases.
            List<Signal> rtSignals = dhAlgorithm.LinkSignal(new Signal[] { newSignal });

            if (rtSignals.Count > 0)
            {

                m_AlarmGroup.UpdateGroup();
                DesGroupAutoCreateAlg();
                return rtSignals[0];
            }
            else
            {
                m_AlarmGroup.UpdateGroup();
                DesGroupAutoCreateAlg();
                return null;
            }
        }

        private void DesGroupAutoCreateAlg()
        {
            if (m_IsConsiderLink && m_AlarmGroup != null)
            {
                m_AlarmGroup.DesGroupAutoCreateAlg();
            }
        }

        /// <summary>
        /// Ids follow collection order, so removing the middle of three rows leaves ids 1 and 2.
        /// </summary>
        private void SetId()
        {
            int id = 1;
            foreach (WpfSignal wpfSignal in m_Signals)
            {
                wpfSignal.Id = id++;
            }
        }

        private void btnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }



        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press inside the top 20 units of the window starts a drag.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        public void SetInputSignal(Signal sourceSignal)
        {
        }


        public void SetGroupParam()
        {
        }

        /// <summary>
        /// Reports false unconditionally.
        /// </summary>
        public bool IsNeedSet()
        {
            return false;
        }
        /// <summary>
        /// Detaches the button handlers and unsubscribes and clears every row.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();

            RemoveAllSignal();
        }

        /// <summary>
        /// Rebuilt on every open so the list matches the other rows' current choices.
        /// </summary>
        private void SelectSignalsDropDownOpened(object sender, EventArgs e)
        {

            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null || comboBox.DataContext == null)
            {
                return;
            }

            WpfSignal wpfSignal = comboBox.DataContext as WpfSignal;

            List<Signal> lstSignal = new List<Signal>();



            foreach (Signal signal in m_lstAllSignal)
            {
                bool sel = false;

                foreach (WpfSignal item in m_Signals)
                {
                    Signal item1 = item.SelectSignal;

                    if (item1 == null)
                    {
                        continue;
                    }
                    // A signal is hidden only when another row holds it; with candidates A, B, C
                    // where row 1 holds A and row 2 holds B, row 2's dropdown shows B and C.
                    if (item1 == signal && item != wpfSignal)
                    {
                        sel = true;
                        break;
                    }

                }
                if (!sel)
                {
                    lstSignal.Add(signal);
                }



            }

            comboBox.ItemsSource = lstSignal;
        }


    }
}
