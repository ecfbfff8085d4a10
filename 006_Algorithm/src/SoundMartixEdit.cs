/*
 * A modal WPF dialog used as an AnalysisMainForm for the sound array analysis. SetInterface stores
 * the analysis and signal lookup, binds the view to the content of a MartixProxy, attaches the
 * dialog to the application's main window and shows it modally. Both buttons only close it, and
 * the window can be dragged by its top 20 pixels.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// SoundMartixEdit.xaml 的交互逻辑
    /// </summary>
    public partial class SoundMartixEdit : Window, AnalysisMainForm
    {
        private Analysis analysis;
        private ILookupSignal lookupSignal;  // 系统查询是否存在声阵列方向图信号的接口
        public SoundMartixEdit()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += EditChannal_MouseLeftButtonDown;
        }

        #region AnalysisMainForm
        public UserControl GetUserControl()
        {
            // Returns no control; the window itself is the interface and is shown from
            // SetInterface.
            return null;
        }

        public void SetInterface(Analysis _Analysis, ILookupSignal _ilookupSignal, IProject _iproject)
        {
            analysis = _Analysis;
            lookupSignal = _ilookupSignal;

            // 使用ShowDialog方式进行显示,不支持无模式窗体
            BindData();

            this.Owner = Application.Current.MainWindow;
            this.ShowInTaskbar = false;

            // ShowDialog blocks, so SetInterface returns only after the dialog has been closed.
            this.ShowDialog();
        }

        #endregion

        private MartixProxy martixProxy;  // 声阵列数据代理
        /// <summary>
        /// 绑定视图数据
        /// </summary>
        private void BindData()
        {
            // The proxy is built once per window, so a later SetInterface on the same instance
            // keeps the first proxy. An analysis that is not an AnalysisAcoustics reaches it as
            // null.
            if (null == martixProxy)
            {
                martixProxy = new MartixProxy((analysis as AnalysisAcoustics), lookupSignal, null);
            }

            // Clearing first forces all bindings to refresh even when the same content object is
            // assigned again.
            this.DataContext = null;
            this.DataContext = martixProxy.martixContent;
        }

        /// <summary>
        /// 处理用户取消的响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 点击确认按钮的事件相应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Confirm and cancel do the same thing here: both close the window without further
            // action.
            this.Close();
        }

        #region 拖动窗体操作

        /// <summary>
        /// 鼠标左键按下响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 判别是否是标题栏
            Rect rectTitle = new Rect(0, 0, this.Width, 20);

            if (rectTitle.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        #endregion

    }
}
