/*
 * A WPF dialog where the user picks source signals for a knockedDownGroup and, on confirm,
 * replaces the group's algorithms with one new algorithm linked to them. Init checks the group and
 * lookup, then InitLoad sets up the left signal view with a validator whose callback is
 * GetDesSignal. Each signal click refreshes the current destination signal and marks the selection
 * as changed. The confirm button rebuilds only when that mark is set. The current destination
 * signal's change event recolours the colour block, and Dispose unhooks it along with the other
 * handlers.
 */
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Algorithm
{
    /// <summary>
    /// knockedDownWindow.xaml 的交互逻辑
    /// </summary>
    public partial class knockedDownWindow : Window, IDisposable, IMath
    {
        private ILookupSignal m_ilookupSignal;
        private knockedDownAlgorithm m_curDhAlg;
        private knockedDownSignal m_CurDesSignal;
        private knockedDownGroup m_knockedDownGroup;
        private List<Signal> sourceSignals;
        private bool m_IsConsiderLink = false;
        private DHAlgorithm _DifferentialAlg;
        private bool IsChangeSignal = false;

        public knockedDownWindow()
        {
            InitializeComponent();

            sourceSignals = new List<Signal>();
            mathLeftView.gridScale.Visibility = System.Windows.Visibility.Collapsed;
            mathLeftView.IsEnabled = false;

            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }

        /// <summary>
        /// The setter moves the EventBaseChanged subscription from the old signal to the new one,
        /// so at most one signal can recolour the block; assigning null only detaches.
        /// </summary>
        private knockedDownSignal CurDesSignal
        {
            get { return m_CurDesSignal; }
            set
            {
                if (m_CurDesSignal != null)
                    m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                m_CurDesSignal = value;
                if (m_CurDesSignal != null)
                    m_CurDesSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
        }

        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            this.mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        public void SetGroupParam()
        {
        }

        public void Init(Group group, ILookupSignal ilookupSignal, IProject iProject,
            bool isConsiderLink)
        {
            m_IsConsiderLink = isConsiderLink;

            m_knockedDownGroup = group as knockedDownGroup;

            m_ilookupSignal = ilookupSignal;

            // The `as` cast gives null for any group that is not a knockedDownGroup, so the window
            // closes without loading.
            if (m_knockedDownGroup == null)
            {
                this.Close();
                return;
            }

            if (ilookupSignal == null)
            {
                this.Close();
                return;
            }

            InitLoad();
        }

        private void InitLoad()
        {
            // Removing the handler before adding it keeps a repeated InitLoad from subscribing
            // ListBoxItem_Click twice; removing an absent handler does nothing.
            DelEvent();
            SignalValidation sValidation = new SignalValidation(m_knockedDownGroup);
            sValidation.m_GetDesSignal = new GetDesSignal(GetDesSignal);
            mathLeftView.InitSignals(m_knockedDownGroup, m_ilookupSignal, sValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            mathLeftView.GetOneSignal();
            AddEvent();
            ShowOutPut();
            // The left view stays disabled, as set in the constructor, unless the group reports
            // loaded parameters.
            if (m_knockedDownGroup.IsLoadParam)
            {
                mathLeftView.IsEnabled = true;
            }
        }

        /// <summary>
        /// 计算，显示输入和输出
        /// </summary>
        private void ShowOutPut()
        {
            // The destination signal and its event subscription are refreshed before the left view
            // is redrawn.
            GetDesSignal();
            SetLeftSignal();
        }

        /// <summary>
        /// 为依附窗体的设置默认选中信号
        /// </summary>
        private void SetLeftSignal()
        {
            mathLeftView.SetGroup(m_knockedDownGroup);
            mathLeftView.Refresh();
            mathLeftView.ChangeSignal();
        }

        private Signal GetDesSignal()
        {
            // Both are cleared first, so when no algorithm or destination exists, CurDesSignal
            // ends as null and the old subscription is dropped.
            m_curDhAlg = null;
            CurDesSignal = null;

            Signal SourceSignal = mathLeftView.GetListBoxCurrentSelectSignal();

            m_curDhAlg = m_knockedDownGroup.FindAlgBaseSourceSignal(SourceSignal) as knockedDownAlgorithm;

            if (m_curDhAlg != null)
            {
                if (m_curDhAlg.DesSignals != null && m_curDhAlg.DesSignals.Count > 0)
                {
                    // Only the first destination signal is tracked, and it becomes null if it is
                    // not a knockedDownSignal.
                    CurDesSignal = m_curDhAlg.DesSignals[0] as knockedDownSignal;
                }
            }
            return CurDesSignal;
        }

        public void SetInputSignal(Signal sourceSignal)
        {
            mathLeftView.SetInputSignal(sourceSignal);
        }

        public bool IsNeedSet()
        {
            // This window never asks for extra setup.
            return false;
        }

        public void Dispose()
        {
            mathLeftView.Dispose();
            DelEvent();
            // A new delegate instance still removes the handler, because delegates compare equal
            // by target and method.
            this.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);

            if (m_CurDesSignal != null)
                m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
        }

        private void AddEvent()
        {
            mathLeftView.SignalClick +=new System.Windows.RoutedEventHandler(ListBoxItem_Click);
        }

        private void DelEvent()
        {
            mathLeftView.SignalClick -= new System.Windows.RoutedEventHandler(ListBoxItem_Click);
        }

        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
            // Without this flag, the confirm button would close the window without rebuilding the
            // algorithm.
            IsChangeSignal = true;
        }

        private void DesGroupAutoCreateAlg()
        {
            // Dependent groups are regenerated only when links are considered.
            if (m_IsConsiderLink == true && m_knockedDownGroup != null)
            {
                m_knockedDownGroup.DesGroupAutoCreateAlg();
            }
        }

        private void UpdataParent()
        {
            if (m_knockedDownGroup != null)
            {
                m_knockedDownGroup.UpdateGroup();
            }
        }

        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a 20-unit strip across the window's top starts a drag; for example, a press at
            // y = 25 does nothing.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // If no signal was clicked since opening or the last confirm, the group is left
            // unchanged.
            if (this.IsChangeSignal)
            {
                sourceSignals = mathLeftView.GetAllSelectSignal();
                // All algorithms are deleted even when nothing is selected, so an empty selection
                // leaves the group with none.
                this.m_knockedDownGroup.DeleteAllAlgorithm();
                if (sourceSignals.Count != 0)
                {
                    this._DifferentialAlg = m_knockedDownGroup.CreateDHAlgorithm(48) as knockedDownAlgorithm;
                    knockedDownAlgorithm knocked = this._DifferentialAlg as knockedDownAlgorithm;
                    // Every selected source signal is linked to the one new algorithm.
                    knocked.LinkSignal(sourceSignals.ToArray());
                }
                // The group is updated first, then dependent groups are regenerated, and the flag
                // is cleared.
                UpdataParent();
                DesGroupAutoCreateAlg();
                IsChangeSignal = false; 
            }
            this.Close();
        }
    }
}
