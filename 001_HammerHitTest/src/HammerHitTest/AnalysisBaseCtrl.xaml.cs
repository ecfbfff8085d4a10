/*
 * Hosts the plugin's group list. SetInterface receives the analysis and the signal lookup, and
 * InitDataGrid rebuilds WpfGroups with one WpfGroup wrapper per group in the analysis. The menu
 * handler creates a new group in the analysis, adds its wrapper and opens its setup dialog. The
 * setup button reopens that dialog for an existing row, and the delete item removes the selected
 * group from both the analysis and the list. These handlers keep WpfGroups in step with the
 * analysis's Groups, and the list control groups its rows by GroupName.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using AnalysisInterface;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Algorithm;

namespace HammerHitTest
{
    /// <summary>
    /// Interaction logic for AnalysisBaseCtrl.xaml
    /// </summary>
    public partial class AnalysisBaseCtrl : UserControl, AnalysisMainForm, INotifyPropertyChanged
    {
        /// <summary>
        /// Set by SetInterface and read by every handler below, so SetInterface must run before any
        /// menu or button is used.
        /// </summary>
        DHAnalysis m_DHAnalysis;
        ILookupSignal m_ILookupSignal;

        ObservableCollection<WpfGroup> _WpfGroups;
        public ObservableCollection<WpfGroup> WpfGroups
        {
            get { return this._WpfGroups; }
            set { this._WpfGroups = value; this.OnPropertyChanged("WpfGroups"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public AnalysisBaseCtrl()
        {
            InitializeComponent();
            Init();
        }

        void Init()
        {
            // The control is its own DataContext, so XAML bindings resolve WpfGroups on this
            // object and listen to its PropertyChanged.
            this.DataContext = this;

            this.WpfGroups = new ObservableCollection<WpfGroup>();
            this.algorithmListControl.Items.GroupDescriptions.Clear();
            // Rows are shown under headers, one header for each distinct GroupName value of the
            // WpfGroup items.
            this.algorithmListControl.Items.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("GroupName"));

            // The menu item's Uid carries the group type as a number string; Menu_Click reads it
            // back with ToInt.
            this.miHammer.Uid = ((int)GroupType.HAMMER).ToString();
       
        }

        #region AnalysisMainForm 成员
        public void SetInterface(Analysis analysis, ILookupSignal ilookupSignal, IProject _iproject)
        {
            this.m_DHAnalysis = analysis as DHAnalysis;
            this.m_ILookupSignal = ilookupSignal;
            InitDataGrid();
        }

        public System.Windows.Controls.UserControl GetUserControl()
        {
            return this;
        }
        #endregion

        WpfGroup CreateWpfGroup(Group group)
        {
            // The display name comes from GetMathShowGroupName(0) and is read only once, when the
            // wrapper is built.
            string groupName = group.GetMathShowGroupName(0);
            WpfGroup wpfGroup = new WpfGroup();
            wpfGroup.GroupName = groupName;
            wpfGroup.m_Group = group;
            return wpfGroup;
        }

        void InitDataGrid()
        {
            // Clearing first makes a repeated SetInterface call rebuild the list instead of
            // appending duplicates.
            this.WpfGroups.Clear();
            for (int i = 0; i < this.m_DHAnalysis.Groups.Count; i++)
            {
                Group group = this.m_DHAnalysis.Groups[i];
                WpfGroup wpfGroup = CreateWpfGroup(group);
                this.WpfGroups.Add(wpfGroup);
            }
        }

        void Menu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MenuItem item = e.OriginalSource as MenuItem;
            if (item == null)
            {
                return;
            }
            // ToInt yields 0 for a Uid that is not a number, and that 0 is then passed on as the
            // group type.
            int groupType = item.Uid.ToInt();
            Group group = this.m_DHAnalysis.CreateGroup(groupType);
            WpfGroup wpfGroup = CreateWpfGroup(group);
            this.WpfGroups.Add(wpfGroup);

            ShowWindow(group);
        }

        void btnSetupClick(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
            if (button == null)
            {
                return;
            }
            // The button's DataContext is expected to be the row's WpfGroup; anything else makes
            // the click do nothing.
            WpfGroup wpfGroup = button.DataContext as WpfGroup;
            if (wpfGroup == null)
            {
                return;
            }
            Group group = wpfGroup.m_Group;
            ShowWindow(group);
        }

        void ShowWindow(Group group)
        {
            // Only the HAMMER type opens a dialog; any other group type does nothing.
            switch (group.GroupType)
            {
                case (int)GroupType.HAMMER:
                    HammerView hammerView = new HammerView();
                    hammerView.Init(group as HammerGroup, this.m_ILookupSignal);
                    hammerView.Owner = System.Windows.Application.Current.MainWindow;
                    // ShowDialog blocks until the modal window closes, and making the main window
                    // its owner keeps the dialog above that window.
                    hammerView.ShowDialog();
                    break;
                default:
                    break;
            }
        }

        void miDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WpfGroup wpfGroup = this.algorithmListControl.SelectedItem as WpfGroup;
            if (wpfGroup == null)
            {
                return;
            }
            // The group is removed from the analysis first and then its wrapper from the list, so
            // both collections stay in step.
            this.m_DHAnalysis.DelGroup(wpfGroup.m_Group);

            this.WpfGroups.Remove(wpfGroup);
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
