/*
 * A WPF dialog that edits a torque group's shaft values (outside and inside diameter, elasticity
 * and the value named Posion) and its input signals, and previews the group's resulting
 * destination signal in a chart. Init must be called after construction: it snapshots the
 * parameters, sets validation, fills the number boxes, signal list and chart, shows the output and
 * only then attaches handlers, so loading the initial values does not write them back to the
 * group. Valid number edits go straight into the group. Checking or unchecking a signal adds or
 * removes a torque algorithm, refreshes the preview and can auto-create algorithms. The current
 * destination signal is tracked through a property that moves its change subscription, so the
 * colour block follows that signal.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FlowDesigner;
using ObdeVio;
using FenbeVel;

namespace Algorithm
{
    /// <summary>
    /// TorqueWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TorqueWindow : Window, IDisposable, IMath
    {
        private TorqueGroup torqueGroup = null;
        /// <summary>
        /// Parameter snapshot taken in Init before any edit; IsNeedSet compares it with the group's
        /// live parameters.
        /// </summary>
        private TorqueParam m_CloneParam = null;
        private ILookupSignal ilookupSignal = null;
        /// <summary>
        /// Backing field for CurDesSignal; assign through the property so the EventBaseChanged
        /// subscription moves with the value.
        /// </summary>
        private Signal curDesSignal = null;
        /// <summary>
        /// When true, signal check changes also ask the group to auto-create algorithms; it is also
        /// passed to the signal list.
        /// </summary>
        private bool m_IsConsiderLink = false;
        public TorqueWindow()
        {
            this.InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
           
            this.mathLeftView.txtUnit.Visibility = Visibility.Collapsed;
            this.mathLeftView.txtBlockUnit.Visibility = Visibility.Collapsed;
        }
        public void Init(Group torqueGroup, 
            ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // The group must be a TorqueGroup: otherwise the cast yields null and the next line
            // throws.
            this.torqueGroup = torqueGroup as TorqueGroup;
            m_CloneParam = this.torqueGroup.m_TorqueParam.Clone() as TorqueParam;
            this.ilookupSignal = ilookupSignal;

            // Detaching first means a repeated Init call does not subscribe handlers twice, and
            // InitUI sets values while no ValueChanged handler is attached.
            this.RemoveEvent();
            this.m_IsConsiderLink = isConsiderLink;
            this.ValidBinding();
            this.InitUI();
            this.InitSignal();
            this.InitChat();
            this.ShowOutPut();
            this.AddEvent();
        }

        private void InitSignal()
        {
            // The validator asks IsValidHandler which signals are allowed and GetDesSignal for the
            // current destination signal.
            SignalValidation signalValidation = new SignalValidation(torqueGroup);
            signalValidation.IsSiganlValid += new IsValidHandler(IsValidHandler);
            signalValidation.m_GetDesSignal = new GetDesSignal(GetDesSignal);
            this.mathLeftView.InitSignals(torqueGroup,
                ilookupSignal, signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
        }

        private void InitUI()
        {
            this.nbOutsideDia.Value = this.torqueGroup.GetOutsideDia().ToDouble();
            this.nbInsideDia.Value = this.torqueGroup.GetInsideDia().ToDouble();
            this.nbElasticity.Value = this.torqueGroup.GetElasticity().ToDouble();
            this.nbPosion.Value = this.torqueGroup.GetPosion().ToDouble();
        }

        private void InitChat()
        {
            ViewControl.ViewControlParam viewControlParam = new ViewControl.ViewControlParam();
            viewControlParam.SupportSignalType = new int[] { 1 };
            this.dhPreview.commonPreview.SetChartParam(viewControlParam);
            this.dhPreview.SetGroup(this.torqueGroup);        //绑定组
        }

        private void ValidBinding()
        {
            // Both diameters go into one call, which links their validation; elasticity and Posion
            // are validated on their own.
            WpfExtFun.ValidateBinding(this.nbOutsideDia, "OutsideDia", this.nbInsideDia, "InsideDia");
            WpfExtFun.ValidateBinding(this.nbPosion, "Posion");
            WpfExtFun.ValidateBinding(this.nbElasticity, "Elasticity");
        }

        /// <summary>
        /// Null is rejected and any non-time signal is accepted; a time signal passes only when its
        /// measure type is 2. For example, a time signal with measure type 1 returns false.
        /// </summary>
        private bool IsValidHandler(Signal signal)
        {
            bool flag = false;
            if (null == signal)
            {
                return flag;
            }
            if (signal.GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_TIME)
            {
                flag = true;
                return flag;
            }
            int measureType = signal.GetMeasureType();
            if (measureType == 2)
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Clearing CurDesSignal first also unsubscribes the previous signal. The result is the
        /// first destination of the algorithm whose source is the selected list signal, or null
        /// when there is no such algorithm or it has no destinations.
        /// </summary>
        private Signal GetDesSignal()
        {
            CurDesSignal = null;
            Signal signal = this.mathLeftView.GetListBoxCurrentSelectSignal();
            DHAlgorithm alg = torqueGroup.FindAlgBaseSourceSignal(signal);    //初试目的信号列表
           
            if (alg == null)
                return CurDesSignal;
            else
            {
                if (alg.DesSignals != null && alg.DesSignals.Count > 0)
                {
                    CurDesSignal = alg.DesSignals[0];
                }
            }      
            return CurDesSignal;
        }

        private void ShowOutPut()
        {
            // The return value is ignored; the call is made for its side effect of updating
            // curDesSignal, which the preview then shows.
            this.GetDesSignal();

            this.dhPreview.SetSignal(this.curDesSignal);
            this.mathLeftView.Refresh();
        }

        private void AddUIEvent()
        {
            this.nbOutsideDia.ValueChanged += new RoutedEventHandler(nbOutsideDia_ValueChanged);
            this.nbInsideDia.ValueChanged += new RoutedEventHandler(nbInsideDia_ValueChanged);
            this.nbElasticity.ValueChanged += new RoutedEventHandler(nbElasticity_ValueChanged);
            this.nbPosion.ValueChanged += new RoutedEventHandler(nbPosion_ValueChanged);
        }

        private void AddMathLeftViewEvent()
        {
            this.mathLeftView.SignalChecked += new RoutedEventHandler(mathLeftView_SignalChecked);
            this.mathLeftView.SignalUnchecked += new RoutedEventHandler(mathLeftView_SignalUnchecked);
            this.mathLeftView.SignalClick += new RoutedEventHandler(mathLeftView_SignalClick);
        }

        private void AddEvent()
        {
            this.AddUIEvent();
            this.AddMathLeftViewEvent();
        }

        private void RemoveMathLeftViewEvent()
        {
            this.mathLeftView.SignalChecked -= new RoutedEventHandler(mathLeftView_SignalChecked);
            this.mathLeftView.SignalUnchecked -= new RoutedEventHandler(mathLeftView_SignalUnchecked);
            this.mathLeftView.SignalClick -= new RoutedEventHandler(mathLeftView_SignalClick);
        }

        private void RemoveUIEvent()
        {
            this.nbOutsideDia.ValueChanged -= new RoutedEventHandler(nbOutsideDia_ValueChanged);
            this.nbInsideDia.ValueChanged -= new RoutedEventHandler(nbInsideDia_ValueChanged);
            this.nbElasticity.ValueChanged -= new RoutedEventHandler(nbElasticity_ValueChanged);
            this.nbPosion.ValueChanged -= new RoutedEventHandler(nbPosion_ValueChanged);
        }

        private void RemoveEvent()
        {
            this.RemoveUIEvent();
            this.RemoveMathLeftViewEvent();
        }

        //事件
        private void nbPosion_ValueChanged(object sender, RoutedEventArgs e)
        {
            // A box with binding validation errors writes nothing, so the group keeps its last
            // valid value.
            if (Validation.GetErrors(sender as TextBox).Count>0)
            {
                return;
            }
            // The double from the box is narrowed to float for the group.
            torqueGroup.SetPosion((float)nbPosion.Value);
        }
        private void nbElasticity_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count>0)
            {
                return;
            }
            torqueGroup.SetElasticity((float)nbElasticity.Value);
        }
        private void nbInsideDia_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count>0)
            {
                return;
            }
            this.torqueGroup.SetInsideDia((float)this.nbInsideDia.Value);
        }
        private void nbOutsideDia_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count>0)
            {
                return;
            }
            torqueGroup.SetOutsideDia((float)nbOutsideDia.Value);
        }
        private void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {
            this.ShowOutPut();
        }
        private void mathLeftView_SignalUnchecked(object sender, RoutedEventArgs e)
        {
            // Each checkbox carries its Signal in Tag.
            CheckBox cb = e.Source as CheckBox;
            Signal signal = cb.Tag as Signal;
            // The removal is made before the preview refresh and the group update, so both see the
            // reduced signal set.
            this.torqueGroup.DelSignal(signal);
            this.ShowOutPut();
            this.torqueGroup.UpdateGroup();
            this.DesGroupAutoCreateAlg();  //创建算法
        }
        private void mathLeftView_SignalChecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = e.Source as CheckBox;
            Signal signal = cb.Tag as Signal;
            // If no algorithm is created the signal is left unlinked, but the preview, update and
            // auto-create steps still run.
            TorqueAlgorithm ta = this.torqueGroup.CreateTorqueAlgorithm();
            if (null != ta)
            {
                ta.LinkSignal(new Signal[] { signal });
            }
            ShowOutPut();
            torqueGroup.UpdateGroup();
            this.DesGroupAutoCreateAlg();  //创建算法
        }

        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Keeps the colour block matched to the destination signal when its colour is changed
            // elsewhere.
            mathLeftView.ColorBlock.Background =
                    ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only from a 20-pixel strip along the top edge, across the full
            // window width.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }
        private void btnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public void Dispose()
        {
            this.mathLeftView.Dispose();
            this.dhPreview.Dispose();
            // Unsubscribing from the destination signal means that signal no longer holds a
            // reference to this window.
            if (null != CurDesSignal)
            {
                CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
            this.RemoveEvent();
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }

        /// <summary>
        /// Does nothing unless link handling is on and a group is set.
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            if (!m_IsConsiderLink)
            {
                return;
            }
            if (this.torqueGroup == null)
            {
                return;
            }
            this.torqueGroup.DesGroupAutoCreateAlg();  
        }

        private Signal CurDesSignal
        {
            get
            {
                return curDesSignal;
            }
            // Unsubscribes the old signal, stores the new one and subscribes it. Assigning null
            // only unsubscribes; assigning the same signal again leaves exactly one subscription,
            // because delegates with the same target and method compare equal on removal.
            set
            {
                if (null == curDesSignal)
                {
                    curDesSignal = value;
                }
                else
                {
                    curDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                    curDesSignal = value;
                }
                if (null != curDesSignal)
                {
                    curDesSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
            }
        }

        public void SetInputSignal(Signal sourceSignal)
        {
            this.mathLeftView.SetInputSignal(sourceSignal);
        }

        public void SetGroupParam()
        {
            // Copies the live parameters into a static field on TorqueGroup, which is shared by
            // all instances.
            TorqueGroup.m_StaticParam = torqueGroup.m_TorqueParam.Clone() as TorqueParam;
        }

        /// <summary>
        /// Returns false when there is no snapshot or no group, and true only when the live
        /// parameters differ from the Init snapshot.
        /// </summary>
        public bool IsNeedSet()
        {
            bool isNeedSet = false;
            if (m_CloneParam == null)
            {
                return isNeedSet;
            }
            if (torqueGroup == null)
            {
                return isNeedSet;
            }
            if (!m_CloneParam.IsSameParam(torqueGroup.m_TorqueParam))
            {
                isNeedSet = true;
            }
            return isNeedSet;
        }
    }
}
