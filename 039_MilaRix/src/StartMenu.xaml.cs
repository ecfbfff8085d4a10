/*
 * A start-menu user control: a logo toggle opens a popup of navigation buttons. A click maps the
 * button's Uid to a StartMenuCommond, stores it in Commond and raises SendCommond, so the host
 * learns the choice by reading Commond. SetParam hides the measure button depending on the
 * controller's capabilities, and loading can reveal the heat-flow button after an authorization
 * check. The isMouseOver flag, kept by the logo's mouse enter and leave handlers, decides whether
 * closing the popup also unchecks the logo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Common;
using ObdeVio;

namespace MilaRix
{
    public partial class StartMenu : UserControl
    {
        private TextBlock remarkMsg;
        /// <summary>
        /// Set before SendCommond is raised, so handlers read the chosen action here.
        /// </summary>
        public StartMenuCommond Commond { get; set; }
        public event RoutedEventHandler SendCommond;
        /// <summary>
        /// Raises SendCommond only when it has subscribers; otherwise nothing happens.
        /// </summary>
        private void OnSendCommond(object sender, RoutedEventArgs e)
        {
            if (this.SendCommond != null)
            {
                this.SendCommond(sender, e);
            }
        }
        public StartMenu()
        {
            this.InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(StartMenu_Loaded);
        }

        public void SetParam(IMainController mainController)
        {
            // The measure button is hidden only when snapshots are supported and the mode is
            // Pressure. For example, snapshot support in another mode leaves it visible.
            bool isVisual = mainController.IsSupportSnapShot() && mainController.GetCSControlMode() == EnumCSControlMode.Pressure;
            this.btnMeasure.Visibility = isVisual ? Visibility.Collapsed : Visibility.Visible;
        }

        private void StartMenu_Loaded(object sender, RoutedEventArgs e)
        {
            // The heat-flow analysis button becomes visible only if the authorization query
            // accepts this fixed GUID; otherwise it keeps its XAML visibility.
            if (ObdeVio.AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("52984472-5470-4929-A884-D4B303D43CB1")))
            {
                this.btnHeatFlowAnalysis.Visibility = Visibility.Visible;
            }
            this.remarkMsg = new System.Windows.Controls.TextBlock()
            {
                IsHitTestVisible = false,
                Uid = "Null",
                Text = ObdeVio.MultiLanguage.GetText((int)ObdeVio.enumLangTab.StartMenu_137),
                TextWrapping = System.Windows.TextWrapping.Wrap
            };
        }

        public void SetSleep(bool isSleep)
        {
            // Uses isSleep directly as the IsEnabled value of every child in the menu stack panel.
            foreach (FrameworkElement element in this.stkpMenus.Children)
            {
                element.IsEnabled = isSleep;
            }
        }
        private void WriteHardwareIniFile(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                // Shows an information box only for a non-empty name, with name filled into the
                // localized message.
                FenbeVel.DHMsgBox.Show(string.Format(ObdeVio.MultiLanguage.GetText((int)ObdeVio.enumLangTab.StartMenu_166), name),
                                          FenbeVel.DHMsgBoxIcon.Information);
            }
        }
        #region 菜单逻辑
        private bool isMouseOver;

        private void tbLogo_Checked(object sender, RoutedEventArgs e)
        {
            this.popupMenus.IsOpen = true;
        }
        private void popupMenus_Closed(object sender, EventArgs e)
        {
            // If the pointer is over the logo when the popup closes, the logo stays checked;
            // otherwise it is unchecked, so checking it again reopens the popup through
            // tbLogo_Checked.
            if (!this.isMouseOver)
            {
                this.tbLogo.IsChecked = false;
            }
        }
        private void tbLogo_MouseEnter(object sender, MouseEventArgs e)
        {
            this.isMouseOver = true;
        }
        private void tbLogo_MouseLeave(object sender, MouseEventArgs e)
        {
            this.isMouseOver = false;
        }
        private void NaviMenuButton_MouseOver(object sender, MouseEventArgs e)
        {
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Exit raises the event before closing the popup, whereas SendEvent closes the popup
            // first.
            this.Commond = StartMenuCommond.Exit;
            OnSendCommond(this, e);
            this.popupMenus.IsOpen = false;
        }
        private void NaviMenu_Click(object sender, RoutedEventArgs e)
        {
            Button msgSend = e.OriginalSource as Button;
            // Only a Button original source with IsManipulationEnabled false is forwarded; any
            // other source is ignored.
            if (msgSend != null && !msgSend.IsManipulationEnabled)
            {
                SendEvent(msgSend, e);
            }
        }
        private void SendEvent(Button btn, RoutedEventArgs e)
        {
            // An unrecognised Uid leaves Commond at its previous value, while the popup still
            // closes and SendCommond still fires.
            switch (btn.Uid)
            {
                case "InputParameters": this.Commond = StartMenuCommond.InputParameters;
                    break;
                case "SaveAs": this.Commond = StartMenuCommond.SaveAs;
                    break;
                case "Measure": this.Commond = StartMenuCommond.CustomMeasure;
                    break;
                case "Exit": this.Commond = StartMenuCommond.Exit;
                    break;
                case "WindTunnel": this.Commond = StartMenuCommond.WindTunnel; break;
                case "HeatFlowAnalysis": this.Commond = StartMenuCommond.HeatFlowAnalysis; break;
                default: break;
            }
            this.popupMenus.IsOpen = false;
            OnSendCommond(this, e);
        }

        private void tbLogo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Return toggles the popup, so it opens it when closed and closes it when open.
                this.popupMenus.IsOpen = !this.popupMenus.IsOpen;
            }
        }

        private void NaviMenuButton_MouseLeave(object sender, MouseEventArgs e)
        {
            Button btn = sender as Button;
            // Leaving any navigation button clears the item list and the title label.
            if (btn != null)
            {
                this.lsbNaviItems.Items.Clear();
                this.lbTitle.Content = "";
            }
        }
        #endregion
    }
}
