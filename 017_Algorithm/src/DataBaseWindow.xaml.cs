/*
 * Dialog that binds a database-output group to its input signals and its connection settings. Init
 * takes the group and keeps a cloned snapshot of its parameters, then InitLoad fills the left
 * signal view and the connection text boxes and wires the click events. Clicking a signal sets
 * IsChangeSignal and refreshes the current result signal; the confirm/cancel handler then rebuilds
 * the group's single algorithm from every checked signal. The submit handler checks the entered
 * connection and writes it into the group only when the check succeeds. Dispose must run when the
 * window is done, to detach its event handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using Algorithm;
using ObdeVio;
using FenbeVel;
using TalveDor;

//集成窗口
namespace Algorithm
{
    /// <summary>
    /// DataBaseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DataBaseWindow : Window, IDisposable, IMath
    {
        private ILookupSignal m_ilookupSignal;
        /// <summary>
        /// Clone of the group's parameters taken in Init; IsNeedSet compares it with the live
        /// parameters that the submit handler may change.
        /// </summary>
        private DataBaseParam m_DataBaseParam;
        private DataBaseAlgorithm m_curDhAlg;
        private DataBaseSignal m_CurDesSignal;
        /// <summary>
        /// Setting this moves the colour subscription from the old signal to the new one, so the
        /// colour block follows only the current result signal.
        /// </summary>
        private DataBaseSignal CurDesSignal
        {
            get { return m_CurDesSignal; }
            set
            {
                if (m_CurDesSignal != null)
                    m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                m_CurDesSignal = value;
                if (m_CurDesSignal != null)
                    m_CurDesSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
        }
        private DataBaseGroup m_DataBaseGroup;
        private List<Signal> sourceSignals = new List<Signal>();
        /// <summary>
        /// When false, DesGroupAutoCreateAlg does nothing.
        /// </summary>
        private bool m_IsConsiderLink;
        private DHAlgorithm _DifferentialAlg;
        /// <summary>
        /// Set by a signal click; Button_Click rebuilds the algorithms only while this is true,
        /// then clears it.
        /// </summary>
        private bool IsChangeSignal;

        public DataBaseWindow()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            // The left view stays disabled until InitLoad sees a group that has already loaded its
            // parameters, or until a connection check succeeds in btnSubmit_Click.
            mathLeftView.IsEnabled = false;
            mathLeftView.gridScale.Visibility = System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Repaints the colour block with the colour of the signal named in the event
            // arguments.
            mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }
        /// <summary>
        /// 初始化，设置参数
        /// </summary>
        /// <param name="group">算法组</param>
        /// <param name="ilookupSignal">ilookupSignal</param>
        /// <param name="iProject">projoct</param>
        /// <param name="isConsiderLink"></param>
        public void Init(Group group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            m_IsConsiderLink = isConsiderLink;
            m_DataBaseGroup = group as DataBaseGroup;
            m_ilookupSignal = ilookupSignal;
            // The clone is taken before the null check below; with a null group nothing is cloned
            // and the window closes.
            if (m_DataBaseGroup != null)
                m_DataBaseParam = m_DataBaseGroup.m_DataBaseParam.Clone();
            if (m_DataBaseGroup == null || ilookupSignal == null)
            {
                Close();
                return;
            }
            InitLoad();
        }
        /// <summary>
        /// 初始化显示界面
        /// </summary>
        void InitLoad()
        {
            // Detaching first keeps a repeated InitLoad from attaching ListBoxItem_Click twice.
            DelEvent();
            SignalValidation signalValidation = new SignalValidation(m_DataBaseGroup);
            // The validator reaches this window's GetDesSignal through this delegate.
            signalValidation.m_GetDesSignal = new GetDesSignal(GetDesSignal);
            mathLeftView.InitSignals(m_DataBaseGroup, m_ilookupSignal, signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
            mathLeftView.GetOneSignal();
            if (m_DataBaseGroup != null)
            {
                // Fields show the group's live parameters, not the snapshot kept in
                // m_DataBaseParam.
                txtSvrName.Text = m_DataBaseGroup.m_DataBaseParam.SvrName;
                txtDbName.Text = m_DataBaseGroup.m_DataBaseParam.DbName;
                txtUserName.Text = m_DataBaseGroup.m_DataBaseParam.UserName;
                txtPassWord.Password = m_DataBaseGroup.m_DataBaseParam.PassWord;
            }
            AddEvent();
            ShowOutPut();

            if (this.m_DataBaseGroup.IsLoadParam)
            {
                mathLeftView.IsEnabled = true;
            }
        }

        /// <summary>
        ///初始化显示结果信号和算法集
        /// </summary>
        public void SetGroupParam()
        {
            // A clone is stored, so later edits to the group's parameters do not change the static
            // copy.
            DataBaseGroup.m_StaticDataBaseParam = m_DataBaseGroup.m_DataBaseParam.Clone();
        }
        /// <summary>
        /// 显示结果信号和算法集
        /// </summary>
        private void ShowOutPut()
        {
            // The result signal is looked up before the left view is refreshed.
            GetDesSignal();
            SetLeftSignal();
        }
        /// <summary>
        /// 左侧设置信号
        /// </summary>
        private void SetLeftSignal()
        {
            mathLeftView.SetGroup(m_DataBaseGroup);
            mathLeftView.Refresh();
            mathLeftView.ChangeSignal();
        }
        /// <summary>
        /// 获取结果信号集
        /// </summary>
        /// <returns></returns>
        private Signal GetDesSignal()
        {
            // Both are cleared first, so when the selected signal has no algorithm the method
            // returns null and the colour subscription is dropped.
            m_curDhAlg = null;
            CurDesSignal = null;
            Signal sourceSignal = mathLeftView.GetListBoxCurrentSelectSignal();

            m_curDhAlg = m_DataBaseGroup.FindAlgBaseSourceSignal(sourceSignal) as DataBaseAlgorithm;
            if (m_curDhAlg != null)
            {
                // Only the first result signal is used; an empty or null list leaves CurDesSignal
                // null.
                if (m_curDhAlg.DesSignals != null && m_curDhAlg.DesSignals.Count > 0)
                {
                    CurDesSignal = m_curDhAlg.DesSignals[0] as DataBaseSignal;
                }
            }
            return CurDesSignal;
        }
        /// <summary>
        /// 左侧获取结果信号集
        /// </summary>
        /// <param name="sourceSignal"></param>
        public void SetInputSignal(Signal sourceSignal)
        {
            mathLeftView.SetInputSignal(sourceSignal);
        }
        /// <summary>
        /// 判断是否需要重新计算
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            // Returns true only when both the snapshot and the group exist and their parameters
            // differ, e.g. after a successful submit changed the server name.
            bool isNeedSet = false;
            if (m_DataBaseParam != null)
            {
                if (m_DataBaseGroup != null)
                {
                    if (!m_DataBaseParam.IsSameParam(m_DataBaseGroup.m_DataBaseParam))
                    {
                        isNeedSet = true;
                    }
                }
            }
            return isNeedSet;
        }

        /// <summary>
        /// 退出事件
        /// </summary>
        public void Dispose()
        {
            // Detaches the colour handler from the current result signal; the field itself still
            // refers to it.
            if (CurDesSignal != null)
                CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            DelEvent();
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            mathLeftView.Dispose();
        }
        /// <summary>
        /// 添加左侧单击事件
        /// </summary>
        private void AddEvent()
        {
            mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
        }
        /// <summary>
        /// 删除左侧单击事件
        /// </summary>
        private void DelEvent()
        {
            mathLeftView.SignalClick -= new RoutedEventHandler(ListBoxItem_Click);
        }
        /// <summary>
        /// 左侧单击，切换输入信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            // The output is refreshed first; the flag only marks that Button_Click must rebuild
            // the algorithms.
            ShowOutPut();
            IsChangeSignal = true;
        }

        /// <summary>
        /// 结果组自动查找算法(找不到结果信号则建)
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            if (m_IsConsiderLink)
                if (m_DataBaseGroup != null)
                    m_DataBaseGroup.DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 更新组
        /// </summary>
        private void UpdataParent()
        {
            if (m_DataBaseGroup != null)
                m_DataBaseGroup.UpdateGroup();
        }
        /// <summary>
        /// 最外层窗口相关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press in the top 20 units of the window starts a drag.
            Rect temRect = new Rect(0, 0, this.Width, 20);
            if (temRect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        #region 对话框设置

        /// <summary>
        /// 确定和取消事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // With no signal click since the last rebuild, the handler only closes the window.
            if (IsChangeSignal)
            {
                sourceSignals = mathLeftView.GetAllSelectSignal();
                // All algorithms are removed before the count is checked, so an empty selection
                // leaves the group with no algorithm.
                m_DataBaseGroup.DeleteAllAlgorithm();
                if (sourceSignals.Count != 0)
                {
                    // One algorithm is made for the whole selection; the argument is passed
                    // through as given.
                    _DifferentialAlg = m_DataBaseGroup.CreateDHAlgorithm(46) as DataBaseAlgorithm;
                    DataBaseAlgorithm dataBaseAlg = _DifferentialAlg as DataBaseAlgorithm;
                    // The algorithm is set up with the selected signals before they are linked to
                    // it.
                    dataBaseAlg.InitDB(sourceSignals.ToArray());
                    dataBaseAlg.LinkSignal(sourceSignals.ToArray());
                }
                // The group is updated before the result group looks for or creates its
                // algorithms.
                UpdataParent();
                DesGroupAutoCreateAlg();
                IsChangeSignal = false;
            }
            Close();
        }
        #endregion
        /// <summary>
        /// 更此窗口数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            // All four inputs are trimmed, so a value of spaces counts as empty.
            string dbsvrName = txtSvrName.Text.Trim();
            string dbName = txtDbName.Text.Trim();
            string dbUserName = txtUserName.Text.Trim();
            string dbPassWord = txtPassWord.Password.Trim();
            // Fields are checked in order: server, database, user, password; the first empty one
            // shows a message, gets focus and stops the submit.
            if (string.IsNullOrEmpty(dbsvrName))
            {
                MessageBox.Show("服务器地址不能为空", "提示");
                txtSvrName.Focus();
                return;
            }
            if (string.IsNullOrEmpty(dbName))
            {
                MessageBox.Show("数据库名称不能为空", "提示");
                txtDbName.Focus();
                return;
            }
            if (string.IsNullOrEmpty(dbUserName))
            {
                MessageBox.Show("用户名不能为空", "提示");
                txtUserName.Focus();
                return;
            }
            if (string.IsNullOrEmpty(dbPassWord))
            {
                MessageBox.Show("密码不能为空", "提示");
                txtPassWord.Focus();
                return;
            }

            // The four values are built into one configuration; its string form is used both for
            // the check and for saving.
            TalveDor.SqlDbCfg cfg = new TalveDor.SqlDbCfg();
            cfg.Source = dbsvrName;
            cfg.DbName = dbName;
            cfg.UserName = dbUserName;
            cfg.Password = dbPassWord;

            string cfgstr = cfg.ToString();
            //检查数据库是否连接成功
            bool bcon = TalveDor.SqlDataBaseHelper.Current.CheckConnection(cfgstr);
            //记录数据库信息
            Utility.WriteLog("数据库信息" + dbsvrName + ";" + dbName + ";" + dbUserName);
            // On a failed check the group's parameters and the saved configuration stay unchanged.
            if (!bcon)
            {
                MessageBox.Show("数据库没有连接成功，请检查配置", "提示");
                return;
            }

            // The group's live parameters change here, so IsNeedSet will report a difference from
            // the snapshot taken in Init.
            m_DataBaseGroup.m_DataBaseParam.SvrName = dbsvrName;
            m_DataBaseGroup.m_DataBaseParam.DbName = dbName;
            m_DataBaseGroup.m_DataBaseParam.UserName = dbUserName;
            m_DataBaseGroup.m_DataBaseParam.PassWord = dbPassWord;

            // The configuration is saved only after a successful check, and the left view is then
            // enabled.
            TalveDor.SqlDataBaseHelper.Current.SaveDbCfg(cfgstr);//生成文件
            //数据初始化
            mathLeftView.IsEnabled = true;
        }
    }
}
