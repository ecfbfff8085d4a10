using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Collections.ObjectModel;
using System.Windows.Data;

using Algorithm;

namespace Algorithm
{
    /// <summary>
    /// Interaction logic for AnalysisBaseCtrl.xaml
    /// </summary>
    public partial class AnalysisBaseCtrl : UserControl, INotifyPropertyChanged, AnalysisMainForm
    {
        ///<summary>
        /// Analysis class to store overall analysis settings, like signal sampling rate.
        ///</summary>
        private DHAnalysis m_DHAnalysis;

        ///<summary>
        /// Fetches signal required to create parameter group demo interface.
        ///</summary>
        private ILookupSignal m_ILookupSignal;

        ///<summary>
        /// Binded interface that contains display for parameter groups. 
        ///</summary>
        private ObservableCollection<WpfGroup> _WpfGroups;

        public ObservableCollection<WpfGroup> WpfGroups
        {
            get { return _WpfGroups; }
            set
            {
                _WpfGroups = value;
                OnPropertyChanged("WpfGroups");
            }
        }

        #region "Constructor"
        /// <summary>
        /// Initialize the control.
        /// </summary>
        public AnalysisBaseCtrl()
        {
            // Builds the named menu items before Init tags them; setting DataContext to this lets
            // the grid bind to WpfGroups on this control.
            InitializeComponent();
            
            this.DataContext = this;
            
            // WpfGroups is null until Init runs, so SetInterface must not be called before
            // construction finishes.
            Init();
        }

        private void Init()
        {
            // Tag these controls according to the group type.
            // Refer to the constants defined in Group.cs.
            this.miTorque.Uid = DemoMathDefine.TORQUE_GROUP.ToString();
            // Menu_Click reads these Uid values as the group type, so a child item without a Uid
            // gives CreateGroup whatever ExtFunction.ToInt returns for it.
            this.miFFT.Uid = DemoMathDefine.FFT_GROUP.ToString();

            this.algorithmListControl.Items.GroupDescriptions.Clear();
            // Assigning a new collection raises PropertyChanged, so the grid rebinds to it.
            WpfGroups = new ObservableCollection<WpfGroup>();
            this.algorithmListControl.Items.GroupDescriptions.Add(
                              new PropertyGroupDescription("GroupName"));
            this.miStat.Uid = DemoMathDefine.STAT_GROUP.ToString();
        }

        #endregion

        /// <summary>
        /// Must run before any menu or delete click, since those handlers use m_DHAnalysis. If
        /// analysis is not a DHAnalysis, m_DHAnalysis becomes null and InitDataGrid fails on it.
        /// </summary>
        public void SetInterface(Analysis analysis, ILookupSignal ilookupSignal, IProject _iproject)
        {
            m_ILookupSignal = ilookupSignal;
            m_DHAnalysis = analysis as DHAnalysis;
            InitDataGrid();
            
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        #region "Local function"

        /* creating the wpf bindable group object that links back to the raw group object
         * that contains the inputs and the outputs of the parameter group.
         * THE MEMBERS OF THE WPF GROUP THAT ARE BINDED TO THE RAW GROUP MUST BE MARKED AS
         * OBSERVABLE; OR THE UI ELEMENT WON'T UPDATE.*/
        private WpfGroup CreateWpfGroup(Group group)
        {
            WpfGroup wpfgroup = new WpfGroup();
            // The row shows the name for index 0 only; the name is copied once and will not follow
            // later renames of the group.
            wpfgroup.GroupName = group.GetMathShowGroupName(0);
            wpfgroup.Group = group;
            return wpfgroup;
        }

        private void InitDataGrid()
        {
            Group group;
            WpfGroup wpfgroup;
            // Clears first, so calling SetInterface again rebuilds the rows instead of appending
            // duplicates.
            this.WpfGroups.Clear();

            for (int i = 0; i < m_DHAnalysis.Groups.Count; i++)
            {
                group = m_DHAnalysis.Groups[i];
                wpfgroup = CreateWpfGroup(group);
                this.WpfGroups.Add(wpfgroup);
            }
        }

        private void Menu_Click(object sender, RoutedEventArgs e)
        {
            // The click is handled on the parent "Add Group" item, so OriginalSource is the child
            // that was actually clicked.
            MenuItem menuItem = e.OriginalSource as MenuItem;
            int groupType;
            Group group;
            if (menuItem == null)
                return;
            groupType = ExtFunction.ToInt(menuItem.Uid);
            // The new group is added to the analysis before its dialog opens, so it stays even if
            // the dialog is cancelled.
            group = m_DHAnalysis.CreateGroup(groupType);
            WpfGroup wpfgroup = CreateWpfGroup(group);

            this.WpfGroups.Add(wpfgroup);

            // Opens the setup dialog right away for the new group.
            ShowWindow(group);
                
            return;
        }

        /* event handler when the user clicks the algorithm specific "Set up" button. 
        * Everytime when the user add a new group, a new "Set up" button is created.
        * The event is then bubbled to this control.*/
        private void btnSetupClick(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button == null)
                return;

            //retrieve the owner of the button to ShowWindow();
            WpfGroup wpfgroup = button.DataContext as WpfGroup;

            if (wpfgroup == null)
                return;

            Group group = wpfgroup.Group;
            ShowWindow(group);
        }

        private void ShowWindow(Group group)
        {
            // Types with no case here open nothing. Each view gets its group cast to its own type,
            // which is null if the group's type and class do not agree.
            switch (group.GroupType)
            {
                case DemoMathDefine.FFT_GROUP:
                    FFTView fftview = new FFTView();
                    fftview.Init(group as FFTDemoGroup, m_ILookupSignal);
                    // Owner keeps the modal dialog above the main window; ShowDialog blocks until
                    // it closes.
                    fftview.Owner = Application.Current.MainWindow;
                    fftview.ShowDialog();
                    break;
                case DemoMathDefine.STAT_GROUP:
                    StatView statview = new StatView();
                    statview.Init(group as StatDemoGroup, m_ILookupSignal);
                    statview.Owner = Application.Current.MainWindow;
                    statview.ShowDialog();
                    break;
                case DemoMathDefine.TORQUE_GROUP:
                    TorqueView torqueview = new TorqueView();
                    torqueview.Init(group as TorqueDemoGroup, m_ILookupSignal);
                    torqueview.Owner = Application.Current.MainWindow;
                    torqueview.ShowDialog();
                    break;
                default:
                    break;
            }
        }

        private void miDelete_Click(object sender, RoutedEventArgs e)
        {
            WpfGroup wpfgroup = this.algorithmListControl.SelectedItem as WpfGroup;
            if (wpfgroup != null)
            {
                // The group is removed from the analysis first and then from the rows, so the two
                // lists stay in step. With no row selected nothing is removed.
                m_DHAnalysis.DelGroup(wpfgroup.Group);
                this.WpfGroups.Remove(wpfgroup);
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Implemets INotifyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies subscribers of the property change.
        /// </summary>
        /// <param name="propertyName">Name of the property used to notify listeners.</param>
        public void OnPropertyChanged(string propertyName)
        {
            
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        
        
    }
}
