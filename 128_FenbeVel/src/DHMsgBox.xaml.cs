/*
 * Shows a custom message box window with an icon, localized button labels, an optional countdown
 * that closes it automatically, and an owner window that is either passed in or taken from the
 * application. Every Show and ShowDialog overload fills in missing text or title through
 * MultiLanguage and AuthQuery, then ends in Common, which sets up the controls and chooses between
 * a modal and a modeless display. The box runs modally only when a cancel button is requested or
 * the Question icon is used; otherwise it is shown modelessly and the call returns true at once.
 * The timer, isModal and isNo fields connect Common and AutoClose to the button handlers, which
 * stop the countdown and report the outcome.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using ObdeVio;

namespace FenbeVel
{
    /// <summary>
    /// DHMsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class DHMsgBox : DHWindow
    {
        /// <summary>
        /// Countdown timer created by AutoClose; the button handlers disable and drop it so that a
        /// click ends the countdown.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Set by Common just before ShowDialog; tells btnSure_Click to set DialogResult instead of
        /// calling Close, since only a modal window accepts a DialogResult.
        /// </summary>
        private bool isModal;
        /// <summary>
        /// Set by the "No" button and read by Common after the modal dialog returns, which maps
        /// that choice to null.
        /// </summary>
        private bool isNo;
        /// <summary>
        /// C#<仿MessageBox类DHMsgBox/>
        /// </summary>
        /// <param name="text">显示信息内容</param>
        /// <param name="caption">对话框标题</param>
        /// <param name="button">DHMsgBoxIcon.Information信息框，DHMsgBoxIcon.Warning错误警告框，DHMsgBoxIcon.Error错误框，DHMsgBoxIcon.Question询问语框</param>
        /// <param name="window">Window，对话框父窗口</param>
        /// <param name="autoClose">bool，自动关闭，只能自动确认关闭</param>
        /// <param name="countDown">autoClose为true是有效，倒计时时间，默认为9秒</param>
        /// <returns>bool类型，是否点击确定按钮</returns>
        public static bool Show(string text, string caption, DHMsgBoxIcon button = DHMsgBoxIcon.Information, Window window = null, bool autoClose = false, int countDown = 9)
        {
            // Common's bool? is unwrapped with .Value; with isShowNo left false, Common has
            // already turned a null DialogResult into false.
            DHMsgBox msgBox = new DHMsgBox();
            return Common(msgBox, text, caption, window, button, autoClose, countDown).Value;
            
        }

        public static bool Show(string text, DHMsgBoxIcon button = DHMsgBoxIcon.Information, Window window = null, bool autoClose = false, int countDown = 9)
        {
            // The title is the productName value from AuthQuery.
            return Show(text, AuthQuery.GetValue(AuthQuery.CfgOption.productName), button, window, autoClose, countDown);
        }

        /// <summary>
        /// Only the message text is looked up by its language ID; the caption is used as given.
        /// </summary>
        public static bool Show(int textID, string caption, DHMsgBoxIcon button = DHMsgBoxIcon.Information, Window window = null, bool autoClose = false, int countDown = 9)
        {
            return Show(MultiLanguage.GetText(textID), caption, button, window, autoClose, countDown);
        }
        public static bool Show(int textID, DHMsgBoxIcon button = DHMsgBoxIcon.Information, Window window = null, bool autoClose = false, int countDown = 9)
        {
            // Both the text and the title are resolved here. The text comes from the language
            // table and the title from the productName setting.
            return Show(MultiLanguage.GetText(textID), AuthQuery.GetValue(AuthQuery.CfgOption.productName), button, window, autoClose, countDown);
        }

        /// <summary>
        /// C#<仿MessageBox类DHMsgBox/>
        /// </summary>
        /// <param name="text">显示信息内容</param>
        /// <param name="caption">对话框标题</param>
        /// <param name="window">Window，对话框父窗口</param>
        /// <param name="button">DHMsgBoxIcon.Information信息框，DHMsgBoxIcon.Warning错误警告框，DHMsgBoxIcon.Error错误框，DHMsgBoxIcon.Question询问语框</param>
        /// <param name="autoClose">bool，自动关闭，只能自动确认关闭</param>
        /// <param name="countDown">autoClose为true是有效，倒计时时间，默认为9秒</param>
        /// <param name="isShowNo">是否显示“否”按钮</param>
        /// <returns>bool类型，是否点击确定按钮</returns>
        public static bool? ShowDialog(string text, string caption, DHMsgBoxIcon button = DHMsgBoxIcon.Information, Window window = null, bool autoClose = false, int countDown = 9, bool isShowNo = false, bool isShowCancel = false)
        {
            DHMsgBox msgBox = new DHMsgBox();
            // Unlike Show, the nullable result is passed back as is: true for confirm or any
            // modeless display, false for cancel, null when "No" was clicked.
            return Common(msgBox, text, caption, window, button, autoClose, countDown, isShowNo, isShowCancel);

        }
        /// <summary>
        /// C#<仿MessageBox类DHMsgBox/>显示自有多语言弹框，此弹框只有“确认”，读取登录框的软件名作为标题
        /// </summary>
        /// <param name="textID">显示信息内容的多语言ID</param>
        /// <param name="button">DHMsgBoxIcon.Information信息框，DHMsgBoxIcon.Warning错误警告框，DHMsgBoxIcon.Error错误框，DHMsgBoxIcon.Question询问语框</param>
        /// <param name="isShowNo">是否显示“否”</param>
        /// <param name="window">Window，对话框父窗口</param>
        /// <returns>bool类型，是否点击确定按钮</returns>
        public static bool? ShowDialog(int textID, DHMsgBoxIcon button,bool isShowNo,Window window=null,bool isShowCancel=false)
        {
            // Resolves the text, then goes through the string overload below, which supplies the
            // productName caption.
            return ShowDialog(MultiLanguage.GetText(textID),button, isShowNo,window, isShowCancel);
        }
        /// <summary>
        /// C#<仿MessageBox类DHMsgBox/>显示自有多语言弹框，此弹框只有“确认”，读取登录框的软件名作为标题
        /// </summary>
        /// <param name="strText">显示信息内容</param>
        /// <param name="button">DHMsgBoxIcon.Information信息框，DHMsgBoxIcon.Warning错误警告框，DHMsgBoxIcon.Error错误框，DHMsgBoxIcon.Question询问语框</param>
        /// <param name="isShowNo">是否显示“否”</param>
        /// <param name="window">Window，对话框父窗口</param>
        /// <returns>bool类型，是否点击确定按钮</returns>
        public static bool? ShowDialog(string strText, DHMsgBoxIcon button, bool isShowNo, Window window = null, bool isShowCancel = false)
        {
            // Fixed arguments autoClose false and countDown 9, so these overloads never start a
            // countdown.
            return ShowDialog(strText, AuthQuery.GetValue(AuthQuery.CfgOption.productName), button,window,false,9, isShowNo, isShowCancel);

        }


        /// <summary>
        /// Fills in the box, picks its owner and display mode, and converts the window's outcome
        /// into the bool? that every public overload returns.
        /// </summary>
        private static bool? Common(DHMsgBox msgBox, string text, string caption, Window window = null, DHMsgBoxIcon button = DHMsgBoxIcon.Information, bool autoClose = false, int countDown = 9, bool isShowNo = false, bool isShowCancel = false)
        {
            msgBox.runContent.Text = text;
            msgBox.Title = caption;
            switch (button)
            {
                case DHMsgBoxIcon.Error:
                    msgBox.gridError.Visibility = Visibility.Visible;
                    break;
                case DHMsgBoxIcon.Information:
                    msgBox.gridInfo.Visibility = Visibility.Visible;
                    msgBox.txtIcon.Text = "i";
                    break;
                // Question shows the cancel button, relabels confirm and cancel with text IDs 59
                // and 58, and forces isShowCancel so the box is modal and a cancel answer can be
                // returned.
                case DHMsgBoxIcon.Question:
                    msgBox.gridInfo.Visibility = Visibility.Visible;
                    msgBox.txtIcon.Text = "?";
                    msgBox.btnCancle.Visibility = Visibility.Visible;
                    msgBox.txtSure.Text = MultiLanguage.GetText(59);
                    msgBox.txtCancel.Text = MultiLanguage.GetText(58);
                    isShowCancel = true;
                    break;
                case DHMsgBoxIcon.Warning:
                    msgBox.gridWarning.Visibility = Visibility.Visible;
                    break;
            }
            // The No option relabels all three buttons (59, 58, 93); it runs after the switch, so
            // it replaces the labels Question set.
            if (isShowNo)
            {
                msgBox.txtSure.Text = MultiLanguage.GetText(59);
                msgBox.txtNo.Text = MultiLanguage.GetText(58);
                msgBox.txtCancel.Text = MultiLanguage.GetText(93);
                msgBox.btnNo.Visibility = Visibility.Visible;
            }
            // With no owner given, the application's main window is used; if that main window is
            // itself a DHMsgBox, nothing is shown and false is returned.
            if (window == null)
            {
                if (Application.Current != null && Application.Current.MainWindow != null)
                {
                    if (Application.Current.MainWindow.GetType() == typeof(DHMsgBox))
                    {
                        return false;
                    }
                    msgBox.Owner = Application.Current.MainWindow;
                }
            }
            else
            {
                msgBox.Owner = window;
            }
            // The countdown is set up before showing because ShowDialog blocks until the box
            // closes; isShowCancel picks the branch that ends with a cancel result rather than a
            // plain close.
            if (autoClose)
            {
                AutoClose(countDown, msgBox, isShowCancel);
            }
            msgBox.Topmost = true;
            if (isShowCancel)
            {
                
                msgBox.isModal = true;
                msgBox.ShowDialog();
            }
            else
            {
                // Modeless: Show returns immediately, so the caller gets true before the user
                // answers.
                msgBox.Show();return true;
            }
                
            // Modal result mapping: a null DialogResult becomes false unless the No button is
            // enabled; otherwise a No click gives null and anything else gives DialogResult.
            if (msgBox.DialogResult == null && isShowNo == false)
                return false;
            return msgBox.isNo ? null : msgBox.DialogResult;
        }
            
        /// <summary>
        /// Ticks once per second and decrements the captured countDown. Example: countDown 9 shows
        /// 9, then 8 down to 1 on ticks one to eight, and the ninth tick, about nine seconds in,
        /// reaches 0 and ends the box. A countDown of 0 or less ends it on the first tick.
        /// </summary>
        private static void AutoClose(int countDown,DHMsgBox msgBox, bool showCancelButton)
        {
            msgBox.timer = new DispatcherTimer();
            msgBox.timer.Interval = TimeSpan.FromSeconds(1);

            if (showCancelButton)
            {
                var target = msgBox.runAutoCancelInfo;
                msgBox.txtAutoCancel.Visibility = Visibility.Visible;
                target.Text = countDown.ToString();
                // The local function captures countDown and target, so each tick updates the same
                // counter shown in runAutoCancelInfo.
                void ew(object d, EventArgs e)
                {
                    countDown--;
                    if (countDown > 0)
                    {
                        target.Text = countDown.ToString();
                    }
                    else
                    {
                        // Disabling the timer first stops further ticks from acting on the box
                        // once it has closed.
                        msgBox.timer.IsEnabled = false;
                        // This branch always has a cancel button, so the countdown ends with false
                        // (cancel). The confirm branch below closes the modeless box instead.
                        msgBox.DialogResult = false;
                        target.Text = countDown.ToString();
                    }
                }
                msgBox.timer.Tick += ew;
                msgBox.timer.Start();
            }
            else
            {
                var target = msgBox.runAutoSureInfo;
                msgBox.txtAutoSure.Visibility = Visibility.Visible;
                target.Text = countDown.ToString();
                // Same counting as the cancel branch, but it ends with Close, which suits the
                // modeless box shown when no cancel button is requested.
                void ew(object d, EventArgs e)
                {
                    countDown--;
                    if (countDown > 0)
                    {
                        target.Text = countDown.ToString();
                    }
                    else
                    {
                        msgBox.timer.IsEnabled = false;
                        msgBox.Close();
                        target.Text = countDown.ToString();
                    }
                }
                msgBox.timer.Tick += ew;
                msgBox.timer.Start();
            }
        }
        public DHMsgBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stopping the timer first keeps a pending tick from ending the box a second time after
        /// the click.
        /// </summary>
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            if (timer != null)
            {
                timer.IsEnabled = false;
                timer = null;
            }
            if (isModal)
                this.DialogResult = true;
            else
                Close();
        }

        /// <summary>
        /// Marks the No answer before closing; Common reads isNo after ShowDialog returns and
        /// reports null.
        /// </summary>
        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            if (timer != null)
            {
                timer.IsEnabled = false;
                timer = null;
            }
            isNo = true;
            Close();
        }

        /// <summary>
        /// Setting DialogResult to false closes the modal dialog and makes Common return false.
        /// </summary>
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            if (timer != null)
            {
                timer.IsEnabled = false;
                timer = null;
            }
            this.DialogResult = false;
        }


        /// <summary>
        /// DragMove lets the user move the window by its top area; it must be called while the left
        /// button is held down, which this handler guarantees.
        /// </summary>
        private void bdTop_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
