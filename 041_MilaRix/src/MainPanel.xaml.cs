/*
 * Hosts a parameter-setup view and a data view, switches between them with two menu buttons and
 * controls acquisition with a start button. SetParam must be called first. It stores the
 * controller, builds the buttons and runs Init. Init publishes the controller's services into
 * HFGlobal before either child view initializes, because the views read those globals while
 * building their charts. Init then switches the hardware to clock mode 1 and calls ScopSample, and
 * Dispose stops sampling and restores clock mode 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common;
using ObdeVio;
using FenbeVel;
using Channel;
using MilaRix;
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl
    {
        /// <summary>
        /// Set only by SetParam. Button creation, Init, stopping and Dispose all dereference it, so
        /// none of them may run before SetParam.
        /// </summary>
        IMainController m_MainController;
        MenuButton m_ParamSetupButtton;
        MenuButton m_ShowDataButton;
        /// <summary>
        /// The start button lives in the separate sample-button panel, which SetControlStatus shows
        /// only together with the data view.
        /// </summary>
        MenuButton m_StartButtton;

        public MainPanel()
        {
            InitializeComponent();
        }

        void CrateButton()
        {
            // Parameter setup starts checked to match SetControlStatus(true) at the end of Init.
            // The start button's checked state and label text follow the controller's current
            // sampling state.
            m_ParamSetupButtton = CreateMenuButton(53303, "AnalogSetupImgSource", true);
            m_ShowDataButton = CreateMenuButton(53304, "DataImgSource");
            if (m_MainController.IsSampling())
                m_StartButtton = CreateMenuButton(53308, "StartImgSource", m_MainController.IsSampling(), true);
            else
                m_StartButtton = CreateMenuButton(53307, "StopImgSource", m_MainController.IsSampling(), true);
        }

        /// <summary>
        /// Both image slots get the same resource, and FindResource throws if the key is missing.
        /// Every button created here routes its clicks to ToolButton_Click.
        /// </summary>
        MenuButton CreateMenuButton(int languageId, string imageSource, bool isChecked = false, bool isSampleBtn = false)
        {
            MenuButton button = new MenuButton();

            button.Content = ObdeVio.MultiLanguage.GetText(languageId);
            button.ImageSource = (this.FindResource(imageSource) as BitmapImage);
            button.UnableImageSource = (this.FindResource(imageSource) as BitmapImage);

            button.Style = ResourceMgr.m_DHMenuButtonStyle;
            button.Click += new RoutedEventHandler(ToolButton_Click);

            button.IsChecked = isChecked;
            button.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            // A button goes to m_SampleButtonPanel when isSampleBtn is true, and to m_ButtonPanel
            // otherwise.
            if (!isSampleBtn)
            {
                m_ButtonPanel.Children.Add(button);
            }
            else
            {
                m_SampleButtonPanel.Children.Add(button);
            }
            return button;
        }

        /// <summary>
        /// The two view buttons act as a radio pair: each click checks one, unchecks the other and
        /// flips the visible view. A sender that matches no button does nothing.
        /// </summary>
        private void ToolButton_Click(object sender, RoutedEventArgs e)
        {
            MenuButton menu = sender as MenuButton;
            if (menu == m_ParamSetupButtton)
            {
                m_ParamSetupButtton.IsChecked = true;
                m_ShowDataButton.IsChecked = false;

                SetControlStatus(true);
            }
            else if (menu == m_ShowDataButton)
            {
                m_ParamSetupButtton.IsChecked = false;
                m_ShowDataButton.IsChecked = true;

                SetControlStatus(false);
            }
            else if (menu == m_StartButtton)
            {
                // The new state is the inverse of the checked flag as read here, so successive
                // clicks alternate between starting and stopping.
                SetSampleStatus(!m_StartButtton.IsChecked);
            }
        }

        // 设置采集状态
        private void SetSampleStatus(bool isSampling)
        {
            // Starting does not call the controller directly. ChangeSignal(true) downloads the
            // selected channels and calls ScopSample only when at least one channel key was found.
            if (isSampling)
            {
                m_StartButtton.Content = ObdeVio.MultiLanguage.GetText(53308);
                m_StartButtton.IsChecked = true;
                m_StartButtton.ImageSource = (this.TryFindResource("StopImgSource") as BitmapImage);
                m_ShowDataView.ChangeSignal(true);// 启动采集
            }
            else
            {
                // The controller is stopped first, and then the button is reset to its start label
                // and unchecked.
                m_MainController.StopSample(false);
                m_StartButtton.Content = ObdeVio.MultiLanguage.GetText(53307);
                m_StartButtton.ImageSource = (this.TryFindResource("StartImgSource") as BitmapImage);
                m_StartButtton.IsChecked = false;
            }
        }

        public void SetParam(IMainController mainController)
        {
            m_MainController = mainController;
            CrateButton();
            Init();
        }

        void Init()
        {
            // These assignments must come before the child Init calls, since RecorderView reads
            // HFGlobal.MainCtrl, ChartStyle, m_IHardWareCtrl and m_ProcessChatEvent while it
            // builds its chart.
            HFGlobal.MainCtrl = m_MainController;
            HFGlobal.m_OnLineQuery = m_MainController.GetOnlineQuery();
            HFGlobal.m_IFindSignal = m_MainController;
            HFGlobal.ChartStyle = m_MainController.GetChartStyle();
            HFGlobal.m_IHardWareCtrl = m_MainController.GetHardWareCtrl();
            HFGlobal.m_ProcessChatEvent = m_MainController.GetOnLineProcessChatEvent();

            // Sampling is stopped before the clock mode change and is restarted only afterwards.
            m_MainController.StopSample(false);
            m_MainController.GetHardWareCtrl().ChangeClockMode(1); // 改成线测时钟模式

            m_MainController.ScopSample();

            m_ParamSetupView.Init();
            m_ShowDataView.Init();

            // The panel opens on the parameter page, matching the setup button that CrateButton
            // checked.
            SetControlStatus(true);
        }

        // 显示控件
        void SetControlStatus(bool isShowParam)
        {
            m_ParamSetupView.Visibility = isShowParam ? Visibility.Visible : Visibility.Collapsed;
            m_ShowDataView.Visibility = isShowParam ? Visibility.Collapsed : Visibility.Visible;
            gbSampleBtn.Visibility = isShowParam ? Visibility.Collapsed : Visibility.Visible;
        }

        public void Dispose()
        {
            // The views are released before the hardware is stopped and returned to clock mode 0.
            m_ParamSetupView.DisposeControl();
            m_ShowDataView.Dispose();
            m_MainController.StopSample(false);
            m_MainController.GetHardWareCtrl().ChangeClockMode(0); // 改回快测模式
        }
    }
}
