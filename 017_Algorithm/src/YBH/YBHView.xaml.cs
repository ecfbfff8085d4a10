/*
 * Keeps a grid of YBH algorithm rows (m_Items) in step with the algorithms held by m_YBHGroup.
 * Rows are added by cloning or building algorithms, linking signals to them and wrapping each in a
 * WpfYBHAlgorithm. Rows are removed through DeleteWpfYBH, which drops both the algorithm and its
 * row. After a batch change the code calls ResetId, UpdataParent and then SetDefaultSelectItem,
 * except after a glide-number rebuild, which skips SetDefaultSelectItem. Parameters are written
 * through YBHLayOut and read back by matching each saved channel to a live signal.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenbeVel;
using ObdeVio;
using System.Windows.Media.Effects;

namespace Algorithm.YBH
{
    /// <summary>
    /// YBHView.xaml 的交互逻辑
    /// </summary>
    public partial class YBHView : UserControl, IMath
    {
        /// <summary>
        /// Resizes the grid to count rows by appending or trimming at the end; an equal count
        /// returns at once without renumbering or notifying the parent.
        /// </summary>
        private void ChangeGroupGroup(int count)
        {
            int oldItemCount = m_Items.Count;
            #region 后面的多再添加
            if (count > oldItemCount)
            {
                // The signal pool is read once, so every new row draws from the same list.
                List<Signal> lstallSignals = GetLeftRightSignals();
                for (int i = 0; i < count - oldItemCount; i++)
                {
                    // New rows are cloned from the first algorithm in the group; when every row was
                    // deleted, they start from the group's own settings.
                    YBHAlgorithm item = m_YBHGroup.Algorithms.Count > 0 ? (m_YBHGroup.Algorithms[0] as YBHAlgorithm).Clone() : m_YBHGroup.CreateYBHAlgorithm();
                    // lstSelectIndex holds the source positions for this type, and its length k
                    // sets how many pool signals each new row takes.
                    List<int> lstSelectIndex = YBHAlgorithm.GetItemIndex(item.GetYBHType());
                    for (int j = 0; j < lstSelectIndex.Count; j++)
                    {
                        // The offset counts only the new rows, not the existing ones. With k = 2,
                        // the first new row takes pool signals 0 and 1 and the second takes 2 and
                        // 3. Positions beyond the pool are skipped, so late rows may get fewer
                        // signals or none.
                        if (i * lstSelectIndex.Count + j >= lstallSignals.Count)
                        {
                            continue;
                        }
                        Signal temp = lstallSignals[i * lstSelectIndex.Count + j];
                        item.LinkSourceSignal(temp, 0);
                    }
                    bool isNew;
                    WpfYBHAlgorithm temp2 = new WpfYBHAlgorithm(item, out isNew);
                    m_Items.Add(temp2);
                }
                ResetId();
                UpdataParent();
                SetDefaultSelectItem();
            }
            #endregion
            #region 多余的要删除
            else if (count == oldItemCount)
            {
                return;
            }
            else
            {
                // Deletes from the tail each time, so the first count rows survive with their
                // settings.
                for (int i = 0; i < oldItemCount - count; i++)
                {
                    DeleteWpfYBH(m_Items[m_Items.Count - 1]);
                }

                ResetId();
                UpdataParent();
                SetDefaultSelectItem();
            }
            #endregion
        }
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // The selection is copied first, so the loop does not walk SelectedItems while rows
            // are being removed from the grid.
            List<WpfYBHAlgorithm> select = GetSelectItems();
            if (select.Count == 0)
            {
                return;
            }
            // Nothing is deleted unless the user confirms the question box.
            if (!DHMsgBox.Show(3812, DHMsgBoxIcon.Question))
            {
                return;
            }
            foreach (WpfYBHAlgorithm item in select)
            {
                DeleteWpfYBH(item);
            }
            ResetId();
            UpdataParent();
            SetDefaultSelectItem();
        }
        private void DeleteClick(object sender, EventArgs e)
        {
            // Routes the other delete trigger through the same confirm-and-delete path;
            // btnRemove_Click never reads its arguments, so nulls are harmless.
            btnRemove_Click(sender: null, e: null);
        }

        private List<WpfYBHAlgorithm> GetSelectItems()
        {
            List<WpfYBHAlgorithm> list = new List<WpfYBHAlgorithm>();
            foreach (WpfYBHAlgorithm item in m_ChannelDataGrid.SelectedItems)
            {
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// A row may carry no algorithm; the group is only touched when one exists, and the row
        /// itself is always removed.
        /// </summary>
        private void DeleteWpfYBH(WpfYBHAlgorithm item)
        {
            if (item.YBHAlgorithm != null)
            {
                m_YBHGroup.DeleteAlgorithm(item.YBHAlgorithm);
            }
            m_Items.Remove(item);
        }

        /// <summary>
        /// Renumbers rows from 1 in list order, so deleting the middle of three rows leaves IDs 1
        /// and 2 with no gap.
        /// </summary>
        private void ResetId()
        {
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].GroupId = i + 1;
            }
        }
        private void btnSaveParam_Click(object sender, RoutedEventArgs e)
        {
            // filePath stays empty unless the dialog callback supplies a path, and an empty path
            // ends the save.
            string filePath = "";
            WpfUtil.SaveFile(3284, ValteRio.Desktop, delegate(string path) { filePath = path; }, 4066, false);
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            SaveParam(filePath);
        }

        private void SaveParam(string filePath)
        {
            // Copies the group's algorithms into a separate list before reading them.
            List<YBHAlgorithm> list = new List<YBHAlgorithm>();
            foreach (YBHAlgorithm ybh in m_YBHGroup.Algorithms)
            {
                list.Add(ybh);
            }
            List<int> lstflag = new List<int>();
            // Each checked box in uistrainType adds its TabIndex, so the flags are stored as tab
            // indexes, not as the boxes' order.
            foreach (CheckBox item in uistrainType.Children)
            {
                if ((bool)item.IsChecked)
                {
                    lstflag.Add(item.TabIndex);
                }
            }
            // These four lists run in parallel: entry n of each describes the same saved row.
            List<int> id = new List<int>();
            List<double> ucoef = new List<double>();
            List<double> ecoef = new List<double>();
            List<List<Signal>> dessignals = new List<List<Signal>>();
            foreach (YBHAlgorithm item in list)
            {
                // The flag stays true only when every destination signal is valid; such a row is
                // saved only if it also has at least one source signal.
                bool isnotSelectAll = true;
                foreach (Signal signal in item.DesSignals)
                {
                    if (!signal.IsSignalValid())
                    {
                        isnotSelectAll = false;
                        break;
                    }
                }
                if (isnotSelectAll && item.SourceSignals.Count > 0)
                {
                    id.Add(item.GetYBHType());
                    ecoef.Add(item.GetECoief());
                    ucoef.Add(item.GetUCoief());
                    // Sources are stored in sorted order, which is the order LoadParam pairs with
                    // the type's position list.
                    dessignals.Add(item.GetSortedSourceSignals());
                }
            }
            YBHLayOut.SaveLayOut(filePath, id, lstflag, ecoef, ucoef, dessignals);
        }
        private void btnLoadParam_Click(object sender, RoutedEventArgs e)
        {
            WpfUtil.OpenFile(3284, ValteRio.Desktop, delegate(string path) { LoadParam(path); }, 0);
        }

        /// <summary>
        /// Loads a saved layout, replacing every current row and checkbox state; a failed load
        /// leaves the view unchanged.
        /// </summary>
        private void LoadParam(string filePath)
        {
            List<int> id;
            List<int> lstflag;
            List<double> ecoef;
            List<double> ucoef;
            List<List<int>> desindex;
            List<List<int>> sourceindex;
            List<List<int>> channelids;

            bool falg = YBHLayOut.LoadLayOut(filePath, out id, out lstflag, out ecoef, out ucoef, out desindex, out sourceindex, out channelids);
            if (falg)
            {
                // Deletes the head row until the list is empty, emptying the group as well.
                while (m_Items.Count > 0)
                {
                    DeleteWpfYBH(m_Items[0]);
                }
                // Boxes 0 to 10 are each set explicitly, so flags absent from the file are cleared
                // rather than left as they were.
                for (int resetcount = 0; resetcount < 11; resetcount++)
                {
                    SetSelect(resetcount, lstflag.Contains(resetcount));
                }
                for (int i = 0; i < desindex.Count; i++)
                {
                    List<Signal> dessignal = new List<Signal>();
                    #region
                    for (int j = 0; j < desindex[i].Count; j++)
                    {
                        Signal signal = null;
                        // Takes the first live signal that matches on all three saved keys; later
                        // matches are ignored.
                        foreach (Signal temp in m_lstAllSignal)
                        {
                            if (temp.GetSignalType() != desindex[i][j])
                            {
                                continue;
                            }
                            if (temp.GetMachineID() != sourceindex[i][j])
                            {
                                continue;
                            }
                            if (temp.GetMacChnID() != channelids[i][j])
                            {
                                continue;
                            }
                            signal = temp;
                            break;
                        }
                        if (signal != null)
                        {
                            dessignal.Add(signal);
                        }
                    }
                    #endregion
                    // A row is only rebuilt when every saved channel was found again by signal
                    // type, machine ID and machine channel ID (as YBHLayOut saves them); a row with any channel missing is
                    // skipped rather than loaded partly linked.
                    if (dessignal.Count != desindex[i].Count)
                    {
                        continue;
                    }
                    YBHAlgorithm ybh = m_YBHGroup.CreateYBHAlgorithm();
                    ybh.SetYBHType(id[i]);
                    ybh.SetfltECoief(ecoef[i]);
                    ybh.SetfltUCoief(ucoef[i]);
                    List<int> lst = YBHAlgorithm.GetItemIndex(ybh.GetYBHType());
                    for (int j = 0; j < dessignal.Count; j++)
                    {
                        // The first signal is linked at position 0, and each later one is placed
                        // at the matching entry of the type's position list. For example, the
                        // third signal goes to lst[2].
                        if (j == 0)
                        {
                            ybh.LinkSourceSignal(dessignal[j], 0);
                        }
                        else
                        {
                            ybh.ChangeSourceSignal(dessignal[j], lst[j]);
                        }
                    }
                }
                // Rows created here are not added to m_Items in this method; InitLoad is what
                // rebuilds the visible rows after loading.
                InitLoad();
            }
        }
        /// <summary>
        /// Rebuilds every row from the glide-number search over all signals, after the user
        /// confirms a message that summarises the result.
        /// </summary>
        private void btnAssignBaseGlideNum_Click(object sender, RoutedEventArgs e)
        {
            List<GlideNumber> lstgn;
            List<string> lst;
            bool hasValue = GlideNumberFeachHelper.Feach(m_lstAllSignal, out lstgn, out lst);
            string error = "";
            // There are three outcomes: no result gives text 5641, a non-empty name list gives
            // text 5650 followed by the names, and otherwise text 5651 is shown.
            if (!hasValue)
            {
                error = MultiLanguage.GetText(5641);
            }
            else if (lst.Count > 0)
            {
                string names = "";
                // Names are joined with line breaks between them but not after the last, so ["A",
                // "B"] becomes "A", newline, "B".
                for (int i = 0; i < lst.Count; i++)
                {
                    names += lst[i];
                    if (i != lst.Count - 1)
                    {
                        names += Environment.NewLine;
                    }
                }
                error = string.Concat(MultiLanguage.GetText(5650), names);
            }
            else
            {
                error = MultiLanguage.GetText(5651);
            }
            if (DHMsgBox.Show(error, DHMsgBoxIcon.Question))
            {
                // Once confirmed, all existing rows and their algorithms are removed before the
                // found groups are added.
                while (m_Items.Count > 0)
                {
                    DeleteWpfYBH(m_Items[0]);
                }
                foreach (GlideNumber item in lstgn)
                {
                    List<List<Signal>> lstsignal = item.FeachSignals;
                    // Each signal list in a glide number becomes one row of that glide number's
                    // YBH type.
                    for (int i = 0; i < lstsignal.Count; i++)
                    {
                        List<Signal> allsignal = lstsignal[i];
                        YBHAlgorithm ybh = m_YBHGroup.CreateYBHAlgorithm();
                        ybh.SetYBHType(item.YBHType);
                        List<int> lstindex = YBHAlgorithm.GetItemIndex(ybh.GetYBHType());
                        #region
                        // Uses the same linking rule as LoadParam: the first signal is linked at 0
                        // and the rest go to the type's later positions.
                        for (int j = 0; j < allsignal.Count; j++)
                        {
                            if (j == 0)
                            {
                                ybh.LinkSourceSignal(allsignal[j], 0);
                            }
                            else
                            {
                                ybh.ChangeSourceSignal(allsignal[j], lstindex[j]);
                            }
                        }
                        #endregion
                        bool isNew;
                        WpfYBHAlgorithm wpfybh = new WpfYBHAlgorithm(ybh, out isNew);
                        m_Items.Add(wpfybh);
                    }
                }
                ResetId();
                UpdataParent();
            }
        }


        /// <summary>
        /// Wraps each left/right signal in a WpfSignal, keeping the order GetLeftRightSignals
        /// returns.
        /// </summary>
        private List<WpfSignal> GetLeftRightWpfSignals()
        {
            List<Signal> lstSignal = GetLeftRightSignals();
            List<WpfSignal> list = new List<WpfSignal>();
            foreach (Signal item in lstSignal)
            {
                list.Add(new WpfSignal(item));
            }
            return list;
        }
    }
}
