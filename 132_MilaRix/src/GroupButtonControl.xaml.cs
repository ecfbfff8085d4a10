/*
 * Shows a row of shortcut buttons in left_panel and a popup grid holding every button listed for
 * one module and node type in an XML menu file, and keeps the row in step with that file's hidden
 * attributes. After construction, init must run once: it reads the XML through the factory
 * delegate, sizes every popup cell to the widest label, fills the row and the grid, then places
 * the popup. Dragging a popup button onto left_panel adds it to the row, and dragging a row button
 * onto alert_tip removes it; with allowDrop off, a click swaps the button into the row instead.
 * m_DefaultButtons is kept at the same indexes as left_panel's children, and every change is saved
 * back to the file at once. One timer drives the alert tip's auto-dismiss and the wait for its
 * fade-out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ObdeVio;
using Algorithm;
using System.Globalization;

namespace MilaRix
{
    public partial class GroupButtonControl : UserControl
    {
        #region property

        /// <summary>
        /// Fewest shortcut buttons the row may keep; a removal that would go below this is refused
        /// with a tip.
        /// </summary>
        private const int  DEFAULT_MIN_NUM     = 1;
        /// <summary>
        /// Height of each popup cell, also returned as the width for an empty label.
        /// </summary>
        private const int INNER_CELL_HEIGHT    = 50;
        private const string XML_CONTROLS      = "Controls";
        private const string XML_CONTROL       = "Control";
        private const string XML_ID = "id";
        private const string XML_HIDDEN        = "hidden";
        private const int ANIMATION_DURATION   = 260;

        /// <summary>
        /// Width shared by every popup cell so columns line up; set in init from the widest label
        /// once the XML has been read.
        /// </summary>
        private double INNER_CELL_WIDTH;

        /// <summary>
        /// Reassigned by every Utility.GetXmlNode call; AmendNodeAttributes saves it and then sets
        /// it to null.
        /// </summary>
        private XmlDocument m_Doc;

        /// <summary>
        /// Every button built from the XML whatever its hidden value, in file order; these fill the
        /// popup grid.
        /// </summary>
        private List<MenuButton_DragDrop> m_Buttons = new List<MenuButton_DragDrop>();
        /// <summary>
        /// Row buttons (hidden = 0). Index i here must match child i of left_panel, because
        /// removals use the same index on both.
        /// </summary>
        private List<MenuButton_DragDrop> m_DefaultButtons = new List<MenuButton_DragDrop>();
        /// <summary>
        /// Label of each popup button, used only to measure cell width.
        /// </summary>
        private List<string> m_ButtonNames = new List<string>();
        private string m_ChartMenuPath;

        /// <summary>
        /// True: buttons start a drag when moved with the left button held. False: clicking a
        /// button runs ChangeMenuButton to swap it into the row.
        /// </summary>
        public bool allowDrop = true;
        /// <summary>
        /// Buttons per popup row, and also the most buttons the row accepts by drop.
        /// </summary>
        public int COLUMN_NUM = 5;

        /// <summary>
        /// Set when a drag starts and cleared on drop; a later left-panel mouse move with the
        /// button up uses it to decide whether the tip still needs closing.
        /// </summary>
        private bool m_bDrag;

        /// <summary>
        /// Single timer shared by the tip handlers. StopTimer stops, disposes and nulls it, so it
        /// must be non-null when StopTimer runs.
        /// </summary>
        private System.Windows.Forms.Timer m_Timer;
        /// <summary>
        /// Factory that builds a control for a command id and node type; only results that are
        /// MenuButton_DragDrop are used.
        /// </summary>
        public delegate Control CreateChartDelegate(string chartCmd,string nodeType);
        public delegate string GetPlugInfoNameDelegate(string cmd,string nodeType);
        public delegate void MenuButtonDragDropClickDelegate(object sender, MouseButtonEventArgs e);
        /// <summary>
        /// Name of the XML element under the root that selects this module; must be set before
        /// init.
        /// </summary>
        public string m_ModuleName;
        /// <summary>
        /// Element under the module element that holds the Control entries; also passed to the
        /// factory.
        /// </summary>
        public string m_NodeType = "Chart";
        private CreateChartDelegate m_Func;
        private GetPlugInfoNameDelegate m_GetNameFunc;
        private MenuButtonDragDropClickDelegate m_MenuButtonDragDropClick; 
      
        #endregion
        /// <summary>
        /// Only stores the path and callbacks and makes the row and the tip into drop targets; the
        /// file is not read until init.
        /// </summary>
        public GroupButtonControl(string menuChartPath, CreateChartDelegate func,GetPlugInfoNameDelegate getNameFunc,MenuButtonDragDropClickDelegate menuButtonDragDropClick)
        {
            this.InitializeComponent();

            m_Func = func;
            m_GetNameFunc = getNameFunc;
            m_ChartMenuPath = menuChartPath;
            m_MenuButtonDragDropClick = menuButtonDragDropClick;

            SetDragDropEvent(left_panel);
            SetDragDropEvent(alert_tip);
            
        }


        /// <summary>
        /// Order matters: names must be loaded before the width is measured, the width must exist
        /// before cells are built, and the popup offset uses both the width and the button count.
        /// </summary>
        public void init()
        {
            loadChartMenuXml();
            INNER_CELL_WIDTH = MaxCellWidth();

            LayOutDefault();

            LayOutRowAndColumn();

            SetPopUpPlace();

        }
        /// <summary>
        /// Any pending timer is stopped first, so an earlier auto-close cannot hide this new tip.
        /// The tip fades in over 260 ms and, when asked, closes itself after 2000 ms.
        /// </summary>
        private void ShowTips(string content,bool bAutoDismiss)
        {
            if (m_Timer != null)
            {
                StopTimer();
            }
            alert_tip.Visibility = Visibility.Visible;
            tip_text.Text = content;
            AddFadeAnimation(0, 1,null, 260);
            if (bAutoDismiss)
            {
                StartTimer(2000, CloseTips);
            }
        }

        /// <summary>
        /// Stops the tick that called it, then fades out over 260 ms; AddFadeAnimation starts a new
        /// timer that runs SetAlertTipHidden when the fade ends.
        /// </summary>
        private void CloseTips(object sender, EventArgs e)
        {
            StopTimer();
            AddFadeAnimation(1, 0, SetAlertTipHidden, 260);
        }

        /// <summary>
        /// Hidden keeps the tip's layout space so that it stays in place for the next drop.
        /// </summary>
        private void SetAlertTipHidden(object sender, EventArgs e)
        {
            alert_tip.Visibility = Visibility.Hidden;
            StopTimer();
        }

        /// <summary>
        /// Animates the tip's opacity. The end handler is not attached to the animation; a timer of
        /// the same duration runs it instead.
        /// </summary>
        private void AddFadeAnimation(int from, int to,EventHandler eventHandler, int duration)
        {
            DoubleAnimation da = new DoubleAnimation();
            
            da.From = from;
            da.To = to;
            da.Duration = new Duration(TimeSpan.FromMilliseconds(duration));

            alert_tip.BeginAnimation(StackPanel.OpacityProperty, da);
            if (eventHandler != null)
            {
                StartTimer(duration, eventHandler);
            }
        }

        /// <summary>
        /// A Forms timer keeps ticking until stopped; each handler passed in here calls StopTimer,
        /// so it fires once.
        /// </summary>
        private void StartTimer(int milliSecond,EventHandler eventHandler)
        {
            m_Timer = new System.Windows.Forms.Timer();
            m_Timer.Interval = milliSecond;
            m_Timer.Tick += eventHandler;
            m_Timer.Start();
        }

        private void StopTimer()
        {
            m_Timer.Stop();
            m_Timer.Dispose();
            m_Timer = null;
        }

        /// <summary>
        /// Widest measured label; for example, widths 80 and 120 give 120. With no labels (file
        /// missing or empty) it returns 0.
        /// </summary>
        private double MaxCellWidth()
        {
            double max = 0;
            foreach (string name in m_ButtonNames)
            {
                double width = GetStringWidth(name);
                if (width > max)
                {
                    max = width;
                }
            }

            return max;
        }

        /// <summary>
        /// Returns false without filling any list when the file is missing, so init then lays out
        /// an empty row and an empty popup. A missing module or node element makes the chained
        /// SelectSingleNode calls throw, and a non-numeric hidden value makes int.Parse throw.
        /// </summary>
        private bool loadChartMenuXml()
        {
            //判断有没有存放默认chart菜单选项控件的xml,没有返回false
            if (!File.Exists(m_ChartMenuPath))
            {
                return false;
            }

            XmlNode rootNode = Utility.GetXmlNode(m_ChartMenuPath, "JalneTec", out m_Doc);
            // The path runs root "JalneTec", then m_ModuleName, then m_NodeType, then each Control
            // element. Each element needs id and hidden attributes.
            XmlNodeList menuButtonNodeList = rootNode.SelectSingleNode(m_ModuleName).SelectSingleNode(m_NodeType).SelectNodes(XML_CONTROL);

            foreach (XmlNode node in menuButtonNodeList)
            {
                DHControlInfo menuButtonKeyValue = new DHControlInfo();

                //得到当前菜单id的key
                XmlNode chartMenuCmdId = node.Attributes.GetNamedItem(XML_ID);
                XmlNode hiddenNode = node.Attributes.GetNamedItem(XML_HIDDEN);

                // Results that are not MenuButton_DragDrop are skipped entirely, so they appear in
                // neither the popup nor the row.
                MenuButton_DragDrop button = m_Func(chartMenuCmdId.InnerText, m_NodeType) as MenuButton_DragDrop;
                if (button != null)
                {
                    // A visible entry gets a second instance from the factory because a WPF
                    // element can have only one parent, and the same id must appear both in the
                    // row and in the popup.
                    if (int.Parse(hiddenNode.InnerText) == 0)
                    {
                        MenuButton_DragDrop defaultButton = m_Func(chartMenuCmdId.InnerText, m_NodeType) as MenuButton_DragDrop;

                        m_DefaultButtons.Add(defaultButton);
                    }
                    m_Buttons.Add(button);
                    m_ButtonNames.Add(button.Content);
                }
            }
            return true;
        }

        /// <summary>
        /// Adds the row buttons in file order, which sets up the index match between
        /// m_DefaultButtons and left_panel.
        /// </summary>
        private void LayOutDefault()
        {
       
                foreach (MenuButton_DragDrop button in m_DefaultButtons)
                {
                    button.MouseUp += new MouseButtonEventHandler(menuBtn_DragDrop_MouseUp);

                    if (allowDrop)
                    {
                        button.PreviewMouseMove += new MouseEventHandler(menuBtn_DragDrop_on_LeftPanel_PreviewMouseMove);
                    }
                    if (button != null)
                    {
                        left_panel.Children.Add(button);
                    }
                }
         
        }

        private void LayOutRowAndColumn()
        {
            // Ceiling division: 12 buttons in 5 columns gives 12 / 5 + 1 = 3 rows, and 10 buttons
            // give exactly 2.
            int rows = m_Buttons.Count % COLUMN_NUM == 0 ? m_Buttons.Count / COLUMN_NUM : m_Buttons.Count / COLUMN_NUM + 1;
            for (int i = 0; i < rows; ++i )
            {
                StackPanel holder = new StackPanel();
                holder.Margin = new Thickness(0, 0, 0, 10);
                holder.Orientation = Orientation.Horizontal;
                
                for (int j = 0; j < COLUMN_NUM; ++j)
                {
                    // Ends the last, partly filled row: with 12 buttons, row 2 takes indexes 10
                    // and 11, and j = 2 gives 12 > 11, so the loop breaks.
                    if (i * COLUMN_NUM + j  > m_Buttons.Count - 1)
                    {
                        break;
                    }
                    StackPanel sp = new StackPanel();
                    sp.Orientation = Orientation.Vertical;
                    sp.Width = INNER_CELL_WIDTH;
                    sp.Height = INNER_CELL_HEIGHT;
                    MenuButton_DragDrop button = m_Buttons[i * COLUMN_NUM + j];
                    button.MouseUp += new MouseButtonEventHandler(menuBtn_DragDrop_MouseUp);
                    if (allowDrop)
                    {
                        button.PreviewMouseMove += new MouseEventHandler(menuBtn_DragDrop_On_Popup_PreviewMouseMove);
                    }
                    button.HorizontalAlignment = HorizontalAlignment.Center;
                    button.VerticalAlignment = VerticalAlignment.Center;
                    sp.Children.Add(button);
                    
                    holder.Children.Add(sp);
                }
                childPanel.Children.Add(holder);
                        
            }
        }

        /// <summary>
        /// Toggles the popup open or closed.
        /// </summary>
        private void btn_RightClick(object sender, RoutedEventArgs e)
        {          
            popMenu.IsOpen = !popMenu.IsOpen;
        }


        /// <summary>
        /// Measures the label in bold at the control's font size, then adds 20 for side padding and
        /// 10 for shadow. For example, text 60 wide gives 90; an empty label gives 50.
        /// </summary>
        private double GetStringWidth(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return INNER_CELL_HEIGHT;
            }
            Typeface face = new Typeface(this.FontFamily, FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
            FormattedText temp = new FormattedText(str, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, face, this.FontSize, Brushes.Black);            
            double totalWidth = temp.Width + 20; // 两边padding
            totalWidth += 10;    // 增加阴影
            return totalWidth;
        }

        /// <summary>
        /// Moves the popup left by the width of its widest row, less 20. With a cell width of 90, 3
        /// buttons give -250; 8 buttons are capped at 5 columns, giving -430.
        /// </summary>
        private void SetPopUpPlace()
        {
            if (m_Buttons.Count < COLUMN_NUM)
            {
                popMenu.HorizontalOffset = -INNER_CELL_WIDTH * m_Buttons.Count + 20;
            }
            else
            {
                popMenu.HorizontalOffset = -INNER_CELL_WIDTH * COLUMN_NUM + 20;
            }
            
        }

       


        /// <summary>
        /// Rereads the file on every call, so it always edits the current file contents. Every
        /// Control whose id matches gets hidden set to "1" or "0". The whole file is saved even if
        /// no id matches, and the method always returns true.
        /// </summary>
        private bool AmendNodeAttributes(string nodeId,bool isHidden)
        {
         
            XmlNode rootNode = Utility.GetXmlNode(m_ChartMenuPath, "JalneTec", out m_Doc);
            XmlNodeList menuButtonNodeList = rootNode.SelectSingleNode(m_ModuleName).SelectSingleNode(m_NodeType).SelectNodes(XML_CONTROL);
            
            foreach (XmlNode node in menuButtonNodeList)
            {
                DHControlInfo menuButtonKeyValue = new DHControlInfo();

                //得到当前菜单id的key
                XmlNode chartMenuCmdId = node.Attributes.GetNamedItem(XML_ID);
                XmlNode hiddenNode = node.Attributes.GetNamedItem(XML_HIDDEN);
               
                if (chartMenuCmdId.InnerText.Equals(nodeId))
                {
                    hiddenNode.InnerText = isHidden ? "1" : "0";
                }

            }

            m_Doc.Save(m_ChartMenuPath);
            m_Doc = null;
            return true;
        }

        /// <summary>
        /// This swaps the oldest shortcut, at index 0, for nodeId. The row keeps the same count,
        /// and both changes are written to the file. A nodeId already in the row changes nothing.
        /// </summary>
        private void ChangeMenuButton(string nodeId)
        {
            foreach (MenuButton_DragDrop button in m_DefaultButtons)
            {
                if (button.MenuButtonId == nodeId)
                {
                    return;
                }
            }
            // Takes out the first child of the row, relying on its matching m_DefaultButtons[0].
            // An empty row makes both RemoveAt(0) calls throw.
            left_panel.Children.RemoveAt(0);

            AmendNodeAttributes(m_DefaultButtons[0].MenuButtonId, true);
            m_DefaultButtons.RemoveAt(0);

            MenuButton_DragDrop defaultButton = m_Func(nodeId, m_NodeType) as MenuButton_DragDrop;
            defaultButton.MenuButtonType = m_NodeType;
            defaultButton.MenuButtonId = nodeId;
            // This method is only reached from a click made while allowDrop is false, so the new
            // button gets the click handler and can later be swapped out the same way.
            if (!allowDrop)
            {
                defaultButton.MouseUp += new MouseButtonEventHandler(menuBtn_DragDrop_MouseUp);
            }
            left_panel.Children.Add(defaultButton);

            AmendNodeAttributes(nodeId, false);
            m_DefaultButtons.Add(defaultButton);
        }

        /// <summary>
        /// Both the row and the alert tip accept drops; element_Drop tells them apart by sender.
        /// </summary>
        private void SetDragDropEvent(UIElement ele)
        {
            ele.AllowDrop = true;
            ele.Drop += new DragEventHandler(element_Drop);
            ele.DragOver += new DragEventHandler(element_DragOver);
            ele.PreviewDrop += new DragEventHandler(element_PreviewDrop);
        }

        private void element_Drop(object sender, DragEventArgs e)
        {
            UIElement ele = sender as UIElement;
            if (ele == left_panel)
            {
                m_bDrag = false;
           
                    // The payload is the MenuButtonId string given to DoDragDrop.
                    string buttonUid = e.Data.GetData(typeof(String)) as String;
                    foreach (MenuButton_DragDrop button in m_DefaultButtons)
                    {
                        if (button.MenuButtonId == buttonUid)
                        {
                            ShowTips(MultiLanguage.GetText(52901), true);
                            return;
                        }
                    }
                    // The row is full once it holds COLUMN_NUM buttons; with 5, a sixth drop is
                    // refused, and 5 is filled into the tip text.
                    if (m_DefaultButtons.Count == COLUMN_NUM)
                    {
                        ShowTips(string.Format(MultiLanguage.GetText(52903), COLUMN_NUM), true);
                        return;
                    }
                    // A new instance is built instead of moving the dragged popup button, so that
                    // the popup keeps its own copy.
                    MenuButton_DragDrop button2 = m_Func(buttonUid, m_NodeType) as MenuButton_DragDrop;
                    button2.MouseUp += new MouseButtonEventHandler(menuBtn_DragDrop_MouseUp);
                    if (allowDrop)
                    {
                        button2.PreviewMouseMove += new MouseEventHandler(menuBtn_DragDrop_on_LeftPanel_PreviewMouseMove);
                    }
                    left_panel.Children.Add(button2);
                    m_DefaultButtons.Add(button2);
                    AmendNodeAttributes(buttonUid,false);
                    popMenu.IsOpen = false;
                
                
                
            }
            else if (ele == alert_tip)
            {
                m_bDrag = false;            
                   
                    // With DEFAULT_MIN_NUM at 1, the last row button cannot be removed.
                    if (m_DefaultButtons.Count == DEFAULT_MIN_NUM)
                    {
                        ShowTips(string.Format(MultiLanguage.GetText(52904), DEFAULT_MIN_NUM), true);
                        return;
                    }

                    string buttonUid = e.Data.GetData(typeof(String)) as String;
                    int idx = 0;
                    for (; idx < m_DefaultButtons.Count; ++idx )
                    {
                        if (m_DefaultButtons[idx].MenuButtonId == buttonUid)
                        {
                            break;
                        }
                    }
                    // An id that is not in the row, such as one dragged from the popup, changes
                    // nothing.
                    if (idx == m_DefaultButtons.Count)
                    {
                        return;
                    }
                    // The same index is removed from the panel and from the list, which keeps the
                    // two matched.
                    left_panel.Children.RemoveAt(idx);
                    m_DefaultButtons.RemoveAt(idx);
                    AmendNodeAttributes(buttonUid, true);
                    // m_bDrag was cleared above, so the left-panel release path will not close the
                    // drag tip; this one-millisecond timer closes it instead.
                    StartTimer(1, CloseTips);               
                
            }         
        }

        /// <summary>
        /// In click mode the clicked button is swapped into the row first. In both modes the
        /// caller's click callback then runs and the popup closes.
        /// </summary>
        private void menuBtn_DragDrop_MouseUp(object sender,MouseButtonEventArgs e)
        {
            if (!allowDrop)
            {
                MenuButton_DragDrop button = sender as MenuButton_DragDrop;
                ChangeMenuButton(button.MenuButtonId);
            }
            m_MenuButtonDragDropClick(sender, e);
            popMenu.IsOpen = false;

        }

        private void element_DragOver(object sender, DragEventArgs e)
        {
        }

        private void element_PreviewDrop(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// DoDragDrop blocks until the drop ends and carries only the button id; the left button is
        /// checked again afterwards.
        /// </summary>
        private void menuBtn_DragDrop_On_Popup_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                MenuButton_DragDrop button = sender as MenuButton_DragDrop;
                m_bDrag = true;
                DragDrop.DoDragDrop(button, button.MenuButtonId, DragDropEffects.Move);
            }
            if (e.LeftButton == MouseButtonState.Released)
            {
                m_bDrag = false;
            }
        }

        /// <summary>
        /// Shows the drop-here tip with no auto-dismiss and turns off drops on the row, so a row
        /// button dropped back onto the row does nothing. A later move with the button up closes
        /// the tip if a drag was still marked, and turns row drops back on.
        /// </summary>
        private void menuBtn_DragDrop_on_LeftPanel_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                ShowTips(MultiLanguage.GetText(52902), false);
                left_panel.AllowDrop = false;
                MenuButton_DragDrop button = sender as MenuButton_DragDrop;
                m_bDrag = true;
                DragDrop.DoDragDrop(button, button.MenuButtonId, DragDropEffects.Move);
            }
            if (e.LeftButton == MouseButtonState.Released)
            {
                if (m_bDrag)
                {
                    StartTimer(1, CloseTips);
                }
                m_bDrag = false;
                left_panel.AllowDrop = true;
            }
        }
        
    }
}
