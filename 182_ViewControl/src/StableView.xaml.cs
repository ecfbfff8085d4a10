/*
 * A WPF control that keeps a Lines collection of WpfInfo items, each with its own Speeds, and
 * turns the user's checks on them into calls on a TableView passed in through SetParam.
 * SetXianKunang rebuilds Lines, which is bound to lstLine, and SetSpeed then gives every line the
 * same list of speed items; selecting a line shows its Speeds in lstSpeed. Property-change
 * handlers on each line and speed send check changes to the TableView, and every rebuild is
 * wrapped in RemoveEvent/AddEvent so the control handlers stay attached exactly once. The ckLine
 * checkbox switches between line mode and plain speed mode, txtDigital reads and sends an integer
 * through the chat, and SaveLayOut/LoadLayOut store the checked lines and speeds in XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;

using ObdeVio;
using ViewControl;
using FenbeVel;
using System.Xml;


namespace ViewControl
{
    /// <summary>
    /// StableView.xaml 的交互逻辑
    /// </summary>
    public partial class StableView : UserControl,IParamControl
    {
        /// <summary>
        /// Upper bound on checked lines, enforced after the fact in lineInfo_PropertyChanged: the
        /// count there already includes the line just checked, so checking a fifth line is undone.
        /// </summary>
        private const int MaxLineCount = 4;

        #region 成员变量

        /// <summary>
        /// 指标层引用
        /// </summary>
        Display.Chat chat;

        /// <summary>
        /// 线框集合
        /// </summary>
        ObservableCollection<WpfInfo> Lines;

        /// <summary>
        /// Reused by every ReloadParam call; its m_wParam is read after ExtFun.QueryCmd succeeds.
        /// </summary>
        private Display.QueryCommand qCmd = new Display.QueryCommand(72);

        /// <summary>
        /// Must be set through SetParam before SetChat, ResetParam or any line check, because
        /// ReloadParam and the line handler call it without a null test.
        /// </summary>
        private TableView m_TableView;

        /// <summary>
        /// Asked in ckLine_Click when line mode is switched on; a false result keeps line mode off.
        /// With no subscriber, switching on is always allowed.
        /// </summary>
        public event Func<bool> UseLineChangeEvent;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public StableView()
        {
            InitializeComponent();
            // Bound as lstLine's ItemsSource, so adding to or clearing Lines updates the list on
            // screen directly.
            Lines = new ObservableCollection<WpfInfo>();
            lstLine.ItemsSource = Lines;
        }

        #region IParamControl 成员

        public void AddChildControl(UserControl control)
        {

        }

        public void DisposeControl()
        {
        }

        public void SetChat(Display.Chat chat, CommonControl control)
        {
            // The chat is stored before ReloadParam, which returns at once while chat is null.
            this.chat = chat;

            ReloadParam();
        }

        public void SetViewSync(bool bSync)
        {
        }

        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void ResetParam()
        {
            ReloadParam();
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        #endregion

        public void SetParam(TableView _TableView)
        {
            m_TableView = _TableView;
        }

        /// <summary>
        /// 获取当前显示的列
        /// </summary>
        /// <param name="lstXianKuangColumnParam">线框参数</param>
        /// <param name="lstSpeedColumnParam">速度参数</param>
        public void GetColumnParam(out List<ColumnParam> lstXianKuangColumnParam,
            out List<ColumnParam> lstSpeedColumnParam)
        {
            // Both lists are always created, so callers get empty lists rather than null when
            // nothing is checked.
            lstXianKuangColumnParam = new List<ColumnParam>();
            lstSpeedColumnParam = new List<ColumnParam>();

            // Line mode: each checked line that has at least one checked speed adds one entry
            // carrying its number of checked speeds, and each of those speeds adds one entry with
            // 1. Example: line A checked with speeds 10 and 20 checked gives (A,2) and then
            // (10,1), (20,1).
            if (IsUseLine())
            {
                if (Lines != null && Lines.Count > 0)
                {
                    foreach (var item in Lines)
                    {
                        if (item != null && item.IsCheck)
                        {
                            var xians = item.GetCheckSpeeds();
                            if (xians != null && xians.Count > 0)
                            {
                                ColumnParam xkCP = new ColumnParam(item.Name, xians.Count);
                                lstXianKuangColumnParam.Add(xkCP);
                                foreach (var xian in xians)
                                {
                                    ColumnParam speedCP = new ColumnParam(xian.Name, 1);
                                    lstSpeedColumnParam.Add(speedCP);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Plain mode reads only lstSpeed, so the speeds come from whichever line is
                // selected, and the first list stays empty.
                var speeds = GetCheckSpeeds();
                if (speeds != null && speeds.Count > 0)
                {
                    foreach (var speed in speeds)
                    {
                        ColumnParam XKcp = new ColumnParam(speed.Name, 1);
                        lstSpeedColumnParam.Add(XKcp);
                    }
                }
            }
        }

        #region 参数相关

        /// <summary>
        /// 重新加载参数
        /// </summary>
        private void ReloadParam()
        {
            if (chat == null)
            {
                return;
            }
            // Handlers are detached while the text box is rewritten and re-attached afterwards by
            // AddEvent.
            RemoveEvent();
            if (ExtFun.QueryCmd(chat, qCmd, 72, null, null))
            {
                // The query result is taken from qCmd.m_wParam through its string form, then shown
                // in txtDigital and passed on to the TableView.
                int digitalNumber = ObdeVio.ExtFun.ToInt(qCmd.m_wParam.ToString());
                txtDigital.Text = digitalNumber.ToString();
                m_TableView.ChangeDigital(digitalNumber);
            }
            AddEvent();
        }

        /// <summary>
        /// 设置线框
        /// </summary>
        /// <param name="lstTempLine"></param>
        public void SetXianKunang(List<LineInfo> lstTempLine)
        {
            // Unhooks and clears all old lines and their speeds before the new ones are built.
            DisposeXianKuang();

            bool isKong = false;
            if (lstTempLine == null)
            {
                // A null or empty input becomes one placeholder line named "Kong" at LineIndex 0.
                // A non-null empty list passed by the caller gets this placeholder added to it.
                lstTempLine = new List<LineInfo>();
            }

            if (lstTempLine.Count == 0)
            {
                isKong = true;
                lstTempLine.Add(new LineInfo() { LineIndex = 0, LinName = "Kong" });
            }

            RemoveEvent();

            foreach (var item in lstTempLine)
            {
                var line = CreateWpfInfo(item.LinName);
                line.m_LineInfo = item;
                // Only the placeholder starts checked; real lines start unchecked. IsCheck is set
                // before the handler is registered, so this does not reach the TableView.
                line.IsCheck = isKong;
                this.RegisterLinePropertyChanged(line);
                // New lines have no speeds yet; SetSpeed fills them.
                Lines.Add(line);
            }

            AddEvent();
        }

        /// <summary>
        /// 速度是否需要切换
        /// </summary>
        /// <param name="lstSpeed"></param>
        /// <returns></returns>
        public bool IsNeedSet(List<float> lstSpeed)
        {
            // Returns true when there are no current speeds, when the counts differ, or when any
            // position differs by exact float comparison. Example: current 10,20 with new 10,20
            // gives false; new 10,30 gives true.
            bool isNeedSet = true;
            // Current speeds are parsed back from the item names of the first line only, which is
            // enough because SetSpeed gives every line the same list.
            var oldSpeeds = GetSpeed();
            if (oldSpeeds != null && oldSpeeds.Count > 0)
            {
                if (lstSpeed.Count != oldSpeeds.Count)
                {
                    isNeedSet = true;
                }
                else
                {
                    bool isEq = true;
                    for (int i = 0; i < lstSpeed.Count; i++)
                    {
                        if (lstSpeed[i] != oldSpeeds[i])
                        {
                            isEq = false;
                            break;
                        }
                    }
                    isNeedSet = !isEq;
                }
            }
            return isNeedSet;
        }

        /// <summary>
        /// 设置速度
        /// </summary>
        public void SetSpeed(List<float> lstTempSpeed)
        {
            // Empty input or no lines leaves existing speeds untouched.
            if (lstTempSpeed == null || lstTempSpeed.Count == 0)
            {
                return;
            }

            if (Lines == null || Lines.Count == 0)
            {
                return;
            }

            RemoveEvent();


            // Every line gets its old speeds unhooked and cleared, then its own new item for each
            // value, named by the float's string form and linked back to the line through Parent.
            foreach (var line in Lines)
            {
                if (line != null)
                {
                    DisposeSpeeds(line);
                    foreach (float speed in lstTempSpeed)
                    {
                        var cur = (float)speed;
                        var speedInfo = CreateWpfInfo(cur.ToString());
                        speedInfo.Parent = line;
                        this.RegisterSpeedPropertyChanged(speedInfo);
                        line.Speeds.Add(speedInfo);
                    }
                }
            }

            // Selects the first line and calls the selection handler directly, because its
            // subscription is detached at this point; lstSpeed then shows the first line's new
            // speeds.
            lstLine.SelectedIndex = 0;
            lstLine_SelectionChanged(null, null);

            AddEvent();


        }

        /// <summary>
        /// 获取速度
        /// </summary>
        /// <returns></returns>
        public List<float> GetSpeed()
        {
            List<float> result = new List<float>();
            if (Lines != null && Lines.Count > 0)
            {
                // Only the first line is read, since all lines carry the same speed values after
                // SetSpeed.
                var line = Lines[0];
                var speeds = line.Speeds;
                if (speeds != null && speeds.Count > 0)
                {
                    // Each name is turned back into a float, so values come back as they were
                    // written by SetSpeed.
                    result = speeds.Select(s => ObdeVio.ExtFun.ToFloat(s.Name)).ToList();
                }
            }
            return result;
        }


        #endregion

        #region 事件

        /// <summary>
        /// 注册线框的属性变更事件
        /// </summary>
        /// <param name="lineInfo"></param>
        private void RegisterLinePropertyChanged(WpfInfo lineInfo)
        {
            if (lineInfo == null)
            {
                return;
            }

            // Removing with a new delegate elsewhere works because delegates to the same method on
            // the same instance compare equal.
            lineInfo.PropertyChanged += new PropertyChangedEventHandler(lineInfo_PropertyChanged);
        }

        /// <summary>
        /// 取消线框的属性变更事件
        /// </summary>
        /// <param name="lineInfo"></param>
        private void UnRegisterLinePropertyChanged(WpfInfo lineInfo)
        {
            if (lineInfo == null)
            {
                return;
            }

            lineInfo.PropertyChanged -= new PropertyChangedEventHandler(lineInfo_PropertyChanged);
        }

        /// <summary>
        /// 注册速度的属性变更事件
        /// </summary>
        /// <param name="speedInfo"></param>
        private void RegisterSpeedPropertyChanged(WpfInfo speedInfo)
        {
            if (speedInfo == null)
            {
                return;
            }

            speedInfo.PropertyChanged += new PropertyChangedEventHandler(speedInfo_PropertyChanged);
        }

        /// <summary>
        /// 取消速度的属性变更事件
        /// </summary>
        /// <param name="speedInfo"></param>
        private void UnRegisterSpeedPropertyChanged(WpfInfo speedInfo)
        {
            if (speedInfo == null)
            {
                return;
            }
            speedInfo.PropertyChanged -= new PropertyChangedEventHandler(speedInfo_PropertyChanged);
        }

        /// <summary>
        /// 线框的属性变更事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void lineInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;

            var lineInfo = sender as WpfInfo;

            switch (propertyName)
            {
                case "IsCheck":
                    {
                        // The count is taken after the change, so it includes this line when it
                        // has just been checked.
                        int checkLineCount = GetCheckLineCount();
                        if (checkLineCount <= MaxLineCount)
                        {
                            bool isCheck = lineInfo.IsCheck;
                            if (isCheck)
                            {
                                // Within the limit, checking adds the line to the TableView and
                                // unchecking removes it.
                                this.m_TableView.AddLine(lineInfo);
                            }
                            else
                            {
                                this.m_TableView.RemoveLine(lineInfo);
                            }
                        }
                        else
                        {
                            //撤销选中
                            this.UnRegisterLinePropertyChanged(lineInfo);
                            // The handler is detached while the check is undone so that setting
                            // IsCheck back to false does not re-enter this method, then
                            // re-attached.
                            lineInfo.IsCheck = false;
                            this.RegisterLinePropertyChanged(lineInfo);

                            //弹出提示框
                            DHMsgBox.Show(string.Format(ObdeVio.MultiLanguage.GetText(3709),MaxLineCount));
                        }  
                    }
                    break;
                default:
                    break;
            }

        }

        private int GetCheckLineCount()
        {
            int result = 0;
            if (Lines != null && Lines.Count > 0)
            {
                // Counts checked items in Lines; stays 0 when Lines is empty.
                result = Lines.Where(s => s.IsCheck).ToList().Count;
            }
            return result;
        }

        /// <summary>
        /// 速度的属性变更事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void speedInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "IsCheck":
                    {
                        // Any speed check change, on or off, only refreshes the TableView; which
                        // speeds are used is read later through GetCheckSpeeds and GetColumnParam.
                        m_TableView.Fresh();
                    }
                    break;
                default:
                    break;
            }
        }

        private WpfInfo CreateWpfInfo(string name)
        {
            // IsCheck is false here, before any handler is registered, so creating an item never
            // triggers table updates.
            var result = new WpfInfo
            {
                Name = name,
                IsCheck = false
            };
            return result;
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            // Removing a handler that is not attached does nothing, so RemoveEvent followed by
            // AddEvent always leaves exactly one subscription per control event.
            txtDigital.KeyDown -= new System.Windows.Input.KeyEventHandler(txtDigital_KeyDown);
            txtDigital.LostFocus -= new System.Windows.RoutedEventHandler(txtDigital_LostFocus);
            btnExport.Click -= new System.Windows.RoutedEventHandler(btnExport_Click);
            lstLine.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(lstLine_SelectionChanged);
            ckLine.Click -= new RoutedEventHandler(ckLine_Click);
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            txtDigital.KeyDown += new System.Windows.Input.KeyEventHandler(txtDigital_KeyDown);
            txtDigital.LostFocus += new System.Windows.RoutedEventHandler(txtDigital_LostFocus);
            btnExport.Click += new System.Windows.RoutedEventHandler(btnExport_Click);
            lstLine.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(lstLine_SelectionChanged);
            ckLine.Click += new RoutedEventHandler(ckLine_Click);
        }

        void lstLine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = lstLine.SelectedItem;
            if (item == null)
            {
                return;
            }
            var lineInfo = item as WpfInfo;
            // lstSpeed is bound to the line's own Speeds collection, so GetCheckSpeeds in plain
            // mode sees this line's items.
            lstSpeed.ItemsSource = lineInfo.Speeds;
        }

        void btnExport_Click(object sender, RoutedEventArgs e)
        {
            m_TableView.OutPut();
        }

        void txtDigital_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter goes through the same path as losing focus; the null event argument is not
                // used there.
                txtDigital_LostFocus(sender, null);
            }
        }

        void txtDigital_LostFocus(object sender, RoutedEventArgs e)
        {
            var txt = txtDigital.Text;
            // Empty or non-integer text is ignored and nothing is sent.
            if (string.IsNullOrEmpty(txt))
            {
                return;
            }
            int value = 0;
            if (!int.TryParse(txt, out value))
            {
                return;
            }

            // The parsed value is sent through the chat; the TableView is not told here, only in
            // ReloadParam.
            ExtFun.SendCmd(chat, 500, value, null);
        }

        #endregion

        /// <summary>
        /// 释放线框
        /// </summary>
        private void DisposeXianKuang()
        {
            if (Lines != null && Lines.Count > 0)
            {
                foreach (var line in Lines)
                {
                    // Each line and all of its speed items are unhooked before the collections are
                    // cleared, so no handler keeps a reference to this control.
                    UnRegisterLinePropertyChanged(line);
                    DisposeSpeeds(line);
                }
            }
            // Control handlers are detached while the bound list is emptied, so the selection
            // change caused by clearing does not reach lstLine_SelectionChanged.
            RemoveEvent();
            Lines.Clear();
            AddEvent();
        }

        /// <summary>
        /// 释放速度
        /// </summary>
        /// <param name="lineInfo"></param>
        private void DisposeSpeeds(WpfInfo lineInfo)
        {
            if (lineInfo == null)
            {
                return;
            }
            var speeds = lineInfo.Speeds;
            if (speeds == null || speeds.Count == 0)
            {
                return;
            }

            if (speeds != null && speeds.Count > 0)
            {
                foreach (var item in speeds)
                {
                    UnRegisterSpeedPropertyChanged(item);
                }
            }
            // The line's Speeds collection is cleared in place, so an lstSpeed bound to it also
            // becomes empty.
            speeds.Clear();
        }


        /// <summary>
        /// 释放控件
        /// </summary>
        private void Dispose()
        {
            DisposeXianKuang();
        }

        void ckLine_Click(object sender, RoutedEventArgs e)
        {
            // The click has already toggled the checkbox, so this reads the new state.
            var isCheck = IsUseLine();
            if (UseLineChangeEvent != null)
            {
                var canUse = UseLineChangeEvent();
                // Only switching on can be refused; switching off is never changed by the event
                // result.
                if(isCheck && !canUse)
                {
                    isCheck = false;
                }
            }

            // Writes the final state back to the checkbox and shows or hides linePanel to match.
            SetLineCheck(isCheck);

            if (m_TableView!=null)
            {
                m_TableView.Fresh();
            }
        }

        private void SetLineCheck(bool isCheck)
        {
            ckLine.IsChecked = isCheck;
            if (isCheck)
            {
                // linePanel is visible only while line mode is on.
                linePanel.Visibility = Visibility.Visible;
            }
            else
            {
                linePanel.Visibility = Visibility.Collapsed;
            }
        }

        public bool IsUseLine()
        {
            // True means line mode, which GetColumnParam and SaveLayOut test.
            return (bool)ckLine.IsChecked;
        }

        public List<WpfInfo> GetCheckSpeeds()
        {
            List<WpfInfo> checkSpeed = new List<WpfInfo>();
            if (this.lstSpeed.Items != null && this.lstSpeed.Items.Count > 0)
            {
                // Reads the items shown in lstSpeed, which are the Speeds of the currently
                // selected line.
                foreach (WpfInfo info in this.lstSpeed.Items)
                {
                    if (info.IsCheck)
                    {
                        checkSpeed.Add(info);
                    }
                }
            }
            return checkSpeed;
        }

        #region 配置文件存取相关

        private const string Xml_CheKuangs = "CheKuangs";
        private const string Xml_CheKuang = "CheKuang";
        private const string Xml_CheKuangName = "CheKuangName";
        private const string Xml_SpeedName = "SpeedName";
        private const string Xml_IsUseLine = "IsUseLine";

        /// <summary>
        /// 保存布局
        /// </summary>
        public void SaveLayOut(XmlElement node)
        {
            ///保存是否显示车速
            XmlElement isUseLine = node.OwnerDocument.CreateElement(Xml_IsUseLine);
            // Line mode is stored as "1" or "0"; LoadLayOut treats only "1" as on.
            isUseLine.InnerText = this.IsUseLine() ? "1" : "0";
            node.AppendChild(isUseLine);

            XmlElement cheKuangs = node.OwnerDocument.CreateElement(Xml_CheKuangs);
            // The CheKuangs container is always written, even when there are no lines.
            node.AppendChild(cheKuangs);
            if (Lines == null || Lines.Count == 0)
            {
                return;
            }
            foreach (var item in Lines)
            {
                // Only checked lines with at least one checked speed are saved, in the same way
                // GetColumnParam selects them.
                if (item != null && item.IsCheck)
                {
                    var xians = item.GetCheckSpeeds();
                    if (xians != null && xians.Count > 0)
                    {
                        XmlElement cheKuang = node.OwnerDocument.CreateElement(Xml_CheKuang);
                        cheKuang.SetAttribute(Xml_CheKuangName, item.Name);

                        foreach (var xian in xians)
                        {
                            // One SpeedName child is added per checked speed, holding the speed
                            // item's name.
                            ObdeVio.ExtFun.AddChild(cheKuang, Xml_SpeedName, xian.Name);
                        }
                        cheKuangs.AppendChild(cheKuang);
                    }
                }
            }
        }

        /// <summary>
        /// 加载布局
        /// </summary>
        public void LoadLayOut(XmlNode chatnode)
        {
            var isUseLine = chatnode.SelectSingleNode(Xml_IsUseLine);
            if (isUseLine != null)
            {
                var isCh = isUseLine.InnerText == "1";
                // Restores line mode through SetLineCheck directly, so UseLineChangeEvent is not
                // asked and the TableView is not refreshed here.
                SetLineCheck(isCh);
            }

            XmlNode cheKuangs = chatnode.SelectSingleNode(Xml_CheKuangs);
            if (cheKuangs == null)
            {
                return;
            }
            XmlNodeList cheKuangNodes = cheKuangs.SelectNodes(Xml_CheKuang);

            if (cheKuangNodes == null || cheKuangNodes.Count == 0)
            {
                return;
            }

            for (int i = 0; i < cheKuangNodes.Count; i++)
            {
                var cheKunag = cheKuangNodes[i];

                var cheKuangNodeAttrs = cheKunag.Attributes;
                if (cheKuangNodeAttrs == null || cheKuangNodeAttrs.Count == 0)
                {
                    continue;
                }
                var cheKunagName = cheKuangNodeAttrs[Xml_CheKuangName].Value;
                if (string.IsNullOrEmpty(cheKunagName))
                {
                    continue;
                }

                // Saved lines are matched by name against existing Lines, so SetXianKunang and
                // SetSpeed must run first; names with no match are skipped.
                var line = Lines.Where(s => s.Name == cheKunagName).FirstOrDefault();
                if (line == null)
                {
                    continue;
                }
                // The line handler is still attached, so this adds the line to the TableView and
                // the MaxLineCount limit applies.
                line.IsCheck = true;

                var speeds = cheKunag.SelectNodes(Xml_SpeedName);
                if (speeds == null || speeds.Count == 0)
                {
                    // A saved line with no SpeedName children ends the whole load here, skipping
                    // later entries and the final Fresh.
                    return;
                }

                for (int j = 0; j < speeds.Count; j++)
                {
                    var spNode = speeds[j];
                    var speedName = spNode.InnerText;
                    if (string.IsNullOrEmpty(speedName))
                    {
                        continue;
                    }

                    var speedInfo = line.Speeds.Where(s => s.Name == speedName).FirstOrDefault();
                    if (speedInfo == null)
                    {
                        continue;
                    }
                    // The speed handler is detached around the check so restoring many speeds does
                    // not refresh the table once each; one Fresh follows the loop.
                    UnRegisterSpeedPropertyChanged(speedInfo);
                    speedInfo.IsCheck = true;
                    RegisterSpeedPropertyChanged(speedInfo);
                }
            }

            if (m_TableView!=null)
            {
                m_TableView.Fresh();
            }
        }

        #endregion
    }
}
