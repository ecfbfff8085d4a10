/*
 * Lists a set of signals by name and edits the name, detail text, unit and colour of one signal
 * that the host chooses. The host passes the list and a SignalDelegate to InitSignals. After that,
 * every edit handler asks the delegate's GetDesSiganl callback for the signal to change, so edits
 * go to that signal and not to the row selected in the list. A double-click on the list only
 * reports the selected name back through the delegate. RefreshUI copies the chosen signal's values
 * back into the editors, and Dispose empties the list and detaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ObdeVio;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// SignalViewUC.xaml 的交互逻辑
    /// </summary>
    public partial class SignalView : UserControl,IDisposable
    {
        /// <summary>
        /// Created once in Init and kept for the control's life; the list is bound to it, so
        /// clearing and adding update the display in place.
        /// </summary>
        private ObservableCollection<WpfInput> m_WpfSignals;
        /// <summary>
        /// Host callbacks; null until InitSignals runs, and every use checks it first.
        /// </summary>
        private SignalDelegate m_SignalDelegate;

        public SignalView()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            m_WpfSignals = new ObservableCollection<WpfInput>();
            inputSignals.ItemsSource = m_WpfSignals;
        }

        /// <summary>
        /// Handlers are detached first and reattached last, so the rebuild runs with no edit
        /// handlers wired and repeated calls never leave two subscriptions of one handler. A null
        /// or empty list leaves the view empty.
        /// </summary>
        public void InitSignals(List<Signal> inputSignals, SignalDelegate signalDelegate)
        {
            m_SignalDelegate = signalDelegate;
            //先移除事件
            this.RemoveEvent();

            ClearWpfSignals();

            txtUnit.ItemsSource = Channel.IniCfgQuery.m_lstUnit;

            if (inputSignals != null && inputSignals.Count > 0)
            {
                foreach (var v in inputSignals)
                {
                    // Each row keeps the Signal itself and a copy of its name taken at this point.
                    WpfInput input = new WpfInput();
                    input.Signal = v;
                    input.SignalName = v.GetName();

                    m_WpfSignals.Add(input);
                }
            }

            //重新添加事件
            this.AddEvent();
        }

        private void ClearWpfSignals()
        {
            m_WpfSignals.Clear();
        }

        /// <summary>
        /// Returns null when no delegate or no callback is set, and every caller treats that as
        /// nothing to edit.
        /// </summary>
        private Signal GetDesSignal()
        {
            Signal al = null;
            if (m_SignalDelegate != null && m_SignalDelegate.GetDesSiganl != null)
            {
                al = m_SignalDelegate.GetDesSiganl();
            }
            return al;
        }

        private void AddEvent()
        {
            inputSignals.MouseDoubleClick += inputSignals_MouseDoubleClick;
            ColorBlock.MouseLeftButtonDown += new MouseButtonEventHandler(ColorBlock_MouseLeftButtonDown);
            TxtSignalName.LostFocus += new RoutedEventHandler(TxtSignalName_LostFocus);
            TxtSignalName.KeyDown += new KeyEventHandler(TxtSignalName_KeyDown);
            txtdetail.LostFocus += new RoutedEventHandler(txtdetail_LostFocus);
            txtdetail.KeyDown += new KeyEventHandler(txtdetail_KeyDown);
            txtUnit.SelectionChanged += new SelectionChangedEventHandler(txtUnit_SelectionChanged);
            txtUnit.PreviewKeyDown += new KeyEventHandler(FenbeVel.WpfExtFun.cmbUnit_PreviewKeyDown);
                        
            txtUnit.KeyDown += new KeyEventHandler(txtUnit_KeyDown);
            txtUnit.LostFocus += new RoutedEventHandler(txtUnit_LostFocus);
        }

        /// <summary>
        /// A handler removed with a new delegate instance still comes off, since delegates compare
        /// equal by target and method; removing one that was never added does nothing.
        /// </summary>
        private void RemoveEvent()
        {
            inputSignals.MouseDoubleClick -= inputSignals_MouseDoubleClick;
            ColorBlock.MouseLeftButtonDown -= new MouseButtonEventHandler(ColorBlock_MouseLeftButtonDown);
            TxtSignalName.LostFocus -= new RoutedEventHandler(TxtSignalName_LostFocus);
            TxtSignalName.KeyDown -= new KeyEventHandler(TxtSignalName_KeyDown);
            txtdetail.LostFocus -= new RoutedEventHandler(txtdetail_LostFocus);
            txtdetail.KeyDown -= new KeyEventHandler(txtdetail_KeyDown);
            txtUnit.SelectionChanged -= new SelectionChangedEventHandler(txtUnit_SelectionChanged);
            txtUnit.PreviewKeyDown -= new KeyEventHandler(FenbeVel.WpfExtFun.cmbUnit_PreviewKeyDown);
                       

            txtUnit.KeyDown -= new KeyEventHandler(txtUnit_KeyDown);
            txtUnit.LostFocus -= new RoutedEventHandler(txtUnit_LostFocus);
        }

        /// <summary>
        /// Ignores a cleared selection; otherwise the chosen item's text becomes the target
        /// signal's unit.
        /// </summary>
        void txtUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (txtUnit.SelectedItem == null)
            {
                return;
            }
            string txt = txtUnit.SelectedItem.ToString();
            Signal al = GetDesSignal();
            if (al != null)
            {
                al.SetUnit(txt);
            }
        }

        /// <summary>
        /// Enter commits the unit at once through the same path as leaving the box.
        /// </summary>
        void txtUnit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtUnit_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Reads Text rather than SelectedItem, so it takes whatever the box shows when focus
        /// leaves.
        /// </summary>
        void txtUnit_LostFocus(object sender, RoutedEventArgs e)
        {
            Signal al = GetDesSignal();
            if (al != null)
            {
                string txt = this.txtUnit.Text;
                al.SetUnit(txt);
            }
        }

        /// <summary>
        /// Only a row holding a WpfInput is reported, and the host receives its name, not the
        /// Signal object.
        /// </summary>
        void inputSignals_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (inputSignals.SelectedItem == null)
            {
                return;
            }
            WpfInput wpfInput = inputSignals.SelectedItem as WpfInput;
            if (wpfInput == null)
            {
                return;
            }

            if (m_SignalDelegate != null && m_SignalDelegate.MouseDoubleClick != null)
            {
                m_SignalDelegate.MouseDoubleClick(wpfInput.SignalName);
            }
        }

        /// <summary>
        /// Passing null arguments is harmless because the focus handler does not read them.
        /// </summary>
        void txtdetail_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtdetail_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// Writes the detail text on every focus loss, whether or not it changed.
        /// </summary>
        void txtdetail_LostFocus(object sender, RoutedEventArgs e)
        {
            Signal al = GetDesSignal();
            if (al != null)
            {
                al.SetSignalDetail(txtdetail.Text);
            }
        }

        void TxtSignalName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TxtSignalName_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// Renames the target signal on every focus loss, even when the text is unchanged.
        /// </summary>
        void TxtSignalName_LostFocus(object sender, RoutedEventArgs e)
        {
            Signal al = GetDesSignal();
            if (al != null)
            {
                al.ChangeSignalName(TxtSignalName.Text);
            }
        }

        /// <summary>
        /// Without a target signal no dialog opens. The dialog starts on the block's current colour
        /// when that is a solid brush. OK stores the picked colour as a packed ARGB int and paints
        /// the block with it; any other result sets both to black.
        /// </summary>
        void ColorBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Signal al = GetDesSignal();
            if (al == null)
            {
                return;
            }

            System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();

            Brush b = ColorBlock.Background;
            if (b is SolidColorBrush)
            {
                SolidColorBrush scb = b as SolidColorBrush;
                // The WinForms dialog needs a System.Drawing colour, so the WPF channels are
                // copied over one by one.
                dlg.Color = System.Drawing.Color.FromArgb(scb.Color.A, scb.Color.R, scb.Color.G, scb.Color.B);
                scb = null;
            }

            int color = 0;
            Brush des;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Drawing.Color scolo = dlg.Color;
                // ToArgb packs A, R, G and B into one int, the form RefreshUI unpacks; opaque red
                // gives 0xFFFF0000.
                color = scolo.ToArgb();
                des = new SolidColorBrush(System.Windows.Media.Color.FromArgb(scolo.A, scolo.R, scolo.G, scolo.B));
            }
            else
            {
                color = System.Drawing.Color.Black.ToArgb();
                des = Brushes.Black;
            }

            al.SetColor(color);
            ColorBlock.Background = des;
        }

        /// <summary>
        /// With no target signal the editors are blanked and the block turns white; otherwise they
        /// show the signal's name, detail, unit and colour.
        /// </summary>
        public void RefreshUI()
        {
            Signal m_Signal = GetDesSignal();
            //设置各枚举的默认值
            string signalName = "";
            string detaiString = "";
            string unit = "";
            Brush colorBrush = Brushes.White;
            
            if (m_Signal != null)
            {
                signalName = m_Signal.GetName();
                detaiString = m_Signal.GetSignalDetail();
                unit = m_Signal.GetUnit();

                //背景色
                int color = m_Signal.GetColor();
                // Unpacks the stored int: 0xFFFF0000 gives A=255, R=255, G=0, B=0, an opaque red
                // brush.
                System.Drawing.Color c = System.Drawing.Color.FromArgb(color);
                System.Windows.Media.Color mediaColor = System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
                colorBrush = new SolidColorBrush(mediaColor);
            }

            TxtSignalName.Text = signalName;
            txtdetail.Text = detaiString;
            txtUnit.Text = unit;
            ColorBlock.Background = colorBrush;
        }

        /// <summary>
        /// Leaves the bound collection empty and detaches the handlers; the delegate reference
        /// stays set.
        /// </summary>
        public void Dispose()
        {
            ClearWpfSignals();
            RemoveEvent();
        }
    }
}
