/*
 * Fills per-signal spectrum settings from a triggered time signal, builds the grouped signal list
 * shown in the data grid, and connects the view to its host through the AnalysisMainForm members.
 * SetInterface is the entry point: it stores the analysis and signal lookup, then runs InitList,
 * InitGroup and finally SetDisplay for the localized captions. InitListView rebuilds Groups only
 * while m_IsListChanged is set and clears that flag afterwards, so a caller must set it to force a
 * refresh. Each group row carries a synthetic group signal row plus one row per visible output
 * signal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using ObdeVio;
using System.Windows;
using ZalneBex;
namespace Algorithm
{
    /// <summary>
    /// SpectrumView.xaml 的交互逻辑
    /// </summary>

    public partial class SpectrumView : UserControl, AnalysisMainForm
    {
        /// <summary>
        /// Copies settings from the trigger time signal into signalMsg: test node, coordinates,
        /// signal detail, the direction list and default direction, window type and window width.
        /// It returns without changing signalMsg when signal is null.
        /// </summary>
        private void SetSignalMsg(SpectrumSignal signalMsg, TrigTimeSignal signal)
        {
            if (signal == null)
            {
                return;
            }

            ApplyTestNumber(signalMsg, ReadMeaNodeId(signal));
            ApplyCoordinates(signalMsg, ReadDefaultCoordinates());
            // The detail comes from the signal currently selected in signalMsg, so
            // ReadSelectedSignal must return a Signal or this cast throws.
            ApplySignalDetail(signalMsg, ((Signal)ReadSelectedSignal(signalMsg)).GetSignalDetail());

            // Coordinate code 0 selects the XYZ direction set, 1 selects the R0Z set, and any
            // other value selects the R0O set from SpectrumSignal.
            if (ReadSignalCoordinate(signal) == 0)
            {
                ApplyDirections(signalMsg, ReadDirectionsXYZ());
            }
            else if (ReadSignalCoordinate(signal) == 1)
            {
                signalMsg.Directions = (KeyValueList)ReadDirectionsR0Z();
            }
            else
            {
                signalMsg.Directions = SpectrumSignal.GetDrectionsR0O();
            }
            signalMsg.WinTypes = this.WinTypes;

            // The default direction is "R" for an ordinary signal and "I" for a modal reference
            // signal; if no entry matches, Find returns the default value of KeyValue.
            signalMsg.Direction = ReadDirections(signalMsg).Find(
                new Predicate<KeyValue>(direction => !signal.IsModalRef() ? direction.Value == "R" : direction.Value == "I"));

            // Picks the coordinate entry whose Value is the coordinate code as text, so code 1
            // selects the entry with Value "1".
            ApplyCoordinate(signalMsg, ReadCoordinates(signalMsg).Find(
                new Predicate<KeyValue>(coordinate => coordinate.Value == Convert.ToString(ReadSignalCoordinate(signal)))));

            TrigTimeAttri trigTimeAttri = signal.GetTrigTimeAttri();

            //0:矩形   1：汉宁   2：海明   3：平顶
            string winTypeName = null;
            // Maps the window enum to the names used in WinTypes. Any other window type leaves
            // winTypeName null, so the Find below only matches an entry whose Value is null.
            if (signal.GetTrigTimeAttri().m_WindowParam.m_nWinType == WIN_TYPE.WIN_TYPE_RECTANGLE)
            {
                winTypeName = "Rectangle";
            }
            else if (signal.GetTrigTimeAttri().m_WindowParam.m_nWinType == WIN_TYPE.WIN_TYPE_HANNING)
            {
                winTypeName = "Hanning";
            }
            else if (signal.GetTrigTimeAttri().m_WindowParam.m_nWinType == WIN_TYPE.WIN_TYPE_HAMMING)
            {
                winTypeName = "Hamming";
            }
            else if (signal.GetTrigTimeAttri().m_WindowParam.m_nWinType == WIN_TYPE.WIN_TYPE_FLATTOP)
            {
                winTypeName = "Flat Top";
            }
            ApplyWinType(signalMsg, ReadWinTypes(signalMsg).Find(
                new Predicate<KeyValue>(window => window.Value == winTypeName)));

            // The width is the end width minus the start width, so a start of 0 and an end of 50
            // is stored as "50".
            ApplyWinWidth(signalMsg, Convert.ToString(trigTimeAttri.m_WindowParam.m_fltEndWinWidth - trigTimeAttri.m_WindowParam.m_fltStartWinWidth));
        }
        /// <summary>
        /// Puts a focused cell straight into edit mode, so one click starts editing.
        /// </summary>
        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e) 
        {      
            DataGridCell cell = sender as DataGridCell;
            if (cell != null) 
            {
                cell.IsEditing = true;
            }
        }
        /// <summary>
        /// Creates a spectrum group when the analysis has none, then sets the buttons and grid for
        /// either the one-group state or the empty state.
        /// </summary>
        private void InitGroup()
        {
            if (m_analysis.Groups.Count == 0)
            {
                CreateSpectrumGroup();
            }

            // Only the first group is edited, so New is disabled once a group exists. InitParam
            // then loads that group's parameters into the view.
            if (m_analysis.Groups.Count > 0)
            {
                btnNew.IsEnabled = false;
                btnDelete.IsEnabled = true;
                btnOutputList.IsEnabled = true;
                gridSpectrum.Visibility = Visibility.Visible;
                m_SpectrumGroup = m_analysis.Groups[0] as SpectrumGroup;
                InitParam();
            }
            else
            {
                btnNew.IsEnabled = true;
                btnDelete.IsEnabled = false;
                btnOutputList.IsEnabled = false;
                gridSpectrum.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Rebuilds the group rows and rebinds the data grid. With no analysis it only clears the
        /// flag and leaves the grid as it was.
        /// </summary>
        private void InitListView()
        {
            if (!m_IsListChanged)
            {
                return;
            }

            if (this.m_analysis == null)
            {
                m_IsListChanged = false;
                return;
            }

            Groups = new ObservableCollection<GroupMessage>();
            Groups.Clear();

            SignalMessage signalMsg;
            ObservableCollection<SignalMessage> Signals;
            // TryFindResource returns null when the resource is missing, and the cast gives null
            // for a non-bitmap resource; either way every group gets a null image.
            BitmapImage bitmapImg = this.TryFindResource("spectrumPng") as BitmapImage;
           
            for (int i = 0; i < m_analysis.Groups.Count; i++)
            {
                string showGroupName = (string)ReadMathShowGroupName(m_analysis.Groups[i], 0);
                Signals = new ObservableCollection<SignalMessage>();
                GroupMessage Group = new GroupMessage();
                Group.Signals = Signals;
                Group.MathType = "";
                ApplyShowGroupName(Group, showGroupName);
                // Module, measure range and both range limits are fixed values for every group and
                // are not read from the group.
                ApplyModule(Group, "Daqcard direct");
                ApplyMeasure(Group, "10V");
                ApplyGroup(Group, m_analysis.Groups[i]);
                ApplyMathImage(Group, bitmapImg);
                ApplyMaxRand(Group, 10.0);
                ApplyMinRand(Group, 10.0);
                ApplyIsShowOffline(Group, !m_analysis.Groups[i].IsOnLine());
                ApplySignalStatus(Group, ReadGroupSignalStatus(m_analysis.Groups[i]));
                ApplyGroupMessageIsSave(Group, true);
                ApplyName(Group, ReadGroupAlgName(m_analysis.Groups[i]));
                ApplySetup(Group, MultiLanguage.GetText(409));

                // This synthetic row with id 1 stands for the group itself and carries the group's
                // save flag; it is stored on the group and later placed first in Signals2.
                signalMsg = new SignalMessage();
                ApplySignalId(signalMsg, 1);
                ApplyGroupMessage(signalMsg, Group);
                signalMsg.IsSave = m_analysis.Groups[i].GetGroupIsSave();
                ApplySignalMessage(Group, signalMsg);

                // Lists only destination signals that are not inside signals, in algorithm order,
                // so Signals holds the visible outputs of the group.
                foreach (DHAlgorithm algorithm in m_analysis.Groups[i].Algorithms)
                {
                    foreach (Signal signal in algorithm.DesSignals)
                    {
                        if (!signal.IsInside())
                        {
                            Signals.Add(GetSignalMessage(Group, signal));
                        }
                    }
                }
                Groups.Add(Group);
                // Signals2 copies Signals and then prepends the group row, so it holds one more
                // item than Signals, and Signals itself never contains the group row.
                Group.Signals2 = new ObservableCollection<SignalMessage>(Group.Signals);
                Group.Signals2.Insert(0, (SignalMessage)ReadSignalMessage(Group));
            }

            // Each rebuild replaces the view bound to the grid; the flag is cleared only after
            // binding succeeds.
            this.SpectrumListView = new ListCollectionView(Groups);
            this.spectrumListView.datagrid.ItemsSource = this.SpectrumListView;
            m_IsListChanged = false;
        }

        /// <summary>
        /// Builds one grid row for a signal: name, save flag, validity and a color taken from the
        /// signal's brush, linked back to its group row.
        /// </summary>
        private SignalMessage GetSignalMessage(GroupMessage groupMessage, Signal signal)
        {
            SignalMessage signalMessage = new SignalMessage();
            ApplySignal(signalMessage, signal);
            ApplySignalName(signalMessage, signal.GetName());
            ApplySignalMessageIsSave(signalMessage, ReadSignalIsSave(signal));
            SetMessageValid(signalMessage, QuerySignalValid(signal));
            SetMessageColor(signalMessage, GetBrushColor(ColorToBrush(GetSignalColor(signal))));
            signalMessage.GroupMessage = groupMessage;
            return signalMessage;
        }

        #region AnalysisMainForm 成员

        /// <summary>
        /// The host embeds the control itself.
        /// </summary>
        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// Stores the analysis before InitList and InitGroup, which read m_analysis; SetDisplay
        /// runs last to set the captions.
        /// </summary>
        public void SetInterface(Analysis _analysis, ILookupSignal _ilookupSignal, IProject _iproject)
        {
            m_analysis = _analysis as AnalysisSpectrum;
            m_ilookupSignal = _ilookupSignal;
            InitList();
            InitGroup();

            SetDisplay();
        }

        /// <summary>
        /// Sets every caption from text ids. The input and output tables share ids 5748 to 5752,
        /// and their delete and add buttons share 5755 and 5756.
        /// </summary>
        private void SetDisplay()
        {
            StorageSet.Text = MultiLanguage.GetText(5718);
            tbSavetype.Text = MultiLanguage.GetText(5719);
            cbiSerial.Content = MultiLanguage.GetText(5720);
            cbiTrig.Content = MultiLanguage.GetText(5721);
            tbTrigType.Text = MultiLanguage.GetText(5722);
            cbiSignalTrig.Content = MultiLanguage.GetText(5723);       
            cbiSignalFoundTrig.Content = MultiLanguage.GetText(5724);
            tbTrigChannel.Text = MultiLanguage.GetText(5725);
            tbTrigLv.Text = MultiLanguage.GetText(5726);
            rabNegativeTrig.Content = MultiLanguage.GetText(5727);

            rabPositiveTrig.Content = MultiLanguage.GetText(5728);
            tbDelayCount.Text = MultiLanguage.GetText(5729);

            BasicSet.Text = MultiLanguage.GetText(5730);
            tbAnalyCount.Text = MultiLanguage.GetText(5731);
            runFreScreen.Text = MultiLanguage.GetText(5043);
            tbAveType.Text = MultiLanguage.GetText(5732);
            cbiNoAve.Content = MultiLanguage.GetText(5733);
            cbiLine.Content = MultiLanguage.GetText(5734);
            cbiExponent.Content = MultiLanguage.GetText(5735);
            cbiPeakhold.Content = MultiLanguage.GetText(5736);
            tbExpVal.Text = MultiLanguage.GetText(5737);
            cbAveCount.Content = MultiLanguage.GetText(5738);
            tbOverlap.Text = MultiLanguage.GetText(5739);
            tbTransType.Text = MultiLanguage.GetText(5740);

            DataFiltrate.Text = MultiLanguage.GetText(5742);
            ckbAutoDelData.Content = MultiLanguage.GetText(5743);
            ckbDblClikDelData.Content =MultiLanguage.GetText(5744);
            ckbHandDelData.Content = MultiLanguage.GetText(5745);

            input.Text = MultiLanguage.GetText(5746);
            output.Text = MultiLanguage.GetText(5747);
            btnDelInput.Content = MultiLanguage.GetText(5755);
            btnIncreaseInput.Content = MultiLanguage.GetText(5756);
            btnDelOutput.Content = MultiLanguage.GetText(5755);
            btnIncreaseOutput.Content = MultiLanguage.GetText(5756);

            tciChannel.Header = MultiLanguage.GetText(5748);
            tciCoordinate.Header = MultiLanguage.GetText(5749);
            tciDirection.Header = MultiLanguage.GetText(5750);
            tciChannelNum.Header = MultiLanguage.GetText(5751);
            tciWinType.Header = MultiLanguage.GetText(5752);

            tcoChannel.Header = MultiLanguage.GetText(5748);
            tcoCoordinate.Header = MultiLanguage.GetText(5749);
            tcoDirection.Header = MultiLanguage.GetText(5750);
            tcoChannelNum.Header = MultiLanguage.GetText(5751);
            tcoWinType.Header = MultiLanguage.GetText(5752);

            btnNew.Content = MultiLanguage.GetText(88);

            btnDelete.Content = MultiLanguage.GetText(5717);        
            
            btnOutputList.Content = MultiLanguage.GetText(5741);

        }
        #endregion
    }
}
