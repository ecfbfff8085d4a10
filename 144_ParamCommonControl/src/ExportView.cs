/*
 * Lets the user choose which analysed signals to export and with which options, and keeps the
 * shared ExportParam in step with the on-screen controls. SetParam fills dicGroupSignal from the
 * active run and loads the options from ExportParam. One of the Init*Group methods then lists the
 * groups that suit the output type. Picking a group rebuilds the measure-type combo and the signal
 * checkboxes, and re-decides which time, statistic and file options are visible. Checked signals
 * live in checkSiganls, and type-1 channels also go to lstSignalInfo, which is read from an XML
 * layout file in Init and written back in Dispose. GetExportCondition gathers the checked signals
 * and preview times, and the sub-views for some output types are created on first access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using Algorithm;
using ObdeVio;
using ViewControl;
using ExtFun = ObdeVio.ExtFun;
using System.Xml;
using System.Windows.Controls.Primitives;
using FenbeVel;
using Common;
using ExportDataPlugin;
using Display;
using CommonReport;
using PreviewControl;

namespace ParamCommonControl
{
    /// <summary>
    /// ExportView.xaml 的交互逻辑
    /// </summary>
    public partial class ExportView : UserControl,IDisposable
    {
        /// <summary>
        /// Backing field for m_WordView; it stays null until the property is first read.
        /// </summary>
        private ExportDataPlugin.WordView _WordView;
        /// <summary>
        /// The first read creates the WordView, adds it to root at row 2, column 0, spanning 3
        /// columns, and caches it. Later reads return the same instance. ReFreshUI,
        /// GetExportCondition and Dispose all read this property, so the view exists once any of
        /// them has run, whatever the output type.
        /// </summary>
        private WordView m_WordView
        {
            get
            {
                if( _WordView == null )
                {
                    _WordView = new WordView();
                    root.Children.Add( _WordView );
                    _WordView.SetValue(Grid.RowProperty,2);
                    _WordView.SetValue(Grid.ColumnProperty,0);
                    _WordView.SetValue(Grid.ColumnSpanProperty, 3);
                }
                return _WordView;
            }
        }
        /// <summary>
        /// Fills listGroup with the non-empty groups that hold at least one signal whose type
        /// baseControl reports as supported, skipping m_SpecialGroupName. When baseControl is null
        /// the supported array stays empty and no group is listed.
        /// </summary>
        protected void InitSignalGroupListBySignalType()
        {
            // The handler is detached so that clearing the list does not run
            // listGroup_SelectionChanged with a null group while the list is rebuilt.
            listGroup.SelectionChanged -= new SelectionChangedEventHandler(listGroup_SelectionChanged);
            listGroup.Items.Clear();
            int[] supportSiganlTypes = new int[0];
            if( baseControl != null )
            {
                supportSiganlTypes = baseControl.GetSupportSignalType().ToArray();
            }
            foreach ( string str in dicGroupSignal.Keys )
            {
                if( dicGroupSignal[str].Count == 0 )
                {
                    continue;
                }
                if( str == m_SpecialGroupName )
                {
                    continue;
                }
                bool bExist = false;
                foreach (Signal siganl in dicGroupSignal[str])
                {
                    if (supportSiganlTypes.Contains(siganl.GetSignalType()))
                    {
                        bExist = true;
                        break;
                    }
                }
                if (bExist)
                {
                    listGroup.Items.Add(str);
                }
            }
            // The handler is attached again before SelectedIndex is set, so selecting index 0 runs
            // listGroup_SelectionChanged and loads that group's signals and options.
            listGroup.SelectionChanged += new SelectionChangedEventHandler(listGroup_SelectionChanged);
            if (listGroup.Items.Count > 0)
            {
                listGroup.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// baseControl must be stored before InitSignalGroupListBySignalType runs, because that
        /// filter reads it, and so does GetSignalList for output type 4. bDispose decides whether
        /// Dispose also disposes baseControl.
        /// </summary>
        public void SetWordImage(ViewControl.CommonControl baseControl, bool bDispose)
        {
            this.baseControl = baseControl;
            m_bDisposeControl = bDispose;
            InitSignalGroupListBySignalType();
            m_WordView.SetParam( baseControl );
        }

        /// <summary>
        /// Rebuilds dicGroupSignal from the active run. For each analysis info, the analysis is
        /// fetched by method type. Each of its groups, except the signal-source, video and audio
        /// groups, gets a list holding the destination signals of all its algorithms that are
        /// switched on and not inside. Groups with the same name in different analyses are merged
        /// under one key. If there is no active run, the dictionary stays empty.
        /// </summary>
        void FillListViewData()
        {
            dicGroupSignal.Clear();
            IRun iRun = m_MainController.GetIProject().GetActiveIRun();
            if (iRun != null)
            {
                List<AnalysisInfo> analysisInfos = iRun.GetAnalysisManage().GetAnalysisInfo();
                for (int index = 0; index < analysisInfos.Count; index++)
                {
                    Analysis analysis = iRun.GetAnalysisManage().GetAnalysisByCreate(analysisInfos[index].MethodType);
                    for (int j = 0; j < analysis.Groups.Count; j++)
                    {
                        string groupName = analysis.Groups[j].GetGroupAlgName();
                        string showGroupName = groupName;
                        if (groupName == SIGNALSOURCE_GROUP || groupName == VIDEO_GROUP || groupName == AUDIO_GROUP)
                        {
                            continue;
                        }
                        // A key is created even when none of the group's signals pass the filter.
                        // Methods that list groups skip these zero-count entries.
                        if (!dicGroupSignal.Keys.Contains(showGroupName))
                        {
                            List<Signal> siganlList = new List<Signal>();
                            dicGroupSignal.Add(showGroupName, siganlList);
                        }
                        foreach (Algorithm.DHAlgorithm dhAlg in analysis.Groups[j].Algorithms)
                        {
                            foreach (Signal siganl in dhAlg.DesSignals)
                            {
                                if (siganl.IsSignalStatusON() && !siganl.IsInside())
                                {
                                    dicGroupSignal[showGroupName].Add(siganl);
                                }
                            }
                        }
                    }
                }
            }


            {
                // Builds a combined list from every group whose signals all have data type 0.
                // IsSameDataType returns false for empty groups, so those add nothing. The same
                // Signal objects now sit in two lists, and a signal checked under one group is
                // found in checkSiganls when the other group is loaded.
                List<Signal> chnList = new List<Signal>();
                foreach (string str in dicGroupSignal.Keys)
                {
                    if (IsSameDataType(str, 0))
                    {
                        chnList.AddRange(dicGroupSignal[str]);
                    }
                }

                {
                    if (chnList.Count > 0)
                    {
                        string chnStr = ObdeVio.MultiLanguage.GetText(1814);
                        // The combined group is added only when no group already uses the
                        // localized name. If the name is taken, m_SpecialGroupName keeps whatever
                        // value it had before.
                        if (!dicGroupSignal.ContainsKey(chnStr))
                        {
                            m_SpecialGroupName = chnStr;
                            dicGroupSignal.Add(chnStr, chnList);
                        }
                    }

                    // Every list except the YBH group is sorted with Signal.SortSignal, including
                    // the combined list. Sorting changes only the values, not the dictionary, so
                    // enumerating the dictionary stays valid.
                    foreach (KeyValuePair<string, List<Signal>> kvp in dicGroupSignal)
                    {
                        if (kvp.Key == YBH_GROUP)
                        {
                            continue;
                        }
                        kvp.Value.Sort(Signal.SortSignal);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the signals of one group that suit the current output type. A null or empty name
        /// is looked up as "", and an unknown key yields an empty list. Type 29 in the FRF group
        /// and type 31 in the cable group are dropped for every output type. Output 4 keeps only
        /// types baseControl supports. Output 7 keeps time series. Output 3 keeps type 26 in the
        /// FRF group, types 34, 11, 12 and 45 to 49, and time series. Output 1 keeps time or stat
        /// series. Other output types add no filter.
        /// </summary>
        private List<Signal> GetSignalList(string groupName)
        {
            List<Signal> lstSignal = new List<Signal>();
            if (string.IsNullOrEmpty(groupName))
            {
                groupName = "";
            }
            if (!dicGroupSignal.Keys.Contains(groupName))
            {
                return lstSignal;
            }
            foreach (Signal siganl in dicGroupSignal[groupName])
            {
                if (groupName == FRF_GROUP && siganl.GetSignalType() == 29)
                {
                    continue;
                }
                if (groupName == CABLE_GROUP && siganl.GetSignalType() == 31)
                {
                    continue;
                }
                if (m_ExportParam.OutputType == 4)
                {
                    int[] supportSiganlTypes = new int[0];
                    if (baseControl != null)
                    {
                        supportSiganlTypes = baseControl.GetSupportSignalType().ToArray();
                    }
                    if (!supportSiganlTypes.Contains(siganl.GetSignalType()))
                    {
                        continue;
                    }
                }
                else if (m_ExportParam.OutputType == 7)
                {
                    if (!siganl.IsTimeSerial())
                    {
                        continue;
                    }
                }
                else if (m_ExportParam.OutputType == 3)
                {
                    int signalType = siganl.GetSignalType();
                    bool bFrf = groupName == FRF_GROUP && signalType == 26;
                    bool bSwept = signalType == 34;
                    bool bSpectrum = signalType == 11 || signalType == 12;
                    bool bOther = signalType == 45 || signalType == 46 || signalType == 47 || signalType == 48 || signalType == 49;
                    bool bTimeSerial = siganl.IsTimeSerial();
                    if (!(bFrf || bTimeSerial || bSwept || bSpectrum || bOther))
                    {
                        continue;
                    }
                }
                else if (m_ExportParam.OutputType == 1 && !siganl.IsTimeSerial() && !siganl.IsStatSerial())
                {
                    continue;
                }
                lstSignal.Add(siganl);
            }
            return lstSignal;
        }

        /// <summary>
        /// Narrows GetSignalList by measure type, and -1 keeps everything. For example, with
        /// measureType 3 and signals whose measure types are 3, 5 and 3, the first and third are
        /// kept.
        /// </summary>
        private List<Signal> GetSignalList(string groupName, int measureType)
        {
            List<Signal> lstGroupSignal = GetSignalList(groupName);
            List<Signal> lstSignal = new List<Signal>();
            foreach (Signal siganl in lstGroupSignal)
            {
                if (measureType == -1 || siganl.GetMeasureType() == measureType)
                {
                    lstSignal.Add(siganl);
                }
            }
            return lstSignal;
        }

        /// <summary>
        /// Rebuilds listSignal for a group. Item 0 is the "all" checkbox, followed by one checkbox
        /// per signal that passes the group, output-type and measure-type filters, with the Signal
        /// in Tag. A box starts checked if its signal is in checkSiganls or, for type 1, if
        /// lstSignalInfo holds the same machine and channel ids. Boxes checked from lstSignalInfo
        /// are not added to checkSiganls here, but GetExportSignal reads the boxes directly, so
        /// those signals still export.
        /// </summary>
        private void InitLoadSignal(string groupName)
        {
            listSignal.SelectionChanged -= new SelectionChangedEventHandler(listSignal_SelectionChanged);
            listSignal.Items.Clear();
            CheckBox cbAll = new CheckBox() { Content = ALL, Style = DHNoAccessKeyCheckBox };
            cbAll.Click += new RoutedEventHandler(cbAll_Click);
            listSignal.Items.Add(cbAll);
            // The combo must already hold the new group's measure types.
            // listGroup_SelectionChanged calls FillMeasureTypeComboBox before this method for that
            // reason.
            int measureType = GetSelectMeasureType();
            List<Signal> lstSignal = GetSignalList(groupName, measureType);
            foreach (Signal siganl in lstSignal)
            {
                bool bChecked = false;
                if (checkSiganls.Contains(siganl))
                {
                    bChecked = true;
                }
                else if (siganl.GetSignalType() == 1)
                {
                    // Matches the persisted layout entries by machine id and channel id, so a
                    // channel checked in an earlier session starts checked again.
                    SignalInfo signalInfo = lstSignalInfo.Find(F => F.MachineID == siganl.GetMachineID() && F.MacChnID == siganl.GetMacChnID());
                    if (signalInfo != null)
                    {
                        bChecked = true;
                    }
                }
                // IsChecked is set in the initializer before the Checked and Unchecked handlers
                // are attached, so building the list does not run cb_Click for each pre-checked
                // box.
                CheckBox cb = new CheckBox()
                {
                    Tag = siganl,
                    Style = DHNoAccessKeyCheckBox,
                    Content = siganl.GetName(),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    IsChecked = bChecked
                };
                cb.Checked += new RoutedEventHandler(cb_Click);
                cb.Unchecked += new RoutedEventHandler(cb_Click);
                listSignal.Items.Add(cb);
            }
            // Syncs the "all" box, then lets the one-time chart setup show the first checked
            // signal before the selection handler is attached again.
            SetCkAllStatus();
            SetFirstCheckedSignalToChart();
            listSignal.SelectionChanged += new SelectionChangedEventHandler(listSignal_SelectionChanged);
        }

        /// <summary>
        /// Finds the "all" box by comparing its Content text with ALL, then checks it only when
        /// every other box is checked. With no signal boxes the second loop finds nothing
        /// unchecked, so the "all" box ends up checked.
        /// </summary>
        private void SetCkAllStatus()
        {
            CheckBox cbAll = null;
            foreach (CheckBox cb in listSignal.Items)
            {
                if (cb != null && cb.Content != null && cb.Content.ToString() == ALL)
                {
                    cbAll = cb;
                    break;
                }
            }
            if (cbAll == null)
            {
                return;
            }
            bool bAllChecked = true;
            foreach (CheckBox cb in listSignal.Items)
            {
                if (cb != cbAll && !cb.IsChecked.Value)
                {
                    bAllChecked = false;
                    break;
                }
            }
            cbAll.IsChecked = bAllChecked;
        }

        /// <summary>
        /// Runs its body only once in the lifetime of the view. The flag is cleared before the
        /// search, so a first load with no checked box also uses up the one attempt. It shows the
        /// first checked signal through cb_Click, which also records it in checkSiganls. If the
        /// main preview has a signal, it then copies that preview's instant index, start and end
        /// times and yellow-line position, so the export preview opens on the same region.
        /// </summary>
        private void SetFirstCheckedSignalToChart()
        {
            if (!isFirstSetFirstCheckedSignalToChart)
            {
                return;
            }
            isFirstSetFirstCheckedSignalToChart = false;
            CheckBox firstCheckedCb = null;
            foreach (object item in listSignal.Items)
            {
                CheckBox cb = item as CheckBox;
                if (cb != null && cb.IsChecked.Value && cb.Content != null && cb.Content.ToString() != ALL)
                {
                    firstCheckedCb = cb;
                    break;
                }
            }
            if (firstCheckedCb == null)
            {
                return;
            }
            // Passing null for the event args is fine, because cb_Click reads only the sender.
            cb_Click(firstCheckedCb, null);
            if (m_DataPreview != null && m_DataPreview.GetSignal() != null)
            {
                PreviewInfo previewInfo = m_DataPreview.GetTimeArea();
                Signal siganl = firstCheckedCb.Tag as Signal;
                dhDataPreview.SetPreviewSignal(siganl, previewInfo.InstantIndex, previewInfo.StartTime, previewInfo.EndTime, m_DataPreview.GetYellowLinePos());
            }
        }

        /// <summary>
        /// Copies the "all" box state to every box. The loop also reaches the "all" box itself, but
        /// its state already matches, so it is skipped. Each box's handlers are detached while it
        /// changes, so cb_Click does not redraw the chart once per signal; SaveCheckSignal is
        /// called directly to keep checkSiganls and lstSignalInfo in step. Afterwards the
        /// save-in-one-file and blank-line options are re-evaluated for the new checked set.
        /// </summary>
        private void cbAll_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cbAll = sender as CheckBox;
            bool bChecked = cbAll.IsChecked.Value;
            foreach (object item in listSignal.Items)
            {
                CheckBox cb = item as CheckBox;
                if (cb.IsChecked.Value != bChecked)
                {
                    cb.Checked -= new RoutedEventHandler(cb_Click);
                    cb.Unchecked -= new RoutedEventHandler(cb_Click);
                    cb.IsChecked = bChecked;
                    SaveCheckSignal(item);
                    cb.Checked += new RoutedEventHandler(cb_Click);
                    cb.Unchecked += new RoutedEventHandler(cb_Click);
                }
            }
            // When the preview has no navigation signal yet, it shows the first signal of the
            // group as stored in dicGroupSignal. That list is not filtered by output or measure
            // type, so the signal shown may be one that has no box in listSignal.
            if (dhDataPreview.GetNaviSignal() == null)
            {
                string groupName = listGroup.SelectedValue as string;
                if (groupName != null)
                {
                    List<Signal> lstSignal = dicGroupSignal[groupName];
                    if (lstSignal != null && lstSignal.Count > 0)
                    {
                        ShowSignal(lstSignal[0]);
                    }
                }
            }
            IsShowSaveInOneFile();
            IsShowSpace();
        }

        /// <summary>
        /// Handles both Checked and Unchecked for a signal box. A box that becomes checked shows
        /// its own signal. A box that becomes unchecked falls back to the first still-checked box
        /// from index 1, since index 0 is the "all" box. When some signal is found, the options
        /// that depend on the checked set are refreshed. When none is, the chart lines are cleared
        /// instead.
        /// </summary>
        private void cb_Click(object sender, RoutedEventArgs e)
        {
            Signal siganl = null;
            if ((sender as CheckBox).IsChecked.Value)
            {
                siganl = (sender as FrameworkElement).Tag as Signal;
            }
            else if (listSignal.Items.Count > 1)
            {
                for (int i = 1; i < listSignal.Items.Count; i++)
                {
                    CheckBox cb = listSignal.Items[i] as CheckBox;
                    if (cb.IsChecked.Value)
                    {
                        siganl = cb.Tag as Signal;
                        break;
                    }
                }
            }
            if (siganl != null)
            {
                // IsShowSaveInOneFile and IsShowSpace run before SaveCheckSignal, but they read
                // the checkbox states through GetExportSignal rather than checkSiganls, so this
                // order does not change their result.
                IsShowNavigation();
                ShowSignal(siganl);
                IsShowSaveInOneFile();
                IsShowSpace();
                SaveCheckSignal(sender);
                SetCkAllStatus();
                return;
            }
            SaveCheckSignal(sender);
            SetCkAllStatus();
            dhDataPreview.DelAllLine();
        }

        /// <summary>
        /// Shows a signal in the export preview with a default cursor. A time series, or null, is
        /// shown without a navigation signal. Any other signal needs one: the first analog-group
        /// signal if that group has entries, otherwise the result of the loop. The loop's test
        /// reads the signal being shown, which is not a time series in this branch, so it becomes
        /// the navigation signal when it is a stat series and any group holds a signal. If no
        /// navigation signal is found, nothing is drawn.
        /// </summary>
        private void ShowSignal(Signal siganl)
        {
            CursorInfo cursorInfo = default(CursorInfo);
            if (siganl != null && !siganl.IsTimeSerial())
            {
                Signal naviSignal = null;
                if (dicGroupSignal.ContainsKey(ANALOG_GROUP) && dicGroupSignal[ANALOG_GROUP].Count > 0)
                {
                    naviSignal = dicGroupSignal[ANALOG_GROUP][0];
                }
                else
                {
                    foreach (string groupName in dicGroupSignal.Keys)
                    {
                        foreach (Signal groupSignal in dicGroupSignal[groupName])
                        {
                            if (siganl.IsTimeSerial() || siganl.IsStatSerial())
                            {
                                naviSignal = siganl;
                                break;
                            }
                        }
                    }
                }
                if (naviSignal != null)
                {
                    dhDataPreview.ShowSignal(siganl, cursorInfo, false, true, naviSignal);
                }
            }
            else
            {
                dhDataPreview.ShowSignal(siganl, cursorInfo, false, true, null);
            }
        }

        /// <summary>
        /// Mirrors one checkbox into checkSiganls, without duplicates. For type-1 signals it also
        /// mirrors the box into lstSignalInfo, keyed by machine and channel id, which is the list
        /// SaveSignalLayOut persists. A sender that is not a checkbox, or a box without a Signal
        /// tag such as the "all" box, changes nothing.
        /// </summary>
        private void SaveCheckSignal(object sender)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null)
            {
                return;
            }
            Signal siganl = cb.Tag as Signal;
            if (siganl == null)
            {
                return;
            }
            if (cb.IsChecked.Value)
            {
                if (!checkSiganls.Contains(siganl))
                {
                    checkSiganls.Add(siganl);
                }
            }
            else
            {
                checkSiganls.Remove(siganl);
            }
            if (siganl.GetSignalType() == 1)
            {
                SignalInfo signalInfo = lstSignalInfo.Find(F => F.MachineID == siganl.GetMachineID() && F.MacChnID == siganl.GetMacChnID());
                if (cb.IsChecked.Value)
                {
                    if (signalInfo == null)
                    {
                        // The new entry records only type, machine id and channel id, which are
                        // the three fields the layout file stores and matches on.
                        SignalInfo newSignalInfo = new SignalInfo(null);
                        newSignalInfo.SignalType = 1;
                        newSignalInfo.MachineID = siganl.GetMachineID();
                        newSignalInfo.MacChnID = siganl.GetMacChnID();
                        lstSignalInfo.Add(newSignalInfo);
                    }
                }
                else if (signalInfo != null)
                {
                    lstSignalInfo.Remove(signalInfo);
                }
            }
        }

        /// <summary>
        /// Lists every non-empty group that holds at least one time-series signal. It detaches and
        /// reattaches the handler around the rebuild the same way InitSignalGroupListBySignalType
        /// does, so the first group ends up loaded.
        /// </summary>
        public void InitSerialSignalOfEveryGroup()
        {
            listGroup.SelectionChanged -= new SelectionChangedEventHandler(listGroup_SelectionChanged);
            listGroup.Items.Clear();
            foreach (string str in dicGroupSignal.Keys)
            {
                if (dicGroupSignal[str].Count == 0)
                {
                    continue;
                }
                List<Signal> lstTimeSerial = dicGroupSignal[str].FindAll(F => F.IsTimeSerial());
                if (lstTimeSerial != null && lstTimeSerial.Count != 0)
                {
                    listGroup.Items.Add(str);
                }
            }
            listGroup.SelectionChanged += new SelectionChangedEventHandler(listGroup_SelectionChanged);
            if (listGroup.Items.Count > 0)
            {
                listGroup.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Like InitSerialSignalOfEveryGroup, but a group qualifies when it holds a time-series or
        /// a stat-series signal.
        /// </summary>
        public void InitMatlabSignalOfEveryGroup()
        {
            listGroup.SelectionChanged -= new SelectionChangedEventHandler(listGroup_SelectionChanged);
            listGroup.Items.Clear();
            foreach (string str in dicGroupSignal.Keys)
            {
                if (dicGroupSignal[str].Count == 0)
                {
                    continue;
                }
                List<Signal> lstSerial = dicGroupSignal[str].FindAll(F => F.IsTimeSerial() || F.IsStatSerial());
                if (lstSerial != null && lstSerial.Count != 0)
                {
                    listGroup.Items.Add(str);
                }
            }
            listGroup.SelectionChanged += new SelectionChangedEventHandler(listGroup_SelectionChanged);
            if (listGroup.Items.Count > 0)
            {
                listGroup.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Decides per group whether it appears. The FRF group needs a type-26 signal and the swept
        /// group a type-34 signal. The FFT and SRS groups appear whenever they are non-empty. Any
        /// other group needs a time series.
        /// </summary>
        public void InitUFFSignalOfEveryGroup()
        {
            listGroup.SelectionChanged -= new SelectionChangedEventHandler(listGroup_SelectionChanged);
            listGroup.Items.Clear();
            foreach (string str in dicGroupSignal.Keys)
            {
                List<Signal> lstSignal = dicGroupSignal[str];
                if (lstSignal.Count == 0)
                {
                    continue;
                }
                bool bShow;
                if (str == FRF_GROUP)
                {
                    bShow = lstSignal.Any(s => s.GetSignalType() == 26);
                }
                else if (str == SWEPT_GROUP)
                {
                    bShow = lstSignal.Any(s => s.GetSignalType() == 34);
                }
                else if (str == FFT_GROUP || str == SRS_GROUP)
                {
                    bShow = true;
                }
                else
                {
                    List<Signal> lstTimeSerial = lstSignal.FindAll(F => F.IsTimeSerial());
                    bShow = lstTimeSerial != null && lstTimeSerial.Count != 0;
                }
                if (bShow)
                {
                    listGroup.Items.Add(str);
                }
            }
            listGroup.SelectionChanged += new SelectionChangedEventHandler(listGroup_SelectionChanged);
            if (listGroup.Items.Count > 0)
            {
                listGroup.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Lists every non-empty group and selects the previously selected group if it is still
        /// present, otherwise the first. A null m_SelectGroupName is not contained, so index 0 is
        /// used.
        /// </summary>
        public void InitSignalGroupList()
        {
            listGroup.SelectionChanged -= new SelectionChangedEventHandler(listGroup_SelectionChanged);
            listGroup.Items.Clear();
            foreach (string str in dicGroupSignal.Keys)
            {
                if (dicGroupSignal[str].Count != 0)
                {
                    listGroup.Items.Add(str);
                }
            }
            listGroup.SelectionChanged += new SelectionChangedEventHandler(listGroup_SelectionChanged);
            if (listGroup.Items.Count > 0)
            {
                int selectIndex = 0;
                if (listGroup.Items.Contains(m_SelectGroupName))
                {
                    selectIndex = listGroup.Items.IndexOf(m_SelectGroupName);
                }
                listGroup.SelectedIndex = selectIndex;
            }
        }

        /// <summary>
        /// Returns the signals of every box in listSignal, checked or not. The "all" box has no
        /// Signal tag and is skipped. ResetStatGrid uses this list to decide which statistic
        /// options apply to the group as a whole.
        /// </summary>
        private List<Signal> GetCurrentGroupSignals()
        {
            List<Signal> lstSignal = new List<Signal>();
            if (listSignal != null)
            {
                foreach (FrameworkElement item in listSignal.Items)
                {
                    if (item.Tag is Signal)
                    {
                        lstSignal.Add(item.Tag as Signal);
                    }
                }
            }
            return lstSignal;
        }

        /// <summary>
        /// Group names come from localized text lookups made when the view is constructed. Keys in
        /// dicGroupSignal are compared with these fields by plain string equality, so the matches
        /// depend on GetGroupAlgName returning the same text.
        /// </summary>
        public string ANALOG_GROUP = ObdeVio.MultiLanguage.GetText(1729);
        public string SPEED_GROUP = ObdeVio.MultiLanguage.GetText(1730);
        public readonly string OutData_Group = ObdeVio.MultiLanguage.GetText(1813);
        public readonly string VIRCHN_GROUP = ObdeVio.MultiLanguage.GetText(1731);
        public string INTEGRAL_GROUP = ObdeVio.MultiLanguage.GetText(1732);
        public string DIFFERENTIAL_GROUP = ObdeVio.MultiLanguage.GetText(1733);
        public string YBH_GROUP = ObdeVio.MultiLanguage.GetText(1734);
        public string FFT_GROUP = ObdeVio.MultiLanguage.GetText(1735);
        public string OCTAVE_GROUP = ObdeVio.MultiLanguage.GetText(1736);
        public string DENSITY_GROUP = ObdeVio.MultiLanguage.GetText(1737);
        public string RAINFLOW_GROUP = ObdeVio.MultiLanguage.GetText(1738);
        public string FILTER_GROUP = ObdeVio.MultiLanguage.GetText(1739);
        public string STAT_GROUP = ObdeVio.MultiLanguage.GetText(1740);
        public string CORRELATION_GROUP = ObdeVio.MultiLanguage.GetText(1741);
        public string CEPSTRUM_GROUP = ObdeVio.MultiLanguage.GetText(1742);
        public string TUNNEL_GROUP = ObdeVio.MultiLanguage.GetText(1743);
        public string SWEPT_GROUP = ObdeVio.MultiLanguage.GetText(1744);
        public string FRF_GROUP = ObdeVio.MultiLanguage.GetText(1745);
        public string CABLE_GROUP = ObdeVio.MultiLanguage.GetText(1746);
        public string MATERIAL_GROUP = ObdeVio.MultiLanguage.GetText(1747);
        public string GRS_GROUP = ObdeVio.MultiLanguage.GetText(1748);
        public string CAN_GROUP = ObdeVio.MultiLanguage.GetText(1749);
        public string SIGNALSOURCE_GROUP = ObdeVio.MultiLanguage.GetText(1750);
        public string VIDEO_GROUP = ObdeVio.MultiLanguage.GetText(1751);
        public string AUDIO_GROUP = ObdeVio.MultiLanguage.GetText(1752);
        public string RUNW_GROUP = ObdeVio.MultiLanguage.GetText(1753);
        public string RUNAMAX_GROUP = ObdeVio.MultiLanguage.GetText(1754);
        public string RUNAW_GROUP = ObdeVio.MultiLanguage.GetText(1755);
        public string SRS_GROUP = ObdeVio.MultiLanguage.GetText(1774);
        /// <summary>
        /// Caption of the "all" checkbox. SetCkAllStatus and SetFirstCheckedSignalToChart also use
        /// it to tell that box apart from signal boxes.
        /// </summary>
        string ALL = ObdeVio.MultiLanguage.GetText(1756);
        /// <summary>
        /// Group name to displayed signals, rebuilt by FillListViewData and read by every
        /// group-listing and filtering method.
        /// </summary>
        private Dictionary<string, List<Signal>> dicGroupSignal = new Dictionary<string, List<Signal>>();
        /// <summary>
        /// Checked signals from all groups. It survives group changes, so returning to a group
        /// restores its checks. It is not saved to disk.
        /// </summary>
        private List<Signal> checkSiganls = new List<Signal>();
        /// <summary>
        /// Gates SetFirstCheckedSignalToChart so that its chart setup runs only on the first signal
        /// load.
        /// </summary>
        private bool isFirstSetFirstCheckedSignalToChart = true;

        /// <summary>
        /// The handler is detached while the measures are refilled, so clearing and reselecting the
        /// combo does not reload signals for the previous m_SelectGroupName.
        /// listGroup_SelectionChanged loads the new group's signals itself afterwards.
        /// </summary>
        private void FillMeasureTypeComboBox( string groupName )
        {
            cmbMeasureType.SelectionChanged -= new SelectionChangedEventHandler(cmbMeasureType_SelectionChanged);
            FillMeasureType( groupName );
            cmbMeasureType.SelectionChanged += new SelectionChangedEventHandler(cmbMeasureType_SelectionChanged);
        }

        /// <summary>
        /// Rebuilds the combo items: the "all" entry first, then one entry per distinct measure
        /// type of the group's filtered signals, in first-seen order. It selects the entry whose
        /// type equals the last used type, otherwise the first entry, whose type is then stored as
        /// the last used. For example, measure types 2, 5, 2 give entries [all, 2, 5]; a last type
        /// of 5 selects 5, while a last type of 7 selects "all" and stores its type.
        /// </summary>
        private void FillMeasureType( string groupName )
        {
            m_WpfMeasures.Clear();
            WpfMeasure wpfMeasureAll = WpfMeasure.GetAllSelectMeasure();
            m_WpfMeasures.Add( wpfMeasureAll );
            List<Signal> lstSiganl = GetSignalList( groupName );
            if( lstSiganl.Count > 0 )
            {
                List<int> lstMeasureType = new List<int>();
                foreach( Signal siganl in lstSiganl )
                {
                    int measureType = siganl.GetMeasureType();
                    if( lstMeasureType.Contains( measureType ) == false )
                    {
                        lstMeasureType.Add( measureType );
                    }
                }
                foreach( int measureType in lstMeasureType )
                {
                    WpfMeasure wpfMeasure = new WpfMeasure( measureType );
                    m_WpfMeasures.Add( wpfMeasure );
                }
            }
            WpfMeasure tmpWpfMeasure = null;
            foreach( WpfMeasure wpfMeasure in m_WpfMeasures )
            {
                if( wpfMeasure.MeasureType == m_ExportParam.m_LastMeasureType )
                {
                    tmpWpfMeasure = wpfMeasure;
                    break;
                }
            }
            if( tmpWpfMeasure == null )
            {
                tmpWpfMeasure = m_WpfMeasures[0];
                m_ExportParam.m_LastMeasureType = tmpWpfMeasure.MeasureType;
            }
            cmbMeasureType.SelectedItem = tmpWpfMeasure;	
        }

        /// <summary>
        /// Returns -1 when nothing is selected, which GetSignalList treats as no measure-type
        /// filter.
        /// </summary>
        private int GetSelectMeasureType()
        {
            if( cmbMeasureType.SelectedItem == null )
            {
                return -1;
            }
            WpfMeasure wpfMeasure = cmbMeasureType.SelectedItem as WpfMeasure;
            return wpfMeasure.MeasureType;
        }

        /// <summary>
        /// Records the chosen measure type so later group changes reselect it, then reloads the
        /// boxes for the current group.
        /// </summary>
        private void cmbMeasureType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbMeasureType.SelectedItem != null)
            {
                WpfMeasure wpfMeasure = cmbMeasureType.SelectedItem as WpfMeasure;
                m_ExportParam.m_LastMeasureType = wpfMeasure.MeasureType;
            }
            InitLoadSignal(m_SelectGroupName);
        }

        /// <summary>
        /// The first read creates the cursor/time view, adds it to root at row 0, column 0,
        /// spanning 3 columns, and caches it. ReFreshUI, GetExportCondition for output 6,
        /// GetExportSignal for output 6, and Dispose all read it.
        /// </summary>
        CyteTroView m_CyteTroView
        {
            get
            {
                if( _CyteTroView == null )
                {
                    _CyteTroView = new CyteTroView();
                    root.Children.Add( _CyteTroView );
                    _CyteTroView.SetValue(Grid.RowProperty, 0);
                    _CyteTroView.SetValue(Grid.ColumnProperty, 0);
                    _CyteTroView.SetValue(Grid.ColumnSpanProperty, 3);
                }
                return _CyteTroView;
            }
        }
        /// <summary>
        /// Name of the combined data-type-0 group built in FillListViewData;
        /// InitSignalGroupListBySignalType leaves it out.
        /// </summary>
        string m_SpecialGroupName;
        /// <summary>
        /// Checkbox style looked up in Init and applied to the boxes InitLoadSignal creates.
        /// </summary>
        private Style DHNoAccessKeyCheckBox;
        /// <summary>
        /// Subscribes the option controls to handlers that write into m_ExportParam. It must stay
        /// paired with RemoveEvents. InitUI calls RemoveEvents first and this method last, so the
        /// UI can be loaded from parameters repeatedly without double subscriptions or write-backs.
        /// Removing a delegate created anew from the same method and target works because delegates
        /// compare equal by method and target.
        /// </summary>
        void AddEvents()
        {
            // Checked and Unchecked bubble from the time radio buttons inside this grid.
            // CheckBox.CheckedEvent is the ToggleButton event that radio buttons also raise, so
            // one grid-level handler covers all of them.
            timeTypeGrid1.AddHandler( CheckBox.CheckedEvent, new RoutedEventHandler( rbSaveTimeType_Checked ) );
            timeTypeGrid1.AddHandler( CheckBox.UncheckedEvent, new RoutedEventHandler( rbSaveTimeType_Checked ) );
            rbAllData.Click += new RoutedEventHandler(rbAllData_Click);
            rbPartData.Click += new RoutedEventHandler(rbAllData_Click );
            cbChnNumber.Click += new RoutedEventHandler(cbChnNumber_Click);
            cbDetail.Click += new RoutedEventHandler(cbChnNumber_Click);
            cbSpace.Click += new RoutedEventHandler(cbSpace_Click);
            cbOnlyData.Click += new RoutedEventHandler(cbOnlyData_Click);
            cbSampleFreq.Click += new RoutedEventHandler(cbChnNumber_Click);
            cbSampleDate.Click += new RoutedEventHandler(cbChnNumber_Click);
            rbSaveEach.Checked += new RoutedEventHandler(rbSaveCheckedChanged);
            rbSaveInOne.Checked += new RoutedEventHandler(rbSaveCheckedChanged);
            rbSaveEach.Unchecked += new RoutedEventHandler(rbSaveCheckedChanged);
            rbSaveInOne.Unchecked += new RoutedEventHandler(rbSaveCheckedChanged);
            // One bubbling Click handler on rootStat serves all statistic checkboxes; statCb_Click
            // tells them apart by OriginalSource.
            rootStat.AddHandler( CheckBox.ClickEvent, new RoutedEventHandler( statCb_Click ));
            txtChouPoint.TextChanged += new TextChangedEventHandler(txtChouPoint_TextChanged);
            digitsCombo.SelectionChanged += new SelectionChangedEventHandler(digitsCombo_SelectionChanged);
            txtBlockStartTime.ValueChanged += new RoutedEventHandler(txtBlockStartTime_ValueChanged);
            txtBlockEndTime.ValueChanged += new RoutedEventHandler(txtBlockEndTime_ValueChanged);
            cbOutPutSourceData.Click += new RoutedEventHandler(cbOutPutSourceData_Click); 
            cbHorizon.Click += new RoutedEventHandler(cbHorizon_Click);
            m_ExportParam.CreateExportDirChanged += new Action( m_ExportParam_CreateExportDirChanged );
            cbSaveMark.Click += new RoutedEventHandler(cbSaveMark_Click);
        }
        void RemoveEvents()
        {
            timeTypeGrid1.RemoveHandler( CheckBox.CheckedEvent, new RoutedEventHandler( rbSaveTimeType_Checked ) );
            timeTypeGrid1.RemoveHandler( CheckBox.UncheckedEvent, new RoutedEventHandler( rbSaveTimeType_Checked ) );
            rbAllData.Click -= new RoutedEventHandler(rbAllData_Click);
            rbPartData.Click -= new RoutedEventHandler(rbAllData_Click);
            cbChnNumber.Click -= new RoutedEventHandler(cbChnNumber_Click);
            cbDetail.Click -= new RoutedEventHandler(cbChnNumber_Click);
            cbSpace.Click -= new RoutedEventHandler(cbSpace_Click);
            cbOnlyData.Click -= new RoutedEventHandler(cbOnlyData_Click);
            cbSampleFreq.Click -= new RoutedEventHandler(cbChnNumber_Click);
            cbSampleDate.Click -= new RoutedEventHandler(cbChnNumber_Click);
            rbSaveEach.Checked -= new RoutedEventHandler(rbSaveCheckedChanged);
            rbSaveInOne.Checked -= new RoutedEventHandler(rbSaveCheckedChanged);
            rbSaveEach.Unchecked -= new RoutedEventHandler(rbSaveCheckedChanged);
            rbSaveInOne.Unchecked -= new RoutedEventHandler(rbSaveCheckedChanged);
            rootStat.RemoveHandler( CheckBox.ClickEvent, new RoutedEventHandler( statCb_Click ));
            txtChouPoint.TextChanged -= new TextChangedEventHandler(txtChouPoint_TextChanged);
            digitsCombo.SelectionChanged -= new SelectionChangedEventHandler(digitsCombo_SelectionChanged);
            txtBlockStartTime.ValueChanged -= new RoutedEventHandler(txtBlockStartTime_ValueChanged);
            txtBlockEndTime.ValueChanged -= new RoutedEventHandler(txtBlockEndTime_ValueChanged);
            cbOutPutSourceData.Click -= new RoutedEventHandler(cbOutPutSourceData_Click );
            cbHorizon.Click -= new RoutedEventHandler(cbHorizon_Click);
            m_ExportParam.CreateExportDirChanged -= new Action( m_ExportParam_CreateExportDirChanged );
            cbSaveMark.Click -= new RoutedEventHandler(cbSaveMark_Click);
        }

        /// <summary>
        /// Points the folder tree at the default export directory whenever the parameter object
        /// reports a change to its export directory.
        /// </summary>
        void m_ExportParam_CreateExportDirChanged()
        {
            leftTreeView.SetFileShowTreeView( m_ExportParam.DefaultExportDir );
        }

        /// <summary>
        /// Writes the horizontal-export choice straight into the parameters. IsShowHorizonExport
        /// clears it again when the option is hidden.
        /// </summary>
        private void cbHorizon_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.m_IsHorizionExport = cbHorizon.IsChecked.Value;
        }

        private void cbSaveMark_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.m_IsSaveMark = cbSaveMark.IsChecked.Value;
        }

        /// <summary>
        /// Unlike the horizontal option, this value is not reset when IsShowSaveSourceData hides
        /// its panel.
        /// </summary>
        private void cbOutPutSourceData_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.m_IsOutPutSourceData = cbOutPutSourceData.IsChecked.Value;
        }
        /// <summary>
        /// Commits the block-data range only when start &gt;= 0, end &gt; 0 and end &gt; start. For
        /// example, start 1.5 and end 1.0 store nothing, so the parameters keep their earlier range
        /// while the boxes show the new values. Start 0 and end 2.5 are stored.
        /// </summary>
        void SetBlockDataStartEndTime()
        {
            double startTime = txtBlockStartTime.Value;
            double endTime = txtBlockEndTime.Value;
            if (startTime >= 0 && endTime > 0)
            {
                if (endTime > startTime)
                {
                    txtBlockStartTime.ValueChanged -= new RoutedEventHandler(txtBlockStartTime_ValueChanged);
                    txtBlockEndTime.ValueChanged -= new RoutedEventHandler(txtBlockEndTime_ValueChanged);

                    m_ExportParam.m_BlockDataStartTime = startTime;
                    m_ExportParam.m_BlockDataEndTime = endTime;

                    txtBlockStartTime.ValueChanged += new RoutedEventHandler(txtBlockStartTime_ValueChanged);
                    txtBlockEndTime.ValueChanged += new RoutedEventHandler(txtBlockEndTime_ValueChanged);
                }
            }
        }

        void txtBlockStartTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            SetBlockDataStartEndTime();
        }

        void txtBlockEndTime_ValueChanged(object sender, RoutedEventArgs e)
        {
            SetBlockDataStartEndTime();
        }
        /// <summary>
        /// Reacts to a new group: it refills the measure types, then the signal boxes, and records
        /// the group. It then decides which time options apply, forces whole-data export for
        /// statistical groups, sets the save-mark and CAN options, and refreshes the dependent
        /// option visibilities. The later blocks override earlier ones, so their order matters.
        /// </summary>
        void listGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string groupName = (sender as ListBox).SelectedValue as string;
            // Must run before InitLoadSignal, which filters by the measure type this call selects.
            FillMeasureTypeComboBox( groupName );
            
            if (groupName != null)
            {
                InitLoadSignal(groupName);
                // Stored after the load, before the part-data calls below, because
                // ResetBlockDataSelctAreaPanel reads m_SelectGroupName. A null group leaves the
                // previous name in place.
                m_SelectGroupName = groupName;
            }
            else
            {
                listSignal.Items.Clear();
            }

            //相关、倍频程、幅值图这些都是统计参数只导出当前块
            if (groupName != null)
            {
                // For these groups every time button is hidden, since ShowHideTime(false, false)
                // also hides the absolute one. Whole-data export is forced, and part data is
                // hidden and unchecked. Setting rbAbsolute in code raises Checked, which
                // rbSaveTimeType_Checked picks up once AddEvents has run; IsGPSTime is written
                // afterwards so it ends false. Setting rbAllData in code raises no Click, so
                // rbAllData_Click does not run from here.
                if (groupName.Equals(DENSITY_GROUP) || groupName.Equals(RAINFLOW_GROUP) || groupName.Equals(OCTAVE_GROUP) || groupName.Equals(CORRELATION_GROUP) || groupName.Equals(CEPSTRUM_GROUP)
                    || groupName.Equals(TUNNEL_GROUP) || groupName.Equals(FRF_GROUP) || groupName.Equals(CABLE_GROUP) || groupName.Equals(MATERIAL_GROUP))
                {
                    ShowHideTime(false, false);
                    rbAllData.IsChecked = true;
                    SetPartDataVisibility(false);
                    SetPartDataChecked(false);
                    rbAbsolute.IsChecked = true;
                    m_ExportParam.IsGPSTime = false;
                }
                else if (groupName.Equals(GRS_GROUP))
                {
                    ShowHideTime(false, true);  //gps也保存，gps时间临时当做绝对时间

                    rbAllData.IsChecked = true;
                    SetPartDataVisibility(false);
                    SetPartDataChecked(false);
                    rbAbsolute.IsChecked = true;
                    m_ExportParam.IsGPSTime = false;
                }
                else
                {
                    // Other groups show the no-time, relative and absolute buttons. The GPS button
                    // depends on IsExistGPSTime, which reports the ExistGPS value of the last
                    // signal that has one.
                    ShowHideTime(true, IsExistGPSTime(groupName));   //文本与DB数据导出保存相对时间
                    SetPartDataVisibility(true);
                    m_ExportParam.IsGPSTime = false;
                }
            }
            if (groupName != null)
            {
                // Remembered for IsShowOrNotCANSplitTime, which runs at the end of this handler
                // and again when the save mode changes.
                m_IsCanGroup = groupName.Equals(CAN_GROUP);
            }
            else
            {
                m_IsCanGroup = false;
            }

            //对比值都是统计参数只导出当前块
            if (groupName != null)
            {
                // The FFT group also passed the general branch above, so this block overrides it.
                // It hides the time buttons, the part-data button and the block range panel, and
                // checks whole data.
                if (groupName.Equals( FFT_GROUP))
                {
                    ShowHideTime(false, false);
                    rbPartData.Visibility = Visibility.Collapsed;
                    blockDataSelctAreaPanel.Visibility = Visibility.Collapsed;
                    rbAllData.IsChecked = true;
                   
                }
            }
            // Runs after the group-specific blocks, so for output types 1 and 10 the time buttons
            // are hidden whatever the group.
            if (m_ExportParam.OutputType == 1 || m_ExportParam.OutputType == 10)
            {
                //时间历程文件多通道不显示时间
                ShowHideTime(false, false);
            }
            {
                // Only the analog group shows the save-mark option. ReFreshUI also sets this
                // visibility by output type, and whichever runs last decides.
                if (groupName == ANALOG_GROUP)
                {
                    cbSaveMark.Visibility = Visibility.Visible;
                }
                else
                {
                    cbSaveMark.Visibility = Visibility.Collapsed;
                }
            }
            // ResetStatGrid must follow InitLoadSignal because it reads the new boxes through
            // GetCurrentGroupSignals.
            IsShowSpace();
            IsShowSaveInOneFile();
            IsShowOnlyData();
            ResetStatGrid();
            IsShowOrNotCANSplitTime();
        }

        /// <summary>
        /// The horizontal option is offered for output types 0 and 2. When it is hidden, both the
        /// box and the parameter are cleared, so a stale choice does not carry into another output
        /// type.
        /// </summary>
        void IsShowHorizonExport()
        {
            cbHorizon.Visibility = Visibility.Collapsed;
            if (m_ExportParam.OutputType == 2 || m_ExportParam.OutputType == 0)
            {
                cbHorizon.Visibility = Visibility.Visible;
            }
            if (cbHorizon.Visibility == Visibility.Collapsed)
            {
                m_ExportParam.m_IsHorizionExport = false;
                cbHorizon.IsChecked = false;
            }
        }

        void IsShowSaveSourceData()
        {
            sourceDataPanel.Visibility = Visibility.Collapsed;
            if (m_ExportParam.OutputType == 2 || m_ExportParam.OutputType == 0)
            {
                sourceDataPanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The block range panel shows only when part data is checked, the part-data button is
        /// visible, and the selected group is FFT, swept or SRS. m_IsConsiderBlockDataTime follows
        /// the panel, so absolute times include the block start only when the user can edit the
        /// range.
        /// </summary>
        void ResetBlockDataSelctAreaPanel()
        {
            bool isSelectPartData = rbPartData.IsChecked.Value;
            Visibility partDataPanelVisibility = rbPartData.Visibility;

            Visibility blockDataSelctAreaPanelVisibility = Visibility.Collapsed;
            if (isSelectPartData && partDataPanelVisibility == Visibility.Visible)
            {
                if (m_SelectGroupName == FFT_GROUP || m_SelectGroupName == SWEPT_GROUP || m_SelectGroupName == SRS_GROUP)
                {
                    blockDataSelctAreaPanelVisibility = Visibility.Visible;
                }
            }
            if (blockDataSelctAreaPanelVisibility == Visibility.Visible)
            {
                // 数据保存时的绝对时间需考虑块起始时间
                m_ExportParam.m_IsConsiderBlockDataTime = true;
            }
            else
            {
                // 数据保存时的绝对时间不需考虑块起始时间
                m_ExportParam.m_IsConsiderBlockDataTime = false;
            }
            blockDataSelctAreaPanel.Visibility = blockDataSelctAreaPanelVisibility;
        }

        void SetPartDataChecked(bool isCheck)
        {
            rbPartData.IsChecked = isCheck;
            //rbPartData控件的数据变化的触发事件并不一定会执行，所以需要在此添加相关处理
            ResetBlockDataSelctAreaPanel();
        }

        void SetPartDataVisibility(bool isVisible)
        {
            rbPartData.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            //rbPartData控件的数据变化的触发事件并不一定会执行，所以需要在此添加相关处理
            ResetBlockDataSelctAreaPanel();
        }

        /// <summary>
        /// True for an empty list or when every signal has the first one's data type. For example,
        /// data types [0, 0, 1] give false at index 2.
        /// </summary>
        private static bool IsSameDataType(List<Signal> lstSignal)
        {
            if (lstSignal.Count == 0)
            {
                return true;
            }
            bool bSame = true;
            int firstType = lstSignal[0].GetDataType();
            for (int i = 1; i < lstSignal.Count; i++)
            {
                if (lstSignal[i].GetDataType() != firstType)
                {
                    bSame = false;
                    break;
                }
            }
            return bSame;
        }

        /// <summary>
        /// Unlike the list overload, an empty group gives false, so empty groups never feed the
        /// combined group in FillListViewData. The group must be a dictionary key, since the
        /// indexer throws for a missing one.
        /// </summary>
        bool IsSameDataType(string groupName, int dataType)
        {
            List<Signal> lstSignal = dicGroupSignal[groupName];
            if (lstSignal.Count == 0)
            {
                return false;
            }
            return IsSameDataType(lstSignal) && lstSignal[0].GetDataType() == dataType;
        }

        /// <summary>
        /// Shows the channel-number, detail, sample-frequency and sample-date boxes for outputs 0,
        /// 2, 3 and 6, and hides them for 1, 7 and 10. Outputs 4, 5, 9 and any other value leave
        /// them as they are.
        /// </summary>
        void IsShowChnName()
        {
            switch (m_ExportParam.OutputType)
            {
                case 0:
                    {
                        #region 生成Excel
                        ShowHideChnNumber(true);
                        #endregion
                        break;
                    }
                case 1:
                    {
                        #region 生成文本文件
                        ShowHideChnNumber(false);
                        #endregion
                        break;
                    }
                case 2:
                    {
                        #region 保存到数据库中
                        ShowHideChnNumber(true);
                        #endregion
                        break;
                    }
                case 3:
                    {
                        ShowHideChnNumber(true);
                        break;
                    }
                case 4:
                    {
                        break;
                    }
                case 5:
                    {
                        break;
                    }
                case 6:
                    {
                        #region 保存为工程文件
                        ShowHideChnNumber(true);
                        #endregion
                        break;
                    }
                case 7:
                    {
                        #region 保存msgInfo.txt
                        ShowHideChnNumber(false);
                        #endregion
                        break;
                    }
                case 9:
                    {
                        break;
                    }
                case 10: //UFF时间历程文件
                    {
                        #region UFF时间历程文件
                        ShowHideChnNumber(false);
                        #endregion
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Selecting a row, as opposed to ticking it, previews that row's signal. The "all" row
        /// carries no Signal and is ignored.
        /// </summary>
        void listSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CheckBox cb = listSignal.SelectedItem as CheckBox;
            Signal siganl = null;
            if (cb != null)
            {
                siganl = cb.Tag as Signal;
            }

            if (siganl == null)
            {
                return;
            }
            ShowSignal(siganl);
        }

        /// <summary>
        /// Items come from lstDigitals as boxed ints, so the cast unboxes directly. The parameter
        /// is written only when the value actually changes.
        /// </summary>
        void digitsCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.SelectedIndex == -1)
            {
                return;
            }
            int count = (int)cb.SelectedItem;
            if (m_ExportParam.DigitalCount == count)
            {
                return;
            }
            m_ExportParam.DigitalCount = count;
        }

        /// <summary>
        /// Skips the write while the binding validation set up in InitUI reports errors. Otherwise
        /// the text is converted with Convert.ToInt32, so that validation is what keeps bad text
        /// away from the conversion.
        /// </summary>
        void txtChouPoint_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }
            m_ExportParam.ChouDianCount = Convert.ToInt32((sender as TextBox).Text);
        }
        
    

        /// <summary>
        /// Subscribed to Checked and Unchecked on both radio buttons, so one switch runs it more
        /// than once. Each run reads rbSaveInOne, so the final state is consistent. The statistic
        /// and CAN options depend on the save mode and are recomputed here.
        /// </summary>
        void rbSaveCheckedChanged(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsSaveInOneFile = rbSaveInOne.IsChecked.Value;
            ResetStatGrid();
            SetChouDianCountAndChouDianDianAveVisiblity();
            IsShowOrNotCANSplitTime();
        }

        /// <summary>
        /// Copies all the radio states into the parameters on each event. IsSaveTime is reset to
        /// true on every event and set from rbNoTime only when the event came from rbNoTime while
        /// it is visible. For example, moving from "no time" to "relative" raises Unchecked on
        /// rbNoTime, giving true, and Checked on rbRelative, also giving true.
        /// </summary>
        void rbSaveTimeType_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = e.OriginalSource as RadioButton;
            m_ExportParam.IsRelativeTime = rbRelative.IsChecked.Value;
            
            m_ExportParam.IsGPSTime = rbGPS.IsChecked.Value;
            m_ExportParam.IsComputerTime = rbCom.IsChecked.Value;

            m_ExportParam.IsSaveTime = true;
            if (rb == rbNoTime && rb.Visibility == Visibility.Visible)
            {
                m_ExportParam.IsSaveTime = !rb.IsChecked.Value;
            }
        }

        /// <summary>
        /// Four boxes share this handler and are told apart by their Tag: 0 sets channel number, 1
        /// detail, 2 sample frequency and 3 sample date. Any other tag changes nothing.
        /// </summary>
        void cbChnNumber_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            int tag = ExtFun.ToInt(cb.Tag.ToString());
            switch (tag)
            {
                case 0:
                    {
                        m_ExportParam.IsSaveChannelNumber = cb.IsChecked.Value;
                        break;
                    }
                case 1:
                    {
                        m_ExportParam.IsSaveDetail = cb.IsChecked.Value;
                        break;
                    }
                case 2:
                    {
                        m_ExportParam.IsSaveSampleFreq = cb.IsChecked.Value;
                        break;
                    }
                case 3:
                    {
                        m_ExportParam.IsSaveSampleDate = cb.IsChecked.Value;
                        break;
                    }
                default:
                    break;
            }
        }

        void cbSpace_Click(object sender, RoutedEventArgs e)
        {
            bool isChecked = ( sender as CheckBox ).IsChecked.Value;
            if( isChecked )
            {
                m_ExportParam.IsTrigExistBlankLine = true;
            }
            else
            {
                m_ExportParam.IsTrigExistBlankLine = false;
            }
        }

        void cbOnlyData_Click(object sender, RoutedEventArgs e)
        {
            bool isChecked = (sender as CheckBox).IsChecked.Value;
            if (isChecked)
            {
                m_ExportParam.IsOnlyData = true;
            }
            else
            {
                m_ExportParam.IsOnlyData = false;
            }
        }
        /// <summary>
        /// Both the whole-data and part-data buttons use this handler. It always reads rbAllData,
        /// so the result is the same whichever button was clicked, and part data becomes its
        /// opposite.
        /// </summary>
        void rbAllData_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsSaveAllData = rbAllData.IsChecked.Value;
            SetPartDataChecked(!m_ExportParam.IsSaveAllData);
        }

        /// <summary>
        /// Returns as soon as a group is selected. The preview's top view is set to 30 units only
        /// when no group is selected.
        /// </summary>
        void IsShowNavigation()
        {
            string groupName = listGroup.SelectedValue as string;
            if (groupName != null)
            {
                return;
            }

            dhDataPreview.SetTopViewHeight(new GridLength(30));
        }

        /// <summary>
        /// Decides whether "save in one file" is offered for the checked signals. It is hidden for
        /// the tunnel group, for outputs 7 and 10, when any checked signal is type 51, when data
        /// types or parameters differ, or when no group is selected. With nothing checked, both
        /// sameness tests return true and the option is shown. Hiding it also switches to saving
        /// each file separately.
        /// </summary>
        void IsShowSaveInOneFile()
        {
            List<Signal> lstSignal = GetExportSignal();
            if (listGroup.SelectedValue != null)
            {
                string groupName = listGroup.SelectedValue as string;
                if (groupName == TUNNEL_GROUP)
                {
                    HideSaveInOneFile(true);
                    return;
                }
                if (m_ExportParam.OutputType == 7 || m_ExportParam.OutputType == 10)
                {
                    HideSaveInOneFile(true);
                    return;
                }
                bool isContainUFF = false;
                foreach (Signal siganl in lstSignal)
                {
                    if (siganl.GetSignalType() == 51)
                    {
                        isContainUFF = true;
                        break;
                    }
                }
                if (isContainUFF)
                {
                    HideSaveInOneFile(true);
                    return;
                }

                if (IsSameDataType(lstSignal) && IsSameParams(lstSignal))
                {
                    HideSaveInOneFile(false);
                }
                else
                {
                    HideSaveInOneFile(true);
                }
            }
            else
            {
                HideSaveInOneFile(true);
            }
        }

        /// <summary>
        /// Decides whether the signals share enough parameters to go into one file, using rules
        /// chosen by the first signal's type. A list of 0 or 1 signals passes. Type 15 fails with
        /// two or more, and type 30 passes. The block-size group fails if any analysis block size
        /// differs; its loop does not stop early but gives the same answer. Types 26 and 27 accept
        /// each other. Types 25, 28 and 29 need identical types.
        /// </summary>
        private bool IsSameParams(List<Signal> lstSignal)
        {
            bool b = true;
            if (lstSignal.Count <= 1)
            {
                return true;
            }
            int firstType = lstSignal[0].GetSignalType();
            switch (firstType)
            {
                case 11:
                case 12:
                case 17:
                case 18:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 135:
                    {
                        for (int index = 1; index < lstSignal.Count; index++)
                        {
                            if (lstSignal[index].GetAnalysisBlockSize() != lstSignal[0].GetAnalysisBlockSize())
                            {
                                b = false;
                            }
                        }
                        break;
                    }
                case 15:
                    {
                        b = false;
                        break;
                    }
                case 30:
                    {
                        b = true;
                        break;
                    }
                case 26:
                    {
                        for (int index = 1; index < lstSignal.Count; index++)
                        {
                            int signalType = lstSignal[index].GetSignalType();
                            if (signalType != firstType && signalType != 27)
                            {
                                b = false;
                                break;
                            }
                        }
                        break;
                    }
                case 27:
                    {
                        for (int index = 1; index < lstSignal.Count; index++)
                        {
                            int signalType = lstSignal[index].GetSignalType();
                            if (signalType != firstType && signalType != 26)
                            {
                                b = false;
                                break;
                            }
                        }
                        break;
                    }
                case 25:
                case 28:
                case 29:
                    {
                        for (int index = 1; index < lstSignal.Count; index++)
                        {
                            if (lstSignal[index].GetSignalType() != firstType)
                            {
                                b = false;
                                break;
                            }
                        }
                        break;
                    }
                // Swept parameters of the first signal are compared only with later type-34
                // signals; signals of other types are skipped. Frequencies and speed are compared
                // as floats, and type, direction and line count as ints, after converting their
                // string forms.
                case 34:
                    {
                        object paramObj1;
                        object paramObj2;
                        object paramObj3;
                        object paramObj4;
                        object paramObj5;
                        object paramObj6;

                        lstSignal[0].GetParamValue("SaoMinFreq", null, out paramObj1);
                        lstSignal[0].GetParamValue("SaoMaxFreq", null, out paramObj2);
                        lstSignal[0].GetParamValue("SweptType", null, out paramObj3);
                        lstSignal[0].GetParamValue("SweptDirection", null, out paramObj4);
                        lstSignal[0].GetParamValue("SweptRapidity", null, out paramObj5);
                        lstSignal[0].GetParamValue("SpectrumLines", null, out paramObj6);

                        for (int index = 1; index < lstSignal.Count; index++)
                        {
                            if (lstSignal[index].GetSignalType() == 34)
                            {
                                object val1;
                                object val2;
                                object val3;
                                object val4;
                                object val5;
                                object val6;

                                lstSignal[index].GetParamValue("SaoMinFreq", null, out val1);
                                lstSignal[index].GetParamValue("SaoMaxFreq", null, out val2);
                                lstSignal[index].GetParamValue("SweptType", null, out val3);
                                lstSignal[index].GetParamValue("SweptDirection", null, out val4);
                                lstSignal[index].GetParamValue("SweptRapidity", null, out val5);
                                lstSignal[index].GetParamValue("SpectrumLines", null, out val6);


                                if (ExtFun.ToFloat(paramObj1.ToString()) != ExtFun.ToFloat(val1.ToString()) ||
                                    ExtFun.ToFloat(paramObj2.ToString()) != ExtFun.ToFloat(val2.ToString()) ||
                                    ExtFun.ToInt(paramObj3.ToString()) != ExtFun.ToInt(val3.ToString()) ||
                                    ExtFun.ToInt(paramObj4.ToString()) != ExtFun.ToInt(val4.ToString()) ||
                                    ExtFun.ToFloat(paramObj5.ToString()) != ExtFun.ToFloat(val5.ToString()) ||
                                    ExtFun.ToInt(paramObj6.ToString()) != ExtFun.ToInt(val6.ToString()))
                                {
                                    b = false;
                                    break;
                                }
                            }
                        }
                    }
                    break;

                default:
                    {
                        // Octave signals must match the first one's weighting and start position,
                        // and a later signal lacking either value fails. If the first signal lacks
                        // one of them, no comparison runs and the result stays true.
                        if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(lstSignal[0].GetSignalType()))
                        {
                            bool bHasWeightType, bHasStartPos;
                            object weightTypeParamObj, startPosParamObj;
                            bHasWeightType = lstSignal[0].GetParamValue("WeightType", null, out weightTypeParamObj);
                            bHasStartPos = lstSignal[0].GetParamValue("StartPos", null, out startPosParamObj);
                            if (bHasWeightType && bHasStartPos)
                            {
                                int weightTypeParam = int.Parse(weightTypeParamObj.ToString());
                                int startPosParam = int.Parse(startPosParamObj.ToString());
                                for (int index = 1; index < lstSignal.Count; index++)
                                {
                                    bool bHasParams;
                                    object weightTypeParamSelfObj, startPosParamSelfObj;
                                    bHasParams = lstSignal[index].GetParamValue("WeightType", null, out weightTypeParamSelfObj);
                                    bHasParams = lstSignal[index].GetParamValue("StartPos", null, out startPosParamSelfObj) && bHasParams;
                                    if (bHasParams )
                                    {
                                        int weightTypeParamSelf = int.Parse(weightTypeParamSelfObj.ToString());
                                        int startPosParamSelf = int.Parse(startPosParamSelfObj.ToString());
                                        if (weightTypeParam != weightTypeParamSelf || startPosParam != startPosParamSelf)
                                        {
                                            b = false;
                                        }
                                    }
                                    else
                                    {
                                        b = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // All other types compare sample frequency with a 0.1 tolerance. For
                            // example, 1000.0 and 1000.05 match, while 1000.0 and 1000.2 do not.
                            float sampleFreq = lstSignal[0].GetSampleFreq();
                            bool bSame = true;
                            for (int i = 1; i < lstSignal.Count; i++)
                            {
                                if (Math.Abs(lstSignal[i].GetSampleFreq() - sampleFreq) > 0.1)
                                {
                                    bSame = false;
                                    break;
                                }
                            }
                            b = bSame;
                        }
                        break;
                    }
            }
            return b;
        }

        /// <summary>
        /// The blank-line option goes through HideSaveSpace, which shows it for outputs 0 and 2
        /// only when every checked signal is a time series or nothing is checked. The box state is
        /// then copied into the controller's export parameters.
        /// </summary>
        void IsShowSpace()
        {
            if (IsTimeSerialSignal())
            {
                HideSaveSpace(true);
            }
            else
            {
                HideSaveSpace(false);
            }

            ExportParam param = m_MainController.GetExportParam();
            if (cbSpace.IsChecked == true)
            {
                param.IsTrigExistBlankLine = true;
            }
            else
            {
                param.IsTrigExistBlankLine = false;
            }
        }

        /// <summary>
        /// The only-data option is offered for output 1. Its box state is then copied into the
        /// controller's export parameters, whether visible or not.
        /// </summary>
        void IsShowOnlyData()
        {
            HideOnlyData();
            ExportParam param = m_MainController.GetExportParam();
            if (cbOnlyData.IsChecked == true)
            {
                param.IsOnlyData = true;
            }
            else
            {
                param.IsOnlyData = false;
            }
        }

        //是否是时间历程信号
        bool IsTimeSerialSignal()
        {
            // With no checked signals this returns true. Otherwise any checked signal that is not
            // a time series makes it false.
            List<Signal> lstSignal = GetExportSignal();
            bool bTimeSerial = true;
            if (lstSignal.Count < 1)
            {
                return true;
            }
            foreach (Signal siganl in lstSignal)
            {
                if (!siganl.IsTimeSerial())
                {
                    bTimeSerial = false;
                }
            }
            return bTimeSerial;
        }

        /// <summary>
        /// Despite the name, true means visible, and then only for outputs 0 and 2.
        /// </summary>
        void HideSaveSpace(bool bShow)
        {
            bool b = bShow && ( m_ExportParam.OutputType == 0 || m_ExportParam.OutputType == 2 );
            cbSpace.Visibility = b ? Visibility.Visible : Visibility.Collapsed;
        }
        void HideOnlyData()
        {
            bool b = m_ExportParam.OutputType == 1;
            cbOnlyData.Visibility = b ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the chosen time buttons and places the visible ones in consecutive grid columns
        /// from 0. IsVisible is false when the control is not actually displayed, for example under
        /// a collapsed parent, and then that button gets no column and the index does not advance.
        /// For example, with time shown, GPS off and computer time available, the buttons take
        /// columns NoTime 0, Relative 1, Absolute 2 and Computer 3.
        /// </summary>
        void ShowHideTime(bool bShowTime, bool gpsFlag)
        {
            int gridIndex = 0;
            rbNoTime.Visibility = bShowTime ? Visibility.Visible : Visibility.Collapsed;
            if (rbNoTime.IsVisible)
            {
                Grid.SetColumn(rbNoTime, gridIndex);
                gridIndex++;
            }
            rbRelative.Visibility = bShowTime ? Visibility.Visible : Visibility.Collapsed;
            if (rbRelative.IsVisible)
            {
                Grid.SetColumn(rbRelative, gridIndex);
                gridIndex++;
            }
            rbAbsolute.Visibility = bShowTime || gpsFlag ? Visibility.Visible : Visibility.Collapsed;
            if (rbAbsolute.IsVisible)
            {
                Grid.SetColumn(rbAbsolute, gridIndex);
                gridIndex++;
            }
            rbGPS.Visibility = gpsFlag ? Visibility.Visible : Visibility.Collapsed;
            if (rbGPS.IsVisible)
            {
                Grid.SetColumn(rbGPS, gridIndex);
                gridIndex++;

            }
            // The computer-time button also needs the global computer-time flag, and it is never
            // offered for output 3.
            rbCom.Visibility = bShowTime && Display.MiddleData.m_bComputerTime && m_ExportParam.OutputType != 3 ? Visibility.Visible : Visibility.Collapsed;
            if (rbCom.IsVisible)
            {
                Grid.SetColumn(rbCom, gridIndex);
                gridIndex++;
            }
            // The computer-time button's column is then set outright to 4 with GPS or 3 without,
            // replacing whatever the loop above assigned.
            if (gpsFlag)
            {
                Grid.SetColumn(rbCom, 4);
            }
            else
            {
                Grid.SetColumn(rbCom, 3);
            }
            
        }

        /// <summary>
        /// Besides visibility, the sample-date and sample-frequency columns shrink to auto width
        /// when hidden and take 0.33 star each when shown.
        /// </summary>
        void ShowHideChnNumber(bool bShow)
        {
            cbChnNumber.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            cbDetail.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            cbSampleFreq.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            cbSampleDate.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            if (bShow)
            {
                samDateColumn.Width = new GridLength(0.33, GridUnitType.Star);
                samFreqColumn.Width = new GridLength(0.33, GridUnitType.Star);
            }
            else
            {
                samDateColumn.Width = new GridLength(0, GridUnitType.Auto);
                samFreqColumn.Width = new GridLength(0, GridUnitType.Auto);
            }
        }

        /// <summary>
        /// Hiding the option also checks "save each" and writes IsSaveInOneFile false. Checking
        /// rbSaveEach raises Checked, so once AddEvents has run, rbSaveCheckedChanged writes it as
        /// well. Showing the option leaves the current choice alone.
        /// </summary>
        void HideSaveInOneFile(bool bHide)
        {
            if (bHide)
            {
                if( rbSaveEach.IsChecked == false )
                {
                    rbSaveEach.IsChecked = true;
                    ExportParam param = m_MainController.GetExportParam();
                    param.IsSaveInOneFile = false;
                }
            }
            rbSaveInOne.Visibility = bHide ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// The no-time button is offered only for outputs 0 and 2, where b is false. The column
        /// widths and the relative button's margin are adjusted so the remaining buttons line up
        /// either way, then the checked button is restored from the parameters.
        /// </summary>
        void SetSaveTimeTypeVisiblityAndChecked()
        {
            bool b = true;
            if (m_ExportParam.OutputType == 0 || m_ExportParam.OutputType == 2)
            {
                b = false;
            }
            rbNoTime.Visibility = b ? Visibility.Collapsed : Visibility.Visible;

            if (b)
            {
                rbRelative.Margin = new Thickness(0);
                colNoTime.Width = new GridLength(0);
                colLeft.Width = new GridLength(0.33, GridUnitType.Star);
            }
            else
            {
                colNoTime.Width = new GridLength(0.33, GridUnitType.Star);
                rbRelative.Margin = new Thickness(-8, 0, 0, 0);
                colLeft.Width = new GridLength(0, GridUnitType.Auto);
            }

            SetSaveTimeType();
        }

        /// <summary>
        /// rbNoTime is cleared first so that no stale check survives. It is re-checked only when it
        /// is visible and the parameters say no time is saved; otherwise relative or absolute is
        /// restored.
        /// </summary>
        void SetSaveTimeType()
        {
            rbNoTime.IsChecked = false;
            bool bNoTime = rbNoTime.Visibility == Visibility.Visible;
            if (bNoTime)
            {
                bool bSaveTime = m_ExportParam.IsSaveTime;
                if (bSaveTime)
                {
                    SetRelativeOrAbsolute();
                }
                else
                {
                    //不保存时间列，不保存时间可选
                    rbNoTime.IsChecked = true;
                }
            }
            else
            {
                SetRelativeOrAbsolute();
            }
        }

        void SetRelativeOrAbsolute()
        {
            if (m_ExportParam.IsRelativeTime)
            {
                rbRelative.IsChecked = true;
            }
            else
            {
                rbAbsolute.IsChecked = true;
            }
        }

        /// <summary>
        /// Stores the folder picked in the tree as the export directory. SetParam calls it once
        /// with null arguments to seed the value, which works because the arguments are not used.
        /// </summary>
        void leftTreeView_TreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (m_ExportParam != null && leftTreeView.CurrentDirectoryRecord != null && leftTreeView.CurrentDirectoryRecord.Info != null)
            {
                m_ExportParam.CreateExportDir = leftTreeView.CurrentDirectoryRecord.Info.FullName;
            }
        }

        /// <summary>
        /// Reads the ExistGPS parameter from every signal, and the last signal that has one decides
        /// the result. For example, values [true, false] give false. The cast requires the stored
        /// value to be a boxed bool, and the group must be a key in dicGroupSignal.
        /// </summary>
        private bool IsExistGPSTime(string groupName)
        {
            bool bExist = false;
            List<Signal> lstSignal = dicGroupSignal[groupName];
            foreach (Signal siganl in lstSignal)
            {
                object existGPS;
                if (siganl.GetParamValue("ExistGPS", null, out existGPS))
                {
                    bExist = (bool)existGPS;
                }
            }
            return bExist;
        }

        /// <summary>
        /// Pressing Enter commits the split time the same way losing focus does.
        /// </summary>
        private void Time_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Time_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Validates and stores the CAN split time. Empty text stores 0. Text that does not parse,
        /// or lies outside 0.001 to 20, shows a message and falls back to 0.001. For example, "25"
        /// becomes 0.001 after the message, and "0.5" is stored as 0.5.
        /// </summary>
        private void Time_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt == null)
            {
                return;
            }
            float splitTime = 0f;
            if (string.IsNullOrEmpty(txt.Text))
            {
                m_ExportParam.CanSplitTime = splitTime;
                return;
            }
            if (!float.TryParse(txt.Text, out splitTime) || splitTime < 0.001 || splitTime > 20f)
            {
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(53636));
                txt.Text = "0.001";
                splitTime = 0.001f;
            }
            m_ExportParam.CanSplitTime = splitTime;
        }

        /// <summary>
        /// Writes the type-1 entries of lstSignalInfo into a fresh XML file under a CheckedSignals
        /// root, one Signal element each, with SignalType, MachineID and ChannelId. The old file is
        /// deleted first. LoadSignalLayOut reads the same attribute names, and Dispose calls this,
        /// so the checked channels carry over to the next session.
        /// </summary>
        public void SaveSignalLayOut()
        {
            List<SignalInfo> lstInfo = lstSignalInfo;
            if (lstInfo == null)
            {
                lstInfo = new List<SignalInfo>();
            }
            if (System.IO.File.Exists(ExportLayOut))
            {
                System.IO.File.Delete(ExportLayOut);
            }
            XmlElement rootElement;
            XmlDocument xmlDoc = Utility.NewXmlDoc("CheckedSignals", out rootElement);
            foreach (SignalInfo signalInfo in lstInfo)
            {
                if (signalInfo != null && signalInfo.SignalType == 1)
                {
                    List<string> lstAttriName = new List<string> { "SignalType", "MachineID", "ChannelId" };
                    List<string> lstValue = new List<string> { signalInfo.SignalType.ToString(), signalInfo.MachineID.ToString(), signalInfo.MacChnID.ToString() };
                    SaveXmlAttribute(rootElement, "Signal", lstAttriName, lstValue);
                }
            }
            xmlDoc.Save(ExportLayOut);
        }

        /// <summary>
        /// Reloads lstSignalInfo from the layout file, starting from an empty list. A missing root
        /// or no Signal nodes leaves it empty. Init runs this before any boxes exist, so
        /// InitLoadSignal can pre-check the saved channels.
        /// </summary>
        private void LoadSignalLayOut()
        {
            lstSignalInfo.Clear();
            XmlNode rootNode = Utility.GetXmlNode(ExportLayOut, "CheckedSignals");
            if (rootNode == null)
            {
                return;
            }
            XmlNodeList signalNodes = rootNode.SelectNodes("Signal");
            if (signalNodes == null || signalNodes.Count == 0)
            {
                return;
            }
            for (int i = 0; i < signalNodes.Count; i++)
            {
                XmlNode signalNode = signalNodes[i];
                SignalInfo signalInfo = new SignalInfo(null);
                int signalType = ExtFun.ToInt(signalNode.Attributes["SignalType"].InnerText);
                int machineID = ExtFun.ToInt(signalNode.Attributes["MachineID"].InnerText);
                int channelId = ExtFun.ToInt(signalNode.Attributes["ChannelId"].InnerText);
                signalInfo.SignalType = signalType;
                signalInfo.MachineID = machineID;
                signalInfo.MacChnID = channelId;
                lstSignalInfo.Add(signalInfo);
            }
        }

        /// <summary>
        /// Appends one element with the given attributes, in order. Nothing is added when root is
        /// null, a list is null or empty, or the two lists differ in length. For example, names [A,
        /// B] with values [1] add nothing.
        /// </summary>
        private void SaveXmlAttribute(XmlNode root, string nodeName, List<string> lstAttriName, List<string> lstValue)
        {
            if (root == null)
            {
                return;
            }
            if (lstAttriName == null || lstAttriName.Count == 0 || lstValue == null || lstValue.Count == 0 || lstAttriName.Count != lstValue.Count)
            {
                return;
            }
            XmlElement element = root.OwnerDocument.CreateElement(nodeName);
            root.AppendChild(element);
            for (int i = 0; i < lstAttriName.Count; i++)
            {
                XmlAttribute attribute = root.OwnerDocument.CreateAttribute(lstAttriName[i]);
                attribute.Value = lstValue[i];
                element.Attributes.Append(attribute);
            }
        }


        /// <summary>
        /// The main application's preview, whose time area and signal seed the export preview and
        /// the cursor/time and report views.
        /// </summary>
        private DataPreview m_DataPreview;
        private ExportDataPlugin.CyteTroView _CyteTroView;
        private string m_SelectGroupName;
        /// <summary>
        /// Choices for the digits combo. Because the items are boxed ints, InitUI can select the
        /// stored DigitalCount by value.
        /// </summary>
        private List<int> lstDigitals = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
        /// <summary>
        /// Bound to cmbMeasureType in Init. FillMeasureType clears and refills it in place, so the
        /// binding is kept.
        /// </summary>
        private ObservableCollection<WpfMeasure> m_WpfMeasures;
        private IMainController m_MainController;
        /// <summary>
        /// Null until SetParam. Most handlers and visibility methods read it, so SetParam must run
        /// before the view is used.
        /// </summary>
        private ExportParam m_ExportParam;
        CommonControl baseControl;
        /// <summary>
        /// Set by SetWordImage. When true, Dispose also disposes baseControl.
        /// </summary>
        bool m_bDisposeControl; 
        // 待导出的测点信息
        private List<SignalInfo> lstSignalInfo = new List<SignalInfo>();
        //导出布局配置文件
        private string ExportLayOut = System.IO.Path.Combine(Utility.CfgDir, "ExportLayOut.xml");
        /// <summary>
        /// True while the CAN group is selected; it is one of the conditions for showing the CAN
        /// split-time option.
        /// </summary>
        bool m_IsCanGroup = false;
        /// <summary>
        /// Builds the named controls, then runs Init. SetParam must still be called before the
        /// options can work.
        /// </summary>
        public ExportView()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// InitCacheStatValue relies on the statistic checkboxes that InitializeComponent created.
        /// The layout is loaded before any signals are listed, and the measure collection is bound
        /// once here.
        /// </summary>
        private void Init()
        {
            DHNoAccessKeyCheckBox = this.FindResource("DHNoAccessKeyCheckBox") as Style;
            InitCacheStatValue();
            LoadSignalLayOut();
            dhDataPreview.InitDataPreview(null);
            m_WpfMeasures = new ObservableCollection<WpfMeasure>();
            cmbMeasureType.ItemsSource = m_WpfMeasures;
        }

        /// <summary>
        /// Stores the controller, the main preview and the export parameters, rebuilds the group
        /// dictionary, and sets up the folder tree. It subscribes to tree selection and seeds
        /// CreateExportDir, then loads the option controls. The group list itself is filled later
        /// by one of the Init*Group methods or by SetBMPImage.
        /// </summary>
        public void SetParam(IMainController query, DataPreview dataPreview)
        {
            m_MainController = query;
            m_DataPreview = dataPreview;
            m_ExportParam = m_MainController.GetExportParam();
            FillListViewData();
            leftTreeView.SetParam(query.GetProjectRunParam(), query.GetExportParam());
            leftTreeView.SetFileShowTreeView(query.GetExportParam().CreateExportDir);
            leftTreeView.TreeViewSelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(leftTreeView_TreeViewSelectedItemChanged);
            leftTreeView_TreeViewSelectedItemChanged(null, null);
            InitUI();
        }

        /// <summary>
        /// Loads every option control from the parameters with the events removed, so that setting
        /// values in code does not run handlers that write back. The events are attached again at
        /// the end. The statistic boxes are set before ResetStatGrid, which caches their states
        /// into dicVal as the values to restore.
        /// </summary>
        private void InitUI()
        {
            RemoveEvents();
            m_ExportParam = m_MainController.GetExportParam();
            if (m_ExportParam.IsSaveAllData)
            {
                rbAllData.IsChecked = true;
                SetPartDataChecked(false);
            }
            else
            {
                SetPartDataChecked(true);
            }
            if (m_ExportParam.IsSaveInOneFile)
            {
                rbSaveInOne.IsChecked = true;
            }
            else
            {
                rbSaveEach.IsChecked = true;
            }

            maxCb.IsChecked = m_ExportParam.IsSaveMaxValue;
            minCb.IsChecked = m_ExportParam.IsSaveMinValue;
            topCb.IsChecked = m_ExportParam.IsSaveTopValue;
            lowCb.IsChecked = m_ExportParam.IsSaveLowValue;
            chouDianCb.IsChecked = m_ExportParam.IsChouDian;
            choudianSp.Visibility = chouDianCb.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            // Validation is set up before the text is assigned, so txtChouPoint_TextChanged can
            // tell bad text from good once it is attached.
            WpfExtFun.ValidateBinding(txtChouPoint, "ChouDian");
            txtChouPoint.Text = m_ExportParam.ChouDianCount.ToString();
            cbChouDianAve.IsChecked = m_ExportParam.IsOutPutChouDianAve;
            junFangCb.IsChecked = m_ExportParam.IsSaveJunFang;
            pingJunCb.IsChecked = m_ExportParam.IsSavePingJun;
            pianDuCb.IsChecked = m_ExportParam.IsSavePianDu;
            fengDuCb.IsChecked = m_ExportParam.IsSaveFengDu;
            biaoZhunCb.IsChecked = m_ExportParam.IsSaveBiaoZhun;
            fengfengCb.IsChecked = m_ExportParam.IsSaveFengFeng;
            peakListCb.IsChecked = m_ExportParam.IsSavePeakList;
            valleyListCb.IsChecked = m_ExportParam.IsSaveValleyList;
            ResetStatGrid();

            SetSaveTimeTypeVisiblityAndChecked();


            cbChnNumber.IsChecked = m_ExportParam.IsSaveChannelNumber;
            cbDetail.IsChecked = m_ExportParam.IsSaveDetail;
            cbSampleFreq.IsChecked = m_ExportParam.IsSaveSampleFreq;
            cbSampleDate.IsChecked = m_ExportParam.IsSaveSampleDate;
            cbOnlyData.IsChecked = m_ExportParam.IsOnlyData;
            dhDataPreview.GetChat().SetStyleParam(m_MainController.GetChartStyle().GetStyle());
            dhDataPreview.GetChat().SetAutoScaleCoief(m_MainController.GetAutoScaleCoief());
            digitsCombo.ItemsSource = lstDigitals;
            // If the stored digit count is not one of 0 to 10, no item matches and the combo stays
            // unselected.
            digitsCombo.SelectedItem = m_ExportParam.DigitalCount;

            txtBlockStartTime.Value = m_ExportParam.m_BlockDataStartTime;
            txtBlockEndTime.Value = m_ExportParam.m_BlockDataEndTime;
            cbOutPutSourceData.IsChecked = m_ExportParam.m_IsOutPutSourceData;
            cbHorizon.IsChecked = m_ExportParam.m_IsHorizionExport;
            cbSaveMark.IsChecked = m_ExportParam.m_IsSaveMark;
            AddEvents();
        }

        /// <summary>
        /// Created by ReFreshUI the first time output 8 is shown; SetDHReportParam and
        /// GetExportCondition skip it while it is null.
        /// </summary>
        private CommonReport.DHReport m_DHReport;
        /// <summary>
        /// Hides every sub-view and then shows only the ones for the current output type. Reading
        /// m_CyteTroView, m_BMPView and m_WordView creates and adds each of them on first use.
        /// </summary>
        public void ReFreshUI()
        {
            leftGrid.Visibility = Visibility.Collapsed;
            middleGrid.Visibility = Visibility.Collapsed;
            rightGrid.Visibility = Visibility.Collapsed;
            dhDataPreview.Visibility = Visibility.Collapsed;
            m_CyteTroView.Visibility = Visibility.Collapsed;
            m_BMPView.Visibility = Visibility.Collapsed;
            m_WordView.Visibility = Visibility.Collapsed;
            if (m_DHReport != null)
            {
                m_DHReport.Visibility = Visibility.Collapsed;
            }
            leftGrid.SetValue(Grid.RowSpanProperty, 1);
            middleGrid.SetValue(Grid.ColumnSpanProperty, 1);
            // The preview cursor is reset on every refresh; only output 6 switches it to the
            // double type below.
            dhDataPreview.SetCommond( 109, CURSOR_TYPE.CURSOR_TYPE_NONE );
            spDigital.Visibility = tbOutputTitle.Visibility = Visibility.Visible;
            if (m_ExportParam.OutputType == 6)
            {
                // 光标类型为游标时，变为双竖线类型
                CursorInfo cursorInfo;
                if (dhDataPreview.GetCursorData(out cursorInfo))
                {
                    if (cursorInfo.cursortype != (int)CURSOR_TYPE.CURSOR_TYPE_DOUBLE)
                    {
                        dhDataPreview.SetCommond(109, CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
                    }
                }
                m_CyteTroView.SetParam( dhDataPreview, m_ExportParam, m_DataPreview, m_MainController.GetIProject()  );
                m_CyteTroView.Visibility = Visibility.Visible;
                dhDataPreview.Visibility = Visibility.Visible;
            }
            else if (m_ExportParam.OutputType == 5)
            {
                // Output 5 lets the left grid span all three rows beside the BMP view.
                leftGrid.SetValue(Grid.RowSpanProperty, 3);
                leftGrid.Visibility = Visibility.Visible;
                m_BMPView.Visibility = Visibility.Visible;
            }
            else if (m_ExportParam.OutputType == 4)
            {
                // Output 4 widens the middle grid over two columns, with the Word view in the
                // bottom row.
                middleGrid.SetValue(Grid.ColumnSpanProperty, 2);
                leftGrid.Visibility = Visibility.Visible;
                middleGrid.Visibility = Visibility.Visible;
                m_WordView.Visibility = Visibility.Visible;
            }
            else if (m_ExportParam.OutputType == 8)
            {
                // The report is created on first use and spans the whole grid. Later refreshes
                // only make it visible again.
                if (m_DHReport == null)
                {
                    m_DHReport = new CommonReport.DHReport();
                    root.Children.Add(m_DHReport);
                    Grid.SetColumn(m_DHReport, 0);
                    Grid.SetColumnSpan(m_DHReport, 3);
                    Grid.SetRowSpan(m_DHReport, 3);
                }
                m_DHReport.Visibility = Visibility.Visible;
            }
            else if (m_ExportParam.OutputType == 10)//UFF时间历程文件
            {
                // Output 10 is laid out like the default case, but it hides the save-mark option,
                // the digits selector and the output title.
                cbSaveMark.Visibility = Visibility.Collapsed;
                leftGrid.Visibility = Visibility.Visible;
                middleGrid.Visibility = Visibility.Visible;
                rightGrid.Visibility = Visibility.Visible;
                dhDataPreview.Visibility = Visibility.Visible;
                spDigital.Visibility = tbOutputTitle.Visibility = Visibility.Collapsed;
                SetSaveTimeTypeVisiblityAndChecked();
                IsShowSaveInOneFile();
                IsShowChnName();
                IsShowHorizonExport();
                IsShowSaveSourceData();
            }
            else
            {
                // The save mark is offered for outputs 0 and 2 here. listGroup_SelectionChanged
                // may change it again by group.
                if (m_ExportParam.OutputType == 0 || m_ExportParam.OutputType == 2)
                {
                    cbSaveMark.Visibility = Visibility.Visible;
                }
                else
                {
                    cbSaveMark.Visibility = Visibility.Collapsed;
                }
                leftGrid.Visibility = Visibility.Visible;
                middleGrid.Visibility = Visibility.Visible;
                rightGrid.Visibility = Visibility.Visible;
                dhDataPreview.Visibility = Visibility.Visible;
                SetSaveTimeTypeVisiblityAndChecked();
                IsShowSaveInOneFile();
                IsShowChnName();
                IsShowHorizonExport();
                IsShowSaveSourceData();
            }
        }  

        /// <summary>
        /// The CAN split-time panel appears only when splitting is enabled, the CAN group is
        /// selected, everything goes into one file, and the output type is 0.
        /// </summary>
        private void IsShowOrNotCANSplitTime()
        {
            if (m_ExportParam.IsCanSplitTime && m_IsCanGroup && m_ExportParam.IsSaveInOneFile && m_ExportParam.OutputType == 0)
            {
                canSaveInOneFileParam.Visibility = Visibility.Visible;
            }
            else
            {
                canSaveInOneFileParam.Visibility = Visibility.Collapsed;
            }
        }
        

        /// <summary>
        /// Fills the user selection for an export. The Word view's conditions are gathered for
        /// every output type, and the checked signals are always stored. Output 6 takes preview
        /// times and the cursor/time view's ranges; any error text is shown as a warning, but the
        /// filled values are kept. Output 8 lets the report fill its own data.
        /// </summary>
        public void GetExportCondition( int index, ExportParam exportparam, ExportUserSelTmpParam param )
        {
            m_WordView.GetExportCondition( exportparam, param );
            List<Signal> lstSignal;
            lstSignal = GetExportSignal();
            param.m_SaveSignal = lstSignal;
            if (m_ExportParam.OutputType == 6)
            {
                dhDataPreview.GetUseSelectPreviewInfo(out param.m_nInstantIndex, out param.m_dbBeginTime, out param.m_dbEndTime, out param.m_dbYellowLine);
                string errMsgs = m_CyteTroView.GetCondition(ref param.m_lstStartEnd, ref param.m_lstCombineRun);
                if( !string.IsNullOrEmpty( errMsgs ) )
                {
                    WpfUtil.WinMsgBox( errMsgs, DHMsgBoxIcon.Warning);
                }
            }
            else if (m_ExportParam.OutputType == 8)//DH报告参数
            {
                if (m_DHReport != null)
                {
                    m_DHReport.FillData(exportparam,param);
                }
            }
            else
            {
                // Other outputs start from zeroed times. An index past the end falls back to 0,
                // for example index 5 with 3 signals. With no signals the zeros are kept.
                param.m_nInstantIndex = 0;
                param.m_dbBeginTime = 0;
                param.m_dbEndTime = 0;
                param.m_dbYellowLine = 0;

                if (index > lstSignal.Count - 1)
                {
                    index = 0;
                }
                if (lstSignal.Count == 0)
                {
                    return;
                }
                dhDataPreview.GetUseSelectPreviewInfo(out param.m_nInstantIndex, out param.m_dbBeginTime, out param.m_dbEndTime, out param.m_dbYellowLine);
                // Block-series and type-30 signals keep the preview's selected times as they are.
                if (lstSignal[index].IsBlcokSerial())
                {
                    return;
                }
                if (lstSignal[index].GetSignalType() == 30)
                {
                    return;
                }
                // Whole-data export replaces the selected range with the signal's full start and
                // end times from the preview.
                if (m_ExportParam.IsSaveAllData)
                {
                    dhDataPreview.GetSampleFreq();
                    param.m_dbBeginTime = dhDataPreview.GetSignalStartTime();
                    param.m_dbEndTime = dhDataPreview.GetSignalEndTime();
                }
            }
        }

        /// <summary>
        /// Output 6 exports the cursor/time view's time signals. Other outputs export the checked
        /// boxes that carry a Signal, in list order.
        /// </summary>
        private List<Signal> GetExportSignal()
        {
            if (m_ExportParam.OutputType == 6)
            {
                return m_CyteTroView.GetAllTimeSignals();
            }
            else
            {
                List<Signal> lstSignal = new List<Signal>();
                for (int i = 0; i < listSignal.Items.Count; i++)
                {
                    CheckBox item = listSignal.Items[i] as CheckBox;
                    if( item != null )
                    { 
                        if (item.IsChecked.Value && item.Tag is Signal)
                        {
                            lstSignal.Add( item.Tag as Signal );
                        }
                    }
                }
                return lstSignal;
            }
        }

        /// <summary>
        /// Reading the lazy view properties here creates any view that was never shown, just so it
        /// can be disposed. The layout is saved after the views are disposed. baseControl is
        /// disposed only when SetWordImage was asked to.
        /// </summary>
        public void Dispose()
        {
            RemoveEvents();
            m_CyteTroView.Dispose();
            m_BMPView.Dispose();
            m_WordView.Dispose();
            dhDataPreview.Dispose();
            if (m_DHReport != null)
            {
                m_DHReport.Dispose();
            }
            SaveSignalLayOut();
            listGroup.SelectionChanged -= new SelectionChangedEventHandler(listGroup_SelectionChanged);
            listSignal.SelectionChanged -= new SelectionChangedEventHandler(listSignal_SelectionChanged);
            leftTreeView.TreeViewSelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(leftTreeView_TreeViewSelectedItemChanged);
            if (m_bDisposeControl && baseControl != null)
            {
                baseControl.Dispose();
            }
        }

        #region 统计参数

        /// <summary>
        /// Registers the 14 statistic checkboxes and caches false for each. Dictionary.Add fails on
        /// a duplicate key, so this must run only once, as Init does.
        /// </summary>
        private void InitCacheStatValue()
        {
            lstStatCb.Add(maxCb);
            lstStatCb.Add(minCb);
            lstStatCb.Add(topCb);
            lstStatCb.Add(lowCb);
            lstStatCb.Add(chouDianCb);
            lstStatCb.Add(cbChouDianAve);
            lstStatCb.Add(junFangCb);
            lstStatCb.Add(pingJunCb);
            lstStatCb.Add(pianDuCb);
            lstStatCb.Add(fengDuCb);
            lstStatCb.Add(biaoZhunCb);
            lstStatCb.Add(fengfengCb);
            lstStatCb.Add(peakListCb);
            lstStatCb.Add(valleyListCb);

            lstStatCb.ForEach(F => { dicVal.Add(F, false); });
        }
        /// <summary>
        /// Last checked state of each statistic box while it was visible. SetFalseIfIsHidden and
        /// ResetStatControl restore these values when a box becomes visible again.
        /// </summary>
        private Dictionary<CheckBox, bool> dicVal = new Dictionary<CheckBox, bool>();//统计参数缓存下来的时候的状态
        private List<CheckBox> lstStatCb = new List<CheckBox>();//统计参数的Control
        /// <summary>
        /// Caches only the boxes that are visible inside a visible panel, so hidden boxes keep
        /// their earlier value. For example, max is checked, then output 1 hides and unchecks it:
        /// the cache still holds true, and switching back to output 0 restores it.
        /// </summary>
        private void ResetCacheStatValue()
        {
            foreach (CheckBox cb in lstStatCb)
            {
                Panel pannel = cb.Parent as Panel;
                // 统计量多选组只有当它和其父面板都可见时，对应的参数才会保存
                if (pannel != null && pannel.Visibility == Visibility.Visible && cb.Visibility == Visibility.Visible)
                {
                    dicVal[cb] = cb.IsChecked.Value;
                } 
            }
        }


        /// <summary>
        /// Used to hide or show all statistic options at once before single boxes are adjusted.
        /// </summary>
        void SetChildrenVisibility(Panel panel, bool isVisible)
        {
            foreach (UIElement uiElement in panel.Children)
            {
                uiElement.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// A panel stays visible only while at least one direct child is visible.
        /// </summary>
        void SetPannelVisibilityByChildreVisibility(Panel panel)
        {
            bool bVisible = false;
            foreach (UIElement uiElement in panel.Children)
            {
                if (uiElement.Visibility == Visibility.Visible)
                {
                    bVisible = true;
                    break;
                }
            }
            panel.Visibility = bVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Sets the visibility of each statistic box from the output type and two flags, restores
        /// each visible box from the cache or clears it, and copies the result into the parameters.
        /// All of rootStat's children are first shown or hidden together. Output types 1 and 10
        /// hide them regardless of the flags.
        /// </summary>
        void ResetStatControl(bool isNotExistOctaveOrTunnel, bool isAllTimeSerial = false)
        {
            bool bSaveInOneFile = m_ExportParam.IsSaveInOneFile;

            if (m_ExportParam.OutputType == 1 || m_ExportParam.OutputType == 10)
            {
                SetChildrenVisibility(rootStat, false);
            }
            else
            {
                SetChildrenVisibility(rootStat, isNotExistOctaveOrTunnel);
            }
            
            {
                //最大值最小值
                maxCb.Visibility = minCb.Visibility = Visibility.Visible;
                switch( m_ExportParam.OutputType )
                {
                    case 1:
                    case 3:
                    case 7:
                    case 10:
                        {
                            maxCb.Visibility = minCb.Visibility = Visibility.Collapsed;
                            break;
                        }
                    default:
                        break;
                }
                SetFalseIfIsHidden(maxCb);
                m_ExportParam.IsSaveMaxValue = maxCb.IsChecked.Value;
                SetFalseIfIsHidden(minCb);
                m_ExportParam.IsSaveMinValue = minCb.IsChecked.Value;

                //超限上下限
                Visibility boxVisibility = Visibility.Collapsed;
                if (m_ExportParam.OutputType == 2)
                {
                    // Over-limit options apply only to output 2, when each signal has its own file
                    // and no octave or tunnel signal is present.
                    boxVisibility = !bSaveInOneFile && isNotExistOctaveOrTunnel ? Visibility.Visible : Visibility.Collapsed;
                }
                topCb.Visibility = lowCb.Visibility = boxVisibility;
                SetFalseIfIsHidden(topCb);
                m_ExportParam.IsSaveTopValue = topCb.IsChecked.Value;
                SetFalseIfIsHidden(lowCb);
                m_ExportParam.IsSaveLowValue = lowCb.IsChecked.Value;

                //均方和平均
                bool bStatOutput = m_ExportParam.OutputType == 2 || m_ExportParam.OutputType == 0;
                // Mean-square and related options need output 0 or 2 and a group made only of time
                // series.
                boxVisibility = bStatOutput && isAllTimeSerial ? Visibility.Visible : Visibility.Collapsed;
                junFangCb.Visibility = pingJunCb.Visibility = pianDuCb.Visibility
                    = fengDuCb.Visibility = biaoZhunCb.Visibility = fengfengCb.Visibility = boxVisibility;
                SetFalseIfIsHidden(junFangCb);
                m_ExportParam.IsSaveJunFang = junFangCb.IsChecked.Value;

                SetFalseIfIsHidden(pingJunCb);
                m_ExportParam.IsSavePingJun = pingJunCb.IsChecked.Value;

                SetFalseIfIsHidden(pianDuCb);
                m_ExportParam.IsSavePianDu = pianDuCb.IsChecked.Value;

                SetFalseIfIsHidden(fengDuCb);
                m_ExportParam.IsSaveFengDu = fengDuCb.IsChecked.Value;

                SetFalseIfIsHidden(biaoZhunCb);
                m_ExportParam.IsSaveBiaoZhun = biaoZhunCb.IsChecked.Value;

                SetFalseIfIsHidden(fengfengCb);
                m_ExportParam.IsSaveFengFeng = fengfengCb.IsChecked.Value;
                SetListVisibility();
                // Runs after every child's visibility is set, so rootStat hides itself when
                // nothing inside it remains visible.
                SetPannelVisibilityByChildreVisibility(rootStat);

                //抽点
                boxVisibility = Visibility.Collapsed;
                if (m_ExportParam.OutputType == 2 || m_ExportParam.OutputType == 0)
                {
                    boxVisibility = isAllTimeSerial ? Visibility.Visible : Visibility.Collapsed;
                }
                chodianRoot.Visibility = boxVisibility;
                // The decimation box follows its own root panel and the cache, rather than going
                // through SetFalseIfIsHidden.
                chouDianCb.IsChecked = chodianRoot.Visibility == Visibility.Visible ? dicVal[chouDianCb] : false;
                choudianSp.Visibility = chouDianCb.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
                m_ExportParam.IsChouDian = chouDianCb.IsChecked.Value;
                cbChouDianAve.Visibility = Visibility.Collapsed;
                // The decimation-average option is offered for outputs 0, 2 and 7, and only while
                // decimation is on.
                switch (m_ExportParam.OutputType)
                {
                    case 0:
                    case 2:
                    case 7:
                        if (m_ExportParam.IsChouDian)
                        {
                            cbChouDianAve.Visibility = Visibility.Visible;
                        }
                        break;
                    default:
                        break;
                }
                cbChouDianAve.IsChecked = cbChouDianAve.Visibility == Visibility.Visible ? dicVal[cbChouDianAve] : false;
                m_ExportParam.IsOutPutChouDianAve = cbChouDianAve.IsChecked.Value;
            }
        }
        /// <summary>
        /// Peak and valley lists need a nonzero IsWuhanDh5905 value under SystemParameter in the
        /// hardware config file, with a default of 0, and output type 0. The file is read again on
        /// every call.
        /// </summary>
        private void SetListVisibility()
        {
            CommonIniFile cp = new CommonIniFile(ValteRio.HardWareCfgPath);
            bool bIsWuhanDh5905 = cp.ReadInt("SystemParameter", "IsWuhanDh5905", 0) != 0;
            Visibility res = bIsWuhanDh5905 && m_ExportParam.OutputType == 0 ? Visibility.Visible : Visibility.Collapsed;
            peakListCb.Visibility = res;
            valleyListCb.Visibility = res;

            SetFalseIfIsHidden(peakListCb);
            m_ExportParam.IsSavePeakList = peakListCb.IsChecked.Value;
            SetFalseIfIsHidden(valleyListCb);
            m_ExportParam.IsSaveValleyList = valleyListCb.IsChecked.Value;
        }

        /// <summary>
        /// Caches the current check states first, then hides and clears the options with a first
        /// ResetStatControl pass. It computes the flags from every signal listed for the group,
        /// checked or not, and applies them in the second pass. The first flag starts true, so an
        /// empty group still hides rootStat's children. For example, a group of plain time series
        /// with no octave or tunnel signal gives (true, true), which shows the full statistics set
        /// for outputs 0 and 2.
        /// </summary>
        void ResetStatGrid()
        {
            ResetCacheStatValue();
            ResetStatControl(false, false);
            bool bIsChangOctaveOrTunnel = true;
            bool bIsAllTimeSerial = false;
            List<Signal> lstSignal = GetCurrentGroupSignals();
            if (lstSignal.Count > 0)
            {
                //选择的信号中没有倍频程信号，则不会显示倍频程的Check
                List<Signal> octaveOrTunnelSignalList = lstSignal.FindAll(F => { return Algorithm.SIGNAL_TYPE.IsOctaveSignal(F.GetSignalType()) || F.GetSignalType() == 30; });
                if (octaveOrTunnelSignalList == null || octaveOrTunnelSignalList.Count == 0)
                {
                    bIsChangOctaveOrTunnel = false;
                }

                //选择的信号中只有非全时程信号，则无需显示一些非全时程信号的参数
                List<Signal> doNotAllTimeSerialList = lstSignal.FindAll(F => { return !F.IsTimeSerial(); });
                if (doNotAllTimeSerialList == null || doNotAllTimeSerialList.Count == 0)
                {
                    bIsAllTimeSerial = true;
                }
            }
            ResetStatControl(!bIsChangOctaveOrTunnel, bIsAllTimeSerial);
        }
        /// <summary>
        /// Boxes whose parent is not a Panel are left unchanged.
        /// </summary>
        void SetFalseIfIsHidden(CheckBox cb)
        {
            if (cb == null || cb.Parent == null || !(cb.Parent is Panel))
            {
                return;
            }
            Panel pannel = cb.Parent as Panel;
            // 统计量多选组只有当它和其父面板都可见时，对应的参数才会保存
            if (pannel.Visibility == Visibility.Visible && cb.Visibility == Visibility.Visible)
            {
                cb.IsChecked = dicVal[cb];
            }
            else     //控件可见性发生变化，导致ischeck值改变，但是cb.ischeck有可能是这样的值false【原来就是false或者visibility变化前的cb.ischeck就是false】
            {
                cb.IsChecked = false;
            }
        }
        /// <summary>
        /// The count field uses Hidden, so it keeps its layout space, while the average box
        /// collapses and is unchecked when decimation is off.
        /// </summary>
        void SetChouDianCountAndChouDianDianAveVisiblity()
        {
            if (m_ExportParam.IsChouDian)
            {
                choudianSp.Visibility = Visibility.Visible;
                cbChouDianAve.Visibility = Visibility.Visible;
            }
            else
            {
                choudianSp.Visibility = Visibility.Hidden;
                cbChouDianAve.Visibility = Visibility.Collapsed;
                cbChouDianAve.IsChecked = false;
            }
        }

        /// <summary>
        /// Matches the clicked box by reference and writes only that option. dicVal is not touched
        /// here; the next ResetStatGrid caches the new state. Marking the event handled stops the
        /// click from bubbling past rootStat.
        /// </summary>
        void statCb_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = e.OriginalSource as CheckBox;
            if (cb == maxCb)//最大值
            {
                m_ExportParam.IsSaveMaxValue = cb.IsChecked.Value;
            }
            else if (cb == minCb)//最小值
            {
                m_ExportParam.IsSaveMinValue = cb.IsChecked.Value;
            }
            else if (cb == topCb)//超上限
            {
                m_ExportParam.IsSaveTopValue = cb.IsChecked.Value;
            }
            else if (cb == lowCb)//超下限
            {
                m_ExportParam.IsSaveLowValue = cb.IsChecked.Value;
            }
            else if (cb == chouDianCb)//抽点
            {
                m_ExportParam.IsChouDian = cb.IsChecked.Value;
                SetChouDianCountAndChouDianDianAveVisiblity();
            }
            else if (cb == cbChouDianAve)
            {
                m_ExportParam.IsOutPutChouDianAve = cbChouDianAve.IsChecked.Value;
            }
            else if (cb == junFangCb)//均方和
            {
                m_ExportParam.IsSaveJunFang = junFangCb.IsChecked.Value;
            }
            else if (cb == pingJunCb)//平均
            {
                m_ExportParam.IsSavePingJun = pingJunCb.IsChecked.Value;
            }
            else if (cb == pianDuCb)//偏度
            {
                m_ExportParam.IsSavePianDu = pianDuCb.IsChecked.Value;
            }
            else if (cb == fengDuCb)//峰度
            {
                m_ExportParam.IsSaveFengDu = fengDuCb.IsChecked.Value;
            }
            else if (cb == biaoZhunCb)//标准差
            {
                m_ExportParam.IsSaveBiaoZhun = biaoZhunCb.IsChecked.Value;
            }
            else if (cb == fengfengCb)//峰峰值
            {
                m_ExportParam.IsSaveFengFeng = fengfengCb.IsChecked.Value;
            }
            else if( cb == peakListCb )
            {
                m_ExportParam.IsSavePeakList = peakListCb.IsChecked.Value;
            }
            else if( cb == valleyListCb )
            {
                m_ExportParam.IsSaveValleyList = valleyListCb.IsChecked.Value;
            }
            e.Handled = true;
        }

        #endregion

        /// <summary>
        /// Does nothing until ReFreshUI has created the report for output 8.
        /// </summary>
        public void SetDHReportParam()
        {
            if (m_DHReport == null)
            {
                return;
            }
            m_DHReport.SetParam(m_MainController.GetIProject(), m_DataPreview);
        }

        private ExportDataPlugin.BMPView _BMPView;
        /// <summary>
        /// The first read creates the BMP view, adds it to root at column 1, spanning 2 columns and
        /// 3 rows, and caches it.
        /// </summary>
        private ExportDataPlugin.BMPView m_BMPView
        {
            get
            {
                if( _BMPView == null )
                {
                    _BMPView = new BMPView();
                    root.Children.Add( _BMPView );
                    _BMPView.SetValue(Grid.ColumnProperty, 1 );
                    _BMPView.SetValue(Grid.ColumnSpanProperty, 2);
                    _BMPView.SetValue(Grid.RowSpanProperty,3);
                }
                return _BMPView;
            }
        }


        /// <summary>
        /// Hands the control to the BMP view, which decides about disposing it, and then lists
        /// every non-empty group.
        /// </summary>
        public void SetBMPImage( ViewControl.CommonControl baseControl, bool bDispose )
        {
            m_BMPView.SetBMPImage( baseControl, bDispose );
            InitSignalGroupList();
        }
    }
}
