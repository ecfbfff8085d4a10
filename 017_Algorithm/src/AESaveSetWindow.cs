/*
 * Implements a WPF settings window that edits one AESaveSetGroup and its per-signal algorithms.
 * Init checks its inputs, and InitLoad then fills the controls from the group's parameters, loads
 * the source-signal list into mathLeftView, resolves the destination signal for the current
 * selection and only then attaches the handlers. The value handlers write edits into the group
 * through its setter methods. Checking a signal creates and links an algorithm, and unchecking
 * deletes it; both then update the group and may create algorithms in linked groups. CurDesSignal
 * keeps a subscription on the current destination signal so the colour block follows its changes,
 * and Dispose releases the view, that subscription and the handlers.
 */
using DHCompute;
using FenbeVel;
using FlowDesigner;
using PreviewControl;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Algorithm
{
    public partial class AESaveSetWindow:Window,IDisposable,IMath
    {
        /// <summary>
        /// Passed to mathLeftView in InitSignal; Init closes the window when it is null.
        /// </summary>
        private ILookupSignal m_ilookupSignal;     
        /// <summary>
        /// Holds the clone of the group's parameters taken in Init; InitUI reads the group's own
        /// parameters rather than this copy.
        /// </summary>
        private AESaveSetParam m_AESaveSetParam;
        /// <summary>
        /// Every handler writes through this group, so Init closes the window when the passed group
        /// is not an AESaveSetGroup.
        /// </summary>
        private AESaveSetGroup m_AESaveSetGroup;
        /// <summary>
        /// The setter moves the EventBaseChanged subscription from the old signal to the new one,
        /// so only one signal drives the colour block at a time; assigning null just drops the old
        /// subscription.
        /// </summary>
        AESaveSetSignal CurDesSignal
        {
            set
            {
                if (m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
                }
                
                m_CurDesSignal = value;
                if (m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged += EventSignalInfoChangeByOtherPath;
                }
            }
            get
            {
                return m_CurDesSignal;
            }
        }
        /// <summary>
        /// Backing field, which Dispose reads directly to remove the last subscription.
        /// </summary>
        private AESaveSetSignal m_CurDesSignal;
        /// <summary>
        /// Replaced by GetDesSignal with the algorithm for the selected signal and by
        /// Signal_UnChecked with the one being deleted.
        /// </summary>
        private AESaveSetAlgorithm m_AESaveSetAlgorithm;
        /// <summary>
        /// When true, checking or unchecking a signal also asks the group to create algorithms in
        /// linked groups; it is also passed on to mathLeftView.
        /// </summary>
        private bool m_IsConsiderLink;
        private int[] _intPoints;
        private int[] _intDelay;

        /// <summary>
        /// Must run before the window is used; if it returns early, the window is closed and no
        /// handlers are attached.
        /// </summary>
        public void Init(Group group, 
            ILookupSignal ilookupSignal, 
            IProject iProject, 
            bool isConsiderLink)
        {
            m_IsConsiderLink = isConsiderLink;
            m_AESaveSetGroup = group as AESaveSetGroup;
            m_ilookupSignal = ilookupSignal;
            if (m_AESaveSetGroup == null)
            {
                this.Close();
                return;
            }
            // The clone is taken only after the group cast succeeds and before the lookup null
            // check.
            m_AESaveSetParam = m_AESaveSetGroup.m_AESaveSetParam.Clone();

            if (ilookupSignal == null)
            {
                this.Close();
                return;
            }
            InitLoad();
        }
        public void SetInputSignal(Signal sourceSignal)
        {
            mathLeftView.SetInputSignal(sourceSignal);
        }


        public void SetGroupParam()
        {
           
        }

        public bool IsNeedSet()
        {
          
            return false;
        }

        /// <summary>
        /// Detaching first keeps a repeated load from subscribing twice, and filling the controls
        /// while the handlers are detached keeps those assignments from being written back into the
        /// group.
        /// </summary>
        private void InitLoad()
        {
            DelEvent();
            InitUI();
            InitSignal();
            ShowOutPut();
            AddEvent();
        }
        /// <summary>
        /// Resolving the destination signal first updates CurDesSignal and its subscription before
        /// the view is refreshed for the current selection.
        /// </summary>
        private void ShowOutPut()
        {
            GetDesSignal();
            mathLeftView.SetGroup(m_AESaveSetGroup);
            mathLeftView.Refresh();
            mathLeftView.ChangeSignal();    
            
        }
        /// <summary>
        /// cmbPoints is set by SelectedValue, so the item whose value equals m_SavePoints becomes
        /// selected; the delay goes in as text because cmbDelay is read back as free text.
        /// </summary>
        private void InitUI()
        {
            textPDT.Value = m_AESaveSetGroup.m_AESaveSetParam.m_AEPDT;
            textHDT.Value = m_AESaveSetGroup.m_AESaveSetParam.m_AEHDT;
            textHLT.Value = m_AESaveSetGroup.m_AESaveSetParam.m_AEHLT;
            textMenKan.Value = m_AESaveSetGroup.m_AESaveSetParam.m_UpValue;
            textZengYi.Value = m_AESaveSetGroup.m_AESaveSetParam.m_ZengYiValue;
            cmbPoints.SelectedValue = m_AESaveSetGroup.m_AESaveSetParam.m_SavePoints;
            nbTouchTimes.Value = m_AESaveSetGroup.m_AESaveSetParam.m_TouchTimes;
            multiTouch.IsChecked = m_AESaveSetGroup.m_AESaveSetParam.m_isMultiTouch;
            cmbDelay.Text = m_AESaveSetGroup.m_AESaveSetParam.m_DelayPoints.ToString();

        }
        /// <summary>
        /// The validator gets GetDesSignal as a delegate, so it can resolve the current destination
        /// signal whenever it needs it.
        /// </summary>
        private void InitSignal()
        {
            SignalValidation signalValidation = new SignalValidation(m_AESaveSetGroup);
            signalValidation.m_GetDesSignal = this.GetDesSignal;
            mathLeftView.InitSignals(
               m_AESaveSetGroup,
               m_ilookupSignal,
               signalValidation,
               m_IsConsiderLink,
               ItemTypeEnum.CheckBox,
               true);
            mathLeftView.GetOneSignal();

        }
        /// <summary>
        /// Clears the algorithm and CurDesSignal first, so a selection with no algorithm or no
        /// destination signals yields null and leaves no subscription; only the first destination
        /// signal is used.
        /// </summary>
        AESaveSetSignal GetDesSignal()
        {
            Signal sourceSIgnal;
            m_AESaveSetAlgorithm = null;
            CurDesSignal = null;
            sourceSIgnal = mathLeftView.GetListBoxCurrentSelectSignal();
            m_AESaveSetAlgorithm = m_AESaveSetGroup.FindAlgBaseSourceSignal(sourceSIgnal) as AESaveSetAlgorithm;
            if (m_AESaveSetAlgorithm != null && m_AESaveSetAlgorithm.DesSignals != null)
            {
                if (m_AESaveSetAlgorithm.DesSignals.Count > 0)
                {
                    CurDesSignal = m_AESaveSetAlgorithm.DesSignals[0] as AESaveSetSignal;
                }
            }

            return CurDesSignal;
        }

        #region 事件函数
        private void AddEvent()
        {
            //复选框选中事件
            mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
            mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
            //输入框改变事件
            textPDT.ValueChanged += new RoutedEventHandler(textPDT_ValueChanged);
            textHDT.ValueChanged += new RoutedEventHandler(textHDT_ValueChanged);
            textHLT.ValueChanged += new RoutedEventHandler(textHLT_ValueChanged);
            textMenKan.ValueChanged += new RoutedEventHandler(textMenKan_ValueChanged);
            textZengYi.ValueChanged += new RoutedEventHandler(textZengYi_ValueChanged);
            cmbPoints.SelectionChanged += new SelectionChangedEventHandler(cmbPoints_SelectionChanged);
            nbTouchTimes.ValueChanged += new RoutedEventHandler(nbTouchTimes_ValueChanged);
            multiTouch.Click += new RoutedEventHandler(multiTouch_Click);
            cmbDelay.LostFocus += new RoutedEventHandler(cmbDelay_LostFocus);
            cmbDelay.KeyDown += new KeyEventHandler(cmbDelay_KeyDown);
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal by target and
        /// method, and removing one that was never added does nothing.
        /// </summary>
        private void DelEvent()
        {
            mathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked);
            mathLeftView.SignalClick -= new RoutedEventHandler(ListBoxItem_Click);
            textPDT.ValueChanged -= new RoutedEventHandler(textPDT_ValueChanged);
            textHDT.ValueChanged -= new RoutedEventHandler(textHDT_ValueChanged);
            textHLT.ValueChanged -= new RoutedEventHandler(textHLT_ValueChanged);
            textMenKan.ValueChanged -= new RoutedEventHandler(textMenKan_ValueChanged);
            textZengYi.ValueChanged -= new RoutedEventHandler(textZengYi_ValueChanged);
            cmbPoints.SelectionChanged -= new SelectionChangedEventHandler(cmbPoints_SelectionChanged);
            nbTouchTimes.ValueChanged -= new RoutedEventHandler(nbTouchTimes_ValueChanged);
            multiTouch.Click -= new RoutedEventHandler(multiTouch_Click);
            cmbDelay.LostFocus -= new RoutedEventHandler(cmbDelay_LostFocus);
            cmbDelay.KeyDown -= new KeyEventHandler(cmbDelay_KeyDown);
        }

        #region 触发
        /// <summary>
        /// isMulti.Value reads the checkbox state directly, so the handler assumes IsChecked is
        /// true or false.
        /// </summary>
        private void multiTouch_Click(object sender, RoutedEventArgs e)
        {
            bool? isMulti = multiTouch.IsChecked;
            m_AESaveSetGroup.IsSetMultiTouch(isMulti.Value);
            if (isMulti.Value)
            {
                nbTouchTimes.IsEnabled = true;
                // The handler is detached while the stored count is restored, so restoring it does
                // not send the value back to the group.
                nbTouchTimes.ValueChanged -= new RoutedEventHandler(nbTouchTimes_ValueChanged);
                nbTouchTimes.Value = m_AESaveSetGroup.m_AESaveSetParam.m_TouchTimes;
                nbTouchTimes.ValueChanged += new RoutedEventHandler(nbTouchTimes_ValueChanged);
            }
            else
            {
                nbTouchTimes.IsEnabled = false;
                // The handler stays attached here, so if setting Value raises ValueChanged, the
                // group receives 1 through SetTouchTimes.
                nbTouchTimes.Value = 1;
            }
        }


        /// <summary>
        /// Raised only by the signal currently held in CurDesSignal; it recolours the block with
        /// that signal's new colour.
        /// </summary>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            mathLeftView.ColorBlock.Background =
               FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        /// <summary>
        /// Empty text yields 0 and leaves the group's delay unchanged, and unparsable text also
        /// becomes 0 through TryParse. Otherwise the delay must be below the selected point count:
        /// with 512 points, 511 is stored, while 512 only shows the message.
        /// </summary>
        private void cmbDelay_LostFocus(object sender, RoutedEventArgs e)
        {
            int delayInt;
            if (string.IsNullOrEmpty(cmbDelay.Text.ToString()))
            {
                delayInt = 0;
            }
            else
            {
                int.TryParse(cmbDelay.Text.ToString(), out delayInt);
                if (delayInt >= (int)cmbPoints.SelectedValue)
                {
                    MessageBox.Show("延迟点数必须小于相对点数！");
                }
                else
                {
                    m_AESaveSetGroup.SetDelayPoints(delayInt);
                }
            }
        }

        /// <summary>
        /// Enter runs the same check as leaving the field, so the value can be sent once here and
        /// again on LostFocus.
        /// </summary>
        private void cmbDelay_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                cmbDelay_LostFocus(sender, e);
            }
        }

        private void cmbPoints_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is cast straight to int, so the combo's item values must be ints.
            int m_SavePoints = (int)cmbPoints.SelectedValue;
            m_AESaveSetGroup.SetSavePoints(m_SavePoints);
        }

        private void nbTouchTimes_ValueChanged(object sender, RoutedEventArgs e)
        {
            int m_TouchTimes;
            // A value that fails binding validation is not written to the group; the same guard is
            // used in the handlers below.
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }
            m_TouchTimes = (int)nbTouchTimes.Value;
            // A count of 0 means no limit and is stored as int.MaxValue, so 0 → 2147483647, while
            // 3 stays 3.
            if (m_TouchTimes == 0)
            {
                m_TouchTimes = int.MaxValue;
            }
            m_AESaveSetGroup.SetTouchTimes(m_TouchTimes);
        }

        private void textZengYi_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }
            m_AESaveSetGroup.SetZengYiValue(textZengYi.Value);
        }

        private void textMenKan_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }
            m_AESaveSetGroup.SetUpValue(textMenKan.Value);
        }

        private void textHLT_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }
            // The cast to int drops any fractional part, so 12.9 is stored as 12; the same holds
            // for HDT and PDT.
            m_AESaveSetGroup.SetAEHLT((int)textHLT.Value);

        }

        private void textHDT_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }
            m_AESaveSetGroup.SetAEHDT((int)textHDT.Value);
        }

        private void textPDT_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }
            m_AESaveSetGroup.SetAEPDT((int)textPDT.Value);
        }

        /// <summary>
        /// 刷新输出界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            // Re-resolves the destination signal for the newly clicked item and refreshes the
            // view.
            ShowOutPut();
        }

        /// <summary>
        /// 列表框中勾选框未选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            // Each checkbox's Tag holds the source signal it stands for.
            Signal sourceSignal = (e.Source as CheckBox).Tag as Signal;
            m_AESaveSetAlgorithm = m_AESaveSetGroup.FindAlgBaseSourceSignal(sourceSignal) as AESaveSetAlgorithm;
            m_AESaveSetGroup.DeleteAlgorithm(m_AESaveSetAlgorithm);
            // The group is updated before linked-group creation, so that step sees the group
            // without the deleted algorithm.
            UpdataParent();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 列表框中勾选框被选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            Signal sourceSignal = (e.Source as CheckBox).Tag as Signal;
            // Creates a new algorithm in the group through CreateDHAlgorithm and links it to the
            // checked signal.
            AESaveSetAlgorithm algorithm = m_AESaveSetGroup.CreateDHAlgorithm(38) as AESaveSetAlgorithm;
            algorithm.LinkSignal(sourceSignal);
            UpdataParent();
            DesGroupAutoCreateAlg();
        }


        /// <summary>
        /// 是否考虑联动关系
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Does nothing unless linking was requested in Init and a group is present.
            if (!m_IsConsiderLink)
            {
                return;
            }
            if (m_AESaveSetGroup == null)
            {
                return;
            }
            m_AESaveSetGroup.DesGroupAutoCreateAlg();

        }
        private void UpdataParent()
        {
            if (m_AESaveSetGroup != null)
            {
                m_AESaveSetGroup.UpdateGroup();
            }
        }

        /// <summary>
        /// 拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AESaveSetWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // The window can be dragged only from the 20-pixel strip along its top edge.
            Rect rectTopLAr = new Rect(0, 0, this.Width, 20);
            if (rectTopLAr.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }
        /// <summary>
        /// 按钮控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
        #endregion

        /// <summary>
        /// The subscription is removed through the field, because CurDesSignal may already point at
        /// the last signal shown.
        /// </summary>
        public void Dispose()
        {
            mathLeftView.Dispose();
            if (m_CurDesSignal != null)
            {
                m_CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
            }
            DelEvent();
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(AESaveSetWindow_MouseLeftButtonDown);
        }


        
    }
}
