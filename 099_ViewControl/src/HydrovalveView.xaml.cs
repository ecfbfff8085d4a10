/*
 * Parameter editor for the hydrovalve chart. Radio buttons in gdExperType pick the experiment
 * type, and three numeric boxes edit the rail value, frequency and bias. Each UI change goes
 * through a property setter that, when the value actually differs, builds an ExpermentParam, calls
 * the ParamChanged subscribers and sends command 560 to the chat. SetChat and ResetParam reload
 * the controls from the chat with query 82, re-attaching the UI handlers first. DisposeControl
 * detaches those handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Display;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// HydrovalveView.xaml 的交互逻辑
    /// </summary>
    public partial class HydrovalveView : UserControl, IParamControl
    {
        #region 私有变量
        /// <summary>
        /// Backing delegate for ParamChanged, changed only through the lock-free add and remove
        /// below; SendParamChangedCmd sends nothing while it is null.
        /// </summary>
        ParamChangedHandler handler;
        private Chat chat;
        /// <summary>
        /// These cached values mirror the controls, and the setters compare against them to
        /// suppress repeated notifications.
        /// </summary>
        private ExperimentType experType;
        private double railValue;
        private double frequency;
        private double bias;
        private string experTypeName;
        #endregion
        #region 方法
        public HydrovalveView()
        {
            InitializeComponent();
        }
        public UserControl GetParamControl()
        {
            return this;
        }
        /// <summary>
        /// 送子类控件相关参数
        /// </summary>
        /// <param name="chat"></param>
        /// <param name="control"></param>
        public void SetChat(Chat chat, CommonControl control)
        {
            // The chat must be stored before ReloadParam, which returns at once while chat is
            // null.
            this.chat = chat;
            ReloadParam();
        }
        /// <summary>
        /// 发送参数更,通知其他图形
        /// </summary>
        private void SendParamChangedCmd()
        {
            // A new object is built on each change, carrying all five current values together.
            ExpermentParam cmd = new ExpermentParam();
            cmd.Type = experType;
            cmd.RailValue = railValue;
            cmd.DeltaI = frequency;
            cmd.Bias = bias;
            cmd.ExperTypeName = experTypeName;
            // The chat hears about the change only when at least one ParamChanged subscriber
            // exists, and the subscribers are called first.
            if (handler != null)
            {
                handler(cmd);
                ExtFun.SendCmd(chat, 560, cmd, null);
            }
        }
        /// <summary>
        /// 与图形交互,获取已有数据参数
        /// </summary>
        /// <returns></returns>
        private ExpermentParam GetParamCmd()
        {
            ExpermentParam cmd = null;
            if (chat != null)
            {
                // Query ID 82 matches the case in HydrovalveChat.Query, which returns its stored
                // parameters.
                QueryCommand query = new QueryCommand(82);
                if (ExtFun.QueryCmd(chat, query, 82, null, null))
                {
                    // A failed query, a missing chat or any result that is not an ExpermentParam
                    // yields null, which ReloadParam treats as having no stored parameters.
                    cmd = query.m_wParam as ExpermentParam;
                }
            }
            return cmd;
        }
        /// <summary>
        /// 参数变化事件
        /// </summary>
        public event ParamChangedHandler ParamChanged
        {
            add
            {
                ParamChangedHandler tempDelegate;
                ParamChangedHandler oldValue;
                // Compare-and-swap loop: read the delegate, build the combined one, and store it
                // only if no other thread replaced handler in the meantime; otherwise retry with
                // the newer value.
                do
                {
                    oldValue = handler;
                    tempDelegate = (ParamChangedHandler)Delegate.Combine(oldValue, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref handler, tempDelegate, oldValue) != oldValue);
            }
            remove
            {
                ParamChangedHandler tempDelegate;
                ParamChangedHandler oldValue;
                // Uses the same retry pattern as add; removing a handler that is not present
                // leaves the delegate unchanged.
                do
                {
                    oldValue = handler;
                    tempDelegate = (ParamChangedHandler)Delegate.Remove(oldValue, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref handler, tempDelegate, oldValue) != oldValue);
            }
        }
        public delegate void ParamChangedHandler(ExpermentParam param);
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvents()
        {
            // Only RadioButtons in the rbExperType group get the Checked handler; other children
            // of the grid are skipped.
            if (gdExperType.Children != null)
            {
                foreach (var ctrl in gdExperType.Children)
                {
                    if (ctrl is RadioButton)
                    {
                        var rbn = ctrl as RadioButton;
                        if (rbn.GroupName == "rbExperType")
                        {
                            rbn.Checked += new RoutedEventHandler(rbtn_Checked);
                        }
                    }
                }
            }
            nbRailValue.ValueChanged += new RoutedEventHandler(nb_ValueChanged);
            nbFrequency.ValueChanged += new RoutedEventHandler(nb_ValueChanged);
            nbBias.ValueChanged += new RoutedEventHandler(nb_ValueChanged);
        }
        /// <summary>
        /// 去除事件
        /// </summary>
        private void DeleteEvents()
        {
            if (gdExperType.Children != null)
            {
                foreach (var ctrl in gdExperType.Children)
                {
                    if (ctrl is RadioButton)
                    {
                        var rbn = ctrl as RadioButton;
                        if (rbn.GroupName == "rbExperType")
                        {
                            // Removal with a new delegate works because delegates to the same
                            // method and target compare equal.
                            rbn.Checked -= new RoutedEventHandler(rbtn_Checked);
                        }
                    }
                }
            }
            nbRailValue.ValueChanged -= new RoutedEventHandler(nb_ValueChanged);
            nbFrequency.ValueChanged -= new RoutedEventHandler(nb_ValueChanged);
            nbBias.ValueChanged -= new RoutedEventHandler(nb_ValueChanged);
        }
        /// <summary>
        /// 重新加载初始值
        /// </summary>
        private void ReloadParam()
        {
            if (chat == null)
            {
                return;
            }
            // Detaching first keeps repeated reloads from stacking duplicate handlers. The
            // handlers are attached before the values are set, so any Checked or ValueChanged
            // events raised by the assignments below reach the setters.
            DeleteEvents();
            AddEvents();
            ExpermentParam param = GetParamCmd();
            if (param != null)
            {
                if (gdExperType.Children != null)
                {
                    foreach (var ctrl in gdExperType.Children)
                    {
                        if (ctrl is RadioButton)
                        {
                            var rbn = ctrl as RadioButton;
                            if (rbn.GroupName == "rbExperType")
                            {
                                // The radio Tag is compared as text with the enum's number; for
                                // example, Type Resolution (8) checks the button tagged 8.
                                if (rbn.Tag.ToString() == Convert.ToInt32(param.Type).ToString())
                                {
                                    rbn.IsChecked = true;
                                }
                            }
                        }
                    }
                }
                // DeltaI is shown in the frequency box, matching the Frequency name it is saved
                // under.
                nbRailValue.Value = param.RailValue;
                nbFrequency.Value = param.DeltaI;
                nbBias.Value = param.Bias;
            }
            else
            {
                // With no stored parameters, the boxes reset to 0, and the first rbExperType
                // button is checked and its caption taken as the type name.
                nbRailValue.Value = 0;
                nbFrequency.Value = 0;
                nbBias.Value = 0;
                if (gdExperType.Children != null)
                {
                    foreach (var ctrl in gdExperType.Children)
                    {
                        if (ctrl is RadioButton)
                        {
                            var rbn = ctrl as RadioButton;
                            if (rbn.GroupName == "rbExperType")
                            {
                                rbn.IsChecked = true;
                                experTypeName = rbn.Content.ToString();
                                // The break stops after the first matching button, so only that
                                // one is checked here.
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region IParamControl 成员
        /// <summary>
        /// 波形改变，重新加载
        /// </summary>
        public void ResetParam()
        {
            ReloadParam();
        }

        public void SetViewSync(bool bSync)
        {

        }

        public void AddChildControl(System.Windows.Controls.UserControl control)
        {

        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            // Returns a new, unattached CheckBox on each call; SetViewSync does nothing in this
            // view.
            return new System.Windows.Controls.CheckBox();
        }

        #endregion

        #region IParamControl 成员
        public void DisposeControl()
        {
            // Detaches only the UI handlers; ParamChanged subscribers stay until they unsubscribe
            // themselves.
            DeleteEvents();
        }
        #endregion
        #region 参数获取
        /// <summary>
        /// 实验类型
        /// </summary>
        public ExperimentType ExperType
        {
            set
            {
                // Write-only setters: an equal value is ignored, while a different one is cached
                // and broadcast.
                if (experType != value)
                { 
                    experType = value;
                    SendParamChangedCmd();
                }
            }
        }
        /// <summary>
        /// 额定压力
        /// </summary>
        public double RailValue
        {
            set
            {
                if (railValue != value)
                {
                    railValue = value;
                    SendParamChangedCmd();
                }
            }
        }
        /// <summary>
        /// 频值
        /// </summary>
        public double Frequency
        {
            set
            {
                if (frequency != value)
                {
                    frequency = value;
                    SendParamChangedCmd();
                }
            }
        }
        public double Bias
        {
            set
            {
                if (bias != value)
                {
                    bias = value;
                    SendParamChangedCmd();
                }
            }
        }
        #endregion
        #region 界面交互
        /// <summary>
        /// 试验类型改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void rbtn_Checked(object sender, RoutedEventArgs e)
        {
            var rbtn = sender as RadioButton;
            // The name is taken before the type is set, so the ExpermentParam sent by the setter
            // carries the new caption.
            experTypeName = rbtn.Content.ToString();
            // Tag must hold an ExperimentType number; Convert.ToInt32 throws if it cannot be
            // converted.
            ExperType = (ExperimentType)(Convert.ToInt32(rbtn.Tag));
            // The extra parameter panel is shown for NoloadFlow, PressureCharacters,
            // SupplyVoltDrift, BackVoltDrift and Resolution, and the frequency row only for
            // Resolution; choosing LoadFlow (4), for example, collapses the whole panel.
            if (experType == ExperimentType.NoloadFlow
                || experType == ExperimentType.BackVoltDrift
                || experType == ExperimentType.SupplyVoltDrift
                || experType == ExperimentType.PressureCharacters
                || experType == ExperimentType.Resolution)
            {
                expParam.Visibility = System.Windows.Visibility.Visible;
                if (experType == ExperimentType.Resolution)
                {
                    txtFrequency.Visibility = txtFrequencyUnit.Visibility = nbFrequency.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    txtFrequency.Visibility = txtFrequencyUnit.Visibility = nbFrequency.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                expParam.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 参数改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void nb_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The sender is matched by reference against the three boxes, and any other box is
            // ignored.
            var nb = sender as NumericBox;
            double val = nb.Value;
            if (nb == nbRailValue)
            {
                RailValue = val;
                return;
            }
            else if (nb == nbFrequency)
            {
                Frequency = val;
                return;
            }
            else if (nb == nbBias)
            {
                Bias = val;
                return;
            }
        }
        #endregion
    }
}
