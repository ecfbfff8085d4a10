/*
 * Handles right-clicks and left double-clicks that land on legend rectangles supplied by
 * IDrawInformation. SetChat, SetLineArea and SetDrawInfromation must all be called first, because
 * each handler returns false while any of the three is null. Each handler checks the local legend
 * rectangle first, which uses the line index from SingleLineArea. It then checks the per-channel
 * legend rectangles, which use their list position as the line index. A right-click reads the
 * line's current style through Chat.Query, shows a ColorDialog and, if confirmed, sends three
 * operations through Chat.ReceiveOperateID; a double-click sends operation 108. A true result
 * means the click was consumed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media;
using ViewControl;
namespace Display
{
    /// <summary>
    /// 右菜单命令
    /// </summary>
    public class MenuRespond_Base : IRespond
    {
        /// <summary>
        /// Receives the style query and all operation commands; set through SetChat.
        /// </summary>
        protected Chat m_Chat;
        protected SingleLineArea m_LineArea;
        /// <summary>
        /// Supplies the local and per-channel legend rectangles that both handlers hit-test
        /// against.
        /// </summary>
        protected IDrawInformation m_DrawInformation;

        public MenuRespond_Base()
        {
        }

        public void SetChat(Chat chat)
        {
            m_Chat = chat;
           
        }

        public void SetLineArea(SingleLineArea singlelinearea)
        {
            m_LineArea = singlelinearea;
        }

        public void SetDrawInfromation(IDrawInformation drawinfor)
        {

            m_DrawInformation = drawinfor;
        }



        /// <summary>
        /// 右键按下命令
        /// </summary>
        public override bool RButtonDown(System.Drawing.Point point, IntPtr pWnd)
        {
            // Any missing dependency leaves the click unhandled, so the caller gets false.
            if (m_DrawInformation == null)
            {
                return false;
            }
            if (m_LineArea == null)
            {
                return false;
            }
            if (m_Chat == null)
            {
                return false;
            }

            // A handle that maps to a BaseControl with m_IsRunInWord set is left unhandled; other
            // controls, or a handle with no control, go on to the legend tests.
            Control control = Control.FromHandle(pWnd);
            //控件是演示文档控件
            if(control is BaseControl)
            {
                if((control as BaseControl).m_IsRunInWord)
                {
                    return false;
                }
            }

            Rectangle rc = new Rectangle();
            // The local legend is tested before the channel legends, so where they overlap it
            // wins.
            if (m_DrawInformation.GetLocalLegend(out rc) && rc.Contains(point))
            {
                ColorDialog dialog = new ColorDialog();
                QueryCommand query = new QueryCommand(39);
                query.m_nLineIndex = this.m_LineArea.GetLineIndex();
                m_Chat.Query(query);
                // SetParam is called only when query 39 returns a Color in m_wParam and an int in
                // m_lParam.
                if ((query.m_wParam is System.Drawing.Color) && (query.m_lParam is int))
                {
                    System.Drawing.Color Colors = (System.Drawing.Color)query.m_wParam;
                    // m_lParam packs type and weight as tens and units digits: 23 gives line type
                    // 2 and weight 3.
                    int LineType = (int)query.m_lParam / 10;
                    int LineWeight = (int)query.m_lParam % 10;

                    dialog.SetParam(System.Windows.Media.Color.FromArgb(Colors.A, Colors.R, Colors.G, Colors.B),
                        LineType, LineWeight);
                }

                bool? param = dialog.ShowDialog();
                // A null or false dialog result sends nothing, but the click still counts as
                // handled.
                if (param.HasValue && param.Value)
                {
                    // One Command is reused for operations 159, 162 and 163 in that order,
                    // carrying the colour, the line type, then the weight; m_nLineIndex is set
                    // again before each send.
                    Command operate = new Command(159);
                    operate.m_wParam = System.Drawing.Color.FromArgb(dialog.SelectedColor.A, dialog.SelectedColor.R, dialog.SelectedColor.G, dialog.SelectedColor.B);
                    operate.m_nLineIndex = this.m_LineArea.GetLineIndex();
                    m_Chat.ReceiveOperateID(operate);

                    operate.m_OperateID = 162;
                    operate.m_wParam = dialog.SelectedLineType;
                    operate.m_nLineIndex = this.m_LineArea.GetLineIndex();
                    m_Chat.ReceiveOperateID(operate);

                    operate.m_OperateID = 163;
                    // The weight sent is one above the dialog's selection, so a selected weight of
                    // 3 is sent as 4, while the units digit read from the query goes to SetParam
                    // without this offset.
                    operate.m_wParam = dialog.SelectedLineWeight + 1;
                    operate.m_nLineIndex = this.m_LineArea.GetLineIndex();
                    m_Chat.ReceiveOperateID(operate);
                }
                return true;
            }

            List<Rectangle> list = null;
            // Channel legends are scanned in list order and the first rectangle containing the
            // point decides; its index i is the line index for the query and for all three
            // operations.
            if (m_DrawInformation.GetChInfoLegend(out list))
            {
                int i = 0;
                while (i < list.Count)
                {
                    Rectangle rect = list[i];
                    if (rect.Contains(point))
                    {
                        ColorDialog dialog = new ColorDialog();
                        QueryCommand query = new QueryCommand(39);
                        query.m_nLineIndex = i;
                        m_Chat.Query(query);
                        if ((query.m_wParam is System.Drawing.Color) && (query.m_lParam is int))
                        {
                            System.Drawing.Color Colors = (System.Drawing.Color)query.m_wParam;
                            int LineType = (int)query.m_lParam / 10;
                            int LineWeight = (int)query.m_lParam % 10;

                            dialog.SetParam(System.Windows.Media.Color.FromArgb(Colors.A, Colors.R, Colors.G, Colors.B),
                                LineType, LineWeight);
                        }

                        bool? param = dialog.ShowDialog();
                        if (param.HasValue && param.Value)
                        {
                            Command operate = new Command(159);
                            operate.m_wParam = System.Drawing.Color.FromArgb(dialog.SelectedColor.A, dialog.SelectedColor.R, dialog.SelectedColor.G, dialog.SelectedColor.B);
                            operate.m_nLineIndex = i;
                            m_Chat.ReceiveOperateID(operate);

                            operate.m_OperateID = 162;
                            operate.m_wParam = dialog.SelectedLineType;
                            operate.m_nLineIndex = i;
                            m_Chat.ReceiveOperateID(operate);

                            operate.m_OperateID = 163;
                            operate.m_wParam = dialog.SelectedLineWeight + 1;
                            operate.m_nLineIndex = i;
                            m_Chat.ReceiveOperateID(operate);
                        }
                        return true;
                    }
                    i++;
                }
            }

            // Reached when the point is in no legend, or no legend rectangles are available.
            return false;
        }

        /// <summary>
        /// 左键双击命令
        /// </summary>
        public override bool LButtonDblClk(System.Drawing.Point point, IntPtr pWnd)
        {
            // Same dependency guard as RButtonDown, checked in a different order with the same
            // result.
            if (m_LineArea == null)
            {
                return false;
            }
            if (m_DrawInformation == null)
            {
                return false;
            }
            if (m_Chat == null)
            {
                return false;
            }

            Rectangle rc = new Rectangle();
            if (m_DrawInformation.GetLocalLegend(out rc))
            {
                if (rc.Contains(point))
                {
                    // Operation 108 gets the line index as both its second and third arguments and
                    // 0 as its fourth.
                    Command command = new Command(108, m_LineArea.GetLineIndex(), m_LineArea.GetLineIndex(), 0);
                    this.m_Chat.ReceiveOperateID(command);
                    return true;
                }
            }

            List<Rectangle> list = null;
            // Same first-match scan as RButtonDown, using the list position as the line index.
            if (m_DrawInformation.GetChInfoLegend(out list))
            {
                int i = 0;
                while (i < list.Count)
                {
                    Rectangle rect = list[i];
                    if (rect.Contains(point))
                    {
                        Command command = new Command(108, i, i, 0);
                        m_Chat.ReceiveOperateID(command);
                        return true;
                    }
                    i++;
                }
            }

            // Unhandled when the point misses every legend rectangle.
            return false;
        }
    }

}
