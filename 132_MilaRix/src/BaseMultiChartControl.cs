/*
 * Builds a three-column WPF page in code. A parameter panel and a signal tree sit in the outer
 * columns, and which side each takes comes from an INI setting. The middle column hosts two
 * Windows Forms panels: a preview strip and the chart layout container. The constructor builds the
 * visual tree first and then hands the layout panel to the chart and layout managers; SetParam
 * must run before any member that reaches the main controller. Loaded and Unloaded switch the
 * chart manager's display on and off, and each splitter click collapses or restores its side
 * column. Menu buttons share one click path that hides every function panel and then shows the one
 * tied to the pressed button, with virtual hooks for subclasses.
 */
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Algorithm;
using ObdeVio;
using GalnoDor;
using System.Windows.Input;
using Common;

namespace MilaRix
{
    /// <summary>
    /// Base for chart pages; AddPointEditButton, AddDesignButton, SetDesignButtonStatus and
    /// ProcessDHImageButton are empty or minimal here and can be overridden to add buttons, panels
    /// and designer state.
    /// </summary>
    public class BaseMultiChartControl : UserControl
    {
        private Brush m_WhiteSpaceBrush = null;
        private Brush m_BorderBrush = null;
        private Style m_LeftGridSplitterStyle = null;           //分割条的样式
        private Style m_RightGridSplitterStyle = null;

        private ColumnDefinition leftColumn;                    //左侧列
        private ColumnDefinition rightColumn;                   //右侧列

        protected Grid m_ChartParamGrid;                        //左侧显示的参数控件
        Grid m_SignalTreeGrid;                                  //左侧信号树
        GridSplitter rightSplit;                                //左右侧分割条
        StackPanel imageButtonPanel;                            //左侧按钮容器
        Border m_FirstRowBorder;
        DHImageButton btnControl;                               //左侧菜单-显示控制按钮     
        DHImageButton btnDisplay;                               //左侧菜单-布局管理按钮 

        Grid tabItemParam;                                      //左侧菜单内嵌网格
        ScrollViewer paramScrollView;                           //左侧-通用和图形滚动视图
        Grid gridParamControl;                                  //左侧通用、图形参数控件

        LayoutView ucLayoutView;                                //布局管理视图
        GridSplitter leftSplit;                                 //左右侧分割条

        /// <summary>
        /// Starts at height 0 so the preview row takes no space until AddPreviewControl sets it to
        /// 30 pixels.
        /// </summary>
        RowDefinition m_topview = null;                         //预览窗体容器
        Brush m_HostBackGround;
        System.Windows.Forms.Panel m_toppanel;           //容器-预览窗体
        System.Windows.Forms.Integration.WindowsFormsHost wfhost;

        System.Windows.Forms.Panel splitContainerLayout;         //放置布局窗体的容器，windformhost
        TreeControl treeControlSignal;                           //信号树
        /// <summary>
        /// Read once in InitializeComponent before InitControl; true when ChartParamPosition reads
        /// 0, including the default of 0. It decides which grid goes in column 0 and which in
        /// column 2, and so which grid each splitter hides.
        /// </summary>
        bool m_IsChartParamInLeft = false;
        public event EventHandler<OverViewEventArgs> EventChange;

        /// <summary>
        /// 属性 判断是否是设计者   设计者不能进行启停控制
        /// </summary>
        public bool IsDesigner
        {
            // No local copy is kept: the getter reads from the chart manager, while the setter
            // first updates the subclass buttons and then tells the manager.
            get { return m_ChatsManage.IsDesigner(); }
            set
            {
                SetDesignButtonStatus(value);
                m_ChatsManage.ChangeDesigner(value);
            }
        }

        protected bool m_bIsUnloaded = false;
        public ChatLayOutManage m_ChatLayOut = new ChatLayOutManage();
        public MultiChatManage m_ChatsManage = new MultiChatManage();
        //算法访问接口
        protected IMainController m_MainController = null;
        protected IProcessChatEvent m_IProcessChatEvent = null;
        /// <summary>
        /// Pixel widths saved when a side collapses; NaN means the column was not pixel-sized at
        /// that moment, and restoring then leaves it Auto.
        /// </summary>
        double m_LeftWidth;
        double m_RightWidth;
        /// <summary>
        /// The button whose panel is showing; DHImageButton_MouseLeftButtonDown ignores a click on
        /// it.
        /// </summary>
        FenbeVel.DHImageButton m_LastClickButton = null;
        //是否可调用分析接口展示波形
        protected bool m_IsAnalysis = false;
        public BaseMultiChartControl()
        {
            // InitializeComponent creates splitContainerLayout and ucLayoutView, so the lines
            // below would pass or dereference null if they ran before it.
            InitializeComponent();
            m_ChatsManage.ChatParamUIChange += LoadParamUI;
            m_ChatsManage.SetPanel(splitContainerLayout);
            m_ChatLayOut.SetPanel(splitContainerLayout);
            //设置this的DataContext，使得x:static才可以在此文件中使用
            this.DataContext = this;
            ResourceChartMgr.InitResource(this.Resources);
            this.Loaded += ViewForm_Loaded;
            this.Unloaded += MultiChartControl_Unloaded;
            ucLayoutView.EventChange += ucOverView_EventChange;
        }

        /// <summary>
        /// 加载资源和配置，创建界面
        /// </summary>
        private void InitializeComponent()
        {
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/LORDELIX.Theming;component/Source/DHAssets.xaml", UriKind.Relative) });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/MultiChartControl;component/Source/Style.xaml", UriKind.Relative) });
            m_WhiteSpaceBrush = System.Windows.Media.Brushes.White;
            m_BorderBrush = this.FindResource("DefatultBorderBrush") as Brush;
            m_LeftGridSplitterStyle = this.FindResource("LeftGridSplitterStyle") as Style;
            m_RightGridSplitterStyle = this.FindResource("RightGridSplitterStyle") as Style;
            m_HostBackGround = this.FindResource("HostBackGround") as Brush;
            //根据配置决定参数菜单的位置
            CommonIniFile iniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            m_IsChartParamInLeft = iniFile.ReadInt("SystemParameter", "ChartParamPosition", 0) == 0;
            iniFile = null;
            InitControl();
        }

        /// <summary>
        /// Clears the chart manager's show flag and hides its chart window; ViewForm_Loaded
        /// reverses both, so the pair can repeat as the control leaves and re-enters the visual
        /// tree.
        /// </summary>
        void MultiChartControl_Unloaded(object sender, RoutedEventArgs e)
        {
            //Unloaded之后Chart事件已经释放
            m_bIsUnloaded = true;
            m_ChatsManage.m_ShowChart = false;
            m_ChatsManage.HideChartWindow();
        }
        /// <summary>
        /// 设置主框架接口和分析模块算法接口
        /// </summary>
        /// <param name="maincontroller"></param>
        /// <param name="process"></param>
        public virtual void SetParam(IMainController maincontroller, IProcessChatEvent process, bool bAnalysis)
        {
            // GetSignals and RefreshChatData use these interfaces without null checks, so they
            // depend on this call having run.
            m_MainController = maincontroller;
            m_IProcessChatEvent = process;
            //设置信号树
            m_ChatsManage.GetTreeViewController().SetParam(treeControlSignal, maincontroller, process, bAnalysis);
            m_ChatsManage.SetParam(maincontroller, process, bAnalysis);
            m_ChatLayOut.SetParam(maincontroller, m_ChatsManage, bAnalysis);
            m_IsAnalysis = bAnalysis;
        }
        /// <summary>
        /// 复制显示算法中除了通用参数控件以外的其他任何控件
        /// </summary>
        /// <param name="control"></param>
        public void LoadParamUI(UserControl control)
        {
            // With no focused view the panel is emptied even if a control was passed; with a
            // focused view a null control leaves the current content in place.
            if (m_ChatsManage.FocusViewControl == null)
            {
                gridParamControl.Children.Clear();
                return;
            }
            if (control != null)
            {
                gridParamControl.Children.Clear();
                gridParamControl.Children.Add(control);
                // Acts as a click on the parameter button so its scroll view becomes visible; if
                // that button is already the last clicked, nothing else changes.
                DHImageButton_MouseLeftButtonDown(btnControl, null);
            }
        }
        private void ucOverView_EventChange(object sender, OverViewEventArgs e)
        {
            // Re-raises the layout view's event with a new args object copying Args and ArgType,
            // so subscribers receive this control as the sender.
            if (EventChange != null)
            {
                OverViewEventArgs newe = new OverViewEventArgs();
                newe.Args = e.Args;
                newe.ArgType = e.ArgType;
                EventChange(this, newe);
            }
        }
        public void SetOverViewButton(MenuButton menuButton)
        {
            // The handler is detached while the text is set so that this programmatic change does
            // not fire it, and reattached afterwards.
            ucLayoutView.txtModuleName.TextChanged -= ucLayoutView.txtModuleName_TextChanged;
            ucLayoutView.txtModuleName.Text = menuButton.Content as string;
            ucLayoutView.txtModuleName.TextChanged += ucLayoutView.txtModuleName_TextChanged;
        }
        public LayoutView GetOverView()
        {
            return ucLayoutView;
        }
        public void SetLeftRightButtonState(bool leftEnable, bool rightEnable)
        {
            ucLayoutView.btnLeft.IsEnabled = leftEnable;
            ucLayoutView.btnRight.IsEnabled = rightEnable;
        }
        protected virtual void ViewForm_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears the unloaded flag, turns chart display back on, renders the signal tree and
            // shows the chart window.
            m_bIsUnloaded = false;
            m_ChatsManage.m_ShowChart = true;
            m_ChatsManage.GetTreeViewController().Render();
            m_ChatsManage.ShowChartWindow();
        }
        /// <summary>
        /// 在启动相应运行之前的准备工作，比如通用主界面更新，复杂界面处理
        /// </summary>
        /// <param name="strRunSerial"></param>
        public virtual void PrePareSampleOrCal(string strRunSerial)
        {
            // Forces a full reload of the signal tree through the same path as the public event
            // handler.
            RefreshSignalTree(null, null);
        }
        /// <summary>
        /// 停止运行时解除对回放数据的占用
        /// </summary>
        protected virtual void StopSampleOrCal()
        {

        }
        #region 其他功能参数
        /// <summary>
        /// 添加通用参数
        /// </summary>
        /// <param name="control"></param>
        protected void AddUseControl(Control control)
        {
            if (control == null)
                return;
            // A control already in the function area is not added a second time.
            if (!tabItemParam.Children.Contains(control))
                tabItemParam.Children.Add(control);
        }
        /// <summary>
        /// 添加算法参数控制到左侧菜单按钮栏
        /// </summary>
        /// <param name="btn"></param>
        protected void AddImageButton(FenbeVel.DHImageButton btn)
        {
            // ResetLeftControl later casts every child of this panel to DHImageButton, so only
            // such buttons may be added here.
            imageButtonPanel.Children.Add(btn);
        }
        protected List<Signal> GetSignals(string strRunSerialNumber, List<int> lst)
        {
           var listSignal = new List<Signal>();
           // This literal serial selects the online query; any other serial is looked up as a
           // stored run in the project. Both calls fill listSignal by ref with the same two flags.
           if (strRunSerialNumber == "OnLineRunSerialNumber")
           {
               m_MainController.GetOnlineQuery().FindSignal(lst, ref listSignal, true, false); /*IMain接口增加*/
            }
            else
            {
                IProject project = m_MainController.GetIProject();
                project.FindRunSignal(strRunSerialNumber, lst, ref  listSignal, true, false);
            }
		    lst = null;
            return listSignal;
        }
        /// <summary>
        /// 设置布局管理按钮及视图的可见性
        /// </summary>
        /// <param name="isVisible"></param>
        public void SetDisplayButtonVisibility(bool isVisible)
        {
            Visibility visibility = isVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            btnDisplay.Visibility = visibility;
            ucLayoutView.Visibility = visibility;
        }
        #endregion
        #region 创建按钮
        /// <summary>
        /// 创建参数菜单按钮
        /// </summary>
        /// <returns></returns>
        protected DHImageButton CreateImageButton(int toolTipId, string imageSource, string unableImageSource, Thickness margin, bool isRegisterEvent = true)
        {
            //左侧菜单按钮
            DHImageButton btn = new DHImageButton();
            btn.ToolTip = MultiLanguage.GetText(toolTipId);
            btn.Margin = margin;
            btn.ImageSource = Common.DHNode.LoadBitmap(0, imageSource);
            btn.UnableImageSource = Common.DHNode.LoadBitmap(0, unableImageSource);
            // With true the button joins the shared selection path; with false the caller must
            // handle its clicks itself.
            if (isRegisterEvent)//left
            {
                btn.MouseLeftButtonDown += DHImageButton_MouseLeftButtonDown;
            }
            return btn;
        }
        #endregion
        #region 处理左右菜单事件
        /// <summary>
        /// Builds the whole visual tree. Later steps rely on earlier ones, for example
        /// AddDesignButton receives the button grid and the final column choice needs both side
        /// grids.
        /// </summary>
        private void InitControl()
        {
            Grid mainChartGrid = new Grid()
            {
                Background = this.m_WhiteSpaceBrush
            };
            this.Content = mainChartGrid;
            #region 添加主网格列定义
            // Initial widths are 248 and 240 pixels, and the star column takes whatever is left.
            leftColumn = new ColumnDefinition() { Width = new GridLength(248, GridUnitType.Pixel) };
            var middleColumn = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) };
            rightColumn = new ColumnDefinition() { Width = new GridLength(240, GridUnitType.Pixel) };
            mainChartGrid.ColumnDefinitions.Add(leftColumn);
            mainChartGrid.ColumnDefinitions.Add(middleColumn);
            mainChartGrid.ColumnDefinitions.Add(rightColumn);
            #endregion
            #region 添加左侧控件
            m_ChartParamGrid = new Grid();
            mainChartGrid.Children.Add(m_ChartParamGrid);
            #region 定义网格行
            // Row 0 holds the optional first-row border, row 1 receives nothing in this class, row
            // 2 is the 27-pixel menu strip and row 3 is the function area that fills the rest.
            RowDefinition rdChartColName = new RowDefinition()
            {
                Height = new GridLength(1, GridUnitType.Auto)
            };
            RowDefinition rdChartColGrid = new RowDefinition()
            {
                Height = new GridLength(1, GridUnitType.Auto)
            };
            RowDefinition rdLeftMenu = new RowDefinition()
            {
                Height = new GridLength(27, GridUnitType.Pixel)
            };
            RowDefinition rdFuncContainer = new RowDefinition()
            {
                Height = new GridLength(1, GridUnitType.Star)
            };
            m_ChartParamGrid.RowDefinitions.Add(rdChartColName);
            m_ChartParamGrid.RowDefinitions.Add(rdChartColGrid);
            m_ChartParamGrid.RowDefinitions.Add(rdLeftMenu);
            m_ChartParamGrid.RowDefinitions.Add(rdFuncContainer);
            //chartcol的边框
            m_FirstRowBorder = new Border();
            // The border gets no thickness or padding until AddChartParamGridFirstRowContorl
            // places a control in it.
            m_FirstRowBorder.BorderBrush = System.Windows.Media.Brushes.Gray;
            m_ChartParamGrid.Children.Add(m_FirstRowBorder);
            // This virtual hook is called while the base constructor is still running.
            AddPointEditButton();
            #endregion
            #region 添加菜单功能区定义
            Border leftMenuBorder = new Border();
            m_ChartParamGrid.Children.Add(leftMenuBorder);
            Grid.SetRow(leftMenuBorder, 2);
            leftMenuBorder.Background = m_WhiteSpaceBrush;
            leftMenuBorder.BorderThickness = new Thickness(0, 0, 0, 1);
            leftMenuBorder.Margin = new Thickness(0, 0, 0, 2);
            leftMenuBorder.BorderBrush = m_BorderBrush;
            // Column 0 stretches to hold the image buttons, and column 1 sizes to its content,
            // leaving room for what AddDesignButton adds.
            Grid gridButtons = new Grid();
            ColumnDefinition cdButton1 = new ColumnDefinition();
            cdButton1.Width = new GridLength(1, GridUnitType.Star);
            ColumnDefinition cdButton2 = new ColumnDefinition();
            cdButton2.Width = new GridLength(1, GridUnitType.Auto);
            gridButtons.ColumnDefinitions.Add(cdButton1);
            gridButtons.ColumnDefinitions.Add(cdButton2);
            leftMenuBorder.Child = gridButtons;
            gridButtons.Margin = new Thickness(10, 0, 0, 0);
            imageButtonPanel = new StackPanel();
            gridButtons.Children.Add(imageButtonPanel);
            imageButtonPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            #region 参数管理
            // 1507 and 1508 are passed to MultiLanguage.GetText to produce the tooltips.
            btnControl = CreateImageButton(1507,
               "measure3.png", "measure3b.png", new Thickness(0, 0, 0, 0));
            AddImageButton(btnControl);
            #endregion
            #region 布局管理
            btnDisplay = CreateImageButton(1508,
                "measure4.png", "measure4b.png", new Thickness(2, 0, 0, 0));
            AddImageButton(btnDisplay);
            #endregion

            #endregion
            AddDesignButton(gridButtons);
            #region 添加菜单功能区的内部功能块
            // All children share one cell of row 3; ResetLeftControl hides them all, then
            // ProcessDHImageButton makes one visible.
            tabItemParam = new Grid();
            tabItemParam.SetValue(Grid.RowProperty, 3);
            m_ChartParamGrid.Children.Add(tabItemParam);
            #region 初始化布局管理视图
            // Created here because the constructor subscribes to its EventChange right after
            // InitializeComponent returns.
            ucLayoutView = new LayoutView();
            tabItemParam.Children.Add(ucLayoutView);
            #endregion
            #region 其他功能参数菜单栏
            paramScrollView = new ScrollViewer();
            tabItemParam.Children.Add(paramScrollView);
            paramScrollView.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            paramScrollView.Focusable = false;
            gridParamControl = new Grid();
            paramScrollView.Content = gridParamControl;
            #endregion
            #endregion
            #endregion
            #region 添加左右侧的分割控件
            // The template part with the hide handler can only be found once the splitter is
            // loaded and its styled template applied.
            leftSplit = new GridSplitter();
            leftSplit.Focusable = false;
            leftSplit.Loaded += leftSplit_Loaded;
            leftSplit.Style = m_LeftGridSplitterStyle;
            leftSplit.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            mainChartGrid.Children.Add(leftSplit);
            Grid middleGrid = new Grid();
            mainChartGrid.Children.Add(middleGrid);
            middleGrid.SetValue(Grid.ColumnProperty, 1);
            // Row 0 of the middle grid holds the preview host, and row 1 holds the layout host
            // that fills the rest.
            m_topview = new RowDefinition() { Height = new GridLength(0) };
            middleGrid.RowDefinitions.Add(m_topview);
            middleGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            #endregion
            #region 添加预览窗口
            // Left in row 0 by default, which has height 0 until a preview control is added.
            System.Windows.Forms.Integration.WindowsFormsHost wfhostTemp = new System.Windows.Forms.Integration.WindowsFormsHost();
            middleGrid.Children.Add(wfhostTemp);
            wfhostTemp.Background = m_HostBackGround;
            wfhostTemp.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            m_toppanel = new System.Windows.Forms.Panel();
            // A click on the preview panel clears the focused view, so the next LoadParamUI call
            // empties the parameter panel.
            m_toppanel.Click +=new EventHandler(m_toppanel_Click);
            m_toppanel.Dock = System.Windows.Forms.DockStyle.Fill;
            wfhostTemp.Child = m_toppanel;
            #endregion
            #region 布局窗口的容器
            wfhost = new System.Windows.Forms.Integration.WindowsFormsHost();
            middleGrid.Children.Add(wfhost);
            wfhost.Background = m_HostBackGround;
            wfhost.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            wfhost.SetValue(Grid.RowProperty, 1);
            //放置布局窗体的容器
            splitContainerLayout = new System.Windows.Forms.Panel();
            // A click on the bare layout panel empties the parameter panel directly.
            splitContainerLayout.Click += new EventHandler(splitContainerLayout_Click);
            splitContainerLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            wfhost.Child = splitContainerLayout;
            #endregion
            #region 添加右侧的分割控件
            rightSplit = new GridSplitter();
            rightSplit.Focusable = false;
            rightSplit.Loaded += rightSplit_Loaded;
            rightSplit.Style = m_RightGridSplitterStyle;
            // Placed in column 2 and aligned left, so it sits on the inner edge of the right
            // column.
            rightSplit.SetValue(Grid.ColumnProperty, 2);
            rightSplit.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            mainChartGrid.Children.Add(rightSplit);
            #endregion
            #region 添加信号树
            treeControlSignal = new TreeControl();
            treeControlSignal.Background = m_WhiteSpaceBrush;
            m_SignalTreeGrid = new Grid();
            mainChartGrid.Children.Add(m_SignalTreeGrid);
            m_SignalTreeGrid.Children.Add(treeControlSignal);
            #endregion
            #region 设置列
            //根据设置，决定将参数菜单、信号树 放在左列还是右列
            if (m_IsChartParamInLeft)
            {
                m_ChartParamGrid.SetValue(Grid.ColumnProperty, 0);
                m_SignalTreeGrid.SetValue(Grid.ColumnProperty, 2);
                // Each grid gets 5 pixels on its outer side and 10 on the side facing the middle,
                // whichever column it lands in.
                m_ChartParamGrid.Margin = new Thickness(5, 0, 10, 0);
                m_SignalTreeGrid.Margin = new Thickness(10, 0, 0, 0);
            }
            else
            {
                m_SignalTreeGrid.SetValue(Grid.ColumnProperty, 0);
                m_ChartParamGrid.SetValue(Grid.ColumnProperty, 2);
                m_SignalTreeGrid.Margin = new Thickness(5, 0, 10, 0);
                m_ChartParamGrid.Margin = new Thickness(10, 0, 0, 0);
            }
            #endregion
        }

        //在 设计按钮 autoinit之前添加 编辑按钮集合
        protected virtual void AddPointEditButton()
        {
        }

        /// <summary>
        /// Receives the menu button grid; its Auto column 1 is left free for what an override adds.
        /// </summary>
        protected virtual void AddDesignButton(Grid buttonGrid)
        { 
        }
        protected virtual void SetDesignButtonStatus(bool isDesign)
        {
        }
        /// <summary>
        /// Fills row 0 and only then gives the border its bottom separator line and vertical
        /// padding.
        /// </summary>
        public void AddChartParamGridFirstRowContorl(FrameworkElement element)
        {
            m_FirstRowBorder.Padding = new Thickness(0, 2, 0, 2);
            m_FirstRowBorder.BorderThickness = new Thickness(0, 0, 0, 1);
            m_FirstRowBorder.Child = element;
        }
        private void rightSplit_Loaded(object sender, RoutedEventArgs e)
        {
            Control cont = sender as Control;
            if (cont == null)
            {
                return;
            }
            // The named part comes from the splitter's style template; if it is missing, no hide
            // handler is attached.
            object border = cont.Template.FindName("bordePath", cont);
            if (!(border is Border))
            {
                return;
            }
            Border bd = border as Border;
            // Removing before adding keeps exactly one subscription when Loaded fires again.
            bd.MouseLeftButtonDown -= MouseRightHide_click;
            bd.MouseLeftButtonDown += MouseRightHide_click;
        }
        private void leftSplit_Loaded(object sender, RoutedEventArgs e)
        {
            Control cont = sender as Control;
            if (cont == null)
            {
                return;
            }
            object border = cont.Template.FindName("bordePath", cont);
            if (!(border is Border))
            {
                return;
            }
            Border bd = border as Border;
            bd.MouseLeftButtonDown -= MouseLeftHide_click;
            bd.MouseLeftButtonDown += MouseLeftHide_click;
        }
        /// <summary>
        /// Mirrors the column placement in InitControl so the left splitter always hides whatever
        /// grid sits in column 0.
        /// </summary>
        private Grid GetLeftGrid()
        {
            if (m_IsChartParamInLeft)
            {
                return m_ChartParamGrid;
            }
            else
            {
                return m_SignalTreeGrid;
            }
        }
        private Grid GetRightGrid()
        {
            if (m_IsChartParamInLeft)
            {
                return m_SignalTreeGrid;
            }
            else
            {
                return m_ChartParamGrid;
            }
        }
        /// <summary>
        /// 隐藏左侧显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseLeftHide_click(object sender, MouseButtonEventArgs e)
        {
            Grid gridVisible = GetLeftGrid();
            if (gridVisible.Visibility == System.Windows.Visibility.Visible)
            {
                // Saves the pixel width, e.g. 248 at start, for restore; a star or Auto width
                // saves NaN. The column then becomes Auto with its grid collapsed, so only the
                // 7-pixel minimum remains.
                m_LeftWidth = leftColumn.Width.IsAbsolute ? leftColumn.Width.Value : double.NaN;
                leftColumn.Width = new GridLength(1, GridUnitType.Auto);
                gridVisible.Visibility = System.Windows.Visibility.Collapsed;
                leftColumn.MinWidth = 7;
                leftSplit.TabIndex = 1;
            }
            else
            {
                if (!double.IsNaN(m_LeftWidth))
                {
                    // Restores the saved width; with MinWidth raised to 200 below, a saved width
                    // under 200 still renders as 200.
                    leftColumn.Width = new GridLength(m_LeftWidth);
                }
                else if (!leftColumn.Width.IsAuto)
                {
                    leftColumn.Width = new GridLength(1, GridUnitType.Auto);
                }
                gridVisible.Visibility = System.Windows.Visibility.Visible;
                leftColumn.MinWidth = 200;
                leftSplit.TabIndex = 0;
            }

        }

        /// <summary>
        /// 隐藏右侧显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseRightHide_click(object sender, MouseButtonEventArgs e)
        {
            Grid gridVisible = GetRightGrid();
            if (gridVisible.Visibility == System.Windows.Visibility.Visible)
            {
                // Same save-and-collapse as the left side, but MinWidth is not changed here, so
                // the collapsed right column shrinks to its splitter's own width.
                m_RightWidth = rightColumn.Width.IsAbsolute ? rightColumn.Width.Value : double.NaN;
                rightColumn.Width = new GridLength(1, GridUnitType.Auto);
                gridVisible.Visibility = System.Windows.Visibility.Collapsed;
                rightSplit.TabIndex = 1;
            }
            else
            {
                if (!double.IsNaN(m_RightWidth))
                {
                    rightColumn.Width = new GridLength(m_RightWidth);
                }
                else if (!rightColumn.Width.IsAuto)
                {
                    rightColumn.Width = new GridLength(1, GridUnitType.Auto);
                }
                gridVisible.Visibility = System.Windows.Visibility.Visible;
                rightSplit.TabIndex = 0;
                
            }
        }
        #endregion
        /// <summary>
        /// 删除所有控件
        /// </summary>
        public virtual void Dispose()
        {
            #region 解除事件绑定
            // Detaching Loaded stops a later load from re-showing charts after cleanup.
            this.Loaded -= ViewForm_Loaded;
            #endregion
            // The current layout is cleared before the charts are removed from the chart manager.
            this.RemoveAllControl();
            if (m_ChatsManage != null)
            {
                m_ChatsManage.ChatParamUIChange -= LoadParamUI;
            }
            if (ucLayoutView != null)
            {
                ucLayoutView.EventChange -= ucOverView_EventChange;
                ucLayoutView.txtModuleName.TextChanged -= ucLayoutView.txtModuleName_TextChanged;
                ucLayoutView.txtModuleName.TextChanged -= ucLayoutView.txtModuleName_TextChanged;
            }
        }
        private void splitContainerLayout_Click(object sender, EventArgs e)
        {
            gridParamControl.Children.Clear();
        }
        private void m_toppanel_Click(object sender, EventArgs e)
        {
            m_ChatsManage.FocusViewControl = null;
        }
        #region 对布局窗体和预览窗体操作
        /// <summary>
        /// 关闭窗口时，清理内存
        /// </summary>
        public void RemoveAllControl()
        {
            m_ChatLayOut.ClearCurLayOut();
            m_ChatsManage.RemoveAllChart();
        }
        /// <summary>
        /// 添加预览窗体
        /// </summary>
        /// <param name="control"></param>
        public void AddPreviewControl(System.Windows.Forms.Control control)
        {
            // Each call opens the 30-pixel preview row and adds another control to the same panel.
            m_topview.Height = new GridLength(30);
            m_toppanel.Controls.Add(control);
        }

        /// <summary>
        /// 显示固定比例窗口
        /// </summary>
        /// <param name="screenWidth">比例宽</param>
        /// <param name="screenHeight">比例高</param>
        public void SetFixedPanelSize(float screenWidth, float screenHeight)
        {
            // Both splitters are disabled so the user cannot change the widths set here. The chart
            // width is height times the aspect ratio: a 600-pixel-high panel at 16:9 gives 1066
            // after truncation.
            leftSplit.IsEnabled = rightSplit.IsEnabled = false;
            int w = (int)(splitContainerLayout.Height * (screenWidth / screenHeight));
            // The remaining width is split evenly into left and right margins, e.g. 1466 wide
            // minus 1066 gives 200 per side. If the chart is wider than the control, this is held
            // at 0.
            double l = Math.Max(0, (this.ActualWidth - w) / 2);
            leftColumn.Width = new GridLength(l, GridUnitType.Pixel);
            rightColumn.Width = new GridLength(l, GridUnitType.Pixel);
        }

        /// <summary>
        /// 传静态参数（加载相应运行界面时调用）
        /// 手动刷新所有BaseControl窗体数据
        /// </summary>
        public bool RefreshChatData(string strRunSerial, out Common.IRunEx run, out double dbStartTime, out double dbEndTime)
        {
            // The outputs stay 0 and false is returned when the run is not found or still needs
            // data read back.
            dbStartTime = 0;
            dbEndTime = 0;
            bool bContinue = false;

            run = m_MainController.GetIProject().GetIRun(strRunSerial) as Common.IRunEx;
            if (run != null && !run.GetChannelGroupManage().IsExistNeedRebackData())
            {
                // Continuous runs refresh at sample index 0 over the full time range of the data
                // present and report true.
                if (run.GetChannelGroupManage().IsContinueSample())  //连续
                {
                    bContinue = true;
                    run.GetSampleDataCollect().GetExistDataMaxMin(out dbStartTime, out dbEndTime);
                    m_ChatsManage.AllBaseControlRefresh(0, dbStartTime, dbEndTime);
                }
                else   //即时
                {
                    // Instant runs refresh the latest sample, clamped to 0 when none exist, over 0
                    // to nPoint/fFRQ seconds: 1000 points at 500 Hz give 2 seconds.
                    float fFRQ;
                    int nPoint;
                    run.GetChannelGroupManage().GetInstantSampleLongTime(out fFRQ, out nPoint);
                    int nSampleIndex = run.GetSampleDataCollect().GetInstantCount() - 1;
                    if (nSampleIndex < 0)
                    {
                        nSampleIndex = 0;
                    }
                    m_ChatsManage.AllBaseControlRefresh(nSampleIndex, 0, nPoint / fFRQ);
                }
            }
            return bContinue;
        }
        #endregion
        /// <summary>
        /// 刷新信号树
        /// </summary>
        public void RefreshSignalTree(object sender, EventArgs e)
        {
            // The flag makes Render rebuild the tree instead of reusing it. Render always runs on
            // the UI thread, and Invoke blocks a background caller until it finishes.
            m_ChatsManage.GetTreeViewController().m_isReloadTree = true;//强行更新信号树
            if (!this.CheckAccess())
            {                
                this.Dispatcher.Invoke(new Action(() =>
                {
                    m_ChatsManage.GetTreeViewController().Render();
                }));
            }
            else
            {
                m_ChatsManage.GetTreeViewController().Render();
            }
        }


        /// <summary>
        /// 设置删除按钮可见性
        /// </summary>
        /// <param name="layOutName">视图名字</param>
        public void SetDeleteVisible(string layOutName)
        {
            // Built-in layouts and blank names cannot be deleted; Hidden keeps the button's space
            // in the layout view.
            var lst = ChatLayOutManage.GetInsideLayout();
            if (lst.Contains(layOutName) ||
                 string.IsNullOrWhiteSpace(layOutName))
            {
                this.ucLayoutView.btnDelMain.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.ucLayoutView.btnDelMain.Visibility = System.Windows.Visibility.Visible;
            }
        }

        public void LoadLayOut(string name)
        {
            // The delete button is updated before the layout is shown.
            SetDeleteVisible(name);
            m_ChatLayOut.ShowView(name);
        }

        public System.Windows.Forms.Panel GetChartContainer()
        {
            return this.splitContainerLayout;
        }
        /// <summary>
        /// Any DHImageButton goes through selection unless it is the last clicked or already
        /// selected; e is unused, which is why LoadParamUI can pass null.
        /// </summary>
        protected void DHImageButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is DHImageButton))
            {
                return;
            }
            DHImageButton btn = sender as DHImageButton;
            if (btn != m_LastClickButton && !btn.IsSelected)
            {
                SetIsSelect(btn);
            }
        }

        private void ResetLeftControl()
        {
            foreach (DHImageButton uiele in imageButtonPanel.Children)
            {
                uiele.IsSelected = false;
            }
            foreach (UIElement uiele in tabItemParam.Children)
            {
                // Hidden rather than Collapsed, so the overlaid panels keep their measured size
                // while not shown.
                uiele.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        private bool SetIsSelect(DHImageButton btn)
        {
            ResetLeftControl();
            // Stored before selecting so a repeat click on this button is ignored.
            m_LastClickButton = btn;
            btn.IsSelected = true;
            return ProcessDHImageButton(btn);
        }
        /// <summary>
        /// Only the two base buttons show a panel and return true; any other button leaves every
        /// panel hidden unless an override handles it.
        /// </summary>
        protected virtual bool ProcessDHImageButton(DHImageButton btn)
        {
            bool ischange = false;
            if (btn == btnControl)
            {
                ischange = true;
                paramScrollView.Visibility = System.Windows.Visibility.Visible;
            }
            else if (btn == btnDisplay)
            {
                ischange = true;
                ucLayoutView.Visibility = System.Windows.Visibility.Visible;
            }
            return ischange;
        }
    }
}
