/*
 * Loads the spectrum settings panel from the current spectrum group and its trigger-time
 * algorithm. InitParam runs all control updates between RemoveEvent and AddEvent. It reads the
 * group's input signals, refreshes the shared SpectrumSignal.SourceSignals list, then writes block
 * size, averaging, overlap, transform type and trigger settings into the controls. When a
 * trigger-time algorithm exists, it also rebuilds the input and output grids, each row a
 * SpectrumSignal wrapping one trigger source. Sources that are no longer among the group's signals
 * are removed from the group after the grid is bound. Grid rows come from the two CreateSignalMsg
 * overloads: one blank, one filled from a TrigTimeSignal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using FenbeVel;
using ZalneBex;
using System.Windows.Data;
using ObdeVio;

namespace Algorithm
{
    public partial class SpectrumView : UserControl, AnalysisMainForm
    {
        // 初始化界面控件
        private void InitParam()
        {
            List<int> chID = null;
            List<Signal> selectedSignal = null;

            RemoveEvent();
            if (null == m_SpectrumGroup)
            {
                return;
            }
            // With the new naming scheme the channel IDs come from the group's input 0; otherwise
            // the lookup uses a fixed list holding only channel ID 1.
            if (ZalneBex.SpectrumConfig.IsNewVersionName)
            {
                chID = m_SpectrumGroup.GetInputSignalID(0);
            }
            else
            {
                chID = new List<int>();
                chID.Add(1);
            }
            selectedSignal = new List<Signal>();
            // FindSignal fills selectedSignal in place. That list later filters the trigger
            // channel entries and decides which grid sources are kept.
            m_ilookupSignal.FindSignal(chID, ref selectedSignal, true, false);

            #region 添加输出信号触发列表和信号选择下拉框
            // SourceSignals is static and shared by every SpectrumSignal, so it is created once
            // and afterwards cleared and refilled to hold only the signals found above.
            if (null == SpectrumSignal.SourceSignals)
            {
                SpectrumSignal.SourceSignals = new SigList();
            }
            else
            {
                ClearSignalList(SpectrumSignal.SourceSignals);
            }
            SpectrumSignal.SourceSignals.AddRange(selectedSignal);

            /************************************************************************/
            // 配置频率分辨率 下拉框
            /************************************************************************/
            ApplySelectedValue(cmbAnalysisBlockSize, m_SpectrumGroup.m_nAnalysisBlockSize);
            // The frequency display is derived from the same block size just selected in
            // cmbAnalysisBlockSize.
            SetFreScreenValue(m_SpectrumGroup.m_nAnalysisBlockSize);
            ApplySelectedIndex(cmbAverageType, (int)ReadAverageType(m_SpectrumGroup));
            ChangecmbAverageType(ReadAverageType(m_SpectrumGroup));
            ApplyNumericValue(nbExpValue, ExtFun.ToDouble(ReadExpValue(m_SpectrumGroup)));
            // A stored average count of zero or less means counting is off: the checkbox is
            // cleared and the box shows 0. A positive count checks the box and enables the numeric
            // field.
            if (ReadAverageCount(m_SpectrumGroup) <= 0)
            {
                cbAveCount.IsChecked = false;
                ApplyNumericValue(nbAverageCount, 0);
            }
            else
            {
                cbAveCount.IsChecked = nbAverageCount.IsEnabled = true;
                nbAverageCount.Value = ReadAverageCount(m_SpectrumGroup);
            }
            SetComboBoxText(cmbOverlap, GetOverlap(m_SpectrumGroup).ToString());

            // The stored transform type maps to combo positions 0→0, 1→1 and 4→2. Any other value
            // leaves the current cmbTransType selection unchanged.
            if (ReadTransType(m_SpectrumGroup) == 0)
            {
                ApplySelectedIndex(cmbTransType, 0);
            }
            else if (ReadTransType(m_SpectrumGroup) == 1)
            {
                ApplySelectedIndex(cmbTransType, 1);
            }
            else if (ReadTransType(m_SpectrumGroup) == 4)
            {
                ApplySelectedIndex(cmbTransType, 2);
            }

            trigTimeAlg = (TrigTimeAlgorithm)ReadTrigTimeAlgorithm(m_SpectrumGroup);
            // The trigger channel list is emptied even when there is no trigger algorithm, so no
            // channels from an earlier group remain.
            ClearItems(cmbTrigChannel.Items);
            if (null != trigTimeAlg)
            {
                ApplySelectedIndex(cmbStoreType, ReadStoreType(trigTimeAlg));
                ApplySelectedIndex(cmbTrigType, ReadTrigType(trigTimeAlg));
                int nCount = 0;
                // Only signals whose type is 1 become trigger channel entries. nCount counts added
                // entries, so it matches the combo position; for types [0,1,1] with the third as
                // trigger, the selected index is 1.
                foreach (Signal item in selectedSignal)
                {
                    if (ReadSignalType(item) != 1)
                    {
                        continue;
                    }
                    ComboBoxItem cbi_item = new ComboBoxItem();
                    ApplyContent(cbi_item, ReadSignalName(item));
                    ApplyTag(cbi_item, item);
                    AddItem(ReadItems(cmbTrigChannel), cbi_item);
                    // Reference equality picks the entry whose signal is the algorithm's current
                    // trigger signal, and the text and item are set to match it.
                    if (item == ReadTrigSignal(trigTimeAlg))
                    {
                        ApplySelectedIndex(cmbTrigChannel, nCount);
                        SetComboBoxText(cmbTrigChannel, ReadSignalName(item));
                        ApplySelectedItem(cmbTrigChannel, cbi_item);
                    }
                    ++nCount;
                }
                #endregion

                //触发门限值
                ApplyNumericValue(nbTrigLevel, ExtFun.ToDouble(ReadTrigLevel(trigTimeAlg)));
                rabNegativeTrig.IsChecked = QueryNegativeTrig(trigTimeAlg);
                // The positive option is always set to the opposite of the negative one, so
                // exactly one radio button is checked.
                rabPositiveTrig.IsChecked = !trigTimeAlg.IsNegativeTrig();
                ApplyNumericValue(nbDelayCount, ReadDelayCount(trigTimeAlg));
                ckbAutoDelData.IsChecked = QueryAutoDelData(trigTimeAlg);
                ckbDblClikDelData.IsChecked = QueryDblClickDelData(trigTimeAlg);
                ckbHandDelData.IsChecked = QueryHandDelData(trigTimeAlg);
                ckSaveBlockData.IsChecked = QuerySaveBlockData(trigTimeAlg);
                // The peak percent field is filled only when double-click deletion is on;
                // otherwise it is reset to 0.
                if (trigTimeAlg.IsDblClickDelData())
                {
                    ApplyIsEnabled(nbPPPercent, true);
                    nbPPPercent.Value = ReadPPPercent(trigTimeAlg);
                }
                else
                {
                    ApplyNumericValue(nbPPPercent, 0);
                }
                //创建InputListView
                InitInputList(selectedSignal);
                //创建OutputListView
                InitOutputList(selectedSignal);
            }

            // Visibility is recomputed here because it depends on the store type and hand-delete
            // flag written just above.
            SetSaveBlockDataVisibility();
            ApplyVisibility(btnClearData, m_SpectrumGroup.IsOnLine() ? Visibility.Collapsed : Visibility.Visible);
            ApplyVisibility(btnCopyParamToAllTest, m_SpectrumGroup.IsOnLine() ? Visibility.Collapsed : Visibility.Visible);
            ApplyVisibility(btnCopyParamToAllTest, Visibility.Collapsed);      // 暂时不用
            AddEvent();
        }

        /// <summary>
        /// 如果自身是采集卡，并且采样方式是停止传输时采样，设置ckSaveBlockData可见
        /// </summary>
        void SetSaveBlockDataVisibility()
        {
            // The checkbox becomes visible only when all of these hold: the analysis is online, a
            // trigger algorithm and trigger signal exist, the signal is in continuous sample mode,
            // store type is 1, and hand deletion is on.
            Visibility visibility = Visibility.Collapsed;
            if (QueryIsOnLine(m_analysis) && null != trigTimeAlg)
            {
                Signal sig = trigTimeAlg.GetTrigSignal();
                if (null != sig && QueryContinueSampleMode(sig))
                {
                    if (ReadStoreType(trigTimeAlg) == 1)
                    {
                        if (QueryHandDelData(trigTimeAlg))
                        {
                            visibility = Visibility.Visible;
                        }
                    }
                }
            }
            ckSaveBlockData.Visibility = visibility;
        }

        #region 输入、输出通道 相关函数
        /// <summary>
        /// 创建输入List
        /// </summary>
        void InitInputList(List<Signal> ls_Signal)
        {
            List<SpectrumSignal> list = new List<SpectrumSignal>();
            // Argument true asks for the input-side trigger sources; InitOutputList asks with
            // false.
            List<Signal> src_list = trigTimeAlg.GetTrigSourceSignal(true);
            TrigTimeSignal trigSignal = null;
            List<Signal> dele_singals = new List<Signal>();
            foreach (Signal signal in src_list)
            {
                trigSignal = trigTimeAlg.GetTrigTimeSignal(signal);
                if (null != trigSignal)
                {
                    // Sources missing from the group's current signals are not shown. They are
                    // queued and deleted from the group only after the grid has been rebound.
                    if (!ls_Signal.Contains(signal))
                    {
                        dele_singals.Add(signal);
                        continue;
                    }

                    SpectrumSignal spSignal = new SpectrumSignal()
                    {
                        SelectedSignal = signal,
                        IsInput = true,
                    };
                    // The row's OldSignal is dropped from the shared AddedSourceSignals list and
                    // the selected signal is added once, so the list holds no duplicates.
                    SpectrumSignal.AddedSourceSignals.Remove(spSignal.OldSignal);
                    if (!SpectrumSignal.AddedSourceSignals.Contains(spSignal.SelectedSignal))
                    {
                        SpectrumSignal.AddedSourceSignals.Add(spSignal.SelectedSignal);
                    }

                    SetSignalMsg(spSignal, trigSignal);
                    list.Add(spSignal);
                    spSignal.PropertyChanged += signalMsg_PropertyChanged;
                }
            }
            // If the previous view had more rows than the sources now valid, blank input rows pad
            // the list. For example, 5 old rows and 3 valid sources add 2 blank rows, so the grid
            // does not shrink.
            if (null != InputListView && InputListView.Count > list.Count)
            {
                int addCount = InputListView.Count - list.Count;
                for (int i = 0; i < addCount; i++)
                {
                    // 创建Signal
                    SpectrumSignal trigSig = CreateSignalMsg(true);
                    trigSig.PropertyChanged += signalMsg_PropertyChanged;
                    list.Add(trigSig);
                }
            }
            // A new view replaces the old one. Every row, real or blank, already has
            // signalMsg_PropertyChanged attached.
            InputListView = new ListCollectionView(list);
            datagridInput.ItemsSource = InputListView;
            foreach (Signal signal in dele_singals)
            {
                // Each dropped source is removed both from the group and from the shared
                // AddedSourceSignals list.
                m_SpectrumGroup.DelSourceSignal(signal);
                SpectrumSignal.AddedSourceSignals.Remove(signal);
            }
        }

        /// <summary>
        /// 创建输出List
        /// </summary>
        void InitOutputList(List<Signal> ls_Signal)
        {
            List<SpectrumSignal> list = new List<SpectrumSignal>();
            // Same steps as InitInputList, but for output-side trigger sources, with blank padding
            // rows created as outputs.
            List<Signal> src_list = trigTimeAlg.GetTrigSourceSignal(false);
            TrigTimeSignal trigSignal = null;
            List<Signal> dele_singals = new List<Signal>();
            foreach (Signal signal in src_list)
            {
                trigSignal = trigTimeAlg.GetTrigTimeSignal(signal);
                if (null != trigSignal)
                {
                    if (!ls_Signal.Contains(signal))
                    {
                        dele_singals.Add(signal);
                        continue;
                    }

                    // Unlike the input rows, IsInput is left at its default here; blank padding
                    // rows set it explicitly to false.
                    SpectrumSignal spSignal = new SpectrumSignal()
                    {
                        SelectedSignal = signal
                    };
                    SpectrumSignal.AddedSourceSignals.Remove(spSignal.OldSignal);
                    if (!SpectrumSignal.AddedSourceSignals.Contains(spSignal.SelectedSignal))
                    {
                        SpectrumSignal.AddedSourceSignals.Add(spSignal.SelectedSignal);
                    }

                    SetSignalMsg(spSignal, trigSignal);
                    list.Add(spSignal);
                    spSignal.PropertyChanged += signalMsg_PropertyChanged;
                }
            }

            if (null != OutputListView && OutputListView.Count > list.Count)
            {
                int addCount = OutputListView.Count - list.Count;
                for (int i = 0; i < addCount; i++)
                {
                    // 创建Signal
                    SpectrumSignal trigSig = CreateSignalMsg(false);
                    trigSig.PropertyChanged += signalMsg_PropertyChanged;
                    list.Add(trigSig);
                }
            }

            OutputListView = new ListCollectionView(list);
            datagridOutput.ItemsSource = OutputListView;
            foreach (Signal signal in dele_singals)
            {
                m_SpectrumGroup.DelSourceSignal(signal);
                SpectrumSignal.AddedSourceSignals.Remove(signal);
            }
        }


        /// <summary>
        /// 创建Signal
        /// </summary>
        /// <returns></returns>
        SpectrumSignal CreateSignalMsg(bool IsInput = true)
        {
            // A blank row has no signal and an empty detail. It takes the first default
            // coordinate, the first XYZ direction, the first window type and width "1", so these
            // lists must be non-empty.
            SpectrumSignal pSignal = new SpectrumSignal();
            pSignal.SelectedSignal = null;
            ApplySignalDetail(pSignal, "");
            ApplyCoordinates(pSignal, ReadDefaultCoordinates());
            ApplyDirections(pSignal, ReadDirectionsXYZ());
            pSignal.WinTypes = WinTypes;
            pSignal.Direction = ReadDirections(pSignal)[0];
            ApplyCoordinate(pSignal, pSignal.Coordinates[0]);
            pSignal.WinType = pSignal.WinTypes[0];
            pSignal.WinWidth = "1";
            ApplyIsInput(pSignal, IsInput);
            return pSignal;
        }

        /// <summary>
        /// 获取WinType默认值
        /// </summary>
        /// <returns></returns>
        KeyValue GetDefaultWinType(bool isInput)
        {
            KeyValue returnValue = default(KeyValue);
            // Inputs get WinTypes[7] and outputs WinTypes[6], so WinTypes needs at least eight
            // entries. The default branch cannot be reached from a bool.
            switch ((isInput ? 0 : 1))
            {
                case 0:
                    returnValue = WinTypes[7];
                    break;
                case 1:
                    returnValue = WinTypes[6];
                    break;
                default:
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// 创建Signal
        /// </summary>
        /// <returns></returns>
        SpectrumSignal CreateSignalMsg(TrigTimeSignal signal, bool IsFirst)
        {
            SpectrumSignal pSignal = null;
            // A null trigger signal yields a null row instead of a blank one.
            if (null == signal)
            {
                return pSignal;
            }

            pSignal = new SpectrumSignal();
            pSignal.SelectedSignal = signal;
            ApplyTestNumber(pSignal, ReadMeaNodeId(signal));
            ApplyCoordinates(pSignal, ReadDefaultCoordinates());
            // Coordinate 0 uses the XYZ direction set, 1 uses the R0Z set, and any other value
            // uses the R0O set. The direction is then looked up in that set by its string value.
            if (signal.GetCoordinate() == 0)
            {
                ApplyDirections(pSignal, ReadDirectionsXYZ());
            }
            else if (ReadSignalCoordinate(signal) == 1)
            {
                ApplyDirections(pSignal, SpectrumSignal.GetDrectionsR0Z());
            }
            else
            {
                ApplyDirections(pSignal, ReadDirectionsR0O());
            }

            pSignal.WinTypes = WinTypes;
            // Find returns null when the signal's direction text matches no entry, and the row's
            // Direction becomes null.
            pSignal.Direction = ReadDirections(pSignal).Find(x => x.Value == signal.GetDirection().ToString());
            ApplyCoordinate(pSignal, pSignal.Coordinates.Find(x => x.Value == signal.GetCoordinate().ToString()));

            //窗宽
            TrigTimeAttri trigTimeAttri = (TrigTimeAttri)ReadTrigTimeAttri(signal);
            // The window type is matched by the string form of m_nWinType. The width is end minus
            // start; for example, start 0.2 and end 0.7 give 0.5, formatted by FloatToText.
            pSignal.WinType = pSignal.WinTypes.Find(x => x.Value == trigTimeAttri.m_WindowParam.m_nWinType.ToString());
            pSignal.WinWidth = (string)FloatToText(trigTimeAttri.m_WindowParam.m_fltEndWinWidth - trigTimeAttri.m_WindowParam.m_fltStartWinWidth);

            return pSignal;
        }
        #endregion
    }
}
