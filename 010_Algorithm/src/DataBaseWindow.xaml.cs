/*
 * Settings view for the database plugin, where the user picks which input signals are stored and
 * enters the SQL Server connection fields. SetInterface must be called first: it finds or creates
 * the DataBaseGroup and its algorithm, fills the channel list, shows the stored parameters and
 * tries to connect. Checkbox clicks relink the selected signals at once, while the text boxes are
 * copied into the parameter object only on submit or when the control unloads. m_DataBaseParam is
 * the algorithm's own parameter object, so those copies change the algorithm directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Algorithm
{
    /// <summary>
    /// DataBaseWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DataBaseWindow : UserControl, AnalysisMainForm
    {
        private AnalysisDataBase m_AnalysisDataBase;
        private DataBaseGroup m_DataBaseGroup;

        private ILookupSignal m_LookupSignal;

        /// <summary>
        /// Mirrors the checked rows of listInputChannel; this list is what gets linked to the
        /// algorithm.
        /// </summary>
        private List<Signal> m_SelectSignals;

        /// <summary>
        /// Result of the latest connection attempt, handed to the group on unload.
        /// </summary>
        private bool IsLinked;

        /// <summary>
        /// Same instance as the algorithm's m_DataBaseParam, not a copy, so writes here reach the
        /// algorithm without a further call.
        /// </summary>
        private DataBaseParam m_DataBaseParam;

        public DataBaseWindow()
        {
            InitializeComponent();
            m_SelectSignals = new List<Signal>();
            this.Unloaded += DataBaseWindow_Unloaded;
            IsLinked = false;
        }

        /// <summary>
        /// On unload the box contents, link state and selection are saved into the group; this
        /// needs SetInterface to have run, since m_DataBaseGroup is set there.
        /// </summary>
        private void DataBaseWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            SetDBParam();
            m_DataBaseGroup.SetIslinged(IsLinked);
            m_DataBaseGroup.LinkSourceSignal(m_SelectSignals);
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        public void SetInterface(Analysis analysis, ILookupSignal lookupSignal, IProject project)
        {
            // A null analysis leaves the view unloaded: no group, channels or parameters are read.
            if (analysis == null)
                return;
            m_AnalysisDataBase = analysis as AnalysisDataBase;
            m_LookupSignal = lookupSignal;
            InitLoad();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitLoad()
        {
            // An analysis that already has groups reuses its first DataBaseGroup; one with no
            // groups gets a new group of type DataBase_GROUP.
            if (m_AnalysisDataBase.Groups.Count > 0)
            {
                m_DataBaseGroup = m_AnalysisDataBase.Groups.FirstOrDefault(F=>F is DataBaseGroup) as DataBaseGroup;
            }
            else 
            {
                m_DataBaseGroup = (DataBaseGroup)m_AnalysisDataBase.CreateGroup(DataBaseDefine.DataBase_GROUP);
            }
            // The algorithm must exist before the next steps, because LoadChannels and
            // GetDataBaseParam both read Algorithms[0]; an existing algorithm is reused.
            m_DataBaseGroup.CreatDBAlgorithm();
            LoadChannels();
            m_DataBaseParam = m_DataBaseGroup.GetDataBaseParam();
            GetDBParam();
            // Connects at once with the loaded parameters, so the status line reflects the saved
            // settings when the view opens.
            CheckDBStatus();
        }

        /// <summary>
        /// 加载通道
        /// </summary>
        private void LoadChannels()
        {
            List<int> SignalID = m_DataBaseGroup.GetInputSignalID(0);
            List<Signal> lstSig = new List<Signal>();
            m_LookupSignal.FindSignal(SignalID, ref lstSig, true, false);
            this.listInputChannel.Items.Clear();
            if (lstSig.Count > 0)
            {
                // The selection is rebuilt from the algorithm's current source signals; when no
                // signals are found it is left as it was.
                m_SelectSignals.Clear();
                for (int i = 0; i < lstSig.Count; i++)    
                {
                    bool bIsChecked = false;
                    if (m_DataBaseGroup.GetScrSingals() != null
                        && m_DataBaseGroup.GetScrSingals().Contains(lstSig[i]))
                    {
                        bIsChecked = true;
                        m_SelectSignals.Add(lstSig[i]);
                    }
                    this.listInputChannel.Items.Add(new WPFInputSignal 
                    { 
                        CurSignal = lstSig[i], 
                        IsChecked = bIsChecked
                    });
                }
            }
            // Select-all is ticked only when every row is selected: 3 rows with 2 linked gives 3
            // != 2, so it stays clear. With no rows and no selection, 0 == 0 ticks it.
            if (this.listInputChannel.Items.Count == m_SelectSignals.Count)
            {
                this.ckAll.IsChecked = true;
            }
            else
            {
                this.ckAll.IsChecked= false;
            }
        }

        /// <summary>
        /// 设置数据库参数
        /// </summary>
        private void SetDBParam()
        {
            // Copies the four boxes without checking them; LinkDataBase rejects empty fields
            // later.
            if (m_DataBaseParam == null)
                return;
            m_DataBaseParam.DbName = this.txtDbName.Text;
            m_DataBaseParam.SerName = this.txtSvrName.Text;
            m_DataBaseParam.UserName = this.txtUserName.Text;
            m_DataBaseParam.PassWord = this.txtPassWord.Password;
        }

        /// <summary>
        /// 获取数据库参数
        /// </summary>
        private void GetDBParam()
        {
            if (m_DataBaseParam == null)
                return;
            this.txtDbName.Text = m_DataBaseParam.DbName;
            this.txtSvrName.Text = m_DataBaseParam.SerName;
            this.txtUserName.Text = m_DataBaseParam.UserName;
            this.txtPassWord.Password = m_DataBaseParam.PassWord;
        }

        /// <summary>
        /// 选中输入通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox btnBox = sender as CheckBox;
            // The row's signal is taken from the checkbox's Tag.
            Signal curSig = btnBox.Tag as Signal;
            if (btnBox.IsChecked.Value)
            {
                m_SelectSignals.Add(curSig);
                // Each click relinks the whole list, so the algorithm's inputs follow the
                // checkboxes without waiting for unload.
                m_DataBaseGroup.LinkSourceSignal(m_SelectSignals);
            }
            else
            {
                m_SelectSignals.Remove(curSig);
                m_DataBaseGroup.LinkSourceSignal(m_SelectSignals);
            }
            // Select-all is recomputed by scanning the rows; the first unchecked row clears it.
            bool bAllChecked = true;
            foreach (var item in this.listInputChannel.Items)
            {
                if (!(item as WPFInputSignal).IsChecked)
                {
                    bAllChecked = false;
                    break;
                }
            }
            this.ckAll.IsChecked = bAllChecked;
        }

        private void ckAll_Click(object sender, RoutedEventArgs e)
        {
            // The list is rebuilt from scratch in row order, so it ends empty when select-all is
            // cleared and holds every row's signal when it is set.
            m_SelectSignals.Clear();
            foreach (var item in this.listInputChannel.Items)
            {
                (item as WPFInputSignal).IsChecked = this.ckAll.IsChecked.Value;
                if ((item as WPFInputSignal).IsChecked)
                {
                    m_SelectSignals.Add((item as WPFInputSignal).CurSignal);
                }
            }
            m_DataBaseGroup.LinkSourceSignal(m_SelectSignals);
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // The boxes are copied first so the connection uses what is typed, not what was
            // loaded.
            SetDBParam();
            CheckDBStatus();
        }

        /// <summary>
        /// 连接数据库
        /// </summary>
        private void CheckDBStatus()
        {
            // Shows an in-progress text, then replaces it with a success or failure text when
            // LinkDataBase returns; the call runs synchronously on the UI thread.
            tbInfo.Text = ObdeVio.MultiLanguage.GetText(53732);
            IsLinked =  DBOperate.LinkDataBase(m_DataBaseParam);
            if (IsLinked)
            {
                tbInfo.Text = ObdeVio.MultiLanguage.GetText(53729);
            }
            else
            {
                tbInfo.Text = ObdeVio.MultiLanguage.GetText(53730);
            }
        }

        /// <summary>
        /// Leaving a box only compares it with the stored parameter and shows a hint when they
        /// differ; the value itself is saved on submit or unload, not here.
        /// </summary>
        private void txtDbName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtDbName.Text != m_DataBaseParam.DbName)
            {
                ShowtbInfo();
            }
        }

        private void txtSvrName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtSvrName.Text != m_DataBaseParam.SerName)
            {
                ShowtbInfo();
            }
        }

        private void txtUserName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtUserName.Text != m_DataBaseParam.UserName)
            {
                ShowtbInfo();
            }
        }

        private void txtPassWord_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtPassWord.Password != m_DataBaseParam.PassWord)
            {
                ShowtbInfo();
            }
        }

        /// <summary>
        /// Return runs the same comparison as leaving the box.
        /// </summary>
        private void txtDbName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtDbName_LostFocus(sender,e);
            }
        }

        private void txtSvrName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtSvrName_LostFocus(sender, e);
            }
        }

        private void txtUserName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtUserName_LostFocus(sender, e);
            }
        }

        private void txtPassWord_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtPassWord_LostFocus(sender, e);
            }
        }

        private void ShowtbInfo()
        {
            tbInfo.Text = ObdeVio.MultiLanguage.GetText(53731);
        }

    }
    
    /// <summary>
    /// Row model for listInputChannel that pairs a signal with its checked state and raises
    /// PropertyChanged, so bound controls follow changes made in code, such as select-all.
    /// </summary>
    public class WPFInputSignal : System.ComponentModel.INotifyPropertyChanged
    {
        private bool isChecked;
        public Signal CurSignal { get; set; }
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // Raises the event only on a real change, so setting the same value twice notifies
                // once.
                if (value != isChecked)
                {
                    isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        #region INotifyPropertyChanged 成员

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }

}
