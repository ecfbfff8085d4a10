/*
 * Edits a table of hammer-hit rows, each a frequency with High and LowRisk levels held as text, in
 * a DataGrid bound to an ObservableCollection. SetParam turns RefSpec values into rows and
 * GetRefSpecs turns them back. A blank trailing row is kept for entry and left out of the output
 * while it is empty. The window subscribes to each row's PropertyChanged: the handler fills empty
 * levels from the row above, may append a new blank row, and copies an edit to the other selected
 * rows, detaching itself around its own writes. OK and export first require CheckValid to pass.
 */
using ObdeVio;
using FenbeVel;
using Display;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    /// <summary>
    /// Row model for the hammer-hit grid, with three text fields edited in place and an Id the
    /// window assigns. Every setter here raises PropertyChanged only when the value actually
    /// changes, so assigning the same text again runs none of the window's handler logic.
    /// </summary>
    class WpfHammerHit : INotifyPropertyChanged
    {
        /// <summary>
        /// Display row number; SetId rewrites it after each load, insert or removal, counting from
        /// 1 in grid order.
        /// </summary>
        int _Id;
        public int Id
        {
            set
            {
                if (_Id != value)
                {
                    _Id = value;
                    OnPropertyChanged("Id");
                }
            }
            get
            {
                return _Id;
            }
        }
        /// <summary>
        /// Kept as a string so the grid can hold empty or partial input; it becomes a number only
        /// in GetRefSpec and in the window's checks.
        /// </summary>
        string _Frequency;
        public string Frequency
        {
            set
            {
                if (_Frequency != value)
                {
                    _Frequency = value;
                    OnPropertyChanged("Frequency");
                }

            }
            get { return _Frequency; }
        }
        /// <summary>
        /// Upper level, copied from the row above when both levels are cleared; CheckValid requires
        /// it to be present and greater than zero.
        /// </summary>
        string _High;
        public string High
        {
            set
            {
                if (_High != value)
                {
                    _High = value;
                    OnPropertyChanged("High");
                }
            }
            get
            {
                return _High;
            }
        }
        /// <summary>
        /// Lower level, refilled together with High and held to the same greater-than-zero rule in
        /// CheckValid.
        /// </summary>
        string _LowRisk;
        public string LowRisk
        {
            set
            {
                if (_LowRisk != value)
                {
                    _LowRisk = value;
                    OnPropertyChanged("LowRisk");
                }
            }
            get
            {
                return _LowRisk;
            }
        }

        /// <summary>
        /// 是否具有可用的值，有值且不全为空则算
        /// </summary>
        /// <returns></returns>
        public bool IsHaveValue()
        {
            bool isValid = true;
            // False only when all three fields are null or empty; one filled field, even a
            // non-numeric one, counts as a value, and Id is ignored.
            if (string.IsNullOrEmpty(Frequency) && string.IsNullOrEmpty(High) && string.IsNullOrEmpty(LowRisk))
            {
                isValid = false;
            }

            return isValid;
        }
        /// <summary>
        /// 是否将值都填充完整
        /// </summary>
        /// <returns></returns>
        public bool IsFillAllValues()
        {
            bool isFull = false;
            // All three must be non-empty; whether the text is numeric is not checked here but in
            // CheckValid.
            if (!string.IsNullOrEmpty(Frequency) && !string.IsNullOrEmpty(High) && !string.IsNullOrEmpty(LowRisk))
            {
                isFull = true;
            }

            return isFull;
        }
        public RefSpec GetRefSpec()
        {
            // Maps Frequency to x, High to fltUpLevel and LowRisk to fltLowLevel, leaving y at its
            // default; btnSure_Click runs CheckValid before closing with a true result.
            return new RefSpec() { x = Frequency.ToFloat(), fltUpLevel = High.ToFloat(), fltLowLevel = LowRisk.ToFloat() };
        }
        public static WpfHammerHit CreateWpfHammerHit(RefSpec refSpec)
        {
            // Inverse of GetRefSpec, with each number turned into text by ToString; the values are
            // set before any handler can be attached, so no window logic runs for them.
            return new WpfHammerHit() { Frequency = refSpec.x.ToString(), High = refSpec.fltUpLevel.ToString(), LowRisk = refSpec.fltLowLevel.ToString() };
        }
        public static WpfHammerHit CreateWpfHammerHit()
        {
            // All fields stay null, so IsHaveValue reports this row as empty; the window uses it
            // as the blank entry row.
            var value = new WpfHammerHit();

            return value;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // The null check covers rows with no subscriber, including moments when the window has
            // detached its handler to write a value itself.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    /// <summary>
    /// A second row model with four text fields that map to RefSpec x, y, fltUpLevel and
    /// fltLowLevel, built like WpfHammerHit plus a selection flag.
    /// </summary>
    class WpfRefSpectrum : INotifyPropertyChanged
    {
        int _Id;
        public int Id
        {
            set
            {
                // Unlike the other setters, this one raises PropertyChanged on every assignment,
                // even when the value is unchanged.
                _Id = value;
                OnPropertyChanged("Id");
            }
            get
            {
                return _Id;
            }
        }
        string _Freq;
        public string Freq
        {
            set
            {
                if (_Freq != value)
                {
                    _Freq = value;
                    OnPropertyChanged("Freq");
                }

            }
            get { return _Freq; }
        }
        string _TargetValue;
        public string TargetValue
        {
            set
            {
                if (_TargetValue != value)
                {
                    _TargetValue = value;
                    OnPropertyChanged("TargetValue");
                }
            }
            get
            {
                return _TargetValue;
            }
        }
        string _UpFreq;
        public string UpFreq
        {
            set
            {
                if (_UpFreq != value)
                {
                    _UpFreq = value;
                    OnPropertyChanged("UpFreq");
                }
            }
            get
            {
                return _UpFreq;
            }
        }
        string _LowFreq;
        public string LowFreq
        {
            set
            {
                if (_LowFreq != value)
                {
                    _LowFreq = value;
                    OnPropertyChanged("LowFreq");
                }
            }
            get
            {
                return _LowFreq;
            }
        }

        bool _IsSelected;
        public bool IsSelected
        {
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    // An empty property name tells WPF bindings that every property of the object
                    // changed, so all bound columns refresh, not just IsSelected.
                    OnPropertyChanged("");
                }
            }
            get
            {
                return _IsSelected;
            }
        }

        /// <summary>
        /// 是否具有可用的值，有值且不全为空则算
        /// </summary>
        /// <returns></returns>
        public bool IsHaveValue()
        {
            bool isValid = true;
            // Same rule as WpfHammerHit.IsHaveValue over four fields: false only when every one is
            // null or empty.
            if (string.IsNullOrEmpty(Freq) && string.IsNullOrEmpty(TargetValue) && string.IsNullOrEmpty(UpFreq) && string.IsNullOrEmpty(LowFreq))
            {
                isValid = false;
            }

            return isValid;
        }
        /// <summary>
        /// 是否将值都填充完整
        /// </summary>
        /// <returns></returns>
        public bool IsFillAllValues()
        {
            bool isFull = false;
            if (!string.IsNullOrEmpty(Freq) && !string.IsNullOrEmpty(TargetValue) && !string.IsNullOrEmpty(UpFreq) && !string.IsNullOrEmpty(LowFreq))
            {
                isFull = true;
            }

            return isFull;
        }
        public RefSpec GetRefSpec()
        {
            // Freq and TargetValue go through double.Parse, which throws on null or text it cannot
            // parse, so the row should hold numbers before this is called; the two levels use
            // ToFloat.
            return new RefSpec() { x = double.Parse(Freq), y = double.Parse(TargetValue), fltUpLevel = UpFreq.ToFloat(), fltLowLevel = LowFreq.ToFloat() };
        }
        public static WpfRefSpectrum CreateRefSpec(RefSpec refSpec)
        {
            // Inverse of GetRefSpec, formatting each of the four numbers with ToString.
            return new WpfRefSpectrum() { Freq = refSpec.x.ToString(), TargetValue = refSpec.y.ToString(), UpFreq = refSpec.fltUpLevel.ToString(), LowFreq = refSpec.fltLowLevel.ToString() };
        }
        public static WpfRefSpectrum CreateRefSpec()
        {
            var value = new WpfRefSpectrum();

            return value;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    /// <summary>
    /// HammerHitWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HammerHitWindow : DHWindow
    {
        /// <summary>
        /// The grid is bound to this same instance, so inserts and removals here show on screen
        /// directly; the last row is normally the blank entry row.
        /// </summary>
        ObservableCollection<WpfHammerHit> m_WpfHammerHits;
        public HammerHitWindow()
        {
            // The controls must exist before AddEvent hooks their Click events.
            InitializeComponent();

            //初始化添加事件
            this.AddEvent();

            m_WpfHammerHits = new ObservableCollection<WpfHammerHit>();
            // Starts with no rows at all; SetParam is what adds the trailing blank row.
            this.dataGrid.ItemsSource = m_WpfHammerHits;
        }

       
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="lstRefSpec"></param>
        public void SetParam(List<RefSpec> lstRefSpec)
        {
            //先全清，再添加
            RemoveAllLines();

            // A null or empty list still leaves the grid with one blank row from the step below.
            if (lstRefSpec != null && lstRefSpec.Count > 0)
            {
                for (int i = 0; i < lstRefSpec.Count; i++)
                {
                    var refSpec = lstRefSpec[i];
                    var wpfHammerHit = WpfHammerHit.CreateWpfHammerHit(refSpec);
                    AddLine(wpfHammerHit);
                }
            }

            //添加一个空的，供添加数据
            var rs = WpfHammerHit.CreateWpfHammerHit();
            // AddLine attaches the row handler, so typing into this blank row starts the fill and
            // auto-append logic.
            AddLine(rs);

            //先把id设置一下
            SetId();

        }
        /// <summary>
        /// 获取参数
        /// </summary>
        public List<RefSpec> GetRefSpecs()
        {
            // Rows are converted in grid order, so the result follows the on-screen order that
            // CheckValid requires to rise in frequency.
            var lstWpfHammerHit = GetItemsBesideLastIfItIsNotModifyed();
            List<RefSpec> RefSpecList = new List<RefSpec>();
            for (int i = 0; i < lstWpfHammerHit.Count; i++)
            {
                var wpfHammerHit = lstWpfHammerHit[i];
                RefSpec refSpec = wpfHammerHit.GetRefSpec();
                RefSpecList.Add(refSpec);
            }

            return RefSpecList;
        }

        #region 添加与去掉事件，以释放空间

        /// <summary>
        /// Paired with RemoveEvent, which Dispose calls to unhook the same six handlers.
        /// </summary>
        void AddEvent()
        {
            btnAdd.Click += btnAdd_Click;
            btnRemove.Click += btnRemove_Click;
            btnSure.Click += btnSure_Click;
            btnCancel.Click += btnCancel_Click;
            btnExport.Click += btnExport_Click;
            btnLoad.Click += btnLoad_Click;
        }
        void RemoveEvent()
        {
            btnAdd.Click -= btnAdd_Click;
            btnRemove.Click -= btnRemove_Click;
            btnSure.Click -= btnSure_Click;
            btnCancel.Click -= btnCancel_Click;
            btnExport.Click -= btnExport_Click;
            btnLoad.Click -= btnLoad_Click;
        }
        #endregion

        #region 相关事件

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            List<RefSpec> lstRefSpec = null;
            // The chosen path is handed to the callback, and only inside it is the file read and
            // the grid rebuilt.
            WpfUtil.OpenFile(
                3284,
                ValteRio.Desktop,
                (filePath) =>
                {
                    HammerHitFileHelper.Load(filePath, out lstRefSpec);

                    // SetParam clears all current rows first, so loading replaces the table rather
                    // than adding to it; a null list from Load leaves just one blank row.
                    this.SetParam(lstRefSpec);
                }
            , 0);
        }
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            string errStr;
            // Export refuses invalid data before any file dialog opens.
            if (!CheckValid(out errStr))
            {
                DHMsgBox.Show(errStr, DHMsgBoxIcon.Warning, null, false, 9);
                return;
            }

            bool isSuccess = false;
            string fileName = "";
            // The callback stores the path and the Save result in these locals, which are read
            // after SaveFile returns; if the callback does not run, isSuccess stays false and the
            // error message is shown.
            WpfUtil.SaveFile(
                3284,
                ValteRio.Desktop,
                (filePath) =>
                {
                    fileName = filePath;

                    var wpfHammerHits = GetItemsBesideLastIfItIsNotModifyed();
                    // Saves the row objects themselves, minus an empty trailing row, rather than
                    // their RefSpec conversion.
                    isSuccess = HammerHitFileHelper.Save(filePath, wpfHammerHits);
                }
                , 4066, false);

            //如果导出成功，可以提示是否打开文件查看
            if (isSuccess)
            {
                if (DHMsgBox.Show(3711, DHMsgBoxIcon.Information, null, false, 9))
                {
                    // Given a file path, Process.Start asks the shell to open it with its
                    // associated program.
                    System.Diagnostics.Process.Start(fileName);
                }
            }
            else
            {
                DHMsgBox.Show(19411, DHMsgBoxIcon.Error, null, false, 9);
            }
        }


        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Edits already made in the grid are not undone; only the dialog result reports false.
            this.DialogResult = false;
            this.Close();
        }

        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            string errStr;
            if (!CheckValid(out errStr))
            {
                DHMsgBox.Show(errStr, DHMsgBoxIcon.Warning, null, false, 9);
                return;
            }

            // Reached only when every CheckValid rule has passed.
            this.DialogResult = true;
            this.Close();
        }
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // Each selected row has its handler detached and is removed, and the remaining rows
            // are renumbered from 1.
            var lstHit = GetSelectWpfHammerHits();

            RemoveLines(lstHit);

            //先把id设置一下
            SetId();
        }


        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            var lstHit = GetSelectWpfHammerHits();

            var rs = WpfHammerHit.CreateWpfHammerHit();

            //如果之前有选中，则从选中的最后一个添加
            if (lstHit != null && lstHit.Count > 0)
            {
                // The new row goes right after the last entry in SelectedItems. For example, with
                // rows 1 to 4 and row 2 selected, it is inserted at index 2 and becomes row 3
                // after SetId; with no selection it is appended after the blank row.
                var currentWpfHammerHit = lstHit[lstHit.Count - 1];
                int lastIndex = m_WpfHammerHits.IndexOf(currentWpfHammerHit);
                m_WpfHammerHits.Insert(lastIndex + 1, rs);
            }
            else
            {
                m_WpfHammerHits.Add(rs);
            }

            // Insert does not go through AddLine, so the handler is attached here for both
            // branches.
            AddPropertyChangedEvent(rs);

            //先把id设置一下
            SetId();
        }


        #endregion

        #region 对录入的各参数检查逻辑正确性

        /// <summary>
        /// 检查是否有效
        /// </summary>
        /// <param name="errorStr"></param>
        /// <returns></returns>
        private bool CheckValid(out string errorStr)
        {
            errorStr = "";
            bool isValid = true;

            // Only the rows GetRefSpecs would return are checked, so an untouched trailing blank
            // row never fails and an empty table is valid.
            var wpfHammerHits = GetItemsBesideLastIfItIsNotModifyed();
            if (wpfHammerHits != null && wpfHammerHits.Count > 0)
            {
                // Rules run in a fixed order and stop at the first failure: frequency missing or
                // negative (zero allowed), then High missing or not above zero, then LowRisk the
                // same, then ordering. The message is formatted with the first offending row's Id.
                WpfHammerHit wpfHammerHit = wpfHammerHits.Where(s => string.IsNullOrEmpty(s.Frequency) || s.Frequency.ToFloat() < 0).FirstOrDefault();
                if (wpfHammerHit != null)
                {
                    isValid = false;
                    errorStr = string.Format(MultiLanguage.GetText(10826), wpfHammerHit.Id);
                }

                if (isValid)
                {
                    wpfHammerHit = wpfHammerHits.Where(s => string.IsNullOrEmpty(s.High) || s.High.ToFloat() <= 0).FirstOrDefault();
                    if (wpfHammerHit != null)
                    {
                        isValid = false;
                        errorStr = string.Format(MultiLanguage.GetText(10824), wpfHammerHit.Id);
                    }
                }

                if (isValid)
                {
                    wpfHammerHit = wpfHammerHits.Where(s => string.IsNullOrEmpty(s.LowRisk) || s.LowRisk.ToFloat() <= 0).FirstOrDefault();
                    if (wpfHammerHit != null)
                    {
                        isValid = false;
                        errorStr = string.Format(MultiLanguage.GetText(10825), wpfHammerHit.Id);
                    }
                }

                if (isValid)
                {
                    //频率值不应重复
                    if (wpfHammerHits.Count >= 2)
                    {
                        // Comparing neighbours is enough to demand strictly rising frequencies:
                        // 100, 200, 150 fails at the pair 200 and 150 and reports Ids 3 and 2, and
                        // equal values such as 100, 100 fail too.
                        for (int i = 0; i < wpfHammerHits.Count - 1; i++)
                        {
                            var wpfHammerHitFirst = wpfHammerHits[i];
                            var wpfHammerHitNext = wpfHammerHits[i + 1];

                            if (wpfHammerHitFirst.Frequency.ToFloat() >= wpfHammerHitNext.Frequency.ToFloat())
                            {
                                isValid = false;
                                errorStr = string.Format(MultiLanguage.GetText(10827),
                                    wpfHammerHitNext.Id, wpfHammerHitFirst.Id);
                                break;
                            }
                        }
                    }

                }

            }

            return isValid;
        }
        #endregion

        #region 调用相关函数
        /// <summary>
        /// 获取当前已有的，如果最后一行未修改则不算
        /// </summary>
        /// <returns></returns>
        List<WpfHammerHit> GetItemsBesideLastIfItIsNotModifyed()
        {
            // Works on a copy, so dropping the blank row leaves the bound collection untouched.
            List<WpfHammerHit> lstValidWpfHammerHits = new List<WpfHammerHit>(m_WpfHammerHits);

            if (lstValidWpfHammerHits != null && lstValidWpfHammerHits.Count > 0)
            {
                WpfHammerHit lastWpfHammerHit = lstValidWpfHammerHits[lstValidWpfHammerHits.Count - 1];
                // Only a last row with all three fields empty is dropped; a partly filled last row
                // is kept and goes through CheckValid.
                if (!lastWpfHammerHit.IsHaveValue())
                {
                    lstValidWpfHammerHits.Remove(lastWpfHammerHit);
                }
            }

            return lstValidWpfHammerHits;

        }


        /// <summary>
        /// 移除所有行
        /// </summary>
        void RemoveAllLines()
        {
            // ToList takes a snapshot because RemoveLines removes from m_WpfHammerHits while
            // looping over its argument.
            RemoveLines(m_WpfHammerHits.ToList());
        }

        void RemoveLines(List<WpfHammerHit> lstHit)
        {
            if (lstHit == null || lstHit.Count == 0)
            {
                return;
            }

            foreach (var wpfHammerHit in lstHit)
            {
                // Detaching before removal stops a removed row from driving the window's handler.
                RemovePropertyChangedEvent(wpfHammerHit);
                m_WpfHammerHits.Remove(wpfHammerHit);
            }
        }
        void AddLine(WpfHammerHit wpfHammerHit)
        {
            m_WpfHammerHits.Add(wpfHammerHit);
            AddPropertyChangedEvent(wpfHammerHit);
        }
        void AddPropertyChangedEvent(WpfHammerHit wpfHammerHit)
        {
            if (wpfHammerHit != null)
            {
                // Each row added through AddLine or btnAdd_Click gets its subscription here; the
                // paired detach calls elsewhere stop the window's own writes from re-entering the
                // handler.
                wpfHammerHit.PropertyChanged += WpfHammerHit_PropertyChanged;
            }
        }
        void RemovePropertyChangedEvent(WpfHammerHit wpfHammerHit)
        {
            if (wpfHammerHit != null)
            {
                wpfHammerHit.PropertyChanged -= WpfHammerHit_PropertyChanged;
            }
        }
        /// <summary>
        /// Runs for any property change of a row, including those the grid makes as the user edits
        /// cells. Three steps follow in order: refill empty levels, auto-append a blank row, then
        /// copy the change to the other selected rows.
        /// </summary>
        private void WpfHammerHit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            WpfHammerHit wpfHammerHit = sender as WpfHammerHit;

           
            //如果按Delete键删除了值，则用其上一个的值填充
            if (wpfHammerHit == null)
            {
                return;
            }

            // Example: rows [100, 10, 5] and a blank row. Typing 200 as the blank row's Frequency
            // leaves both levels empty, so High 10 and LowRisk 5 are copied from row 1; the first
            // row instead gets 10 and 5. The handler is detached so these writes do not call it
            // again.
            if (string.IsNullOrEmpty(wpfHammerHit.High) && string.IsNullOrEmpty(wpfHammerHit.LowRisk))
            {
                int index = m_WpfHammerHits.IndexOf(wpfHammerHit);
                index--;
                this.RemovePropertyChangedEvent(wpfHammerHit);
                if (index >= 0)
                {
                    wpfHammerHit.High = m_WpfHammerHits[index].High;
                    wpfHammerHit.LowRisk = m_WpfHammerHits[index].LowRisk;
                }
                else
                {
                    wpfHammerHit.High = "10";
                    wpfHammerHit.LowRisk = "5";
                }
                this.AddPropertyChangedEvent(wpfHammerHit);
            }

            //如果当前项被填满了，而且最后一项已有值，则自动添加一项
            if (wpfHammerHit.IsFillAllValues())
            {
                // Continuing the example, the edited row is now complete and is itself the last
                // row with a value, so a new blank row is appended and Ids are renumbered; if the
                // last row is still blank, no second blank row is added.
                var last = this.m_WpfHammerHits[m_WpfHammerHits.Count - 1];
                if (last.IsHaveValue())
                {
                    var rs = WpfHammerHit.CreateWpfHammerHit();
                    AddLine(rs);

                    //先把id设置一下
                    SetId();
                }

            }



            //进行同步
            var lstHit = GetSelectWpfHammerHits();

            // With two or more rows selected, the changed property is copied to each other
            // selected row with that row's handler detached, so the copies do not refill, append
            // or sync again. Id, or any name that matches no case, copies nothing.
            if (lstHit != null && lstHit.Count >= 2)
            {
                foreach (var lineHit in lstHit)
                {
                    if (lineHit == wpfHammerHit)
                    {
                        continue;
                    }

                    RemovePropertyChangedEvent(lineHit);
                    switch (propertyName)
                    {
                        case "Frequency":
                            lineHit.Frequency = wpfHammerHit.Frequency;
                            break;
                        case "High":
                            lineHit.High = wpfHammerHit.High;
                            break;
                        case "LowRisk":
                            lineHit.LowRisk = wpfHammerHit.LowRisk;
                            break;
                    }

                    AddPropertyChangedEvent(lineHit);
                }

            }


        }
        /// <summary>
        /// 获取选中的行
        /// </summary>
        List<WpfHammerHit> GetSelectWpfHammerHits()
        {
            // Copies SelectedItems into a new list, so callers can change the collection while
            // they loop over the result.
            List<WpfHammerHit> lstHit = new List<WpfHammerHit>();
            foreach (WpfHammerHit hit in this.dataGrid.SelectedItems)
            {
                lstHit.Add(hit);
            }

            return lstHit;
        }

        /// <summary>
        /// Numbers rows 1 to Count in grid order, detaching the handler around each write so a
        /// changed Id does not run the fill, append or sync steps.
        /// </summary>
        private void SetId()
        {
            for (int i = 0; i < m_WpfHammerHits.Count; i++)
            {
                var lineHit = m_WpfHammerHits[i];
                RemovePropertyChangedEvent(lineHit);
                lineHit.Id = i + 1;
                AddPropertyChangedEvent(lineHit);
            }
        }
        #endregion
        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Unhooks the six button handlers, then detaches every row handler and empties the
            // collection the grid is bound to.
            this.RemoveEvent();
            this.RemoveAllLines();

        }


    }
}
