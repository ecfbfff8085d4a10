/*
 * Hosts an interface-setup view in a window. The constructor picks the view from the controller's
 * control mode, passes it the controller and makes its user control the window content. The view
 * is disposed when the window closes.
 */
using System;
using FenbeVel;
using Common;
using System.Windows;
using System.Windows.Controls;

namespace ParamCommonControl
{
    /// <summary>
    /// InterfaceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InterfaceWindow : DHWindow
    {
        InterfaceSetup.IInterfaceView m_View;
        public InterfaceWindow(IMainController maincontrol)
        {
            InitializeComponent();
            // CreateView has to run before FillContent, because FillContent reads m_View.
            CreateView(maincontrol);
            FillContent();
            this.Closed+=new EventHandler(InterfaceWindow_Closed);
        }

        private void CreateView(IMainController mainController)
        {
            int mode = mainController.GetCSControlMode();
            int resourceID = 0;
            // Mode 1 selects CommonView with title text 380. Every other mode selects
            // MultiClientInerfaceView with title text 31605.
            if (mode == 1)
            {
                m_View = new InterfaceSetup.CommonView(); resourceID = 380;
            }
            else
            {
                m_View = new InterfaceSetup.MultiClientInerfaceView(); resourceID = 31605;
            }
            this.Title = ObdeVio.MultiLanguage.GetText(resourceID);
            // The view receives its owner window and mode before SetParam, so both are already set
            // while SetParam runs.
            m_View.OwnerWindow = this;
            m_View.ControlMode = mode;
            m_View.SetParam(mainController);
        }

        private void FillContent()
        {
            this.Content = m_View.GetUserControl();
        }

        void InterfaceWindow_Closed(object sender, EventArgs e)
        {
            m_View.Dispose();
        }

        public bool IsCloseSoftWare
        {
            // The value is read from the view on every access, not stored by the window.
            get { return m_View.IsCloseSoftWare; }
        }
    }
}
