/*
 * Extends the base multi-chart control with a point-edit button, a design toggle and an
 * averaging-count float window. The point-edit button opens one of two measurement dialogs and
 * then sends a command to the chats registered under one fixed key. Preparing a sample or
 * calculation looks up the averaging signal, subscribes to its data changes, and shows or hides
 * the float window according to that signal's "Average_CanReBack" parameter. The Accept and Cancel
 * buttons write "Average_ReBack" and re-evaluate the window. Stopping or disposing unsubscribes
 * from the signal and hides the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Display;
using Algorithm;
using System.Windows.Controls;
using Common;
using ObdeVio;
using ZalneBex;
using FenbeVel;

namespace MilaRix
{
    public class MultiChartControl : BaseMultiChartControl
    {
        /// <summary>
        /// While false, each averaging data change first reloads instant data at
        /// m_LoadInstantIndex. SetSampleStatus sets it, and stopping resets it to true.
        /// </summary>
        private bool m_IsContinueSample = true;
        private Button m_PointEditButton;
        private DHImageButton btnDesign;
        /// <summary>
        /// Created on the first ShowAvgSignalInfo call that finds both signal lists and reused
        /// afterwards; it stays null until then, which is why each use checks it.
        /// </summary>
        protected FloatWindow m_FloatWindow;
        public event Action<bool> GetIsDesigner; 
        protected override void AddPointEditButton()
        {
            Button button = new Button();
            // Starts collapsed. SetPointEditButtonVisible reveals it, and Utility.AnimationEvent
            // disables it while an animation runs.
            button.Visibility = Visibility.Collapsed;
            button.Content = MultiLanguage.GetText(0x1133);
            button.Margin = new Thickness(2, 1, 2, 1);
            button.Click += new RoutedEventHandler(PointEditButtonClick);
            button.SetValue(Grid.RowProperty, 1);
            m_ChartParamGrid.Children.Add(button);
            m_PointEditButton = button;            
        }

        protected override void AddDesignButton(Grid buttonGrid)
        {
            btnDesign = CreateImageButton(1510, "measure9.png", "measure9b.png", new Thickness(10, 0, 10, 0), false);
            btnDesign.MouseLeftButtonDown += btnDesign_MouseLeftButtonDown;
            btnDesign.SetValue(Grid.ColumnProperty, 1);
            CommonIniFile commonIniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            // The design button is hidden only when SystemParameter/IsDrawChartTitle reads 1; a
            // missing key defaults to 0 and leaves it visible.
            var isDrawChartTitle = commonIniFile.ReadInt("SystemParameter", "IsDrawChartTitle", 0) == 1;
            if (isDrawChartTitle)
            {
                btnDesign.Visibility = Visibility.Collapsed;
            }
            buttonGrid.Children.Add(btnDesign);
        }

        void PointEditButtonClick(object sender, RoutedEventArgs e)
        {
            var onlineQuery = m_MainController.GetOnlineQuery();
            var iProject = m_MainController.GetIProject();
            ILookupSignal lSignal = null;
            // In analysis mode the project's active run is the signal source; otherwise it is the
            // online query. With neither available, no dialog opens.
            if (m_IsAnalysis)
            {
                lSignal = iProject.GetActiveIRun();
            }
            else
            {
                lSignal = onlineQuery;
            }
            if (null == lSignal)
            {
                return;
            }
            //判断是否是单通道多量程设备
            var hasForceSignal = AlgoUtil.GetModelSignals(lSignal, true).Count > 0;
            if (!hasForceSignal)//不是单通道多量程设备
            {
                // Both dialogs receive the online query and project whatever the mode, and each is
                // disposed once its modal ShowDialog returns.
                var window = new ParamCommonControl.MeasureForceWindow();
                window.SetParam(onlineQuery, iProject, m_IsAnalysis);
                window.ShowDialog();
                window.Dispose();
                window = null;
            }
            else
            {
                var window = new ParamCommonControl.MeasureUnForceWindow();
                window.SetParam(onlineQuery, iProject, m_IsAnalysis);
                window.ShowDialog();
                window.Dispose();
                window = null;
            }
            //发送消息重设 参数
            var chats = m_ChatsManage.GetChats("D1F3273F-7E9D-4947-8912-B9B3D3CF0554");
            // With no chat registered under the key, nothing is sent.
            if (null == chats || chats.Count == 0)
            {
                return;
            }
            foreach (var chat in chats)
            {
                // Every matching chat receives command 141 with null arguments.
                ViewControl.ExtFun.SendCmd(chat, 141, null, null);
            }
        }
        public void SetPointEditButtonVisible(bool isVisible)
        {
            if (null == m_PointEditButton)
            {
                return;
            }
            m_PointEditButton.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        void Utility_AnimationEvent(bool isStart)
        {
            if (null == m_PointEditButton)
            {
                return;
            }
            if (isStart)
            {
                m_PointEditButton.IsEnabled = false;
                return;
            }
            m_PointEditButton.IsEnabled = true;
        }

        void btnDesign_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The design state is flipped first and subscribers then receive the new value.
            IsDesigner = !IsDesigner;
            if(null != GetIsDesigner)
            {
                GetIsDesigner(IsDesigner);
            }
        }

        protected override void SetDesignButtonStatus(bool isDesign)
        {
            btnDesign.IsSelected = isDesign;
        }

        public override void SetParam(IMainController maincontroller, IProcessChatEvent process, bool bAnalysis)
        {
            base.SetParam(maincontroller, process, bAnalysis);
            // Each SetParam call adds a handler and Dispose removes one. The removal works with a
            // new delegate because delegates compare equal by target and method.
            Utility.AnimationEvent += new Action<bool>(Utility_AnimationEvent);
        }

        #region 分析平均计数
        protected override void ViewForm_Loaded(object sender, RoutedEventArgs e)
        {
            // A null averaging signal hides the window, and the call does nothing if the window
            // has not been created.
            ShowFloatWindowEx(m_AvgCountSignal);
            base.ViewForm_Loaded(sender, e);
        }
        /// <summary>
        /// 准备采样或者计算
        /// </summary>
        /// <param name="strRunSerial"></param>
        public override void PrePareSampleOrCal(string strRunSerial)
        {
            ShowAvgSignalInfo(strRunSerial);
            base.PrePareSampleOrCal(strRunSerial);
        }

        /// <summary>
        /// 停止采样或者计算
        /// </summary>
        protected override void StopSampleOrCal()
        {
            m_IsContinueSample = true;   //平均计数窗口显示时要用
            // The signal is unsubscribed and cleared before the window is hidden.
            DelTransAveSignalEvent();
            HideAveSignalInfo();
        }

        /// <summary>
        /// Set only in ShowAvgSignalInfo and cleared by DelTransAveSignalEvent; the button handlers
        /// check it for null.
        /// </summary>
        Signal m_AvgCountSignal = null;
        /// <summary>
        /// 分析平均计数
        /// </summary>
        /// <param name="strRunSerialNumber"></param>
        private void ShowAvgSignalInfo(string strRunSerialNumber)
        {
            // The previous signal is detached first, so repeated preparation never leaves a
            // handler on an old signal. That also clears it when the early return below is taken.
            DelTransAveSignalEvent();
            var paramList = new List<int> { 29 };
            var chatSignalslist01 = GetSignals(strRunSerialNumber, paramList);
            paramList.Clear();
            paramList.Add(26);

            var pDUStructureGeneraalSignals = GetSignals(strRunSerialNumber, paramList);
            // Both the id-29 and id-26 lists must be non-empty; the id-26 list only gates this
            // step and is not used further.
            if (chatSignalslist01.Count <= 0 || pDUStructureGeneraalSignals.Count <= 0)
            {
                return;
            }
            if (m_FloatWindow == null)
            {
                m_FloatWindow = new FloatWindow();
                m_FloatWindow.btnAccept.IsSelected = false;
                m_FloatWindow.btnAccept.MouseLeftButtonDown += btnAccept_MouseLeftButtonDown;
                m_FloatWindow.btnCancel.MouseLeftButtonDown += btnCancel_MouseLeftButtonDown;
                m_FloatWindow.ShowActivated = false;
                m_FloatWindow.ShowInTaskbar = false;
                m_FloatWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                m_FloatWindow.Owner = Application.Current.MainWindow;
                m_FloatWindow.Topmost = true;
            }
            // Only the first id-29 signal is tracked.
            m_AvgCountSignal = chatSignalslist01[0];
            m_AvgCountSignal.EventDataChanged += AvgCountSignal_EventDataChanged;

            // For the online run the window is evaluated only while sampling; any other run serial
            // is evaluated at once.
            if (strRunSerialNumber != "OnLineRunSerialNumber" || m_MainController.IsSampling())
            {
                object bHandData;
                m_AvgCountSignal.GetParamValue("Average_bHandData", null, out bHandData);
                object storeType;
                m_AvgCountSignal.GetParamValue("Average_StoreType", null, out storeType);
                // The window is shown here only when hand data is true and the store type is 1.
                // ShowFloatWindowEx then decides the final visibility. For example, with
                // "Average_CanReBack" false a window just shown is hidden again.
                if ((bool)bHandData && (int)storeType == 1)
                {
                    m_FloatWindow.Show();
                }
                ShowFloatWindowEx(m_AvgCountSignal);
            }
        }

        private void ShowFloatWindowEx(Signal signal)
        {
            if (m_FloatWindow == null)
            {
                return;
            }
            // During scope sampling an enabled state is answered automatically: the accept handler
            // runs with null arguments, writing "Average_ReBack" false and re-evaluating, instead
            // of showing the buttons.
            if (CheckAvgCountButtonIsEnable(signal))
            {
                //（解决阶梯采集平均计数回退自己点击“确认”按钮时，概率出现取消或者确认的情况）
                if (m_MainController.IsScopeSample()) 
                {
                    btnAccept_MouseLeftButtonDown(null, null);
                    return;
                }
                m_FloatWindow.SetButtonEnable(true);
            }
            else
            {
                m_FloatWindow.SetButtonEnable(false);
            }
        }
        public bool CheckAvgCountButtonIsEnable(Signal signal)
        {
            // Once unloaded, the window is always treated as disabled, so it is hidden.
            if (m_bIsUnloaded)
            {
                return false;
            }
            bool isEnable = false;
            // A null signal yields false; otherwise the result equals "Average_CanReBack".
            if (signal != null)
            {
                object canBack;
                signal.GetParamValue("Average_CanReBack", null, out canBack);
                if ((bool)canBack)
                {
                    isEnable = true;
                }
                else
                {
                    isEnable = false;
                }
            }
            return isEnable;
        }
        /// <summary>
        /// 关闭平均计数窗口
        /// </summary>
        public void SetFloatWindiowHide()
        {
            if (m_FloatWindow != null)
            {
                m_FloatWindow.SetButtonEnable(false);
            }
        }
        void AvgCountSignal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            // The work is queued to the float window's dispatcher and runs there after this
            // handler returns. The window exists here because the subscription is made only after
            // it is created.
            m_FloatWindow.Dispatcher.BeginInvoke(new Action(delegate()
                {
                    if (m_IsContinueSample == false)
                    {
                        m_ChatsManage.ReadInstantDataShow(m_LoadInstantIndex);
                    }
                    // The signal carried by the event is evaluated, not m_AvgCountSignal.
                    ShowFloatWindowEx(e.datachangesignal);
                }));
        }

        void btnCancel_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_AvgCountSignal != null)
            {
                // Cancel writes true and Accept writes false; both then re-evaluate the window for
                // the same signal.
                m_AvgCountSignal.SetParamValue("Average_ReBack", true);
                ShowFloatWindowEx(m_AvgCountSignal);
            }
        }

        void btnAccept_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_AvgCountSignal != null)
            {
                m_AvgCountSignal.SetParamValue("Average_ReBack", false);
                ShowFloatWindowEx(m_AvgCountSignal);
            }
        }

        /// <summary>
        /// 删除分析平均计数事件
        /// </summary>
        protected void DelTransAveSignalEvent()
        {
            if (m_AvgCountSignal != null)
            {
                m_AvgCountSignal.EventDataChanged -= AvgCountSignal_EventDataChanged;
            }
            // The field is cleared even when it was already null.
            m_AvgCountSignal = null;
        }

        /// <summary>
        /// 关闭分析平均计数窗口
        /// </summary>
        private void HideAveSignalInfo()
        {
            if (m_FloatWindow != null)
            {
                m_FloatWindow.Hide();
            }
        }

        /// <summary>
        /// The stored state is read by the averaging data-change handler on its next event.
        /// </summary>
        public void SetSampleStatus(bool bContinue, int nInstantIndex)
        {
            m_IsContinueSample = bContinue;
            m_LoadInstantIndex = nInstantIndex;
        }
        private int m_LoadInstantIndex;
        #endregion

        public override void Dispose()
        {
            // The base is disposed first, then the averaging signal is detached and the float
            // window hidden, not closed, before the animation handler is removed.
            base.Dispose();
            DelTransAveSignalEvent();
            if (null != m_FloatWindow)
            {
                m_FloatWindow.Hide();
            }
            Utility.AnimationEvent -= new Action<bool>(Utility_AnimationEvent);
        }
    }
}
