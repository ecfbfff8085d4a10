/*
 * Settings panel for a bar view that loads its current options from a Display.Chat through
 * numbered queries and sends each user change back as a numbered command through ExtFun.SendCmd.
 * SetChat must run first: it stores the chat, creates or reuses the ParamControlUtil, hands the
 * chat to the three embedded setup controls and then reloads every value. ReloadParam unhooks all
 * handlers, fills the controls and hooks them again, so writing values from code does not echo
 * commands back to the chat. DisposeControl only unhooks the handlers.
 */
using System;
using Display;
using ObdeVio;
using FenbeVel;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
namespace ViewControl
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class BarView : UserControl, IParamControl
    {
        /// <summary>
        /// Stays null until SetChat runs, and ReloadParam returns without doing anything while it
        /// is null.
        /// </summary>
        private Display.Chat chat;
        /// <summary>
        /// Created on the first SetChat and reused on later calls; because it is non-null only
        /// after SetChat, DeleteEvents also uses it as the sign that setup has happened.
        /// </summary>
        private ParamControlUtil pcUtil;
        /// <summary>
        /// One query object is reused for every query in ReloadParam, so each result is read right
        /// after its QueryCmd call, before the next call reuses the object.
        /// </summary>
        private Display.QueryCommand qCmd = new Display.QueryCommand(58);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BarView()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddChildControl(UserControl control)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisposeControl()
        {
            DeleteEvents();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetChat(Display.Chat chat, CommonControl control)
        {
            this.chat = chat;
            if (pcUtil == null)
            {
                pcUtil = new ParamControlUtil();
            }
            pcUtil.SetChat(chat);
            // The same utility instance is shared with the common setup control, so both work
            // against the chat passed in here.
            commonSetup.ParamCtrlUtil = pcUtil;
            alarmSetup.SetChat(chat);
            statDataType.SetChat(chat);
            ReloadParam();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetViewSync(bool bSync)
        {
            commonSetup.ckbox_Sync.IsChecked = bSync;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CheckBox GetViewSyncCheckBox()
        {
            return commonSetup.ckbox_Sync;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetParam()
        {
            ReloadParam();
        }
        /// <summary>
        /// 返回一个参数控件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControl GetParamControl()
        {
            return this;
        }
        // 添加事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEvents()
        {
            cbCoord.Click += new RoutedEventHandler(cbCoord_Click);
            ck_ShowMaxMin.Click += new RoutedEventHandler(ck_ShowMaxMin_Click);
            // The min and max boxes are wired to one handler, so editing either bound goes through
            // the same range check.
            nb_MinValue.ValueChanged += new RoutedEventHandler(nb_MaxMinValue_ValueChanged);
            bBarType0.Checked += new RoutedEventHandler(BarTypeChecked);
            bBarType1.Checked += new RoutedEventHandler(BarTypeChecked);
            bBarType2.Checked += new RoutedEventHandler(BarTypeChecked);
            bBarType3.Checked += new RoutedEventHandler(BarTypeChecked);
            commonSetup.AddEvents();
            alarmSetup.AddEvents();
            statDataType.AddEvents();
            nb_MaxValue.ValueChanged += new RoutedEventHandler(nb_MaxMinValue_ValueChanged);
        }
        // 删除事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteEvents()
        {
            // Removing a handler that was never added does nothing in C#, so this is harmless on
            // the first reload, when no handlers are attached yet.
            if (pcUtil != null)
            {
                commonSetup.DeleteEvents();
                alarmSetup.DeleteEvents();
                statDataType.DeleteEvents();
                ck_ShowMaxMin.Click -= new RoutedEventHandler(ck_ShowMaxMin_Click);
                bBarType0.Checked -= new RoutedEventHandler(BarTypeChecked);
                bBarType1.Checked -= new RoutedEventHandler(BarTypeChecked);
                bBarType2.Checked -= new RoutedEventHandler(BarTypeChecked);
                bBarType3.Checked -= new RoutedEventHandler(BarTypeChecked);
                cbCoord.Click -= new RoutedEventHandler(cbCoord_Click);
                nb_MaxValue.ValueChanged -= new RoutedEventHandler(nb_MaxMinValue_ValueChanged);
                nb_MinValue.ValueChanged -= new RoutedEventHandler(nb_MaxMinValue_ValueChanged);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BarTypeChecked(object sender, RoutedEventArgs e)
        {
            // The option index comes from the button name, so a button named bBarType2 gives 2.
            // This depends on the four buttons keeping the bBarType prefix followed by a number.
            string strName = (sender as RadioButton).Name;
            ExtFun.SendCmd(chat, 407, Convert.ToInt32(strName.Replace("bBarType", "")), null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReloadParam()
        {
            int nLayout;
            if (chat == null)
            {
                return;
            }
            // Handlers are removed before the controls are filled; otherwise setting IsChecked or
            // Value below would fire them and send commands. The matching AddEvents call at the
            // end also keeps each handler attached only once across repeated reloads.
            DeleteEvents();
            commonSetup.ReloadParam();
            alarmSetup.ReloadParam();
            statDataType.ReloadParam();
            ExtFun.QueryCmd(chat, qCmd, 58, null, null);
            ck_ShowMaxMin.IsChecked = (bool)qCmd.m_wParam;
            ExtFun.QueryCmd(chat, qCmd, 59, null, null);
            cbCoord.IsChecked = (bool)qCmd.m_wParam;
            ExtFun.QueryCmd(chat, qCmd, 60, null, null);
            // Only when a value comes back is a layout applied. Values outside 0 to 3 leave every
            // radio button as it was.
            if (qCmd.m_wParam != null)
            {
                nLayout = (int)qCmd.m_wParam;
                switch (nLayout)
                {
                    case 0:
                        bBarType0.IsChecked = true;
                        break;
                    case 1:
                        bBarType1.IsChecked = true;
                        break;
                    case 2:
                        bBarType2.IsChecked = true;
                        break;
                    case 3:
                        bBarType3.IsChecked = true;
                        break;
                }
            }
            // Query 51 returns both bounds in one reply, the maximum in m_wParam and the minimum
            // in m_lParam.
            ExtFun.QueryCmd(chat, qCmd, 51, null, null);
            nb_MaxValue.Value = (double)qCmd.m_wParam;
            nb_MinValue.Value = (double)qCmd.m_lParam;
            AddEvents();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ck_ShowMaxMin_Click(object sender, RoutedEventArgs e)
        {
            ExtFun.SendCmd(chat, 410, ck_ShowMaxMin.IsChecked.Value, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMaxMinCoordValue()
        {
            double dblM, dblN;
            dblM = nb_MaxValue.Value;
            dblN = nb_MinValue.Value;
            // The range is sent only when both boxes are valid and max is strictly greater than
            // min. For example, 100 and 20 sends 403 with 100 and 20, while 20 and 20 sends two
            // empty strings instead.
            if (nb_MaxValue.IsValid && nb_MinValue.IsValid && dblM > dblN)
                ExtFun.SendCmd(chat, 403, dblM, dblN);
            else
                ExtFun.SendCmd(chat, 403, "", "");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cbCoord_Click(object sender, RoutedEventArgs e)
        {
            // Checking the box sends the current range, or empty strings if the range fails the
            // check. Unchecking always sends the empty strings.
            if (cbCoord.IsChecked == true)
            {
                SetMaxMinCoordValue();
            }
            else
            {
                ExtFun.SendCmd(chat, 403, "", "");
            }
            // Command 406 carries the checkbox state and is sent after the range command in both
            // branches.
            ExtFun.SendCmd(chat, 406, cbCoord.IsChecked.Value, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void nb_MaxMinValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Both boxes share this handler, so a change to either bound resends the whole range
            // while custom coordinates are enabled.
            if (cbCoord.IsChecked == true)
                SetMaxMinCoordValue();
        }
    }
}
