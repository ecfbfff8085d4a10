/*
 * WPF parameter panel for the XY package chart. It edits a shared PackageDataMgr and repaints an
 * XYPackageControl: checkboxes switch each envelope line's visibility, clicking an envelope label
 * picks its pen color, and a grid of WpfCoief rows collects hand lines that btnSure sends to the
 * control. SetPackageDataMgr must run before SetChat, because SetChat calls ResetParam, which
 * reads the manager to fill the labels, grid and checkboxes. Handlers are attached only at the end
 * of ResetParam and detached at its start and in DisposeControl.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ObdeVio;
using System.Collections.ObjectModel;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// Interaction logic for XYPackageView.xaml
    /// </summary>
    public partial class XYPackageView : UserControl, IParamControl
    {
        /// <summary>
        /// Rows bound to coiefDataGrid; edits stay here until btnSure copies them out.
        /// </summary>
        private ObservableCollection<WpfCoief> m_WpfCoiefs;
        private XYPackageControl m_XYPackageControl;
        private PackageDataMgr m_PackageDataMgr;
        public XYPackageView()
        {
            InitializeComponent();

            m_WpfCoiefs = new ObservableCollection<WpfCoief>();
            coiefDataGrid.ItemsSource = m_WpfCoiefs;
        }
        #region public
        public void SetPackageDataMgr(PackageDataMgr dataMgr)
        {
            m_PackageDataMgr = dataMgr;
        }
        #endregion
        #region private
        private void AddEvent()
        {
            btnAdd.Click += new RoutedEventHandler(btnAdd_Click);
            btnRemove.Click += new RoutedEventHandler(btnRemove_Click);
            btnSure.Click += new RoutedEventHandler(btnSure_Click);
            labelNiHe.MouseLeftButtonDown += new MouseButtonEventHandler(labelNiHe_MouseLeftButtonDown);
            labelUpLine.MouseLeftButtonDown += new MouseButtonEventHandler(labelUpLine_MouseLeftButtonDown);
            labelDownLine.MouseLeftButtonDown += new MouseButtonEventHandler(labelDownLine_MouseLeftButtonDown);

            this.cbNiHe.Click += new RoutedEventHandler(cbDisplay_Click);
            this.cbUpLine.Click += new RoutedEventHandler(cbDisplay_Click);
            this.cbDownLine.Click += new RoutedEventHandler(cbDisplay_Click);
        }
        /// <summary>
        /// Must mirror AddEvent handler for handler. Removing a handler that is not attached has no
        /// effect, so a call before the first AddEvent changes nothing.
        /// </summary>
        private void RemoveEvent()
        {
            btnAdd.Click -= new RoutedEventHandler(btnAdd_Click);
            btnRemove.Click -= new RoutedEventHandler(btnRemove_Click);
            btnSure.Click -= new RoutedEventHandler(btnSure_Click);
            labelNiHe.MouseLeftButtonDown -= new MouseButtonEventHandler(labelNiHe_MouseLeftButtonDown);
            labelUpLine.MouseLeftButtonDown -= new MouseButtonEventHandler(labelUpLine_MouseLeftButtonDown);
            labelDownLine.MouseLeftButtonDown -= new MouseButtonEventHandler(labelDownLine_MouseLeftButtonDown);

            this.cbNiHe.Click -= new RoutedEventHandler(cbDisplay_Click);
            this.cbUpLine.Click -= new RoutedEventHandler(cbDisplay_Click);
            this.cbDownLine.Click -= new RoutedEventHandler(cbDisplay_Click);
        }

        /// <summary>
        /// Writes the checkbox state into the matching envelope's m_IsDisplay, then invalidates the
        /// control so it repaints with the new visibility.
        /// </summary>
        void cbDisplay_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            bool bDisplay = cb.IsChecked.Value;
            if (cb == this.cbNiHe)
            {
                m_PackageDataMgr.m_Impersonate.m_IsDisplay = bDisplay;
            }
            else if (cb == this.cbUpLine)
            {
                m_PackageDataMgr.m_UpPackage.m_IsDisplay = bDisplay;
            }
            else if (cb == this.cbDownLine)
            {
                m_PackageDataMgr.m_DownPackage.m_IsDisplay = bDisplay;
            }
            m_XYPackageControl.Invalidate();
        }

        #region ClickEvent
        void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            WpfCoief coief = new WpfCoief();
            m_WpfCoiefs.Add(coief);
        }
        private List<WpfCoief> GetSelectCoiefs()
        {
            List<WpfCoief> curSelectCoiefs = new List<WpfCoief>();
            foreach (WpfCoief coief in coiefDataGrid.SelectedItems)
            {
                curSelectCoiefs.Add(coief);
            }
            return curSelectCoiefs;
        }
        /// <summary>
        /// The selection is copied first, because removing rows changes SelectedItems, which would
        /// otherwise be altered while it is enumerated.
        /// </summary>
        void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            List<WpfCoief> curSelectCoiefs = GetSelectCoiefs();
            foreach (WpfCoief coief in curSelectCoiefs)
            {
                m_WpfCoiefs.Remove(coief);
            }
        }
        /// <summary>
        /// Builds parallel K, B and color lists in grid order. A K of 0 is replaced by 1 on the row
        /// itself, so the grid shows the change as well.
        /// </summary>
        void btnSure_Click(object sender, RoutedEventArgs e)
        {
            List<float> lstK = new List<float>();
            List<float> lstB = new List<float>();
            List<int> lstColor = new List<int>();

            foreach (WpfCoief coief in m_WpfCoiefs)
            {
                if (coief.K == 0) coief.K = 1;
                lstK.Add(coief.K);
                lstB.Add(coief.B);
                lstColor.Add(coief.LineColor.ToArgb());
            }
            m_XYPackageControl.SetPackageLines(lstK, lstB, lstColor);
        }

        /// <summary>
        /// Ignores senders that are not a TextBlock bound to a WpfCoief; otherwise the row takes
        /// the color ElriTix.GetColor returns for its current one.
        /// </summary>
        void ColorMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock curTb = sender as TextBlock;
            if (curTb == null)
                return;
            WpfCoief coief = curTb.DataContext as WpfCoief;
            if (coief == null)
                return;

            coief.LineColor = ElriTix.GetColor(coief.LineColor);
        }

        /// <summary>
        /// The picked color replaces the pen color, then the label background and the chart are
        /// refreshed to show it.
        /// </summary>
        private void ChangeLabelColor(PackageData packageData, Label label)
        {
            Color selectColor = ElriTix.GetColor(packageData.m_Pen.Color.ToArgb());
            packageData.SetPenColor(System.Drawing.Color.FromArgb(selectColor.ToArgb()));
            InitLableBackground(label, packageData);
            m_XYPackageControl.Invalidate();
        }
        void labelDownLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ChangeLabelColor(m_PackageDataMgr.m_DownPackage, labelDownLine);
        }

        void labelUpLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ChangeLabelColor(m_PackageDataMgr.m_UpPackage, labelUpLine);
        }

        void labelNiHe_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ChangeLabelColor(m_PackageDataMgr.m_Impersonate, labelNiHe);
        }
        #endregion
        #endregion

        #region IParamControl 成员

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Display.Chat chat, CommonControl control)
        {
            // Only an XYPackageControl is kept; any other control leaves m_XYPackageControl null.
            m_XYPackageControl = control as XYPackageControl;
            ResetParam();
        }

        public void ResetParam()
        {
            // Detaching first stops repeated calls from stacking duplicate handlers.
            RemoveEvent();

            InitLableBackground(labelNiHe, m_PackageDataMgr.m_Impersonate);
            InitLableBackground(labelUpLine, m_PackageDataMgr.m_UpPackage);
            InitLableBackground(labelDownLine, m_PackageDataMgr.m_DownPackage);

            m_WpfCoiefs.Clear();
            foreach (var handPackage in m_PackageDataMgr.m_lstHandPackageData)
            {
                WpfCoief coief = new WpfCoief();
                coief.K = handPackage.m_K;
                coief.B = handPackage.m_B;
                System.Drawing.Color color = handPackage.m_Pen.Color;
                // FromRgb drops the pen's alpha, so rows always hold opaque colors.
                coief.LineColor = System.Windows.Media.Color.FromRgb(color.R, color.G, color.B);
                m_WpfCoiefs.Add(coief);
            }
            cbNiHe.IsChecked = m_PackageDataMgr.m_Impersonate.m_IsDisplay;
            cbUpLine.IsChecked = m_PackageDataMgr.m_UpPackage.m_IsDisplay;
            cbDownLine.IsChecked = m_PackageDataMgr.m_DownPackage.m_IsDisplay;
            AddEvent();
        }
        private void InitLableBackground(Label label, PackageData packageData)
        {
            label.Background = ElriTix.GetColorBrush(packageData.m_Pen.Color.ToArgb());
        }

        /// <summary>
        /// There is no view sync here: this member and the next one do nothing, and no sync
        /// checkbox is offered.
        /// </summary>
        public void SetViewSync(bool bSync)
        {
        }

        public void AddChildControl(UserControl control)
        {
        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void DisposeControl()
        {
            // Detaches the handlers that ResetParam attached.
            RemoveEvent();
        }

        #endregion
    }

   
}
