/*
 * Shows a battery-style charge gauge for the lowest reading, among entries with nonzero status,
 * that an IHardWareCtrl reports, and on click opens a popup listing every reading. SetParam stores
 * the controller, tears down any earlier timers, builds three DispatcherTimers from the hardware
 * ini file and starts a one-shot 20-second start timer. When that timer fires, it sends a power
 * request, reads the values, draws the gauge and starts a repeating request timer and a repeating
 * read timer. Every read goes through GetDisplayElectricity, which splits combined readings into
 * separate entries according to the configured instrument type. The popup rows are nested
 * instances of this same control with their mouse handlers removed, and only SetMacName and
 * SetPower are called on them.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Common;
#endregion
namespace ParamCommonControl
{
/// <summary>
    /// DisplayElectricity.xaml 的交互逻辑
    /// </summary>
    public partial class DisplayElectricity : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// Sentinel group id meaning no entry was chosen; GetMacName turns it into an empty label,
        /// so the gauge shows no name when GetPower finds nothing.
        /// </summary>
        private const int InValidChannelGroupId = -999;
        /// <summary>
        /// These negative ids tag the extra entries that GetDisplayElectricity synthesizes, so
        /// GetMacName gives them their own text instead of "(id + 1)" followed by MACSTR.
        /// </summary>
        private const int OuterElectricityChannelGroupID = -1;
        private const int BackUpElectricityChannelGroupID = -2;
        private const int APElectricityChannelGroupID = -3;
        /// <summary>
        /// Suffix placed after the 1-based group number in GetMacName; it is read once, when the
        /// control is constructed.
        /// </summary>
        private string MACSTR = ObdeVio.MultiLanguage.GetText(1758);

        /// <summary>
        /// m_Request periodically asks the hardware for readings, m_Get periodically reads and
        /// redraws, and m_StartControl fires once to start both; InitTimer creates all three and
        /// Dispose releases them.
        /// </summary>
        private DispatcherTimer m_Request;
        private DispatcherTimer m_Get;
        private DispatcherTimer m_StartControl;

        private IHardWareCtrl m_IHardWareCtrl;

        /// <summary>
        /// Read from the ini file in InitTimer; until SetParam runs it stays 0. It decides how
        /// GetDisplayElectricity expands readings.
        /// </summary>
        private int m_InstrumentType;

        private Brush m_Green;
        private Brush m_Yellow;
        private Brush m_Red;

        /// <summary>
        /// Gauge geometry in the path coordinates: ElecWidth is the full body length, ElecHeader
        /// the header width used above 90, and ElecHeight the body height.
        /// </summary>
        private const int ElecWidth = 68;
        private const int ElecHeader = 4;
        private const int ElecHeight = 20;

        public DisplayElectricity()
        {
            InitializeComponent();
            Init();

            SetTipStackPanelPosition(5);
        }

        private void Init()
        {
            m_Green = this.FindResource("brush3") as LinearGradientBrush;
            m_Yellow = this.FindResource("brush4") as LinearGradientBrush;
            m_Red = this.FindResource("brush5") as LinearGradientBrush;

            AddEvent();
            this.Cursor = Cursors.Hand;

            // The popup opens directly below this control, which DisplayElectricity_MouseLeave
            // relies on when the pointer moves down into it.
            popElecs.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            popElecs.PlacementTarget = this;
        }

        /// <summary>
        /// Returns a new list, which is empty when there is no controller or no readings. For
        /// TYPE_NEWX, an entry with a nonzero m_fltValue2 becomes two entries. For TYPE_FLASH, an
        /// entry with m_nValue3 == 3 becomes three entries, tagged with machine ids 0, 1 and 2. Any
        /// other entry, and every entry for other types, passes through unchanged. Example for
        /// NEWX: {m_fltValue 55, m_fltValue2 80, group 0} yields [55 in group 0, 80 in group -1].
        /// </summary>
        private List<Channel.Channel_Key_Value> GetDisplayElectricity()
        {
            List<Channel.Channel_Key_Value> lst = new List<Channel.Channel_Key_Value>();
            List<Channel.Channel_Key_Value> lstTemp = null;

            if (m_IHardWareCtrl != null)
            {
                lstTemp = m_IHardWareCtrl.GetPower();
            }
            else
            {
                lstTemp = new List<Channel.Channel_Key_Value>();
            }

            // A null result from GetPower is treated like an empty one.
            if (lstTemp != null && lstTemp.Count > 0)
            {
                if (m_InstrumentType == (int)InstrumentType.TYPE_NEWX)
                {
                    foreach (var temp in lstTemp)
                    {
                        if (temp.m_fltValue2 != 0)
                        {
                            Channel.Channel_Key_Value spower = new Channel.Channel_Key_Value();
                            spower.m_fltValue = temp.m_fltValue;
                            spower.m_bStatus = temp.m_bStatus;
                            spower.m_nChannelGroupID = temp.m_nChannelGroupID;
                            lst.Add(spower);

                            Channel.Channel_Key_Value spower1 = new Channel.Channel_Key_Value();
                            spower1.m_fltValue = temp.m_fltValue2;
                            spower1.m_bStatus = temp.m_bStatus;
                            spower1.m_nChannelGroupID = OuterElectricityChannelGroupID;
                            lst.Add(spower1);
                        }
                        else
                        {
                            lst.Add(temp);
                        }
                    }
                }
                else if (m_InstrumentType == (int)InstrumentType.TYPE_FLASH)
                {
                    foreach (var temp in lstTemp)
                    {
                        if (temp.m_nValue3 == 3)
                        {
                            Channel.Channel_Key_Value spower1 = new Channel.Channel_Key_Value();
                            spower1.m_nMachineID = 0;
                            spower1.m_fltValue = temp.m_fltValue;
                            spower1.m_bStatus = temp.m_bStatus;
                            spower1.m_nChannelGroupID = temp.m_nChannelGroupID;
                            lst.Add(spower1);

                            Channel.Channel_Key_Value spower2 = new Channel.Channel_Key_Value();
                            spower2.m_nMachineID = 1;
                            spower2.m_fltValue = temp.m_fltValue2;
                            spower2.m_bStatus = temp.m_bStatus;
                            spower2.m_nChannelGroupID = BackUpElectricityChannelGroupID;
                            lst.Add(spower2);

                            Channel.Channel_Key_Value spower3 = new Channel.Channel_Key_Value();
                            spower3.m_nMachineID = 2;
                            spower3.m_fltValue = temp.m_fltValue4;
                            spower3.m_bStatus = temp.m_bStatus;
                            spower3.m_nChannelGroupID = APElectricityChannelGroupID;
                            lst.Add(spower3);
                        }
                        else
                        {
                            lst.Add(temp);
                        }
                    }
                }
                else
                {
                    lst.AddRange(lstTemp);
                }
            }

            return lst;
        }

        /// <summary>
        /// 设置硬件控制接口
        /// </summary>
        /// <param name="_IHardWareCtrl"></param>
        public void SetParam(IHardWareCtrl _IHardWareCtrl)
        {
            // Can be called again with a new controller; the existing timers are rebuilt each
            // time.
            m_IHardWareCtrl = _IHardWareCtrl;

            // Stops and detaches any timers from an earlier call, so they do not keep ticking next
            // to the new ones; InitTimer then creates fresh instances.
            Dispose();

            InitTimer();
            m_StartControl.Start();
        }

        private void InitTimer()
        {
            // Intervals are in seconds. When a key is missing, requests default to every 300 s,
            // reads to every 5 s, and the instrument type to TYPE_ALL.
            ObdeVio.CommonIniFile file = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            int requestInterval = file.ReadInt("SystemParameter", "ElecRequestIntervalSecond", 300);
            int getInterval = file.ReadInt("SystemParameter", "ElecGetIntervalSecond", 5);

            m_InstrumentType = file.ReadInt("SystemParameter", "InstrumentType", (int)InstrumentType.TYPE_ALL);
            file = null;

            m_Request = new DispatcherTimer();
            m_Request.Interval = TimeSpan.FromSeconds(requestInterval);
            m_Request.Tick += new EventHandler(m_Request_Tick);

            m_Get = new DispatcherTimer();
            m_Get.Interval = TimeSpan.FromSeconds(getInterval);
            m_Get.Tick += new EventHandler(m_Get_Tick);

            m_StartControl = new DispatcherTimer();
            m_StartControl.Interval = TimeSpan.FromSeconds(20);
            m_StartControl.Tick += new EventHandler(m_StartControl_Tick);
        }

        private void m_StartControl_Tick(object sender, EventArgs e)
        {
            // Stopping first makes this timer one-shot; the repeating work moves to m_Request and
            // m_Get.
            m_StartControl.Stop();

            // 发送请求
            SetRequest();

            int channelGroupId = -1;
            // 得到电量
            float power = GetPower(out channelGroupId);

            // 设置mac
            SetMacName(GetMacName(channelGroupId));
            // 设置电量
            SetPower(power);

            // Builds the popup rows ahead of time, so the first open only has to fill in values.
            InitItemsElecs();

            m_Request.Start();
            m_Get.Start();
        }

        /// <summary>
        /// Rebuilds the rows only when the entry count differs from the current row count. With no
        /// controller or no entries it leaves the rows as they are.
        /// </summary>
        private void InitItemsElecs()
        {
            if (m_IHardWareCtrl == null)
            {
                return;
            }
            List<Channel.Channel_Key_Value> lst = GetDisplayElectricity();
            if (null == lst || lst.Count == 0)
            {
                return;
            }

            if (lst.Count == this.ItemsElecs.Children.Count)
            {
                return;
            }

            // Columns is reset before clearing; AddControls then sets the final column count.
            this.ItemsElecs.Columns = 1;
            this.ItemsElecs.Children.Clear();

            AddControls(lst.Count);
        }

        /// <summary>
        /// Each child's constructor runs Init, which attaches the click and leave handlers;
        /// RemoveEvent detaches them again so rows cannot open popups of their own. Margins: the
        /// first row gets none, middle rows get top 2, and the last row gets top 2 and bottom 1.
        /// Because the last-row check runs second, a single row also gets 0,2,0,1.
        /// </summary>
        private void AddControls(int count)
        {
            ItemsElecs.Columns = GetColumn(count);

            for (int loop = 0; loop < count; loop++)
            {
                DisplayElectricity item = new DisplayElectricity();
                item.Cursor = null;
                // 除了第一个设置margintop = 2
                if (loop != 0)
                {
                    item.Margin = new Thickness(0, 2, 0, 0);
                }

                if(loop == (count - 1))
                {
                    item.Margin = new Thickness(0, 2, 0, 1);
                }

                item.RemoveEvent();
                this.ItemsElecs.Children.Add(item);
            }
        }

        /// <summary>
        /// 请求电量
        /// </summary>
        private void SetRequest()
        {
            if (m_IHardWareCtrl == null)
            {
                return;
            }

            // Only sends the request; the values are collected later, when GetPower calls
            // GetDisplayElectricity.
            m_IHardWareCtrl.SendGetPower();
        }

        /// <summary>
        /// Returns the smallest m_fltValue among non-null entries with nonzero m_bStatus, together
        /// with that entry's group. The first qualifying entry seeds the result, and later entries
        /// replace it only if they are strictly lower, so ties keep the earlier one. If no entry
        /// qualifies, it returns 0 and InValidChannelGroupId. Example: [(40, status 1, g0), (25,
        /// status 0, g1), (30, status 1, g-1)] gives 30 with group -1.
        /// </summary>
        private float GetPower(out int channelGroupId)
        {
            channelGroupId = InValidChannelGroupId;
            float value = 0;
            if (m_IHardWareCtrl == null)
            {
                return value;
            }
            List<Channel.Channel_Key_Value> lst = GetDisplayElectricity();
            if (null == lst || lst.Count == 0)
            {
                return value;
            }

            bool bFirst = false;

            foreach (Channel.Channel_Key_Value spower in lst)
            {
                if (null != spower && spower.m_bStatus != 0)
                {
                    bool bSet = false;
                    if (!bFirst)
                    {
                        bFirst = true;
                        bSet = true;
                    }
                    else
                    {
                        if (spower.m_fltValue < value)
                        {
                            bSet = true;
                        }
                    }

                    if (bSet)
                    {
                        channelGroupId = spower.m_nChannelGroupID;
                        value = (float)spower.m_fltValue;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// The body's moving edge sits at x = width, so the filled span grows as charge rises.
        /// Example: 50 gives width 34, 20 gives 54.4, and 90 gives 6.8. Above 90 the body width is
        /// fixed at ElecHeader, and the header edge moves instead: 95 puts it at 2 and 100 at 0.
        /// Values of zero or below, or above 100, keep width 68, a red fill and a hidden header.
        /// </summary>
        private void SetPower(float fltPower)
        {
            m_Header.Visibility = Visibility.Hidden;

            float width = ElecWidth;
            Brush brush = m_Red;
            if (fltPower > 0 && fltPower <= 100)
            {
                brush = GetBrush(fltPower);
                if (fltPower <= 90)
                {
                    width = (1 - fltPower / 100) * ElecWidth;
                }
                else
                {
                    width = ElecHeader;
                    float spaceX = ElecHeader - ElecHeader * (fltPower - 90) / 10;
                    headerLine1.Point = new Point(spaceX, 13);
                    headerLine2.Point = new Point(spaceX, 7);

                    m_Header.Visibility = Visibility.Visible;
                }
            }
            bodyLine1.Point = new Point(width, ElecHeight);
            bodyLine2.Point = new Point(width, 0);

            m_Body.Fill = brush;

            SetPercent(fltPower);
        }

        /// <summary>
        /// Shows nothing for zero or below. Values of 98 and above, including those over 100, show
        /// as 100%. Other values are truncated, so 57.9 becomes "57%".
        /// </summary>
        private void SetPercent(float fltPower)
        {
            string percent = "";
            if (fltPower <= 0)
            {
                percent = "";
            }
            else
            {
                // 98%以上的都是100%
                if (fltPower >= 98)
                {
                    fltPower = 100;
                }
                percent = (int)fltPower + "%";
            }
            tbPercent.Text = percent;
        }

        private void SetMacName(string macName)
        {
            tbMacName.Text = macName;
        }

        private void SetTipStackPanelPosition(double leftPos)
        {
            spTip.SetValue(Canvas.LeftProperty, leftPos);
        }

        /// <summary>
        /// Above 20 the fill is green, above 10 up to 20 it is yellow, and otherwise red. Example:
        /// 15 gives yellow and 10 gives red.
        /// </summary>
        private Brush GetBrush(float fltPower)
        {
            Brush brush = m_Red;
            if (fltPower > 20)
            {
                brush = m_Green;
            }
            else if (fltPower > 10 && fltPower <= 20)
            {
                brush = m_Yellow;
            }
            return brush;
        }

        // 请求
        private void m_Request_Tick(object sender, EventArgs e)
        {
            SetRequest();
        }

        // 得到电量
        private void m_Get_Tick(object sender, EventArgs e)
        {
            // Reads whatever the controller holds now; fresh data depends on m_Request having sent
            // a request earlier.
            int channelGroupId;
            float power = GetPower(out channelGroupId);

            SetMacName(GetMacName(channelGroupId));

            SetPower(power);
        }

        /// <summary>
        /// Removing with a new delegate instance in RemoveEvent works because delegates compare
        /// equal when target and method match.
        /// </summary>
        private void AddEvent()
        {
            this.MouseLeftButtonDown += new MouseButtonEventHandler(DisplayElectricity_MouseLeftButtonDown);
            ItemsElecs.MouseLeave += new MouseEventHandler(ItemsElecs_MouseLeave);
            this.MouseLeave += new MouseEventHandler(DisplayElectricity_MouseLeave);
        }

        private void RemoveEvent()
        {
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(DisplayElectricity_MouseLeftButtonDown);
            ItemsElecs.MouseLeave -= new MouseEventHandler(ItemsElecs_MouseLeave);
            this.MouseLeave -= new MouseEventHandler(DisplayElectricity_MouseLeave);
        }
        
        private void DisplayElectricity_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (m_IHardWareCtrl == null)
            {
                return;
            }

            // Refreshes the shared snapshot that popElecs_Opened reads. A single entry is already
            // shown by the gauge, so the popup opens only for two or more entries.
            lstKeyValue = GetDisplayElectricity();
            if (null == lstKeyValue || lstKeyValue.Count == 0 || lstKeyValue.Count == 1)
            {
                return;
            }

            lstKeyValue.Sort(new Comparison<Channel.Channel_Key_Value>(Channel.Channel_Key_Value.Keysort));

            // Toggling means a second click closes the popup.
            popElecs.IsOpen = !popElecs.IsOpen;
        }

        /// <summary>
        /// Uses lstKeyValue as sorted by the click handler. It rebuilds the rows if their count no
        /// longer matches, then writes each entry's label and power into the row at the same index.
        /// </summary>
        private void popElecs_Opened(object sender, EventArgs e)
        {
            // 添加到Items中
            int count = lstKeyValue.Count;
            if (count != ItemsElecs.Children.Count)
            {
                this.ItemsElecs.Columns = 1;
                this.ItemsElecs.Children.Clear();

                AddControls(count);
            }

            // 设置值
            for (int loop = 0; loop < count; loop++)
            {
                Channel.Channel_Key_Value spower = lstKeyValue[loop];
                DisplayElectricity item = this.ItemsElecs.Children[loop] as DisplayElectricity;

                item.SetMacName(GetMacName(spower.m_nChannelGroupID));
                item.SetPower((float)spower.m_fltValue);
            }
        }

        /// <summary>
        /// 得到列数
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        private int GetColumn(int count)
        {
            // Ceiling of count / 10 with a minimum of 1. Example: 23 gives 3, 10 gives 1, and 0
            // gives 1.
            int value = count / 10;
            if (count % 10 != 0)
            {
                value ++;
            }

            if (value <= 0)
            {
                value = 1;
            }
            return value;
        }

        // 鼠标离开
        private void DisplayElectricity_MouseLeave(object sender, MouseEventArgs e)
        {
            // If the pointer leaves through the bottom edge within the control's width, it is
            // heading into the popup below, so the popup stays open; any other exit closes it.
            Point pp = e.GetPosition(this);
            // x在控件内，y在控件的下边，说明鼠标移动到子控件中
            if (pp.X > 0 && pp.X < this.ActualWidth && pp.Y > this.ActualHeight)
            {
                return;
            }
            popElecs.IsOpen = false;
        }

        /// <summary>
        /// 鼠标从popelecs离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemsElecs_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the row area always closes the popup.
            if (popElecs.IsOpen)
            {
                popElecs.IsOpen = false;
            }
        }

        private Channel.Channel_Key_Value CreateKeyValue(float power, int groupId)
        {
            Channel.Channel_Key_Value key = new Channel.Channel_Key_Value();
            key.m_fltValue = power;
            key.m_nChannelGroupID = groupId;
            return key;
        }

        /// <summary>
        /// Snapshot shared by the click handler and popElecs_Opened; it is replaced on every click.
        /// </summary>
        private List<Channel.Channel_Key_Value> lstKeyValue = new List<Channel.Channel_Key_Value>();

        /// <summary>
        /// Synthesized ids get their own texts and the invalid id gives an empty string. Any other
        /// id is shown 1-based with MACSTR appended, so group 0 gives "1" plus MACSTR and group 4
        /// gives "5" plus MACSTR.
        /// </summary>
        private string GetMacName(int m_nChannelGroupID)
        {
            if (m_nChannelGroupID == OuterElectricityChannelGroupID)
            {
                return ObdeVio.MultiLanguage.GetText(1817);
            }
            else if(m_nChannelGroupID == BackUpElectricityChannelGroupID)
            {
                return ObdeVio.MultiLanguage.GetText(1818);
            }
            else if (m_nChannelGroupID == APElectricityChannelGroupID)
            {
                return ObdeVio.MultiLanguage.GetText(1819);
            }
            else if (m_nChannelGroupID == InValidChannelGroupId)
            {
                return "";
            }else
            {
                return (m_nChannelGroupID + 1).ToString() + MACSTR;
            }
        }

        #region IDisposable 成员

        /// <summary>
        /// Each timer is stopped, detached and set to null, so repeated calls are harmless, which
        /// SetParam relies on. The popup and its rows are left as they are.
        /// </summary>
        public void Dispose()
        {
            if (m_Request != null)
            {
                m_Request.Stop();
                m_Request.Tick -= new EventHandler(m_Request_Tick);
                m_Request = null;
            }

            if (m_Get != null)
            {
                m_Get.Stop();
                m_Get.Tick -= new EventHandler(m_Get_Tick);
                m_Get = null;
            }

            if (m_StartControl != null)
            {
                m_StartControl.Stop();
                m_StartControl.Tick -= new EventHandler(m_StartControl_Tick);
                m_StartControl = null;
            }
        }

        #endregion
    }
}
