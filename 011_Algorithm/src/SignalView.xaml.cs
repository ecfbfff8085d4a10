/*
 * Builds a WPF list of a group's upstream input signals and lets the user edit the target signal
 * behind the selected entry: its name, detail text and colour. InitSignals fills an
 * ObservableCollection of WpfSignal wrappers and subscribes to each wrapper's add and remove
 * events. Every operation goes through the SignalDelegate callbacks to validate signals, add or
 * remove them, and map a source signal to its target signal. Control event handlers are detached
 * while the list is rebuilt and attached again afterwards. Dispose detaches the per-item and
 * control handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ZalneBex;

namespace Algorithm
{
    /// <summary>
    /// SignalView.xaml 的交互逻辑
    /// </summary>
    public partial class SignalView : UserControl, IDisposable
    {
        /// <summary>
        /// Bound as the list's ItemsSource in Init, so adding to or clearing this collection
        /// updates the list directly.
        /// </summary>
        private ObservableCollection<WpfSignal> m_WpfSignals;

        //源信号的来源类的引用
        private Group m_Group;

        //信号代理的引用
        private SignalDelegate m_SignalDelegate;     

        /// <summary>
        /// Init must run after InitializeComponent, because inputSignals only exists once the XAML
        /// has been loaded.
        /// </summary>
        public SignalView()
        {
            this.InitializeComponent();
            this.Init();
        }


        private void Init()
        {
            m_WpfSignals = new ObservableCollection<WpfSignal>();
            this.inputSignals.ItemsSource = m_WpfSignals;
        }



        /// <summary>
        /// 信号页面初始化
        /// </summary>
        /// <param name="group"></param>
        /// <param name="ilookupSignal"></param>
        public void InitSignals(Group group,ILookupSignal ilookupSignal,SignalDelegate signalDelegate)
        {
            // The group and delegate are stored before anything else, because IsSignalValid and
            // IsExistSourceSignal below read these fields.
            m_Group = group; //记录源
            m_SignalDelegate = signalDelegate;

            // Handlers are detached first so that repeated calls never subscribe twice, and
            // selection changes during the rebuild do not refresh the editors.
            RemoveEvent();
            ClearWpfSignals();

            txtUnit.ItemsSource = group.m_CanSelUnits; //将Group中可用的单位显示出来

            // The IDs are resolved into Signal objects by the lookup; outSignals is passed by ref,
            // so the list may be replaced, hence the null check below.
            List<int> sidList = group.GetInputSignalID(0); //拿到所有上游传输下来的信号
            List<Signal> outSignals = new List<Signal>();

            ilookupSignal.FindSignal(sidList, ref outSignals, true, false); //找到可用的信号

            // Entries are filtered out through ReomveSignalOfStatType before wrappers are built,
            // so they never appear in the list.
            ZalneBex.AlgoUtil.ReomveSignalOfStatType(outSignals);//清空状态型的Signal

            if (outSignals != null && outSignals.Count > 0)
            {
                foreach (Signal item in outSignals)
                {
                    // With no delegate, or no IsSignalValid callback on it, every signal is
                    // rejected and the list stays empty.
                    if (IsSignalValid(item))
                    {
                        // A signal the group already uses as a source starts out ticked.
                        bool ischecked = m_Group.IsExistSourceSignal(item); // 信号是否被用过
                        WpfSignal wpfsignal = new WpfSignal();

                        wpfsignal.Signal = item;
                        wpfsignal.SignalName = item.GetName(); //将信号的名称显示出来

                        wpfsignal.IsChecked = ischecked;  //以是否被用过来判断是否打钩
                        // These subscriptions are undone in ClearWpfSignals, which runs on the
                        // next InitSignals call or on Dispose.
                        wpfsignal.AddSignal += this.AddSignal;
                        wpfsignal.RemoveSignal += this.RemoveSignal;
                        m_WpfSignals.Add(wpfsignal);                  //将构造出来的WPFSignal，加入列表中
                    }

                }
            }
            // This runs while the handlers are still detached, which is why it calls the selection
            // handler itself.
            SetFirstCheckedAsSelect(); //设置第一个被打钩过的信号为选择信号

            AddEvent();
        }

        /// <summary>
        /// 将第一个被打钩过的信号选择出来
        /// </summary>
        private void SetFirstCheckedAsSelect()
        {
            if (m_WpfSignals != null)
            {
                if (m_WpfSignals.Count > 0)
                {
                    // Picks the first ticked entry in list order; if none is ticked, the selection
                    // and the editors are left unchanged.
                    WpfSignal wpfsignal = m_WpfSignals.Where((s) => s.IsChecked).FirstOrDefault();
                    if (wpfsignal != null)
                    {
                        inputSignals.SelectedItem = wpfsignal;
                        // Passing null arguments is fine because the handler reads only
                        // inputSignals.SelectedItem.
                        inputSignals_SelectionChanged(null, null);
                    }
                }
            }


        }


        private void ClearWpfSignals()
        {
            if (m_WpfSignals != null)
            {
                // Each wrapper's handlers are removed before the collection is cleared, so old
                // wrappers no longer call back into this view.
                foreach (WpfSignal item in m_WpfSignals)
                {
                    item.AddSignal -= this.AddSignal;
                    item.RemoveSignal -= this.RemoveSignal;
                }
                m_WpfSignals.Clear();
            }
        }



        /// <summary>
        /// 将选择信号添加到可用信息中
        /// </summary>
        /// <param name="wpfSignal"></param>
        private void AddSignal(WpfSignal wpfSignal)
        {
            if (m_SignalDelegate != null)
            {
                if (m_SignalDelegate.AddSignal != null)
                {
                    // The delegate is told first, so the target signal fetched next reflects the
                    // state after the addition.
                    m_SignalDelegate.AddSignal(wpfSignal.Signal);

                }
            }


            Signal desSignal = GetDesSignal(wpfSignal.Signal);


            RefreshUI(desSignal);


            //让列表显示选择的信号
            this.inputSignals.SelectedItem = wpfSignal;

        }
        /// <summary>
        /// 将选择信号移除
        /// </summary>
        /// <param name="wpfSignal"></param>
        private void RemoveSignal(WpfSignal wpfSignal)
        {
            if (m_SignalDelegate != null)
            {
                if (m_SignalDelegate.RemoveSignal != null)
                {
                    // The removal is applied before the UI refresh, mirroring AddSignal.
                    m_SignalDelegate.RemoveSignal(wpfSignal.Signal);

                }
            }

            Signal desSignal = GetDesSignal(wpfSignal.Signal);


            RefreshUI(desSignal);

            //让列表显示选择的信号
            this.inputSignals.SelectedItem = wpfSignal;
        }


        /// <summary>
        /// 获取目标信号
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        private Signal GetDesSignal(Signal signal)
        {
            // Stays null when there is no delegate or no GetDesSiganl callback; callers then skip
            // the edit, or RefreshUI blanks the editors.
            Signal desSignal = null;
            if (m_SignalDelegate != null)
            {

                if (m_SignalDelegate.GetDesSiganl != null)
                {
                    desSignal = m_SignalDelegate.GetDesSiganl(signal);
                }
            }


            return desSignal;
        }

        /// <summary>
        /// 判断信号是否可用
        /// </summary>
        /// <returns></returns>
        private bool IsSignalValid(Signal signal)
        {
            // The else branch only repeats this default; the result is true only when the delegate
            // and its callback both exist and the signal is non-null.
            bool result = false;

            if (m_SignalDelegate != null)
            {

                if (m_SignalDelegate.IsSignalValid != null)
                {
                    if (signal != null)
                    {
                        result = m_SignalDelegate.IsSignalValid(signal);
                    }
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }



        private void AddEvent()
        {
            this.inputSignals.SelectionChanged += this.inputSignals_SelectionChanged;
            this.TxtSignalName.KeyDown += TxtSignalName_KeyDown;
            this.txtdetail.LostFocus += new RoutedEventHandler(txtdetail_LostFocus);
            this.txtdetail.KeyDown += new KeyEventHandler(txtdetail_KeyDown);
            // Both text boxes save on LostFocus; their KeyDown handlers let Return commit without
            // leaving the box.
            this.TxtSignalName.LostFocus += new RoutedEventHandler(TxtSignalName_LostFocus);
            
            this.ColorBlock.MouseLeftButtonDown += new MouseButtonEventHandler(ColorBlock_MouseLeftButtonDown);
        }

        private void RemoveEvent()
        {
            this.inputSignals.SelectionChanged -= this.inputSignals_SelectionChanged;
            this.TxtSignalName.KeyDown -= TxtSignalName_KeyDown;
            // Each new delegate compares equal to the one added in AddEvent, since both have the
            // same target and method, so the removal takes effect.
            this.txtdetail.LostFocus -= new RoutedEventHandler(txtdetail_LostFocus);
            this.txtdetail.KeyDown -= new KeyEventHandler(txtdetail_KeyDown);
            this.TxtSignalName.LostFocus -= new RoutedEventHandler(TxtSignalName_LostFocus);
            
            this.ColorBlock.MouseLeftButtonDown -= new MouseButtonEventHandler(ColorBlock_MouseLeftButtonDown);
        }
        

        private void txtdetail_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return reuses the save path; the event argument is not read there, so null is
                // passed.
                txtdetail_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// 输出的说明信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtdetail_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.inputSignals.SelectedItem != null)
            {
                WpfSignal wpfsignal = this.inputSignals.SelectedItem as WpfSignal;

                Signal desSiganl = GetDesSignal(wpfsignal.Signal);

                if (desSiganl != null)
                {

                    // The text is written to the target signal of the selected entry, not to the
                    // source signal shown in the list.
                    desSiganl.SetSignalDetail(this.txtdetail.Text);
                }
            }
        }


        private void TxtSignalName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {

                TxtSignalName_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// 输出的名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TxtSignalName_LostFocus(object sender, RoutedEventArgs e)
        {


            if ((this.inputSignals.SelectedItem != null))
            {
                WpfSignal wpfsignal = this.inputSignals.SelectedItem as WpfSignal;
                Signal desSignal = GetDesSignal(wpfsignal.Signal);

                if (desSignal != null)
                {
                    // As with the detail text, renaming changes the target signal; the list entry
                    // keeps the SignalName set in InitSignals.
                    desSignal.ChangeSignalName(this.TxtSignalName.Text);
                }


            }
        }
        /// <summary>
        /// 修改输入信号的颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.inputSignals.SelectedItem != null)
            {
                WpfSignal wpfsignal = this.inputSignals.SelectedItem as WpfSignal;

                Signal desSiganl = GetDesSignal(wpfsignal.Signal);

                if (desSiganl != null)
                {

                    // The WinForms ColorDialog is used, so colours are converted between
                    // System.Drawing.Color and WPF's Color in both directions.
                    System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();

                    Brush preBrush = this.ColorBlock.Background;


                    Color color;

                    Brush brush;
                    // The dialog starts at the swatch's colour only when the background is a solid
                    // brush; otherwise it opens at its default colour.
                    if (((preBrush as SolidColorBrush) != null))
                    {
                        color = ((SolidColorBrush)preBrush).Color;
                        cd.Color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                    }

                    // If the dialog is cancelled nothing is written, so the signal and the
                    // swatch keep the old colour.
                    if (cd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    System.Drawing.Color curColor = cd.Color;
                    brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(curColor.A, curColor.R, curColor.G, curColor.B));

                    // The colour is stored as a packed ARGB int; for example, opaque red (A=255,
                    // R=255, G=0, B=0) becomes 0xFFFF0000, which is -65536 as an int.
                    int colorArgb = curColor.ToArgb();

                    desSiganl.SetColor(colorArgb);
                    this.ColorBlock.Background = brush;
                }
            }
        }


        private void inputSignals_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            object obj = this.inputSignals.SelectedItem;


            // A cleared selection, as happens when the collection is emptied, returns early and
            // leaves the editors showing their last values.
            if (obj == null)
                return;

            WpfSignal wpfsignal = obj as WpfSignal;


            Signal desSignal = GetDesSignal(wpfsignal.Signal);



            RefreshUI(desSignal);
        }

        /// <summary>
        /// This fills the three editors from the target signal, or resets them to empty text and a
        /// white swatch when there is none.
        /// </summary>
        private void RefreshUI(Signal desSignal)
        {
            if (desSignal != null)
            {
                this.TxtSignalName.Text = desSignal.GetName();
                string detail = desSignal.GetSignalDetail();


                int colorArgb = desSignal.GetColor();

                //杀到界面上
                System.Drawing.Color curColor = System.Drawing.Color.FromArgb(colorArgb);
                // The packed int is split back into bytes; for example, -16776961 (0xFF0000FF)
                // gives A=255, R=0, G=0, B=255, an opaque blue.
                Color color = Color.FromArgb(curColor.A, curColor.R, curColor.G, curColor.B);
                Brush brush = new SolidColorBrush(color);


                //杀到界面上
                this.txtdetail.Text = detail;
                this.ColorBlock.Background = brush;


            }
            else
            {
                this.TxtSignalName.Text = "";
                Brush brush = Brushes.White;
                string detail = "";

                //杀到界面上
                this.txtdetail.Text = detail;
                this.ColorBlock.Background = brush;


            }
        }
        #region IDispose
        public void Dispose()
        {
            // The per-item handlers are removed before the control handlers; neither step depends
            // on the other.
            ClearWpfSignals();
            RemoveEvent();
        }
        #endregion
    }
}
