/*
 * Runs the math-analysis toolbar and the grid of analysis groups. A left click on a math button or
 * image button creates a group of the type in the button's Tag through m_analysis.CreateGroup. The
 * group is wrapped in a GroupMessage row, appended to Groups, shown through ListCollectionView,
 * and then the setup window opens. A right click opens a popup menu; the chosen item first copies
 * its icon, text, Tag, tooltip and Uid onto the button and then adds a group of the item's Uid
 * type. InitGroup rebuilds Groups, the ListCollectionView over it and the grid binding from
 * m_analysis.Groups, and the shared id_index counter numbers the rows. Every SignalMessage built
 * by GetSignalMessage pushes its SignalName changes up to its parent row.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.ComponentModel;


namespace Algorithm
{
    /// <summary>
    /// MathView.xaml 的交互逻辑
    /// </summary>
    public partial class MathView : UserControl, AnalysisMainForm, AnalysisChildPlugin
    {
        #region DHMathButton左键单击
        /// <summary>
        /// 单击菜单后改变DHMathButton的属性
        /// </summary>
        /// <param name="btn">DHMathButton</param>
        /// <param name="menu">MenuItem</param>
        private void ChangeDHMathButtonUId(PreviewControl.DHMathButton btn, MenuItem menu)
        {
            // The menu item's Icon must be an Image, because the result of the as-cast is
            // dereferenced straight away.
            btn.LeftImageSource = (menu.Icon as Image).Source;
            btn.LeftText = menu.Header.ToString();
            // Copying Tag means that later left clicks add this item's type, and the right-click
            // switch now reads this Tag as well.
            btn.Tag = menu.Tag;
            btn.ToolTip = menu.ToolTip;
            btn.Uid = menu.Uid;
        }

        /// <summary>
        /// 左键单击DHMathButton添加分析
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">e</param>
        private void DHMathButton_LeftClick(object sender, RoutedEventArgs e)
        {
            PreviewControl.DHMathButton dhmathButton = sender as PreviewControl.DHMathButton;
            // Tag must be a string or null, because a direct cast of any other type throws.
            AddSignalMessage((string)dhmathButton.Tag, dhmathButton.LeftImageSource);
        }
        #endregion       

        #region DHMathButton右键单击菜单选项
        /// <summary>
        /// DHMathButton右键菜单
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">e</param>
        private void DHMathButton_RightClick(object sender, RoutedEventArgs e)
        {
            PreviewControl.DHMathButton dhmathButton = sender as PreviewControl.DHMathButton;
            string path = (string)dhmathButton.Tag;

            // Tags "0" to "5" each open one popup; any other Tag, null included, falls to default
            // and opens nothing.
            switch (path)
            {
                case "0":
                    this.popAmpl.IsOpen = true;
                    break;
                case "1":
                    this.popFFT.IsOpen = true;
                    break;
                case "2":
                    this.popIIR.IsOpen = true;
                    break;
                case "3":
                    this.popInte.IsOpen = true;
                    break;
                case "4":
                    this.popTorque.IsOpen = true;
                    break;
                case "5":
                    this.popFreqInte.IsOpen = true;
                    break;
                default:
                    return;
            }
        }
        
        /// <summary>
        /// 幅值统计方法菜单选项
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MenuAmpl_Click(object sender, RoutedEventArgs e)
        {
            // OriginalSource is read instead of sender so that the item actually clicked is taken;
            // if the source is not a MenuItem, the value here is null.
            MenuItem menuItem = e.OriginalSource as MenuItem;
            ClickMenuItem(menuItem, this.btnAmpl, this.popAmpl);
        }
   
        /// <summary>
        /// FFT变换方法菜单选项
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MenuFFT_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menu = e.OriginalSource as MenuItem;
            ClickMenuItem(menu, this.btnFFT, this.popFFT);
        }

        /// <summary>
        /// IIR滤波方法菜单选项
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MenuIIR_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = e.OriginalSource as MenuItem;
            ClickMenuItem(menuItem, this.btnFilter, this.popIIR);
        }

        /// <summary>
        /// 时域积分方法菜单选项
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MenuInte_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = e.OriginalSource as MenuItem;
            ClickMenuItem(menuItem, this.btnInte, this.popInte);
        }
                
        /// <summary>
        /// 频域积分方法菜单选项
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MenuFreqInte_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = e.OriginalSource as MenuItem;
            ClickMenuItem(menuItem, this.btnFreqInte, this.popFreqInte);
        }
        
        /// <summary>
        /// 计算扭矩方法菜单选项
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MenuTorque_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = e.OriginalSource as MenuItem;
            ClickMenuItem(menuItem, this.btnTorque, this.popTorque);
        }

        /// <summary>
        /// 点击菜单
        /// </summary>
        /// <param name="menu">MenuItem</param>
        /// <param name="button">DHMathButton</param>
        /// <param name="popup">Popup</param>
        private void ClickMenuItem(MenuItem menu, PreviewControl.DHMathButton button, Popup popup)
        {
            // The button is updated first, so the LeftImageSource passed below is already the
            // chosen item's icon.
            ChangeDHMathButtonUId(button, menu);

            // The popup is closed before the group is added, and adding the group ends by opening
            // the setup window.
            popup.IsOpen = false;
            // The item's Uid, not its Tag, is the group type used for this add.
            this.AddSignalMessage(menu.Uid, button.LeftImageSource);
        }
        #endregion

        #region DHMathButton添加信号
        /// <summary>
        /// 左键单击添加信号及组对象
        /// </summary>
        /// <param name="groupType">组类型</param>
        /// <param name="mathImage">Icon</param>
        private void AddSignalMessage(string groupType, ImageSource mathImage)
        {
            // When CreateGroup returns null nothing is added, and no button state or grid state
            // changes.
            Group group = this.m_analysis.CreateGroup(groupType);

            if (group == null)
            {
                return;
            }

            GroupMessage groupMessage = new GroupMessage();

            // Pre-increment on the shared counter gives the new row the next number; after
            // InitGroup has loaded three rows, this row gets 4.
            groupMessage.id_index = ++id_index;
            groupMessage.GroupAlgoName = "A1";
            groupMessage.GroupID = groupType;
            groupMessage.ShowGroupName = AnalysisMath.GetMathShowGroupName(group);
            groupMessage.ChModule = ObdeVio.MultiLanguage.GetText(17);

            groupMessage.MathImage = mathImage;
            groupMessage.IsSave = true;

            // The offline marker is shown exactly when the group has no signal yet.
            groupMessage.IsShowOFFline = !group.HasSignal;
            groupMessage.Module = ObdeVio.MultiLanguage.GetText(408);
            groupMessage.Measure = "10V";

            groupMessage.MaxRand = 10;
            double minRand = 10;
            groupMessage.MinRand = Math.Abs(minRand);

            groupMessage.Group = group;

            // A group without signals still reports one signal, which matches the single name row
            // added below.
            if (group.HasSignal)
            {
                groupMessage.SignalCount = group.GetSignalCount();
            }
            else
            {
                groupMessage.SignalCount = 1;
            }

            this.Groups.Add(groupMessage);

            // The first row of Signals is a name entry with Signal_Top 1, taken from the signal
            // lookup and not from a real signal.
            SignalMessage signalMessage = new SignalMessage();
            signalMessage.Signal_Top = 1;
            signalMessage.ParentGroupMsg = groupMessage;
            signalMessage.SignalName = m_ilookupSignal.GetSignalName(group);
            groupMessage.Signals.Add(signalMessage);

            // Here Signals2 holds only the AddSignalMsg entry, whereas InitGroup and InitMath also
            // copy the existing signals into it.
            groupMessage.Signals2 = new ObservableCollection<SignalMessage>();
            groupMessage.Signals2.Add(groupMessage.AddSignalMsg());

            // The view tracks Groups, so Count already includes the new row. Count 1 means this is
            // the first row, which enables Delete; Count 2 means a second row now exists, which
            // enables Move Up.
            if (this.ListCollectionView.Count == 1)
            {
                this.btnDelete.IsEnabled = true;
            }
            else if (this.ListCollectionView.Count == 2)
            {
                this.btnMoveUp.IsEnabled = true;
            }

            // The grid is refreshed before the setup window opens, so the new row is already
            // visible while the group is being edited.
            this.ListCollectionView.Refresh();
            ShowChildWindow(group, null);
        }

        #region Popup MouseDragging
        /// <summary>
        /// Popup MouseLeftButtonDown
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">e</param>
        private void DHButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FenbeVel.DHImageButton dheButton = sender as FenbeVel.DHImageButton;
            // Same add path as a left click on a math button, but the icon is read from
            // ImageSource.
            AddSignalMessage((string)dheButton.Tag, dheButton.ImageSource);
        }
        #endregion
        #endregion

        #region MouseDoube修改按钮标题
        /// <summary>
        /// TextBox_MouseLeftButtonDown
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">e</param>
        private void tbSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBox = sender as TextBlock;
            // The TextBlock's Tag is expected to hold the row's Group.
            Group group = textBox.Tag as Group;

            this.ShowChildWindow(group);
        }
        #endregion

        #region DG子窗口打开方式
        /// <summary>
        /// 打开子窗体
        /// </summary>
        /// <param name="group">分析组ID</param>
        /// <param name="sourceSignal">打开子窗体对应该信号数据</param>
        private void ShowChildWindow(Group group, Signal sourceSignal = null)
        {
            // Update runs only when the setup window returns true; a false result leaves the row
            // unchanged.
            if (ShowMathSetupWindow.ShowChildWindow(group, m_ilookupSignal, m_Project, null, false))
            {
                this.Update(group);
            }
        }      
        #endregion

        /// <summary>
        /// InitGroup
        /// </summary>
        private void InitGroup()
        {
            string measue = null, groupType = null;
            ImageSource imageSource = null;

            ObservableCollection<SignalMessage> observableCollection = null;
            GroupMessage groupMessage = null;
            List<Signal> signals;

            // With no analysis loaded, the method returns before Groups or the grid are touched.
            if (this.m_analysis == null)
            {
                return;
            }

            // A new collection replaces the old one, and the grid is later rebound to a view over
            // it.
            this.Groups = new ObservableCollection<GroupMessage>();

            // Resetting the counter numbers the rows 1..n in the order of m_analysis.Groups.
            id_index = 0;
            this.Groups.Clear();
            for (int i = 0; i < this.m_analysis.Groups.Count; i++)
            {
                measue = AnalysisMath.GetMathShowGroupName(this.m_analysis.Groups[i]);
                groupType = GROUP_DETAILTYPE.GetGroupDetailType(this.m_analysis.Groups[i]);

                imageSource = null;
                // The icon resource key is "math" followed by the detail type, so a type X looks
                // up "mathX"; FindResource throws when no such resource exists.
                imageSource = (ImageSource)this.FindResource(string.Format("math{0}", groupType));

                observableCollection = new ObservableCollection<SignalMessage>();

                groupMessage = new GroupMessage();
                // Signals is the same collection filled in the loop below, so it holds the name
                // entry first and then one entry per destination signal.
                groupMessage.Signals = observableCollection;
                groupMessage.id_index = ++id_index;

                groupMessage.GroupID = groupType;
                groupMessage.ShowGroupName = measue;
                groupMessage.MathImage = imageSource;
                groupMessage.Module = "Daqcard direct";

                groupMessage.Measure = "10V";
                groupMessage.Group = this.m_analysis.Groups[i];

                groupMessage.MaxRand = 10;
                double minRand = 10;
                groupMessage.MinRand = Math.Abs(minRand);

                groupMessage.IsShowOFFline = !this.m_analysis.Groups[i].HasSignal;
                // Unlike AddSignalMessage, the count is taken as the group reports it, even when
                // the group has no signal.
                groupMessage.SignalCount = this.m_analysis.Groups[i].GetSignalCount();
                groupMessage.IsSave = true;
                groupMessage.GroupAlgoName = this.m_analysis.Groups[i].GetGroupAlgName();
                groupMessage.ChModule = ObdeVio.MultiLanguage.GetText(17);

                SignalMessage signalMessage = new SignalMessage();
                signalMessage.Signal_Top = 1;
                signalMessage.ParentGroupMsg = groupMessage;
                signalMessage.SignalName = m_ilookupSignal.GetSignalName(this.m_analysis.Groups[i]);
                groupMessage.Signals.Add(signalMessage);

                signals = this.m_analysis.Groups[i].GetAllDesSignals();
                foreach (Signal signal in signals)
                {
                    // Each converted signal subscribes to name changes through GetSignalMessage.
                    observableCollection.Add(GetSignalMessage(groupMessage, signal));
                }

                this.Groups.Add(groupMessage); // 添加分析

                // The ObservableCollection constructor copies the items, so Signals2 is a separate
                // list made of AddSignalMsg() followed by Signals; later changes to Signals are
                // not mirrored in it.
                groupMessage.Signals2 = new ObservableCollection<SignalMessage>(groupMessage.Signals);
                groupMessage.Signals2.Insert(0, groupMessage.AddSignalMsg());
            }

            // The view is built only after every row has been added.
            this.ListCollectionView = new ListCollectionView(this.Groups);
            // ItemsSource is cleared before it is reassigned, so the grid drops the old view
            // before binding the new one.
            this.datagrid.ItemsSource = null;
            this.datagrid.ItemsSource = this.ListCollectionView;

            // Only Delete is enabled here; Move Up keeps whatever state it already had.
            if (this.ListCollectionView.Count > 0)
            {
                this.btnDelete.IsEnabled = true;
            }
        }

        /// <summary>
        /// Init Mather Character Detail
        /// </summary>
        /// <param name="groupMessage">GroupMessage</param>
        public void InitMath(GroupMessage groupMessage)
        {
            // Rebuilds one row's signal lists from its group's destination signals, without the
            // name entry that InitGroup adds.
            ObservableCollection<SignalMessage> observableCollection;

            observableCollection = new ObservableCollection<SignalMessage>();

            List<Signal> signals = groupMessage.Group.GetAllDesSignals();
            foreach (Signal signal in signals)
            {
                observableCollection.Add(GetSignalMessage(groupMessage, signal));
            }

            // The collection is replaced rather than edited, so bindings to the old Signals
            // instance keep the old items.
            groupMessage.Signals = observableCollection;

            groupMessage.Signals2 = new ObservableCollection<SignalMessage>(groupMessage.Signals);
            // As in InitGroup, Signals2 is a copy of Signals with AddSignalMsg() inserted at index
            // 0.
            groupMessage.Signals2.Insert(0, groupMessage.AddSignalMsg());
        }
        
        /// <summary>
        /// 将信号转化为自定义信号对象
        /// </summary>
        /// <param name="groupMessage">组对象</param>
        /// <param name="signal">完整信号对象</param>
        /// <returns>自定义信号对象</returns>
        private SignalMessage GetSignalMessage(GroupMessage groupMessage, Signal signal)
        {
            SignalMessage signalMessage = new SignalMessage();
            signalMessage.DesSignal = signal;
            // Convert.ToInt32 gives 0 for a null Tag and throws for text that is not numeric.
            signalMessage.Signal_Top = Convert.ToInt32(signal.Tag);
            signalMessage.SignalName = signal.GetName();
            signalMessage.IsValid = signal.IsSignalValid();
            signalMessage.SelectColor = new SolidColorBrush(FenbeVel.ElriTix.GetColor(signal.GetColor())); // 波形颜色 
            signalMessage.ParentGroupMsg = groupMessage;

            // The handler is attached to each new message, so every message built here forwards
            // its name changes.
            signalMessage.PropertyChanged += new PropertyChangedEventHandler(
                    signalMsg_PropertyChanged);

            return signalMessage;
        }

        #region SignalMessageChanged事件处理函数
        /// <summary>
        /// 波形名称改变后触发Group波形名称属性改变
        /// </summary>
        /// <param name="sender">波形名称发生改变对象</param>
        /// <param name="e">事件消息</param>
        private void signalMsg_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SignalMessage msg = sender as SignalMessage;

            if (msg == null)
            {
                return;
            }

            string _property = e.PropertyName;
            if (_property == null)
            {
                return;
            }

            // Only SignalName changes are copied to the parent row; changes to any other property
            // are ignored.
            if (_property.Equals("SignalName"))
            {
                if (msg.ParentGroupMsg == null)
                {
                    return;
                }

                msg.ParentGroupMsg.SignalName = msg.SignalName;
            }
        }
        #endregion

        /// <summary>
        /// 参数配置插件添加分析
        /// </summary>
        /// <param name="_group">分析对象</param>
        private void Add(Group _group)
        {
            // Adding and updating both go through AddSignal, so the two take the same path in this
            // class.
            this.AddSignal(_group);
        }

        /// <summary>
        /// 参数配置插件修改分析
        /// </summary>
        /// <param name="_group">分析对象</param>
        private void Update(Group _group)
        {
            this.AddSignal(_group);
        }
    }
}
