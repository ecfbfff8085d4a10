/*
 * Edits a list of reference spectrum rows in a data grid and hands them back as Display.RefSpec
 * values. RefSpectrums is the grid's source, and each row in it carries one PropertyChanged
 * subscription, which the code detaches whenever it writes row properties itself so that its own
 * writes do not re-enter wpfRefSpectrum_PropertyChanged. A blank row is kept at the end for entry:
 * SetParam adds one, and an edit that completes a row appends another once the last row holds a
 * value. GetRefSpecs, export and validation drop that last row while it is still blank. OK and
 * export both run CheckValid first, and Ids are renumbered after each structural change.
 */
namespace ViewControl
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using System.Collections.ObjectModel;
    using ObdeVio;
    using FenbeVel;

    /// <summary>
    /// RefSpecWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RefSpecWindow : DHWindow
    {
        /// <summary>
        /// Row order here is the grid's order, and it is the order in which CheckValid requires
        /// Freq to rise.
        /// </summary>
        ObservableCollection<WpfRefSpectrum> RefSpectrums = null;

        public RefSpecWindow()
        {
            this.InitializeComponent();

            this.AddEvent();

            this.RefSpectrums = new ObservableCollection<WpfRefSpectrum>();

            this.dataGrid.ItemsSource = this.RefSpectrums;
        }

        public void SetParam(List<Display.RefSpec> lstRefSpec)
        {
            // Existing rows are unsubscribed and removed first, so loading replaces the table
            // rather than appending to it.
            this.RemoveAllLines();

            if (lstRefSpec != null && lstRefSpec.Count > 0)
            {
                for (int i = 0; i < lstRefSpec.Count; i++)
                {
                    Display.RefSpec refSpec = lstRefSpec[i];
                    WpfRefSpectrum wpfRefSpectrum = WpfRefSpectrum.CreateRefSpec(refSpec);
                    this.AddLine(wpfRefSpectrum);
                }
            }

            // The blank entry row is added even when the list is null or empty, so the grid always
            // offers one row to type into.
            WpfRefSpectrum emptyRefSpectrum = WpfRefSpectrum.CreateRefSpec();
            this.AddLine(emptyRefSpectrum);

            this.SetId();
        }



        public List<Display.RefSpec> GetRefSpecs()
        {
            // The trailing row is skipped only while it holds no value; a partly filled last row
            // is returned and converted like any other.
            var lst = this.GetItemsBesideLastIfItIsNotModifyed();
            var result = new List<Display.RefSpec>();

            for (int i = 0; i < lst.Count; i++)
            {
                var item = lst[i];
                Display.RefSpec refSpec = item.GetRefSpec();
                result.Add(refSpec);
            }

            return result;
        }

        private void AddEvent()
        {
            this.btnAdd.Click += new RoutedEventHandler(this.btnAdd_Click);
            this.btnRemove.Click += new RoutedEventHandler(this.btnRemove_Click);
            this.btnSure.Click += new RoutedEventHandler(this.btnSure_Click);
            this.btnCancel.Click += new RoutedEventHandler(this.btnCancel_Click);
            this.btnExport.Click += new RoutedEventHandler(this.btnExport_Click);
            this.btnLoad.Click += new RoutedEventHandler(this.btnLoad_Click);
        }

        private void RemoveEvent()
        {
            this.btnAdd.Click -= new RoutedEventHandler(this.btnAdd_Click);
            this.btnRemove.Click -= new RoutedEventHandler(this.btnRemove_Click);
            this.btnSure.Click -= new RoutedEventHandler(this.btnSure_Click);
            this.btnCancel.Click -= new RoutedEventHandler(this.btnCancel_Click);
            this.btnExport.Click -= new RoutedEventHandler(this.btnExport_Click);
            this.btnLoad.Click -= new RoutedEventHandler(this.btnLoad_Click);
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            List<Display.RefSpec> lstRefSpec = null;
            // The callback receives the chosen file; Load fills lstRefSpec and SetParam replaces
            // every row with its contents plus a new blank row.
            WpfUtil.OpenFile(ViewControlText.RefSpec, ValteRio.Desktop, (file) =>
            {
                RefSpectrumFileHelper.Load(file, out lstRefSpec);
                this.SetParam(lstRefSpec);
            });
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            string errorStr = "";
            if (!this.CheckValid(out errorStr))
            {
                DHMsgBox.Show(errorStr, DHMsgBoxIcon.Warning);
                return;
            }

            // Both locals are written only inside the save callback; if it does not run, isSuccess
            // stays false and the error box is shown.
            bool isSuccess = false;
            string fileName = "";

            WpfUtil.SaveFile(ViewControlText.RefSpec, ValteRio.Desktop, (file) =>
            {
                fileName = file;
                var lst = this.GetItemsBesideLastIfItIsNotModifyed();
                isSuccess = RefSpectrumFileHelper.Save(file, lst);

            }, CfgResText.IDS_XMLTipFilter, false);

            if (isSuccess)
            {
                if (DHMsgBox.Show(IDS.IDS_TipOpenExcel, DHMsgBoxIcon.Information))
                {
                    // Starts the saved file with the program the system associates with its type.
                    System.Diagnostics.Process.Start(fileName);
                }
            }
            else
            {
                DHMsgBox.Show(IDS.Ex_CommonError, DHMsgBoxIcon.Error);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            string errorStr = "";
            if (!this.CheckValid(out errorStr))
            {
                DHMsgBox.Show(errorStr, DHMsgBoxIcon.Warning);
                return;
            }

            // The result is set to true only after CheckValid passes, so a true result always
            // follows a valid table.
            DialogResult = true;
            this.Close();
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            var lst = this.GetSelectRefSpectrums();

            // Selected rows, including the blank entry row if it is selected, are unsubscribed and
            // removed, and the remaining rows are renumbered from 1.
            this.RemoveLines(lst);

            this.SetId();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            var lst = GetSelectRefSpectrums();

            WpfRefSpectrum refSpec = WpfRefSpectrum.CreateRefSpec();

            if (lst != null && lst.Count > 0)
            {
                // The new row is inserted right after the last entry of SelectedItems, e.g. if
                // that entry sits at index 2 (Id 3) the new row goes to index 3 and becomes Id 4
                // after SetId; with nothing selected it is appended after the blank entry row.
                var wpfRefSpec = lst[lst.Count - 1];

                int index = this.RefSpectrums.IndexOf(wpfRefSpec);
                this.RefSpectrums.Insert(index + 1, refSpec);
            }
            else
            {
                this.RefSpectrums.Add(refSpec);
            }

            this.AddPropertyChangedEvent(refSpec);

            this.SetId();
        }

        /// <summary>
        /// 校验对象的是否合法
        /// </summary>
        /// <param name="errorStr"></param>
        /// <returns></returns>
        private bool CheckValid(out string errorStr)
        {
            // Checks run in a fixed order and stop at the first failing rule, so only one message
            // is produced, naming the first offending row's Id; an empty table passes.
            errorStr = "";
            bool isValid = true;

            var lst = this.GetItemsBesideLastIfItIsNotModifyed();

            if (lst != null && lst.Count > 0)
            {
                // 非空字段赋值校验
                var notValidRefSpec = lst.Where(s => String.IsNullOrEmpty(s.Freq) || s.Freq.ToFloat() < 0).FirstOrDefault();
                if (notValidRefSpec != null)
                {
                    isValid = false;
                    errorStr = String.Format(MultiLanguage.GetText(ViewControlText.Ex_RefSpecEachValueIsRequired), notValidRefSpec.Id);
                }
                if (isValid)
                {
                    notValidRefSpec = lst.Where(s => String.IsNullOrEmpty(s.UpFreq) || s.UpFreq.ToFloat() <= 0).FirstOrDefault();
                    if (notValidRefSpec != null)
                    {
                        isValid = false;
                        errorStr = String.Format(MultiLanguage.GetText(ViewControlText.Ex_RefSpecUpFreqIsInvalid), notValidRefSpec.Id);
                    }
                }
                if (isValid)
                {
                    notValidRefSpec = lst.Where(s => String.IsNullOrEmpty(s.LowFreq) || s.LowFreq.ToFloat() <= 0).FirstOrDefault();
                    if (notValidRefSpec != null)
                    {
                        isValid = false;
                        errorStr = String.Format(MultiLanguage.GetText(ViewControlText.Ex_RefSpecLowFreqIsInvalid), notValidRefSpec.Id);
                    }
                }

                // 频率递增检查
                if (isValid && lst.Count >= 2)
                {
                    // Adjacent pairs must strictly rise: Freq 10 then 10, or 20 then 15, fails,
                    // and the message names the later row's Id before the earlier one's.
                    for (int i = 0; i < lst.Count - 1; i++)
                    {
                        var refSpec1 = lst[i];
                        var refSpec2 = lst[i + 1];

                        if (refSpec1.Freq.ToFloat() >= refSpec2.Freq.ToFloat())
                        {
                            isValid = false;
                            errorStr = String.Format(MultiLanguage.GetText(ViewControlText.Ex_RefSpecFreqIsNeedIncrease), refSpec2.Id, refSpec1.Id);
                            break;
                        }
                    }
                }
            }

            return isValid;
        }

        private List<WpfRefSpectrum> GetItemsBesideLastIfItIsNotModifyed()
        {
            // Copies the rows so the trailing row can be dropped without touching the grid's
            // collection.
            List<WpfRefSpectrum> lst = new List<WpfRefSpectrum>(RefSpectrums);
            if (lst != null && lst.Count > 0)
            {
                WpfRefSpectrum refSpec = lst[lst.Count - 1];
                if (!refSpec.IsHaveValue())
                {
                    lst.Remove(refSpec);
                }
            }

            return lst;
        }

        private void RemoveAllLines()
        {
            // A snapshot is needed because RemoveLines removes from RefSpectrums while iterating
            // its argument, and enumerating the collection being changed would throw.
            var lst = this.RefSpectrums.ToList();

            this.RemoveLines(lst);
        }

        private void RemoveLines(List<WpfRefSpectrum> lstRef)
        {
            if (lstRef == null || lstRef.Count == 0) return;

            foreach (var refSpec in lstRef)
            {
                RemovePropertyChangedEvent(refSpec);

                this.RefSpectrums.Remove(refSpec);
            }
        }

        private void AddLine(WpfRefSpectrum wpfRefSpectrum)
        {
            this.RefSpectrums.Add(wpfRefSpectrum);

            AddPropertyChangedEvent(wpfRefSpectrum);
        }

        private void AddPropertyChangedEvent(WpfRefSpectrum wpfRefSpectrum)
        {
            if (wpfRefSpectrum != null)
            {
                // Rows enter RefSpectrums only through AddLine or btnAdd_Click, both of which
                // subscribe here, and leave only through RemoveLines, which unsubscribes.
                wpfRefSpectrum.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.wpfRefSpectrum_PropertyChanged);
            }
        }

        private void RemovePropertyChangedEvent(WpfRefSpectrum wpfRefSpectrum)
        {
            if (wpfRefSpectrum != null)
            {
                wpfRefSpectrum.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.wpfRefSpectrum_PropertyChanged);
            }
        }

        private void wpfRefSpectrum_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            string name = e.PropertyName;
            var refSpec = sender as WpfRefSpectrum;
            if (refSpec == null) return;

            // When both band limits are empty, they are filled from the row above, or with the
            // fixed "5" on the first row; the handler is detached meanwhile so these two writes do
            // not re-enter it.
            if ((String.IsNullOrEmpty(refSpec.UpFreq) && String.IsNullOrEmpty(refSpec.LowFreq)))
            {
                int index = this.RefSpectrums.IndexOf(refSpec);
                index--;

                RemovePropertyChangedEvent(refSpec);

                if (index >= 0)
                {
                    refSpec.UpFreq = RefSpectrums[index].UpFreq;
                    refSpec.LowFreq = RefSpectrums[index].LowFreq;
                }
                else
                {
                    refSpec.UpFreq = "5";
                    refSpec.LowFreq = "5";
                }

                AddPropertyChangedEvent(refSpec);
            }

            // 是否新增空白行的判断
            if (refSpec.IsFillAllValues())
            {
                var currRefSpec = RefSpectrums[RefSpectrums.Count - 1];

                // 当前条件中一定要有一个不为空时，才需要新增一个空白的行
                if (currRefSpec.IsHaveValue())
                {
                    var emptyRefSpec = WpfRefSpectrum.CreateRefSpec();
                    this.AddLine(emptyRefSpec);

                    this.SetId();
                }
            }

            var lst = this.GetSelectRefSpectrums();
            // With two or more rows selected, the edited property is copied to the other selected
            // rows; e.g. selecting rows 1 to 3 and setting Freq on row 2 to 100 gives rows 1 and 3
            // Freq 100. Their handlers are detached during the copy, so the copies neither cascade
            // nor run the band fill and blank-row steps above for those rows.
            if (lst != null && lst.Count >= 2)
            {
                foreach (var item in lst)
                {
                    if (item != refSpec)
                    {
                        RemovePropertyChangedEvent(item);

                        // Property names not listed, Id among them, are not copied.
                        switch (name)
                        {
                            case "Freq":
                                item.Freq = refSpec.Freq;
                                break;
                             
                            case "TargetValue":
                                item.TargetValue =refSpec.TargetValue;
                                break;

                            case "UpFreq":
                                item.UpFreq = refSpec.UpFreq;
                                break;

                            case "LowFreq":
                                item.LowFreq = refSpec.LowFreq;
                                break;
                            
                            default:
                                break;
                        }

                        AddPropertyChangedEvent(item);
                    }
                }
            }
        }

        private List<WpfRefSpectrum> GetSelectRefSpectrums()
        {
            var lst = new List<WpfRefSpectrum>();
            foreach (WpfRefSpectrum item in this.dataGrid.SelectedItems)
            {
                lst.Add(item);
            }

            return lst;
        }



        /// <summary>
        /// Renumbers from 1 in grid order, e.g. after removing the second of four rows the rest
        /// become 1, 2, 3; handlers are detached around each write so the Id change does not run
        /// the edit logic.
        /// </summary>
        private void SetId()
        {
            for (int i = 0; i < RefSpectrums.Count; i++)
            {
                var obj = RefSpectrums[i];

                RemovePropertyChangedEvent(obj);

                obj.Id = i + 1;

                AddPropertyChangedEvent(obj);
            }
        }

        /// <summary>
        /// Detaches the buttons and removes every row, leaving the grid empty and no row subscribed
        /// to this window.
        /// </summary>
        public void Dispose()
        {
            this.RemoveEvent();
            this.RemoveAllLines();
        }
    }
}
