/*
 * Hosts a WPF panel for editing the cables of one cable group in a cable analysis: each cable
 * entry can be bound to an input signal channel, edited singly or in bulk, and imported from or
 * exported to XML. SetInterface is the entry point: it stores the analysis and signal lookup,
 * fills the localized type and part texts, then runs InitGroup and InitData, which pick or create
 * the group and rebuild the entries from the group's stored cable parameters. The handlers share
 * _group, _cables, _channels and _channelSelecteds; _channelSelecteds holds the channels already
 * given to a cable, so no two cables end up on one channel. After most edits SetBinding re-sorts
 * the entries and hands fresh lists to the list box and data grid. The output list is built on a
 * background thread that creates each item through the dispatcher.
 */
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;

namespace Algorithm
{
    public partial class CablePanel : UserControl, AnalysisMainForm
    {
        /// <summary>
        /// Entries sorted by ID. The list box shows all of them; the data grid shows only those
        /// whose IsShow is set.
        /// </summary>
        private List<CableInfo> _showList;
        private List<CableInfo> _cables;
        private CableGroup _group;
        /// <summary>
        /// Highest cable ID seen so far. btnAdd_Click adds one to it for the next new cable, Load
        /// sets it to the largest loaded ID, and deleting the group resets it to 0.
        /// </summary>
        private int _nonceIndex;
        /// <summary>
        /// One wrapper per input signal of the group. LoadChannels rebuilds these objects, so later
        /// code matches them by reference or by KeyId.
        /// </summary>
        private List<SignalChannel> _channels;
        /// <summary>
        /// Channels already assigned to a cable. The channel combo boxes use it to hide taken
        /// channels and to reject a choice another cable holds.
        /// </summary>
        private List<SignalChannel> _channelSelecteds;

        protected AnalysisCable m_analysis;
        protected ILookupSignal m_lookupSignal;
        string _dCUEDELETE;
        string _dCUEOVERLAP;
        string _dOutPutError;
        /// <summary>
        /// Static texts are read once when the type is first used, not per instance.
        /// </summary>
        internal static string _dNULL = ObdeVio.MultiLanguage.GetText(5035);
        internal static string _dCableINDEX = ObdeVio.MultiLanguage.GetText(5036);
        /// <summary>
        /// Both arrays are only allocated in the constructor and filled in SetInterface, so
        /// handlers that read _dTypes depend on SetInterface having run.
        /// </summary>
        string[] _dPartDisplays;
        string[] _dTypes;

        public CablePanel()
        {
            _dCUEOVERLAP = ObdeVio.MultiLanguage.GetText(5040);
            _dCUEDELETE = ObdeVio.MultiLanguage.GetText(5034);
            _dOutPutError = ObdeVio.MultiLanguage.GetText(5041);
            _dTypes = new string[4];
            _dPartDisplays = new string[11];
            InitializeComponent();
        }
        /// <summary>
        /// 初始化相应的数据
        /// </summary>
        private void InitData()
        {
            // With no group at all, the output grid is hidden and the init rectangle shown instead
            // of an empty editor.
            if (m_analysis.Groups.Count <= 0)
            {
                gridOutPut.Visibility = Visibility.Collapsed;
                rectIni.Visibility = Visibility.Visible;
                return;
            }
            // Unlike InitGroup, this lookup takes the first CableGroup of any GroupType.
            Group group = m_analysis.Groups.FirstOrDefault(F => F is CableGroup);
            if (null == group)
            {
                gridOutPut.Visibility = Visibility.Collapsed;
                rectIni.Visibility = Visibility.Visible;
                return;
            }
            btnOutputList.IsEnabled = true;
            _group = group as CableGroup;
            rectIni.Visibility = Visibility.Collapsed;
            // Channels must be reloaded before the loop, because the loop maps each cable's source
            // signal to a channel wrapper and records it in the _channelSelecteds list that
            // LoadChannels recreates.
            LoadChannels();
            _cables = new List<CableInfo>();
            ReversionView();

            List<CableAlgParam> list = _group.GetAllCableInfo();
            foreach(CableAlgParam param in list)
            {
                CableInfo info = new CableInfo(_group, param);
                // Keeps _nonceIndex at the largest stored ID, so a cable added later gets a higher
                // one, e.g. stored IDs 1 and 4 lead to a next ID of 5.
                if (param.m_ID > this._nonceIndex)
                    _nonceIndex = param.m_ID;
                // A cable with an associated algorithm gets the channel wrapping that algorithm's
                // first source signal. A cable with no algorithm is marked hidden, so it stays in
                // the list box but leaves the grid.
                CableAlgorithm cableAlg = _group.GetAssicateCableAlgorithm(param.m_strCableSerialNumber);
                if (null != cableAlg)
                {
                    Signal sSignal = cableAlg.SourceSignals.FirstOrDefault();
                    if (null != sSignal)
                    {
                        SignalChannel channel = _channels.FirstOrDefault(F => F.TargetSignal == sSignal);
                        if (null != channel)
                        {
                            info.Channel = channel;
                            _channelSelecteds.Add(channel);
                        }
                    }
                }
                else
                    info.IsShow = false;
                _cables.Add(info);
            }
            SetBinding();
        }

        /// <summary>
        /// 初始化信号列表
        /// </summary>
        private void LoadChannels()
        {
            List<int> signalIDs = _group.GetInputSignalID(0); //0为系统标记，不用理会
            List<Signal> signals = new List<Signal>();
            // FindSignal fills the list passed by ref with the signals for the given IDs.
            m_lookupSignal.FindSignal(signalIDs, ref signals, true, false);
            // Both lists are recreated here, so any earlier channel assignments are dropped and
            // have to be rebuilt by the caller.
            _channelSelecteds = new List<SignalChannel>();
            _channels = new List<SignalChannel>();
            foreach (Signal F in signals)
            {
                _channels.Add(new SignalChannel()
                {
                    KeyId = F.GetSerialNumber(),
                    DisplayName = F.GetName(),
                    TargetSignal = F,
                });
            }
        }

        /// <summary>
        /// Resets the editor controls from the current group. Setting SelectedItem on the two combo
        /// boxes fires their SelectionChanged handlers, which write the values back to the group.
        /// </summary>
        private void ReversionView()
        {
            // Offers block sizes from 512 to 32768: Number starts at 256 and is doubled before
            // each of the 7 adds, giving 512, 1024, 2048, 4096, 8192, 16384 and 32768.
            List<int> analysisPointsData = new List<int>();
            int Number = 256;
            for (int i = 0; i < 7; i++)
            {
                Number *= 2;
                analysisPointsData.Add(Number);
            }
            stkpContainer.Children.Clear();
            cmbAnalysisPoints.ItemsSource = analysisPointsData;
            cmbAnalysisPoints.SelectedItem = _group.GetAnalysisBlockSize();
            cmbCableUnit.ItemsSource = new string[] { "N", "kN" };
            cmbCableUnit.SelectedItem = _group.GetNUnit();

            btnCreate.IsEnabled = false;
            gridOutPut.Visibility = Visibility.Collapsed;
            rectIni.Visibility = Visibility.Collapsed;
            btnDelete.IsEnabled = true;
        }

        /// <summary>
        /// Gives the panel empty cable and assignment lists; the group's stored cable parameters
        /// are not touched here.
        /// </summary>
        private void CreateInstance()
        {
            _channelSelecteds = new List<SignalChannel>();
            _cables = new List<CableInfo>();
            _channelSelecteds.Clear();
        }

        private void AddNew(CableInfo newCable)
        {
            _cables.Add(newCable);
        }

        /// <summary>
        /// Rebuilds both views from _cables. New lists are assigned on each call, so the controls
        /// pick up added, removed or hidden entries.
        /// </summary>
        private void SetBinding()
        {
            if (_cables.Count > 0)
                btnOutPut.IsEnabled = true;
            else
                btnOutPut.IsEnabled = false;

            // The chosen force unit is pushed back to the group on every rebind.
            string sUnit = cmbCableUnit.SelectedValue.ToString();
            _group.SetNUnit(sUnit);

            this._showList = _cables.OrderBy(info => info.ID).ToList();
            lsbCableIndices.ItemsSource = _showList;
            // The grid gets a List<CableInfo>; the bulk edit handlers cast ItemsSource back to
            // that type.
            dgCableInfos.ItemsSource = _showList.FindAll(F => F.IsShow);
        }

        /// <summary>
        /// Shows one OuputItem for each algorithm of the group that has output signals, after first
        /// checking that a group exists and has algorithms.
        /// </summary>
        private void ShowOuputListUI()
        {
            if (null == _group)
                return;
            if (_group.Algorithms.Count == 0)
            {
                FenbeVel.DHMsgBox.Show(_dOutPutError);
                return;
            }
            rectIni.Visibility = System.Windows.Visibility.Visible;
            gridOutPut.Visibility = System.Windows.Visibility.Visible;
            // The init rectangle moves to row 0 while the output list is shown; the SetUp handler
            // moves it back to row 1.
            Grid.SetRow(rectIni, 0);
            stkpContainer.Children.Clear();
            // The loop runs on a background thread, but each item is created and added inside
            // Dispatcher.Invoke because WPF elements belong to the UI thread.
            System.Threading.Thread t = new System.Threading.Thread(() =>
            {
                foreach (DHAlgorithm dhAlg in _group.Algorithms)
                {
                    if (dhAlg.DesSignals.Count <= 0)//算法无输出
                        continue;
                    Dispatcher.Invoke(new Action(() =>
                    {
                        OuputItem item = new OuputItem(_dPartDisplays, dhAlg);
                        stkpContainer.Children.Add(item);
                        // When an item raises SetUp, the whole output list is closed and cleared,
                        // returning the panel to the editor view.
                        item.SetUp += new OuputItem.SetUpHandler((c, e) =>
                        {
                            this.gridOutPut.Visibility = System.Windows.Visibility.Collapsed;
                            this.rectIni.Visibility = System.Windows.Visibility.Collapsed;
                            stkpContainer.Children.Clear();
                            btnOutputList.IsEnabled = true;
                            Grid.SetRow(rectIni, 1);
                        });
                    }));
                    // Joining the current thread for 10 ms acts as a short pause between items, so
                    // they appear one after another.
                    System.Threading.Thread.CurrentThread.Join(10);
                }
            });
            // A background thread does not keep the process alive if the window closes while items
            // are still loading.
            t.Name = "CableWindow.LoadOutputListThread";
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// 供外部进行选中电缆显示下连线操作
        /// </summary>
        /// <param name="Cable"></param>
        public void SetLink(CableInfo Cable)
        {
            // Finds the algorithm for the cable's key, creating one when there is none, then links
            // the cable's channel signal to it with the cable's parameters. A signal that is
            // already a source is not linked a second time. Cable.Channel must not be null.
            CableAlgorithm sAlg = _group.GetAssicateCableAlgorithm(Cable.KeyID);
            if (null == sAlg)
                sAlg = _group.CreateCableAlgorithm();
            if (sAlg.SourceSignals.Contains(Cable.Channel.TargetSignal))
                return;
            sAlg.LinkSourceSignal(Cable.Channel.TargetSignal, Cable.CableParam);
            btnOutputList.IsEnabled = true;
        }

        #region Binding

        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            btnCreate.IsEnabled = false;
            //创建桥架组
            _group = (CableGroup)m_analysis.CreateGroup(0);
            //先创建图层再初始化视图VIEW
            CreateInstance();
            LoadChannels();
            //重绘ＵＩ
            ReversionView();

            btnDelete.IsEnabled = true;
            btnOutputList.IsEnabled = true;
        }

        /// <summary>
        /// Stores a changed block size and shows the frequency resolution as sample rate divided by
        /// block size, using the first channel's rate. Example: 1024 Hz and 2048 points give
        /// "0.500". With no channels the text is left as it was.
        /// </summary>
        private void cmbAnalysisPoints_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nBlockSize = (int)cmbAnalysisPoints.SelectedItem;
            if (_group.GetAnalysisBlockSize() != nBlockSize)
                _group.SetAnalysisBlockSize(nBlockSize);
            SignalChannel channel = _channels.FirstOrDefault();
            if (null == channel)
                return;
            float fRes = channel.TargetSignal.GetSampleFreq();
            runFreScreenValue.Text = (fRes / nBlockSize).ToString("0.000");
        }

        /// <summary>
        /// Writes the unit to the group only when it differs from the stored one.
        /// </summary>
        private void cmbCableUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string sUnit = cmbCableUnit.SelectedValue.ToString();
            if (sUnit.Equals(_group.GetNUnit()))
                return;
            _group.SetNUnit(sUnit);
        }

        /// <summary>
        /// After confirmation this removes every group of the analysis, not just the cable group,
        /// and returns the buttons and views to the state for creating a new group.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!FenbeVel.DHMsgBox.Show(_dCUEDELETE, FenbeVel.DHMsgBoxIcon.Confirm))
                return;
            if (m_analysis.Groups != null)
            {
                if (m_analysis.Groups.Count > 0)
                {
                    m_analysis.DelAllGroup();
                }
            }
            _group = null;
            btnDelete.IsEnabled = false;
            btnOutPut.IsEnabled = false;
            btnCreate.IsEnabled = true;
            btnOutputList.IsEnabled = false;
            btnRemove.IsEnabled = false;

            _nonceIndex = 0;

            lsbCableIndices.ItemsSource = null;
            dgCableInfos.ItemsSource = null;
            rectIni.Visibility = System.Windows.Visibility.Visible;
            gridOutPut.Visibility = System.Windows.Visibility.Collapsed;
            stkpContainer.Children.Clear();
        }

        /// <summary>
        /// Asks the group for a new parameter set and gives it the next ID: with _nonceIndex at 4,
        /// both the new ID and _nonceIndex become 5. The cable has type 0 and no channel, so no
        /// algorithm is linked yet.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            CableAlgParam newParam = _group.CreateNewCableInfo();
            newParam.m_ID = _nonceIndex = _nonceIndex + 1;
            newParam.m_nCableType = 0;

            CableInfo newCable = new CableInfo(_group, newParam);
            newCable.IsShow = true;

            AddNew(newCable);

            SetBinding();
        }

        /// <summary>
        /// The row check box toggles IsShow. Checking it links the cable if it has a channel;
        /// unchecking it deletes the cable's algorithm but keeps the cable and its channel
        /// assignment.
        /// </summary>
        private void cb_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            CableInfo cable = cb.DataContext as CableInfo;
            cable.IsShow = cb.IsChecked.Value;
            if (cb.IsChecked.Value)
            {
                if (cable.Channel != null)
                    SetLink(cable);
            }
            else
            {
                DHAlgorithm alg = _group.GetAssicateCableAlgorithm(cable.KeyID);
                if (alg != null)
                {
                    alg.DelAlgorithm();
                }
            }
            SetBinding();
        }

        /// <summary>
        /// Removes each selected cable from the panel lists and the group and deletes its
        /// algorithm. The list box is bound to _showList, a separate list, so removing from _cables
        /// does not change SelectedItems while the loop runs.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (FenbeVel.DHMsgBox.Show(_dCUEDELETE, FenbeVel.DHMsgBoxIcon.Confirm) == true)
            {
                int nCount = lsbCableIndices.SelectedItems.Count;
                for (int i = 0; i < nCount; i++)
                {
                    CableInfo cable = lsbCableIndices.SelectedItems[i] as CableInfo;
                    _cables.Remove(cable);
                    _channelSelecteds.Remove(cable.Channel);
                    _group.DelCableInfo(cable.KeyID);
                    DHAlgorithm alg = _group.GetAssicateCableAlgorithm(cable.KeyID);
                    if (alg != null)
                    {
                        alg.DelAlgorithm();
                    }
                }
                SetBinding();
                if (_cables.Count < 1)
                    btnOutPut.IsEnabled = false;
            }

        }

        private void btnInPut_Click(object sender, RoutedEventArgs e)
        {
            // Load receives the path the user picks.
            FenbeVel.WpfUtil.OpenFile(5044, "", Load, 0);
        }

        /// <summary>
        /// Replaces the panel's cables with those read from the XML file at A. The group's cable
        /// info is cleared before parsing. If parsing returns null, the method returns before
        /// SetBinding, so the views are not rebound. _channels is kept, and _channelSelecteds
        /// starts empty until the channel combo boxes load.
        /// </summary>
        private void Load(string A)
        {
            CreateInstance();
            ReversionView();
            _group.ClearCableInfo();
            List<CableInfo> tempData = new CablesXmlConfig().LoadXMLFile(A, _group);
            if (null == tempData)
                return;
            _cables = tempData;
            if (_cables.Count > 0)
            {
                // Continues numbering after the largest loaded ID, e.g. loaded IDs 2, 7 and 3 give
                // 7.
                _nonceIndex = _cables.Max(F => F.ID);
            }
            else
            {
                _nonceIndex = 0;
            }
            SetBinding();
        }

        private void btnOutPut_Click(object sender, RoutedEventArgs e)
        {
            FenbeVel.WpfUtil.SaveFile(5044, "", Save, 4030, false);
        }

        /// <summary>
        /// Writes every entry in _cables to path A, hidden ones included.
        /// </summary>
        private void Save(string A)
        {
            XmlDocument sXmlDoc = new CablesXmlConfig().CreateXmlDoc(_cables);
            sXmlDoc.Save(A);
        }

        private void btnOutputList_Click(object sender, RoutedEventArgs e)
        {
            ShowOuputListUI();
        }

        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            // Each type combo box lists the four localized type names; the selected index is the
            // cable's type value.
            cmb.ItemsSource = _dTypes;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid grid = sender as Grid;
            // The cell grid's second child is its editor. It is shown and focused here, and
            // Edit_MouseLeave collapses it again.
            grid.Children[1].Visibility = Visibility.Visible;
            grid.Children[1].Focus();
        }

        private void Edit_MouseLeave(object sender, MouseEventArgs e)
        {
            UIElement ue = sender as UIElement;
            ue.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Sets the chosen type index on every cable in the grid; cables hidden from the grid are
        /// not changed.
        /// </summary>
        private void cmbChangedAll_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            int nSelectedIndex = cmb.SelectedIndex;
            foreach (CableInfo info in dgCableInfos.ItemsSource as List<CableInfo>)
                info.Type = nSelectedIndex;
        }
        #region 批量修改
        /// <summary>
        /// Bulk edits apply to every cable in the grid as soon as the text parses as a float; text
        /// that does not parse is ignored.
        /// </summary>
        private void txtUpdateAllLength_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (null == tb)
                return;
            float fValue;
            if (float.TryParse(tb.Text, out fValue))
            {
                // For length only, a parsed value of 0 is ignored, so typing "0" or "0." does not
                // overwrite every length.
                if (fValue == 0f)
                    return;
                foreach (CableInfo info in dgCableInfos.ItemsSource as List<CableInfo>)
                    info.Length = fValue;
            }
            else
                return;
        }

        private void txtUpdateAllDiameter_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (null == tb)
                return;
            float fValue;
            if (float.TryParse(tb.Text, out fValue))
            {
                // Unlike length, a diameter of 0 is applied.
                foreach (CableInfo info in dgCableInfos.ItemsSource as List<CableInfo>)
                    info.Diameter = fValue;
            }
            else
                return;
        }

        private void txtUpdateAllWeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (null == tb)
                return;
            float fValue;
            if (float.TryParse(tb.Text, out fValue))
            {
                foreach (CableInfo info in dgCableInfos.ItemsSource as List<CableInfo>)
                    info.CableWeight = fValue;
            }
            else
                return;
        }

        private void txtUpdateAllElasticity_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (null == tb)
                return;
            float fValue;
            if (float.TryParse(tb.Text, out fValue))
            {
                foreach (CableInfo info in dgCableInfos.ItemsSource as List<CableInfo>)
                    info.Elasticity = fValue;
            }
            else
                return;
        }
        #endregion

        private void lsbCableIndices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The remove button is enabled only while at least one cable is selected.
            if (lsbCableIndices.SelectedItems.Count <= 0)
            {
                btnRemove.IsEnabled = false;
                return;
            }
            btnRemove.IsEnabled = true;
        }


        #region Item的设置，因上部视图容积固定故特此处理，目前只能是65*N%N...
        private void stkpContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The setup column is 67 wide while the item stack is taller than its scroll viewer,
            // and 50 otherwise.
            if (stkpContainer.ActualHeight > svContainer.ActualHeight)
                cdSetup.Width = new GridLength(67);
            else
                cdSetup.Width = new GridLength(50);
        }
        #endregion

        #region datagrid中编辑按钮
        /// <summary>
        /// Puts a channel combo box over the grid cell. It lists the cable's current channel first,
        /// then every channel not yet assigned, and opens at once.
        /// </summary>
        private void EditChannel(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            Grid parent = tb.Parent as Grid;
            CableInfo cable = tb.DataContext as CableInfo;
            List<SignalChannel> signalChannels = _channels.Where(F => !_channelSelecteds.Contains(F)).ToList();
            signalChannels.Insert(0, cable.Channel);
            ComboBox cmb = new ComboBox
            {
                ItemsSource = signalChannels,
                DisplayMemberPath = "DisplayName",
                SelectedIndex = 0,
                IsDropDownOpen = true,
            };

            // Leaving the cell removes the combo box and rebinds the views.
            parent.MouseLeave += new MouseEventHandler((c, s) =>
            {
                parent.Children.Remove(cmb);
                SetBinding();
            });
            // A new choice first frees the cable's old channel. If another cable already holds the
            // chosen one, a message is shown and the old channel is selected again; otherwise the
            // new channel is recorded, set on the cable and linked.
            cmb.SelectionChanged += new SelectionChangedEventHandler((c, s) =>
            {
                SignalChannel channel = cable.Channel;
                _channelSelecteds.Remove(channel);
                SignalChannel ch = cmb.SelectedItem as SignalChannel;
                if (_channelSelecteds.Contains(ch))
                {
                    FenbeVel.DHMsgBox.Show(_dCUEOVERLAP);
                    cmb.SelectedItem = channel;
                    return;
                }
                _channelSelecteds.Add(ch);
                cable.Channel = ch;
                SetLink(cable);
            });
            parent.Children.Add(cmb);
        }

        /// <summary>
        /// Picks the initial channel when a row's combo box loads; the cable comes from the combo
        /// box's Tag. Free channels remain only when the two counts differ, e.g. 3 channels with 2
        /// assigned.
        /// </summary>
        private void cmbChannels_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            CableInfo cable = cmb.Tag as CableInfo;

            cmb.ItemsSource = _channels;
            if (_channels.Count != _channelSelecteds.Count)
            {
                Func<SignalChannel, bool> ExpressionFunc;
                SignalChannel sinalChannel = null;
                // Matching by KeyId finds the cable's channel among the current wrappers even
                // after LoadChannels has replaced the objects.
                if (null != cable.Channel && null != cable.Channel.KeyId)
                {
                    ExpressionFunc = (F) => { return F.KeyId == cable.Channel.KeyId; };
                    sinalChannel = _channels.FirstOrDefault(ExpressionFunc);
                }
                if (null == sinalChannel)
                {
                    // Without a match, the first channel no cable holds is given to this cable.
                    ExpressionFunc = (F) => { return !_channelSelecteds.Contains(F); };
                    sinalChannel = _channels.FirstOrDefault(ExpressionFunc);
                }
                if (!_channelSelecteds.Contains(sinalChannel))
                    _channelSelecteds.Add(sinalChannel);
                cable.Channel = sinalChannel;
                cmb.SelectedValue = sinalChannel;
            }
            else
                cmb.SelectedIndex = -1;

            // Uses the same overlap rule as EditChannel. A null selection clears the cable's
            // channel without linking anything.
            cmb.SelectionChanged += new SelectionChangedEventHandler((c, s) =>
            {
                ComboBox combo = c as ComboBox;
                CableInfo info = combo.Tag as CableInfo;
                SignalChannel channel = info.Channel;
                _channelSelecteds.Remove(channel);
                SignalChannel ch = combo.SelectedItem as SignalChannel;
                if (_channelSelecteds.Contains(ch))
                {
                    FenbeVel.DHMsgBox.Show(_dCUEOVERLAP);
                    combo.SelectedItem = channel;
                    return;
                }
                info.Channel = ch;
                if (ch != null)
                {
                    _channelSelecteds.Add(ch);
                    SetLink(info);
                }
            });
        }

        private void TextBlock_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            // The cell's DataContext is the cable's type index. Any other value leaves the text as
            // it is, and the index must lie in 0 to 3 to read _dTypes.
            int? nType = tb.DataContext as int?;//自动转换null
            if (nType == null)
                return;
            tb.Text = _dTypes[nType.Value];
        }

        /// <summary>
        /// Puts a type combo box with no selection over the cell. A choice stores its index as the
        /// cable's type and rebinds; leaving the cell removes the combo box.
        /// </summary>
        private void EditType(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            CableInfo cable = null;
            //显示Combobox
            Grid parent = tb.Parent as Grid;
            cable = parent.DataContext as CableInfo;

            ComboBox cmb = new ComboBox
            {
                ItemsSource = _dTypes,
                SelectedIndex = -1
            };

            parent.MouseLeave += new MouseEventHandler((c, s) =>
            {
                parent.Children.Remove(cmb);
            });

            cmb.SelectionChanged += new SelectionChangedEventHandler((c, s) =>
            {
                cable.Type = cmb.SelectedIndex;
                SetBinding();
            });
            parent.Children.Add(cmb);
        }
        #endregion datagrid中编辑按钮

        #endregion

        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// Must run before the panel is used. Part texts come from text IDs 5022 upward, one per
        /// array slot, and the group and data are set up only after the texts, since the views read
        /// them.
        /// </summary>
        public void SetInterface(Analysis _Analysis, ILookupSignal _ilookupSignal, IProject _iproject)
        {
            m_analysis = _Analysis as AnalysisCable;
            m_lookupSignal = _ilookupSignal;
            for (int i = 0; i < _dPartDisplays.Length; i++)
                _dPartDisplays[i] = ObdeVio.MultiLanguage.GetText(5022 + i);
            _dTypes[0] = ObdeVio.MultiLanguage.GetText(5037);
            _dTypes[1] = ObdeVio.MultiLanguage.GetText(5038);
            _dTypes[2] = ObdeVio.MultiLanguage.GetText(5048);
            _dTypes[3] = ObdeVio.MultiLanguage.GetText(5039);
            InitGroup();
            InitData();
        }

        private void InitGroup()
        {
            // Takes the first CableGroup with GroupType 0, or creates one when none exists.
            IEnumerable<Group> groups = m_analysis.Groups.Where(F => F is CableGroup && F.GroupType == 0);
            if (null != groups && groups.Count() > 0)
                _group = groups.ToArray()[0] as CableGroup;
            else
                _group = (CableGroup)m_analysis.CreateGroup(0);

            // With no groups, only the create button stays enabled.
            if (m_analysis.Groups.Count <= 0)
            {
                btnRemove.IsEnabled = false;
                btnOutPut.IsEnabled = false;
                btnCreate.IsEnabled = true;
                btnDelete.IsEnabled = false;
                btnOutputList.IsEnabled = false;
                return;
            }
            btnOutputList.IsEnabled = true;
            btnCreate.IsEnabled = false;
            btnDelete.IsEnabled = true;
            // InitData runs after this and loads the channels and entries again from the same
            // group.
            LoadChannels();
            CreateInstance();
            ReversionView();
        }
    }
}
