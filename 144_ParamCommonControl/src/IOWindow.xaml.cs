/*
 * Builds a window of IO channel panels. For each hardware IO channel that has signals, it adds a
 * numbered button and grids of output and input signal cells, and each cell's dot, value and index
 * are bound to a WPFIO object. SetParam must be called first, since it stores the controller and
 * hardware interfaces that Init reads to build the layout. For each channel, dicBytes keeps one
 * byte per output signal, kept in step with WPFIO Data changes for clickable outputs. Clicking
 * such an output flips its byte in a copy of that array and writes the packed value to the
 * hardware. The channel button opens an OnOffWindow for that channel's WPFIO list, and unloading
 * detaches the change handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using FenbeVel;

namespace ParamCommonControl
{    
    /// <summary>
    /// IOWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IOWindow : DHWindow
    {
        //采集活动界面，水平方向一行显示几个IO按钮
        public const int HorizonCount = 8;
        //主窗口对象
        private Common.IMainController m_MainController = null;
        //硬件机框操作类
        private Common.IHardWareCtrl m_IHardWareCtrl = null;
        //采集分析配置信号
        private Algorithm.AnalysisTime m_AnalysisTime = null;

        //大范围机框或IO通道样式
        Style macNoStyle;
        //信号下标样式
        Style singalIndexStyle;
        //信号值样式
        Style valueStyle;
        // 信号值的鼠标悬浮样式
        Style valueMouseOverStyle;
        //打点样式
        Style ellipseStyle;
        // 打点的鼠标悬浮样式
        Style ellipseMouseOverStyle;
        //行高
        GridLength gridLength;
        //绑定数据
        List<WPFIO> lstWPFIO;
        //通道Byte[]数据
        private Dictionary<Channel.HardChannel, byte[]> dicBytes;

        /// <summary>
        /// 构造
        /// </summary>
        public IOWindow()
        {
            // InitVariable looks up styles with FindResource, which needs the XAML resources
            // loaded by InitializeComponent, so these two calls must stay in this order.
            InitializeComponent();
            InitVariable();
            // Change handlers that Init attaches to WPFIO objects are detached when the window
            // unloads.
            this.Unloaded += new RoutedEventHandler(IOWindow_Unloaded);
        }

        /// <summary>
        /// 初始化变量
        /// </summary>
        void InitVariable()
        {
            // FindResource throws if a key is not found, so all six style keys must exist in the
            // window's resources or above them.
            macNoStyle = (Style)this.FindResource("macNoStyle");
            singalIndexStyle = (Style)this.FindResource("singalIndexStyle");
            valueStyle = (Style)this.FindResource("valueStyle");
            valueMouseOverStyle = (Style)this.FindResource("valueMouseOverStyle");
            ellipseStyle = (Style)this.FindResource("ellipseStyle");
            ellipseMouseOverStyle = (Style)this.FindResource("ellipseMouseOverStyle");
            // Auto height lets each channel row that Init adds to rootGrid size itself to its
            // panel.
            gridLength = new GridLength(1, GridUnitType.Auto);
            lstWPFIO = new List<WPFIO>();
            // Maps each channel to its output state, one byte per output signal, indexed by
            // WPFIO.SignalIndex.
            dicBytes = new Dictionary<Channel.HardChannel, byte[]>();
        }

        /// <summary>
        /// 创建文本
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns> 
        TextBlock CreateTextBlock(string text)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Text = text;
            // Here valueStyle styles the label in a signal grid's first cell.
            textBlock.Style = valueStyle;

            return textBlock;
        }

        /// <summary>
        /// 创建信号显示表格
        /// </summary>
        /// <param name="isOutPut">true为输出(沉)，false为输入(源)</param>
        /// <param name="signalCount"></param>
        /// <returns></returns>
        Grid CreateSiganlDisplayGrid(bool isOutPut, int signalCount)
        {
            // Zero signals returns null, and Init then adds no grid of that kind.
            if (signalCount == 0)
            {
                return null;
            }

            // Rounds up: 10 signals at 8 per row give 1 full row plus a remainder, so 2 rows.
            int rowcount = signalCount / HorizonCount;
            if (signalCount % HorizonCount != 0)
            {
                rowcount++;
            }

            Grid grid = new Grid();

            for (int i = 0; i < rowcount; i++)
            {
                RowDefinition rowDefinition = new RowDefinition();
                rowDefinition.Height = new GridLength(70, GridUnitType.Pixel);
                grid.RowDefinitions.Add(rowDefinition);
            }

            // Adds one extra column because column 0 holds the label and the signals fill columns
            // 1 to HorizonCount.
            for (int i = 0; i < HorizonCount + 1; i++)
            {
                ColumnDefinition columnDefinition = new ColumnDefinition();
                columnDefinition.Width = new GridLength(0, GridUnitType.Auto);
                grid.ColumnDefinitions.Add(columnDefinition);
            }

            // The label comes from the language table, with one entry for outputs and another for
            // inputs, and sits in row 0, column 0.
            TextBlock textBlock = CreateTextBlock(isOutPut ? ObdeVio.MultiLanguage.GetText(5231 ) : ObdeVio.MultiLanguage.GetText(5230 ));
            grid.Children.Add(textBlock);
            textBlock.SetValue(Grid.ColumnProperty, 0);
            textBlock.SetValue(Grid.RowProperty, 0);

            return grid;
        }

        /// <summary>
        /// 创建绑定
        /// </summary>
        /// <param name="mWPFIO"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        Binding CreateBinding(WPFIO mWPFIO, string path)
        {
            // The source is set directly, so the binding does not depend on the target element's
            // DataContext.
            Binding ret = new Binding(path);
            ret.Source = mWPFIO;
            ret.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            return ret;
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void IOWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // If no cells were built, there is nothing to detach.
            if (this.lstWPFIO.Count == 0)
            {
                return;
            }

            foreach (var item in this.lstWPFIO)
            {
                // Detaching mWPFIO_PropertyChanged from items that never subscribed, such as
                // inputs, does nothing, because removing a delegate that was never added is a
                // no-op in C#.
                item.UnRegisterPropertyChanged();
                item.PropertyChanged -= new PropertyChangedEventHandler(mWPFIO_PropertyChanged);
            }
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="maincontroller"></param>
        /// <param name="HardWareCtrl"></param>
        public void SetParam(Common.IMainController maincontroller, Common.IHardWareCtrl HardWareCtrl)
        {
            m_MainController = maincontroller;
            m_IHardWareCtrl = HardWareCtrl;
            // The analysis object must be set before Init, which asks it for each channel's
            // signals; the as cast gives null if the object is of another type.
            m_AnalysisTime = maincontroller.GetOnlineAnalysisTime() as Algorithm.AnalysisTime;
            Init();
        }

        /// <summary>
        /// Comparison for List.Sort that orders signals by ascending GetDataIndex, so a channel's
        /// outputs and inputs each get SignalIndex values in data-index order; both arguments are
        /// cast to IOBaseSignal.
        /// </summary>
        int SortIOSignal(Algorithm.Signal Signal1, Algorithm.Signal Signal2)
        {
            Algorithm.IOBaseSignal mSignal1 = Signal1 as Algorithm.IOBaseSignal;
            Algorithm.IOBaseSignal mSignal2 = Signal2 as Algorithm.IOBaseSignal;

            if (mSignal1.GetDataIndex() > mSignal2.GetDataIndex())
            {
                return 1;
            }

            if (mSignal1.GetDataIndex() < mSignal2.GetDataIndex())
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// 初始化窗口
        /// </summary>
        void Init()
        {
            // The flat binding list is refilled from scratch on each call.
            this.lstWPFIO.Clear();

            // Only channels of the IO style are shown; a null or empty result leaves the window
            // without channel rows.
            System.Collections.Generic.List<Channel.HardChannel> channelList = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.IO_CHANNEL_STYLE);
            
            if (channelList == null || channelList.Count == 0)
            {
                return;
            }

            for (int j = 0; j < channelList.Count; j++)
            {
                Channel.HardChannel mChannel = channelList[j];

                System.Collections.Generic.List<Algorithm.Signal> mlstSignals = this.m_AnalysisTime.GetSignalsBaseHardChannel( mChannel);
                // A channel with no signals gets no row, no button and no dicBytes entry.
                if (mlstSignals == null || mlstSignals.Count == 0)
                {
                    continue;
                }

                //输入信号数
                int ninputCount = 0;
                //输出信号数
                int noutputCount = 0;
                // This first pass counts outputs and inputs so the grids and the byte array can be
                // sized before any cell is placed. Each entry is cast to IOBaseSignal, so a signal
                // of another type throws InvalidCastException here.
                foreach (Algorithm.IOBaseSignal item in mlstSignals)
                {
                    if (item.IsOutSignal())
                    {
                        noutputCount = noutputCount + 1;
                    }
                    else
                    {
                        ninputCount = ninputCount + 1;
                    }
                }

                // 信号结构体
                List<WPFIO> lstWPFIO1 = new List<WPFIO>();

                // 这个通道状态有几条八独立开关状态
                if (!this.dicBytes.ContainsKey(mChannel))
                {
                    // The array holds one byte per output signal; if the channel already has an
                    // entry, that entry is kept.
                    this.dicBytes.Add(mChannel, new byte[noutputCount]);
                }

                // Signals are sorted before the cells are placed, so the running indices below
                // follow data-index order.
                mlstSignals.Sort(SortIOSignal);

                // rootGrid gets one row per channel that has signals, and the panel goes in the
                // row just added.
                rootGrid.RowDefinitions.Add(new RowDefinition() { Height = gridLength });
                //mac789按钮和信号状态布局
                StackPanel LayoutStackPanel = new StackPanel()
                {
                    Orientation = Orientation.Horizontal,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(0, 0, 5, 15)
                };
                rootGrid.Children.Add(LayoutStackPanel);
                // Puts the panel in the row just added, which is the last row.
                LayoutStackPanel.SetValue(Grid.RowProperty, rootGrid.RowDefinitions.Count - 1);

                // mac789按钮
                Button macBtn = new Button();
                // 显示文本 机框号+“通道”+通道号
                macBtn.Content = this.GetContent(mChannel.m_nMachineID + 1, mChannel.m_nChannelID + 1);
                // The button shows 1-based machine and channel numbers built by GetContent; its
                // Tag is set to the channel's WPFIO list after the loop.
                macBtn.Style = macNoStyle;
                LayoutStackPanel.Children.Add(macBtn);
                macBtn.Click += new RoutedEventHandler(macBtn_Click);

                //信号状态布局
                StackPanel signalLayoutStackPanel = new StackPanel()
                {
                    Orientation = Orientation.Vertical
                };
                LayoutStackPanel.Children.Add(signalLayoutStackPanel);

                //信号显示----------------输出(沉)begin
                Grid outputGrid = CreateSiganlDisplayGrid(true, noutputCount);
                // A grid exists only when its count is above zero. Cells below go only into the
                // grid of their own kind, and that grid exists because a signal of that kind was
                // counted.
                if (outputGrid != null)
                {
                    signalLayoutStackPanel.Children.Add(outputGrid);
                }
                //信号显示----------------输出(沉)end

                //信号显示----------------输入(源)begin
                Grid inputGrid = CreateSiganlDisplayGrid(false, ninputCount);
                if (inputGrid != null)
                {
                    signalLayoutStackPanel.Children.Add(inputGrid);
                }

                // Both indices start at -1 so that the first increment gives 0.
                int noutputIndex = -1;
                int ninputIndex = -1;

                // 这一按钮所在的通道每个io信号
                foreach (Algorithm.Signal item in mlstSignals)
                {
                    bool isOutput = (item as Algorithm.IOBaseSignal).IsOutSignal();

                    WPFIO mWPFIO = new WPFIO();
                    mWPFIO.HardChannel = mChannel;
                    // Each WPFIO links a signal to its channel. The same object is the binding
                    // source, the DataContext that the click handler reads, and an entry in the
                    // channel's list.
                    mWPFIO.IOSignal = item;
                    lstWPFIO1.Add(mWPFIO);

                    //绑定----------------------------------------------------begin
                    Binding EllipseVisibleBinding = CreateBinding(mWPFIO, "EllipseVisible");
                    Binding EllipseColorBinding = CreateBinding(mWPFIO, "EllipseColor");
                    Binding DataBinding = CreateBinding(mWPFIO, "Data");
                    Binding DisplaySignalIndexBinding = CreateBinding(mWPFIO, "DisplaySignalIndex");
                    //绑定----------------------------------------------------end

                    StackPanel signalStackPanel = new StackPanel()
                    {
                        Orientation = Orientation.Vertical
                    };

                    //设置位置
                    if (isOutput)
                    {
                        noutputIndex++;
                        mWPFIO.SignalIndex = noutputIndex;
                        mWPFIO.DisplaySignalIndex = noutputIndex + 1;
                        // Example: output index 9 goes to column 9 % 8 + 1 = 2, row 9 / 8 = 1, and
                        // shows display index 10.
                        Grid.SetColumn(signalStackPanel, noutputIndex % HorizonCount + 1);
                        Grid.SetRow(signalStackPanel, noutputIndex / HorizonCount);
                        outputGrid.Children.Add(signalStackPanel);
                    }
                    else
                    {
                        ninputIndex++;
                        mWPFIO.SignalIndex = ninputIndex;
                        mWPFIO.DisplaySignalIndex = ninputIndex + 1;
                        Grid.SetColumn(signalStackPanel, ninputIndex % HorizonCount + 1);
                        Grid.SetRow(signalStackPanel, ninputIndex / HorizonCount);
                        inputGrid.Children.Add(signalStackPanel);
                    }

                    //输出信号可操作
                    bool bIsOutSignalTrigStore = this.m_MainController.GetOnLineGroupChannelManage().m_SoftSampleParam.m_StartStoreParam.m_IsOutTrigByMac;
                    // The flag read above decides whether outputs are clickable; when it is set,
                    // outputs get the plain styles and no click handler, just like inputs.
                    Grid ellipseGrid = new Grid();
                    signalStackPanel.Children.Add(ellipseGrid);
                    //---------------------signalStackPanel--------------------------

                    //实心圆点
                    System.Windows.Shapes.Ellipse ellipse = new Ellipse();
                    ellipseGrid.Children.Add(ellipse);

                    //输出信号可操作
                    if (isOutput)
                    {
                        //带机输出
                        if (bIsOutSignalTrigStore)
                        {
                            ellipse.Style = ellipseStyle;
                        }
                        else
                        {
                            // Only outputs, and only when the flag is false, become clickable and
                            // forward Data changes into dicBytes.
                            ellipse.MouseLeftButtonDown += new MouseButtonEventHandler(mEllipse_MouseLeftButtonDown);
                            ellipse.Style = ellipseMouseOverStyle;

                            mWPFIO.PropertyChanged += new PropertyChangedEventHandler(mWPFIO_PropertyChanged);
                        }
                    }
                    else
                    {
                        ellipse.Style = ellipseStyle;
                    }
                    // The DataContext lets the click handler find the WPFIO from whichever element
                    // was clicked, the ellipse or the text.
                    ellipse.DataContext = mWPFIO;

                    //信号状态
                    TextBlock valueTextBlock = new TextBlock();
                    ellipseGrid.Children.Add(valueTextBlock);
                    if (isOutput)
                    {
                        //带机输出
                        if (bIsOutSignalTrigStore)
                        {
                            valueTextBlock.Style = valueStyle;
                        }
                        else
                        {
                            // The text sits over the ellipse in the same grid cell, so it also
                            // needs the click handler.
                            valueTextBlock.Style = valueMouseOverStyle;
                            // 输出信号可操作
                            valueTextBlock.MouseLeftButtonDown += new MouseButtonEventHandler(mEllipse_MouseLeftButtonDown);
                        }
                    }
                    else
                    {
                        valueTextBlock.Style = valueStyle;
                    }
                    valueTextBlock.DataContext = mWPFIO;

                    //信号下标
                    TextBlock singalIndexTextBlock = new TextBlock();
                    signalStackPanel.Children.Add(singalIndexTextBlock);
                    singalIndexTextBlock.Style = singalIndexStyle;
                    //-------------------------------signalStackPanel------------------end

                    //绑定----------------------------------------------------begin
                    valueTextBlock.SetBinding(TextBlock.TextProperty, DataBinding);
                    // The text shows Data and the 1-based index, the ellipse fill follows
                    // EllipseColor, and the whole cell's Visibility follows EllipseVisible.
                    singalIndexTextBlock.SetBinding(TextBlock.TextProperty, DisplaySignalIndexBinding);
                    ellipse.SetBinding(Ellipse.FillProperty, EllipseColorBinding);
                    signalStackPanel.SetBinding(UIElement.VisibilityProperty, EllipseVisibleBinding);
                    //绑定----------------------------------------------------end
                }

                // The Tag carries this channel's list for macBtn_Click.
                macBtn.Tag = lstWPFIO1;

                // The flat list is what the Unloaded handler walks to detach handlers.
                lstWPFIO.AddRange(lstWPFIO1);
            }
        }

        /// <summary>
        /// 机框及通道显示字符格式
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="channelId"></param>
        /// <returns></returns>
        private string GetContent(int machineId , int channelId)
        {
            // If language entry 1109 is empty, only the channel label and its number are shown;
            // otherwise the formatted machine text comes first, followed by two spaces.
            string displayInfo = "";
            // 通道0001        机框1        通道1
            string display = ObdeVio.MultiLanguage.GetText(1109);
            if (!string.IsNullOrEmpty(display))
            {
                // The language string acts as a format string, and its placeholder receives the
                // machine number.
                displayInfo = displayInfo + string.Format(display, machineId.ToString()) + "  ";
            }
            displayInfo = displayInfo + ObdeVio.MultiLanguage.GetText(54) + channelId.ToString();
            return displayInfo;
        }

        /// <summary>
        /// 大筐体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void macBtn_Click(object sender, RoutedEventArgs e)
        {
            // The handler only runs for a Button whose Tag holds a WPFIO list, as Init sets it up.
            if (!(sender is Button))
            {
                return;
            }

            Button button = sender as Button;
            if (!(button.Tag is List<WPFIO>))
            {
                return;
            }

            List<WPFIO> list = button.Tag as List<WPFIO>;

            // OnOffWindow是否打开八独立开关窗口
            OnOffWindow window = new OnOffWindow();
            window.SetParam(list);
            window.Owner = this;
            // The dialog is modal, and setting Owner keeps it above this window.
            window.ShowDialog();
        }

        /// <summary>
        /// 数据改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void mWPFIO_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Data" :
                        WPFIO mWPFIO = sender as WPFIO;

                        // Only channels registered in Init have a byte array.
                        if (!dicBytes.ContainsKey(mWPFIO.HardChannel))
                        { 
                            return; 
                        }

                        byte[] signalValue = dicBytes[mWPFIO.HardChannel];
                        // Keeps the channel's array in step with the WPFIO's Data, so the next
                        // click toggles from the current state; SignalIndex is the output's
                        // position, which is below the array length noutputCount.
                        signalValue[mWPFIO.SignalIndex] = mWPFIO.Data;                    
                    break;
                default :
                    break;
            }
        }

        /// <summary>
        /// 切换输出信号状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void mEllipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggling is blocked while sampling is running (not scope sampling), the store type
            // is 3 and the output trigger list is not empty.
            if (this.m_MainController.IsSampling() && !this.m_MainController.IsScopeSample() && this.m_MainController.GetOnLineGroupChannelManage().GetStoreType() == 3 && this.m_MainController.GetOnLineGroupChannelManage().m_SoftSampleParam.m_StartStoreParam.m_IOOutputSignalTrig.Count > 0)
            {
                return;
            }

            FrameworkElement fe = sender as FrameworkElement;
            WPFIO wPFIO = fe.DataContext as WPFIO;

            if (!dicBytes.ContainsKey(wPFIO.HardChannel))
            {
                return;
            }

            // The click works on a copy, so dicBytes itself changes only through
            // mWPFIO_PropertyChanged.
            byte[] oldValue = dicBytes[wPFIO.HardChannel];
            byte[] value = new byte[oldValue.Length];
            Array.Copy(oldValue, 0, value, 0, oldValue.Length);

            // Only the clicked signal is flipped: 0 becomes 1, and any other value becomes 0.
            value[wPFIO.SignalIndex] = (byte)(value[wPFIO.SignalIndex] == 0 ? 1 : 0);
            string code = string.Empty;
            // The string is built from the last element to the first, so element 0 becomes the
            // least significant bit. Example: {1,0,0,0} with index 1 clicked gives {1,1,0,0}, then
            // "0011", which is 3.
            for (int i = value.Length - 1; i >= 0; i--)
            {
                code = code + value[i];
            }
            // Bits are taken as base 2, so "0101" becomes 5. Convert.ToInt32 accepts up to
            // 32 digits.
            int temp = Convert.ToInt32(code, 2);

            // The packed value covers the whole channel, so every output on it is written with its
            // stored state plus the one flipped bit.
            this.m_IHardWareCtrl.WriteIOChnOutputValue(wPFIO.HardChannel, temp);
        }
    }
}
