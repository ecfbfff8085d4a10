/*
 * A button bar that lets the user create or open calibration and test files and moves
 * BindBeltTestMain through its CURRENT_VIEW states. It creates the WPFSetView used as its own
 * DataContext and hands it to BindBeltTestMain in SetParam, which must be called before any button
 * is clicked. Each file button gets a path through FenbeVel.WpfUtil, stores the path and the
 * loaded flag in BindBeltTestMain, loads the file when opening one, and then switches the
 * displayed view. In analysis mode InitUI leaves only the open and set buttons enabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using Algorithm;
using Display;
using Common;


namespace ViewControl
{
    public partial class BindBeltTestView : UserControl, IParamControl
    {
        private BindBeltTestMain m_BindBeltTestMain;
        private ILookupSignal m_ILookupSignal;

        private WPFSetView m_WPFSetView;

        bool m_IsAnalysis;

        public BindBeltTestView()
        {
            InitializeComponent();

            // Created once here so that the same instance is bound to this view and later passed
            // to BindBeltTestMain.
            m_WPFSetView = new WPFSetView();
            DataContext = m_WPFSetView;
     
        }

        public void SetParam(BindBeltTestMain panel, IMainController _IMainController, bool isAnalysis, ILookupSignal lookUpSignal)
        {
            m_ILookupSignal = lookUpSignal;
            m_BindBeltTestMain = panel;
            m_IsAnalysis = isAnalysis;

            m_BindBeltTestMain.SetParam(lookUpSignal, _IMainController, m_WPFSetView, m_IsAnalysis);

            // InitUI is called only in analysis mode. Otherwise the buttons keep their XAML
            // states.
            if (m_IsAnalysis)
            {
                InitUI(m_IsAnalysis);
            }
        }
        private void InitUI(Boolean isEnable)
        {
            // With true, the create and start buttons are disabled and the open and set buttons
            // enabled. The only caller passes true.
            btnCreatBiaoDingFile.IsEnabled = !isEnable;
            btnOpenBiaoDingFile.IsEnabled = isEnable;
            btnSetBiaoDingParam.IsEnabled = isEnable;

            btnCreatTestFile.IsEnabled = !isEnable;
            btnOpenTestFile.IsEnabled = isEnable;
            btnSetBaoDaiParam.IsEnabled = isEnable;

            btnGetDatas.IsEnabled = !isEnable;
        }

        #region IParamControl 成员

        public System.Windows.Controls.UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Display.Chat chat, CommonControl control)
        {

        }

        public void ResetParam()
        {

        }

        public void SetViewSync(bool bSync)
        {

        }

        public void AddChildControl(System.Windows.Controls.UserControl control)
        {

        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        #endregion

        #region IDisposable Members

        public void DisposeControl()
        {

        }

        #endregion


        private void btnCreatBiaoDingFile_Click(object sender, RoutedEventArgs e)
        {
            string fileName = "";
            // fileName is filled by the callback and stays empty if no path is delivered. The
            // early return then leaves all state untouched.
            FenbeVel.WpfUtil.SaveFile(52802, ObdeVio.ValteRio.Desktop, fileAdress => fileName = fileAdress, 4066, false);
            if (string.IsNullOrEmpty(fileName)) { return; }

            tbBiaoDingPath.Text = fileName;

            // A new file is marked as not loaded, so ADD_BIAODING_FILE resets the calibration
            // parameters before showing the setup view.
            m_BindBeltTestMain.SetIsLoadAdjust(false);

            m_BindBeltTestMain.SetBiaoDingFilePath(fileName);
            m_BindBeltTestMain.SetNextView(CURRENT_VIEW.ADD_BIAODING_FILE);
        }

        private void btnOpenBiaoDingFile_Click(object sender, RoutedEventArgs e)
        {
            string fileName = string.Empty;

            try
            {
                // Exceptions are caught and the finally block still checks fileName, so a path
                // delivered before an exception is still used.
                FenbeVel.WpfUtil.OpenFile(52802, ObdeVio.ValteRio.Desktop, fileAdress => fileName = fileAdress, 0);
            }
            catch { }
            finally
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    tbBiaoDingPath.Text = fileName;

                    // The flag and path are stored before loading and switching views, because the
                    // OPEN view is given m_BiaoDingFilePath.
                    m_BindBeltTestMain.SetIsLoadAdjust(true);

                    m_BindBeltTestMain.SetBiaoDingFilePath(fileName);
                    // Loading happens before SetNextView, so the display view is configured after
                    // the file's values are in ControlsManage.
                    LoadBiaoDingParam(fileName);
                    m_BindBeltTestMain.SetNextView(CURRENT_VIEW.OPEN_BIAODING_FILE);
                }
            }
        }

        private void LoadBiaoDingParam(String filePath)
        {
            m_BindBeltTestMain.LoadBiaoDingFile(filePath);
        }

        private void btnSetBiaoDingParam_Click(object sender, RoutedEventArgs e)
        {
            m_BindBeltTestMain.SetNextView(CURRENT_VIEW.SET_BIAODING_PARAM);
        }

        private void btnCreatTestFile_Click(object sender, RoutedEventArgs e)
        {
            string fileName = "";
            // Same pattern as the calibration create button, using the test path box and the
            // ADD_TEST_FILE state.
            FenbeVel.WpfUtil.SaveFile(52803, ObdeVio.ValteRio.Desktop, fileAdress => fileName = fileAdress, 4066, false);
            if (string.IsNullOrEmpty(fileName)) { return; }

            tbTestPath.Text = fileName;

            m_BindBeltTestMain.SetIsLoadBaoDaiTest(false);

            m_BindBeltTestMain.SetBaoDaiFilePath(fileName);
            m_BindBeltTestMain.SetNextView(CURRENT_VIEW.ADD_TEST_FILE);
        }

        private void btnOpenTestFile_Click(object sender, RoutedEventArgs e)
        {
            string fileName = string.Empty;

            try
            {
                FenbeVel.WpfUtil.OpenFile(52803, ObdeVio.ValteRio.Desktop, fileAdress => fileName = fileAdress, 0);
            }
            catch { }
            finally
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    tbTestPath.Text = fileName; 
                    
                    m_BindBeltTestMain.SetIsLoadBaoDaiTest(true);

                    m_BindBeltTestMain.SetBaoDaiFilePath(fileName);

                    // The flag is true whenever tbBiaoDingPath holds any text. For example, after
                    // a calibration file is opened or created, it holds that file's path.
                    LoadBaoDaiParam(fileName, !String.IsNullOrEmpty(this.tbBiaoDingPath.Text));


                    m_BindBeltTestMain.SetNextView(CURRENT_VIEW.OPEN_TEST_FILE);
                }
            }
        }

        private void SetBtnGetDatasEnable(Boolean isenable)
        {
            btnGetDatas.IsEnabled = isenable;
        }

        private void LoadBaoDaiParam(String filePath, Boolean isExistBiaoDingFile)
        {
            m_BindBeltTestMain.LoadBaoDaiFile(filePath,isExistBiaoDingFile);
        }

        private void btnSetBaoDaiParam_Click(object sender, RoutedEventArgs e)
        {
            m_BindBeltTestMain.SetNextView(CURRENT_VIEW.SET_BAODAITEST_PARAM);
        }

        //计算测试
        private void btnGetDatas_Click(object sender, RoutedEventArgs e)
        {
            // START_GET_DATAS starts acquisition and saves the test parameters to the currently
            // stored test path.
            m_BindBeltTestMain.SetNextView(CURRENT_VIEW.START_GET_DATAS);
        }


        /// <summary>
        /// Covers the six file buttons only. btnGetDatas is not touched here.
        /// </summary>
        public void SetBtnEnable(Boolean isEnable)
        {
            btnCreatBiaoDingFile.IsEnabled = isEnable;
            btnOpenBiaoDingFile.IsEnabled = isEnable;
            btnSetBiaoDingParam.IsEnabled = isEnable;

            btnCreatTestFile.IsEnabled = isEnable;
            btnOpenTestFile.IsEnabled = isEnable;
            btnSetBaoDaiParam.IsEnabled = isEnable;
        }
    }
}
