/*
 * Lets the user pick four input signals, one each for X, Y, Z and P, from the group's valid
 * inputs, and edits the name, detail text and colour of the signal that the delegate derives from
 * the X choice. InitSignals loads the candidates through ILookupSignal and filters them with the
 * delegate's validity check. It then fills all four combos from one shared list, preselects them
 * from the group's first four sources, and only after that attaches the event handlers. Each combo
 * change passes the newly selected signal to the remove callback, re-adds the full X, Y, Z, P set
 * and refreshes the edit fields. Every signal operation goes through a SignalDelegate callback and
 * is skipped when that callback is null.
 */
using System;
using System.Collections.Generic;
using AnalysisInterface;
using Algorithm;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms;


namespace HammerHitTest
{
    /// <summary>
    /// Interaction logic for SignalView.xaml
    /// </summary>
    public partial class SignalView : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// Candidate list used as ItemsSource by all four combos at once.
        /// </summary>
        List<WpfSignal> m_WpfSignals;

        Group m_Group;
        /// <summary>
        /// Supplies the add, remove, derive and validity callbacks; when the delegate or one of its
        /// callbacks is null, the matching step is skipped.
        /// </summary>
        SignalDelegate m_SignalDelegate;
        public SignalView()
        {
            InitializeComponent();
            this.Init();
        }

        void Init()
        {
            this.m_WpfSignals = new List<WpfSignal>();

            this.comboX.ItemsSource = m_WpfSignals;
            this.comboY.ItemsSource = m_WpfSignals;
            this.comboZ.ItemsSource = m_WpfSignals;
            this.comboP.ItemsSource = m_WpfSignals;
        }

        public void InitSignals(Group group, ILookupSignal ilookupSignal, SignalDelegate signalDelegate)
        {
            this.m_Group = group;
            this.m_SignalDelegate = signalDelegate;
            // Handlers are detached before the list is rebuilt and the combos are preselected, so
            // those changes do not trigger AddSignal.
            RemoveEvent();
            ClearWpfSignals();

            //加载输入信号
            int inputIndexID = 0;

            // Only input index 0 is read.
            List<int> signalIdList = group.GetInputSignalID(inputIndexID);
            List<Signal> signals = new List<Signal>();
            ilookupSignal.FindSignal(signalIdList, ref signals, true, false);

            if (signals != null && signals.Count > 0)
            {
                foreach (var signal in signals)
                {
                    // A signal is kept only if the validity callback exists and returns true, so
                    // without a delegate the list stays empty.
                    if (IsSignalValid(signal))
                    {
                        WpfSignal wpfSignal = new WpfSignal();
                        wpfSignal.m_Signal = signal;
                        wpfSignal.SignalName = signal.GetName();
                        m_WpfSignals.Add(wpfSignal);
                    }


                }
            }
            // A plain List raises no change notifications, so each combo must re-read the shared
            // list explicitly.
            this.comboX.Items.Refresh();
            this.comboY.Items.Refresh();
            this.comboZ.Items.Refresh();
            this.comboP.Items.Refresh();
            SetFirstCheckedAsSelect();
            AddEvent();
        }

        void SetFirstCheckedAsSelect()
        {
            // Preselection needs at least four sources; with fewer, nothing is selected and the
            // edit fields are not refreshed.
            if (this.m_WpfSignals != null && this.m_WpfSignals.Count > 0)
            {
                var sources = this.m_Group.GetSourceList();
                if (sources != null && sources.Count >= 4)
                {

                    // Matching is by name, so when several candidates share a source's name, the
                    // last one wins because each later match overwrites the selection.
                    foreach (var wpf in m_WpfSignals)
                    {
                        if (wpf.SignalName == sources[0].GetName())
                        {
                            this.comboX.SelectedItem = wpf;
                        }
                        if (wpf.SignalName == sources[1].GetName())
                        {
                            this.comboY.SelectedItem = wpf;
                        }
                        if (wpf.SignalName == sources[2].GetName())
                        {
                            this.comboZ.SelectedItem = wpf;
                        }
                        if (wpf.SignalName == sources[3].GetName())
                        {
                            this.comboP.SelectedItem = wpf;
                        }
                    }
                    // The edit fields show the signal derived from the first source.
                    Signal desSignal = GetDesSignal(sources[0]);
                    RefreshUI(desSignal);
                }
            }
        }
        void ClearWpfSignals()
        {
            this.m_WpfSignals.Clear();
        }


        /// <summary>
        /// The newly selected signal goes to the remove callback first, and then the four current
        /// selections are added as one set. Nothing is sent unless all four combos have a
        /// selection.
        /// </summary>
        void AddSignal(WpfSignal wpfSignal)
        {
            if (this.m_SignalDelegate != null && this.m_SignalDelegate.m_AddSignal != null)
            {
                WpfSignal xSignal = this.comboX.SelectedItem as WpfSignal;
                WpfSignal ySignal = this.comboY.SelectedItem as WpfSignal;
                WpfSignal zSignal = this.comboZ.SelectedItem as WpfSignal;
                WpfSignal pSignal = this.comboP.SelectedItem as WpfSignal;

                if (xSignal != null && ySignal != null && zSignal != null && pSignal != null)
                {
                    RemoveSignal(wpfSignal);
                    this.m_SignalDelegate.m_AddSignal(xSignal.m_Signal, ySignal.m_Signal, zSignal.m_Signal, pSignal.m_Signal);
                }

                Signal desSignal = GetDesSignal(xSignal.m_Signal);
                RefreshUI(desSignal);
                
            }
        }
        void RemoveSignal(WpfSignal wpfSignal)
        {
            if (this.m_SignalDelegate != null && this.m_SignalDelegate.m_RemoveSignal != null)
            {
                this.m_SignalDelegate.m_RemoveSignal(wpfSignal.m_Signal);
            }
        }

        /// <summary>
        /// Returns null when no derive callback is set; callers then blank the edit fields or skip
        /// the update.
        /// </summary>
        Signal GetDesSignal(Signal signal)
        {
            Signal desSignal = null;
            if (this.m_SignalDelegate != null && this.m_SignalDelegate.m_GetDesSiganl != null)
            {
                desSignal = this.m_SignalDelegate.m_GetDesSiganl(signal);
            }
            return desSignal;
        }
        bool IsSignalValid(Signal signal)
        {
            bool bResult = false;
            if (this.m_SignalDelegate != null && this.m_SignalDelegate.m_IsValid != null && signal != null)
            {
                bResult = this.m_SignalDelegate.m_IsValid(signal);
            }
            return bResult;
        }

        #region new created function of select signals

        void AddEvent()
        {
            this.comboX.SelectionChanged += inputSignals_SelectionChanged;
            this.comboY.SelectionChanged += inputSignals_SelectionChanged;
            this.comboZ.SelectionChanged += inputSignals_SelectionChanged;
            this.comboP.SelectionChanged += inputSignals_SelectionChanged;

            this.ColorBlock.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ColorBlock_MouseLeftButtonDown);

            this.TxtSignalName.LostFocus += new System.Windows.RoutedEventHandler(TxtSignalName_LostFocus);
            this.TxtSignalName.KeyDown += new System.Windows.Input.KeyEventHandler(TxtSignalName_KeyDown);

            this.txtdetail.LostFocus += new System.Windows.RoutedEventHandler(txtdetail_LostFocus);
            this.txtdetail.KeyDown += new System.Windows.Input.KeyEventHandler(txtdetail_KeyDown);
        }

        void RemoveEvent()
        {
            this.comboX.SelectionChanged -= inputSignals_SelectionChanged;
            this.comboY.SelectionChanged -= inputSignals_SelectionChanged;
            this.comboZ.SelectionChanged -= inputSignals_SelectionChanged;
            this.comboP.SelectionChanged -= inputSignals_SelectionChanged;

            // Removing a freshly created delegate works because delegates compare equal by target
            // and method, so this detaches the handler that AddEvent attached.
            this.ColorBlock.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(ColorBlock_MouseLeftButtonDown);

            this.TxtSignalName.LostFocus -= new System.Windows.RoutedEventHandler(TxtSignalName_LostFocus);
            this.TxtSignalName.KeyDown -= new System.Windows.Input.KeyEventHandler(TxtSignalName_KeyDown);

            this.txtdetail.LostFocus -= new System.Windows.RoutedEventHandler(txtdetail_LostFocus);
            this.txtdetail.KeyDown -= new System.Windows.Input.KeyEventHandler(txtdetail_KeyDown);
        }

        private void txtdetail_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Enter commits the text the same way losing focus does; the handler ignores its
                // event argument, so null is passed.
                this.txtdetail_LostFocus(sender, null);
            }
        }

        void txtdetail_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Edits apply only when all four combos have a selection, and they go to the signal
            // derived from the X choice.
            if (this.comboX.SelectedItem == null || this.comboY.SelectedItem == null || this.comboZ.SelectedItem == null || this.comboP.SelectedItem == null)
            {
                return;
            }

            WpfSignal wpfSignal = this.comboX.SelectedItem as WpfSignal;
            Signal desSignal = GetDesSignal(wpfSignal.m_Signal);
            if (desSignal != null)
            {
                desSignal.SetSignalDetail(this.txtdetail.Text);
            }
        }

        void TxtSignalName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.TxtSignalName_LostFocus(sender, null);
            }
        }

        void TxtSignalName_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.comboX.SelectedItem == null || this.comboY.SelectedItem == null || this.comboZ.SelectedItem == null || this.comboP.SelectedItem == null)
            {
                return;
            }

            WpfSignal wpfSignal = this.comboX.SelectedItem as WpfSignal;
            Signal desSignal = GetDesSignal(wpfSignal.m_Signal);
            if (desSignal != null)
            {
                desSignal.ChangeSignalName(this.TxtSignalName.Text);
            }
        }
        void ColorBlock_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Continues if any combo has a selection, but the next check still returns unless X
            // has one and it yields a derived signal.
            if (this.comboX.SelectedItem == null && this.comboP.SelectedItem == null && this.comboY.SelectedItem == null && this.comboZ.SelectedItem == null)
            {
                return;
            }
            WpfSignal xSignal = this.comboX.SelectedItem as WpfSignal;
            Signal desSignal = xSignal == null ? null : GetDesSignal(xSignal.m_Signal);

            if (desSignal == null)
            {
                return;
            }

            ColorDialog colorDialog = new ColorDialog();
            // The dialog opens at the block's current colour when the background is a solid brush.
            var brush = this.ColorBlock.Background;
            if (brush is System.Windows.Media.SolidColorBrush)
            {
                System.Windows.Media.SolidColorBrush solidBrush = brush as System.Windows.Media.SolidColorBrush;
                colorDialog.Color = System.Drawing.Color.FromArgb(solidBrush.Color.A, solidBrush.Color.R, solidBrush.Color.G, solidBrush.Color.B);
            }


            int nColor = 0;
            System.Windows.Media.Brush brushObject;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                System.Drawing.Color color = colorDialog.Color;
                // ToArgb packs alpha, red, green and blue into one int; opaque red, for example,
                // gives 0xFFFF0000, which is -65536 as a signed int.
                nColor = color.ToArgb();
                brushObject = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
            }
            else
            {
                // Cancel leaves both the signal's colour and the block unchanged.
                return;
            }
            desSignal.SetColor(nColor);
            this.ColorBlock.Background = brushObject;
        }

        void inputSignals_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (this.comboX.SelectedItem == null || this.comboY.SelectedItem == null || this.comboZ.SelectedItem == null || this.comboP.SelectedItem == null)
            {
                return;
            }

            System.Windows.Controls.ComboBox comboBox = sender as System.Windows.Controls.ComboBox;
            // The sender is the combo whose selection changed, and its item is what AddSignal
            // hands to the remove callback.
            WpfSignal selectChannel = comboBox.SelectedItem as WpfSignal;

            WpfSignal xChannel = this.comboX.SelectedItem as WpfSignal;
            AddSignal(selectChannel);

            Signal desSignal = GetDesSignal(xChannel.m_Signal);

            RefreshUI(desSignal);
        }

        void RefreshUI(Signal desSignal)
        {
            // Defaults shown when desSignal is null: empty texts and a white block.
            string desSignalName = "";
            string detailString = "";
            System.Windows.Media.Brush brushObject = System.Windows.Media.Brushes.White;


            if (desSignal != null)
            {
                desSignalName = desSignal.GetName();
                detailString = desSignal.GetSignalDetail();

                int nDesColor = desSignal.GetColor();
                // FromArgb(int) unpacks the stored int into alpha, red, green and blue, the
                // inverse of the ToArgb packing used in the colour handler.
                System.Drawing.Color desColor = System.Drawing.Color.FromArgb(nDesColor);
                System.Windows.Media.Color mediaColor = System.Windows.Media.Color.FromArgb(desColor.A, desColor.R, desColor.G, desColor.B);
                brushObject = new SolidColorBrush(mediaColor);
            }
            this.TxtSignalName.Text = desSignalName;
            this.txtdetail.Text = detailString;
            this.ColorBlock.Background = brushObject;
        }

        #endregion

        public void Dispose()
        {
            // Clears the candidate list and detaches every handler that AddEvent attached.
            ClearWpfSignals();
            RemoveEvent();
        }
    }
}
