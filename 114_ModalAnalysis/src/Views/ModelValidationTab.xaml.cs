/*
 * Ribbon tab that lists the model-parameter files in the project's data folder and shows one of
 * three lazily created views, MACView, MSFView or MovView, inside a host panel. DisplayView picks
 * the MAC view on first use, rescans the folder and mounts the selected view. Choosing a file
 * loads it and passes the parameters to all three views. The three menu buttons act as a radio
 * group that swaps which view is mounted.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DH.CustomControls;
using ZalneBex;
using ObdeVio;
using FenbeVel;

namespace ModalAnalysis.Views
{
    public partial class ModelValidationTab : RibbonTabItem, IModelAnalysisTab
    {
        /// <summary>
        /// The folder name is MultiLanguage text 4438, the same name FreqSettingView uses when
        /// saving, so saved parameter files land where this tab scans.
        /// </summary>
        private String DataFileDirectory = MultiLanguage.GetText(4438);
        private ObservableCollection<ModelParamFileInfo> paramFiles = 
            new ObservableCollection<ModelParamFileInfo>();
        private Panel container;
        private MACView macView;
        private MSFView msfView;
        private MovView movView;
        private UserControl selectedView;

        /// <summary>
        /// Chains to the parameterless constructor first, so InitializeComponent has created
        /// cbbParamFiles before ItemsSource is set.
        /// </summary>
        public ModelValidationTab(Panel contentContainer)
            : this()
        {
            container = contentContainer;
            cbbParamFiles.ItemsSource = paramFiles;
        }

        private Panel Container
        {
            get
            {
                // Throws when neither the constructor nor SetContentContainer has supplied a
                // panel; all view mounting goes through this property.
                if (container == null) throw new ArgumentNullException();
                return container;
            }
        }

        private void InitialModelParamFiles()
        {
            // The list is cleared and all three views are blanked before rescanning, so a missing
            // project path or folder leaves them empty.
            paramFiles.Clear();
            MacView.Update(null, true);
            MsfView.Update(null, false);
            MovView.Update(null);
            if (MAGlobal.ST.ProjectPath == null)
                return;
            String filesDir = Path.Combine(MAGlobal.ST.ProjectPath, DataFileDirectory);
            if (!Directory.Exists(filesDir))
                return;
            var pFileinfos = MAGlobal.ST.GetFiles(filesDir, MAGlobal.ST.MPExt);
            if (pFileinfos != null)
            {
                foreach (ModelParamFileInfo pm in pFileinfos)
                    paramFiles.Add(pm);

                if (paramFiles.Count > 0)
                    cbbParamFiles.SelectedIndex = 0;
                else
                    cbbParamFiles.SelectedIndex = -1;
            }
        }

        #region Event Handler

        private void cbbParamFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbbParamFiles.SelectedItem == null)
                return;
            ModelParamFileInfo mPara = cbbParamFiles.SelectedItem as ModelParamFileInfo;
            try
            {
                // A load failure is swallowed and the views keep their previous content.
                var para = ModelParamFile.Load(mPara.Path);
                MacView.Update(para, true);
                MsfView.Update(para, false);
                MovView.Update(para);
            }
            catch (Exception)
            {
                return;
            }
        }

        #endregion

        /// <summary>
        /// Each view is created on first access and then reused, so switching between them keeps
        /// its state.
        /// </summary>
        private MACView MacView
        {
            get
            {
                if (macView == null)
                    macView = new MACView();
                return macView;
            }
        }

        private MSFView MsfView
        {
            get
            {
                if (msfView == null)
                    msfView = new MSFView();
                return msfView;
            }
        }

        private MovView MovView
        {
            get
            {
                if (movView == null)
                    movView = new MovView();
                return movView;
            }
        }

        #region IModelAnalysisTab Member

        public ModelValidationTab()
        {
            InitializeComponent();

            GroupsContainer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        public void SetContentContainer(Panel panel)
        {
            container = panel;
        }

        public void DisplayView()
        {
            // The first display defaults to the MAC view and checks its button; later calls keep
            // the last chosen view.
            if (selectedView == null)
            {
                selectedView = MacView;
                mbMAC.IsChecked = true;
            }
            // The folder is rescanned on every display, so files saved since the last visit
            // appear.
            InitialModelParamFiles();
            Container.Children.Clear();
            Container.Children.Add(selectedView);
        }

        private void DisplayView(UserControl uc)
        {
            Container.Children.Clear();
            Container.Children.Add(uc);
        }

        public bool HiddenToolBar
        {
            get { return false; }
        }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as MenuButton;
            // Clicking the button that is already checked does nothing, which avoids remounting
            // the same view.
            if (btn == null || btn.IsChecked) return;
            mbMAC.IsChecked = mbMSF.IsChecked = mbMOV.IsChecked = false;
            btn.IsChecked = true;

            // Dispatch uses the XAML element name; an unknown name falls back to the MAC view
            // while the clicked button stays checked.
            switch (btn.Name)
            {
                case "mbMAC":
                    selectedView = MacView;
                    break;
                case "mbMSF":
                    selectedView = MsfView;
                    break;
                case "mbMOV":
                    selectedView = MovView;
                    break;
                default:
                    selectedView = MacView;
                    break;
            }

            DisplayView(selectedView);
        }

        /// <summary>
        /// Nothing is done before the ribbon changes selection.
        /// </summary>
        public void BeforeSelectionChanged(RoutedEventArgs e, RibbonTabItem selection)
        {
        }

        #endregion
    }
}
