/*
 * Dialog that turns plugin modules on or off, driven by an XML node whose sections list modules
 * with a stat attribute. On Loaded it builds one GroupBox per section name from a localized comma
 * list, fills it with PartModule items from that section's children, and clones every item into a
 * snapshot. A background thread opens the icon streams, and the dispatcher turns them into bitmaps
 * on the UI thread. On OK, each section that differs from the snapshot has its stat attributes
 * rewritten; the XML is saved through AuthQuery, and the user can restart the application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Common;
using ObdeVio;
using FenbeVel;

namespace ParamCommonControl
{
    public partial class PluginManagement : FenbeVel.DHWindow
    {
        /// <summary>
        /// Set to null once OK has been handled.
        /// </summary>
        public XmlNode PlugMgmNode;

        /// <summary>
        /// Snapshot of every module in every section at load time; OK matches it to the live lists
        /// by Key.
        /// </summary>
        List<PartModule> bkPMs = new List<PartModule>();

        /// <summary>
        /// Section names; index i ties a name to header i, to allModules[i] and to child i of
        /// stkpContainer.
        /// </summary>
        string[] plugMgms = ObdeVio.MultiLanguage.GetText(1175).Split(',');

        Thread iconLoading;
        /// <summary>
        /// Filled on the UI thread before the icon thread starts, then read by that thread.
        /// </summary>
        List<List<PartModule>> allModules = new List<List<PartModule>>();
        /// <summary>
        /// The module list of the second section, i == 1, which the master checkbox in
        /// CheckBox_Click controls.
        /// </summary>
        List<PartModule> analysisMath;

        public PluginManagement(XmlNode node)
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            PlugMgmNode = node;
            Loaded += new RoutedEventHandler(PluginManagement_Loaded);
        }

        void InitializePlugins()
        {
            string iconType = "";
            string[] headers = ObdeVio.MultiLanguage.GetText(1176).Split(',');
            stkpContainer.Children.Clear();
            for (int i = 0; i < plugMgms.Length; i++)
            {
                GroupBox gb = new GroupBox { Header = headers[i] };
                gb.Style = TryFindResource("CommonGroupBox") as Style;

                ItemsControl ic = new ItemsControl();
                gb.Content = ic;
                List<PartModule> pms = new List<PartModule>();
                allModules.Add(pms);

                // "//" makes the XPath search the whole document for the first element with this
                // name.
                XmlNode xn = PlugMgmNode.SelectSingleNode("//" + plugMgms[i]);
                foreach (XmlNode item in xn.ChildNodes)
                {
                    // In the default format the icon value fills both slots, so icon "Foo.png"
                    // gives "/Foo.png;component/Source/Images/Foo.png", which IconPath turns into
                    // "/Foo;component/Source/Images/Foo.png".
                    if (plugMgms[i] == "DataExportManage")
                        iconType = @"/LORDELIX.Theming;component/Source/Images/{0}";
                    else if (plugMgms[i] == "MathManage")
                        iconType = @"/AnalysisMath;component/Source/Images/{0}";
                    else
                        iconType = @"/{0};component/Source/Images/{0}";

                    // stat "-1" means not licensed, "1" licensed and checked, and any other value
                    // licensed but unchecked.
                    pms.Add(new PartModule
                    {
                        Header = item.Attributes["name"].Value,
                        IsAccredit = item.Attributes["stat"].Value == "-1" ? false : true,
                        IsChecked = item.Attributes["stat"].Value == "1",
                        IconPath = string.Format(iconType, item.Attributes["icon"].Value),
                        Key = item.Attributes["key"].Value
                    });
                }

                if (i == 1)
                {
                    analysisMath = pms;
                }

                // 数据导出不能选择模块导出
                if (plugMgms[i] == "DataExportManage")
                {
                    gb.IsEnabled = false;
                }

                // The flags are value fields, so later edits to the live items leave the
                // snapshot's IsChecked and IsAccredit unchanged.
                pms.ForEach(F =>
                {
                    bkPMs.Add(F.Clone());
                });

                ic.ItemsSource = pms;

                stkpContainer.Children.Add(gb);
            }
        }

        void PluginManagement_Loaded(object sender, RoutedEventArgs e)
        {
            InitializePlugins();

            // The tip is shown before the icon thread starts and hidden in its dispatcher
            // callback.
            if (MainControl != null)
                MainControl.ShowTip(ObdeVio.MultiLanguage.GetText(1342), false);

            iconLoading = new Thread(LoadIcons);
            // A background thread does not keep the process alive if the app closes mid-load.
            iconLoading.IsBackground = true;
            iconLoading.Start();
        }

        void LoadIcons()
        {
            Dictionary<PartModule, System.IO.Stream> dict = new Dictionary<PartModule, System.IO.Stream>();

            if (allModules != null)
            {
                foreach (var items in allModules)
                {
                    if (items != null)
                    {
                        foreach (var item in items)
                        {
                            if (item.IconPath != null)
                            {
                                try
                                {
                                    // Any failure while opening a stream is swallowed, and that
                                    // module keeps no icon.
                                    dict[item] = Application.GetResourceStream(new Uri(item.IconPath, UriKind.RelativeOrAbsolute)).Stream;
                                }
                                catch { }
                            }
                        }
                    }
                }
            }

            // Bitmaps are built and assigned through the dispatcher so the bound IconImage changes
            // happen on the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                System.Windows.Media.Imaging.BitmapImage bmp;
                foreach (var item in dict)
                {
                    if (item.Value != null)
                    {
                        bmp = new System.Windows.Media.Imaging.BitmapImage();
                        bmp.BeginInit();
                        bmp.StreamSource = item.Value;
                        bmp.EndInit();
                        item.Key.IconImage = bmp;
                    }
                }

                if (MainControl != null)
                    MainControl.HideTip();
            }));
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            var tag = cb.DataContext as PartModule;
            // The module with this key is a master switch for the second section: every module
            // there becomes unchecked and is licensed only while the master is checked.
            if (tag != null && string.Compare(tag.Key, "ADA510AF-AF13-4B86-A8AE-F58B40DE9012", true) == 0)
            {
                this.analysisMath.ForEach(F =>
                {
                    F.IsChecked = false;
                    F.IsAccredit = tag.IsChecked;
                });
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            var modified = false;
            for (int i = 0; i < plugMgms.Length; i++)
            {
                // Skipped because that section's box is disabled and cannot change.
                if (plugMgms[i] == "DataExportManage")
                    continue;

                // Relies on child i of the panel being section i, as InitializePlugins adds them
                // in that order.
                var gb = stkpContainer.Children[i] as GroupBox;
                var ic = gb.Content as ItemsControl;
                var vlist = ic.ItemsSource as List<PartModule>;

                // A section is rewritten only if some module's IsChecked or IsAccredit differs
                // from the snapshot.
                bool b = (from t in bkPMs
                          join r in vlist on t.Key equals r.Key
                          where t.IsChecked != r.IsChecked || t.IsAccredit != r.IsAccredit
                          select r.IsChecked).Count() > 0;

                // Sections with no difference from the snapshot keep their XML untouched.
                if (!b) continue;

                var xn = PlugMgmNode.SelectSingleNode("//" + plugMgms[i]);
                modified = true;

                foreach (XmlNode item in xn.ChildNodes)
                {
                    PartModule pl = vlist.Find(F => F.Key == item.Attributes["key"].Value);
                    // An unlicensed module, or a node whose key has no match in the list, is
                    // written as "-1" even if it was checked.
                    if (pl != null && pl.IsAccredit)
                        item.Attributes["stat"].Value = pl.IsChecked ? "1" : "0";
                    else
                        item.Attributes["stat"].Value = "-1";
                }
            }
            bkPMs = null;

            if (modified)
            {
                // The entire inner XML is saved, including sections that were not rewritten.
                ObdeVio.AuthQuery.SetPluginManage(PlugMgmNode.InnerXml);
                PlugMgmNode = null;

                // If the user confirms, both this dialog and the main window close before the
                // restart; otherwise only the dialog closes.
                if (DHMsgBox.Show(1174, DHMsgBoxIcon.Information, null, false, 9))
                {
                    Close();
                    Application.Current.MainWindow.Close();
                    ObdeVio.Utility.Restart();
                }
                else
                    Close();
            }
            else
            {
                PlugMgmNode = null;
                Close();
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Null unless the owner, set to the main window in the constructor, implements
        /// IMainController.
        /// </summary>
        private IMainController MainControl
        {
            get
            {
                var controller = Owner as IMainController;
                return controller;
            }
        }
    }

    /// <summary>
    /// A bindable module entry: IsChecked and IsAccredit drive a status brush and a status text.
    /// </summary>
    public class PartModule : NotifyPropertyChanged
    {
        private string _header;
        private bool _isChecked;
        private bool _isAccredit;
        private string _iconPath;
        private System.Windows.Media.ImageSource _iconImage;

        public string Key
        {
            get;
            set;
        }

        public string ParentTag
        {
            get;
            set;
        }

        public string Header
        {
            get { return this._header; }
            set
            {
                if (!value.Equals(this._header))
                {
                    this._header = value;
                    this.OnPropertyChanged("Header");
                }
            }
        }

        public bool IsChecked
        {
            get { return this._isChecked; }
            set
            {
                if (!value.Equals(this._isChecked))
                {
                    this._isChecked = value;
                    this.OnPropertyChanged("IsChecked");
                    // The brush follows whichever flag changed last; for stat "1" the initializer
                    // sets IsAccredit (Blue) and then IsChecked (Green), while for "0" only
                    // IsAccredit changes, which leaves it Blue.
                    if (value)
                        this.StateBrush = System.Windows.Media.Brushes.Green;
                    else
                        this.StateBrush = System.Windows.Media.Brushes.Blue;
                }
            }
        }

        public bool IsAccredit
        {
            get { return this._isAccredit; }
            set
            {
                if (!value.Equals(this._isAccredit))
                {
                    this._isAccredit = value;
                    this.OnPropertyChanged("IsAccredit");
                    if (value)
                        this.StateBrush = System.Windows.Media.Brushes.Blue;
                    else
                        this.StateBrush = System.Windows.Media.Brushes.Gray;
                }
            }
        }

        /// <summary>
        /// Gray and text 373 match the starting state of an item that is neither licensed nor
        /// checked.
        /// </summary>
        private System.Windows.Media.SolidColorBrush _stateBrush = System.Windows.Media.Brushes.Gray;

        public System.Windows.Media.SolidColorBrush StateBrush
        {
            get { return this._stateBrush; }
            private set
            {
                this._stateBrush = value;
                this.OnPropertyChanged("StateBrush");
                // The text uses both flags: licensed and checked gives 371, licensed and unchecked
                // gives 372, and unlicensed gives 373.
                if (IsAccredit)
                {
                    if (IsChecked)
                        StateInfo = ObdeVio.MultiLanguage.GetText(371);
                    else
                        StateInfo = ObdeVio.MultiLanguage.GetText(372);
                }
                else StateInfo = ObdeVio.MultiLanguage.GetText(373);
            }
        }

        private string _stateInfo = ObdeVio.MultiLanguage.GetText(373);

        public string StateInfo
        {
            get { return _stateInfo; }
            private set
            {
                _stateInfo = value;
                OnPropertyChanged("StateInfo");
            }
        }

        public string IconPath
        {
            get { return _iconPath; }
            set
            {
                if (!value.Equals(_iconPath))
                {
                    // The stored value has ".png;" replaced, while the equality check above
                    // compares the raw input with that stored value.
                    _iconPath = value.Replace(".png;",";");
                    OnPropertyChanged("IconPath");
                }
            }
        }

        public System.Windows.Media.ImageSource IconImage
        {
            get { return _iconImage; }
            set
            {
                if (!value.Equals(_iconImage))
                {
                    _iconImage = value;
                    OnPropertyChanged("IconImage");
                }
            }
        }

        /// <summary>
        /// This is a shallow copy. The snapshot only needs Key, IsChecked and IsAccredit.
        /// </summary>
        public PartModule Clone()
        {
            return this.MemberwiseClone() as PartModule;
        }
    }
}
