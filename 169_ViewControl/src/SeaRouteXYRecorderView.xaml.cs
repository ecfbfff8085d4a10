/*
 * Edits a sea-route reference track whose parameter object comes from the chat passed to SetChat.
 * Each value edit writes into that object and calls ReLoadParam. ReLoadParam pushes the values
 * back into the controls with handlers detached, rebuilds the reference line's points for the
 * selected type, and updates which panels are visible. Line and circle tracks are computed from
 * angle, length and centre. The defined type copies the points of the first reference line
 * returned by query 113 on the chat.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Display;
using ObdeVio;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// The code casts these values to and from cmbSeaRouteType.SelectedIndex, so their order must
    /// match the order of the combo box items.
    /// </summary>
    public enum REFERENCETYPE
    {
        REFERENCE_LINE,
        REFERENCE_CYCLE,
        REFERENCE_DEFINE,
    }

    public partial class SeaRouteXYRecorderView : UserControl, IParamControl
    {
        private SeaRouteXYRecorderChat       chat;
        private SeaRouteXYRecorderParam      m_SeaRouteXYRecorderParam;

        /// <summary>
        /// A single query object is reused for every query 113; its result is read back from
        /// m_wParam.
        /// </summary>
        private QueryCommand                   qCmd = new QueryCommand(2);

        #region 视图接口

        public SeaRouteXYRecorderView()
        {
            InitializeComponent();
            // Handlers are attached once here; after that, InitUI only detaches and reattaches
            // them around its own control updates.
            AddEvent();
        }

        public void AddChildControl(UserControl control)
        {
        }

        public void DisposeControl()
        {
            // Detaches the handlers so this control stops writing into the parameter object.
            DelEvent();
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void ResetParam()
        {
            ReLoadParam();
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat as SeaRouteXYRecorderChat;

            // The event handlers write edits into the object returned here, so SetChat must run
            // before any edit has an effect.
            m_SeaRouteXYRecorderParam = this.chat.GetSeaRouteXYRecorderParam();

            ReLoadParam();
        }

        public void SetViewSync(bool bSync)
        {
        }

        #endregion 视图接口

        #region 界面初始化及处理事件

        private void InitUI()
        {
            // Setting the controls below would raise their change events, and each handler calls
            // ReLoadParam, which calls InitUI again; detaching first prevents that loop.
            DelEvent();

            cmbSeaRouteType.SelectedIndex = (int)m_SeaRouteXYRecorderParam.m_ReferenceType;
            tbBaseAngle.Value             = m_SeaRouteXYRecorderParam.m_BaseAngle;
            tbLength.Value                = m_SeaRouteXYRecorderParam.m_Length;
            tbCentrePointX.Value          = m_SeaRouteXYRecorderParam.m_CentrePointX;
            tbCentrePointY.Value          = m_SeaRouteXYRecorderParam.m_CentrePointY;
            
            AddEvent();
        }

        private void AddEvent()
        {
            // 航线类型
            cmbSeaRouteType.SelectionChanged    += new System.Windows.Controls.SelectionChangedEventHandler(cmbSeaRouteType_SelectionChanged);
            // 基准角度
            tbBaseAngle.ValueChanged            += new RoutedEventHandler(tbBaseAngle_ValueChanged);
            // 长度
            tbLength.ValueChanged               += new RoutedEventHandler(tbLength_ValueChanged);
            // 中心点
            tbCentrePointX.ValueChanged         += new RoutedEventHandler(tbCentrePointX_ValueChanged);
            tbCentrePointY.ValueChanged         += new RoutedEventHandler(tbCentrePointY_ValueChanged);
            // 参考线
            btnRefLineSetup.Click               += new RoutedEventHandler(btnRefLineSetup_Click);
        }

        private void DelEvent()
        {
            // 航线类型
            cmbSeaRouteType.SelectionChanged    -= new System.Windows.Controls.SelectionChangedEventHandler(cmbSeaRouteType_SelectionChanged);
            // 基准角度
            tbBaseAngle.ValueChanged            -= new RoutedEventHandler(tbBaseAngle_ValueChanged);
            // 长度
            tbLength.ValueChanged               -= new RoutedEventHandler(tbLength_ValueChanged);
            // 中心点
            tbCentrePointX.ValueChanged         -= new RoutedEventHandler(tbCentrePointX_ValueChanged);
            tbCentrePointY.ValueChanged         -= new RoutedEventHandler(tbCentrePointY_ValueChanged);
            // 参考线
            btnRefLineSetup.Click               -= new RoutedEventHandler(btnRefLineSetup_Click);
        }

        // 参考线
        private void btnRefLineSetup_Click(object sender, RoutedEventArgs e)
        {
            if (chat == null)
                return;

            List<ReferenceLine> refLines = new List<ReferenceLine>();
            // If the query fails, the dialog opens with an empty list.
            if (ExtFun.QueryCmd(chat, qCmd, 113, null, null))
            {
                refLines = qCmd.m_wParam as List<ReferenceLine>;
            }

            RefLineWindow refLineUI = new RefLineWindow();
            refLineUI.SetParam(refLines, true);
            refLineUI.Owner = Application.Current.MainWindow;
            refLineUI.ShowDialog();
            // DialogResult is a nullable bool, so a closed or cancelled dialog (false or null)
            // skips sending.
            if (refLineUI.DialogResult == true)
            {
                // The edited lines are sent with command 576 only when the dialog was confirmed.
                refLines = refLineUI.GetRefLines();
                // 通知reflinechat
                ExtFun.SendCmd(chat, 576, refLines, null);
            }
            refLineUI.Dispose();

            // Rebuilds the points so the defined type picks up the lines just edited.
            ReLoadParam();
        }

        // 中心点
        private void tbCentrePointY_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_SeaRouteXYRecorderParam.m_CentrePointY = tbCentrePointY.Value;

            ReLoadParam();
        }

        // 中心点
        private void tbCentrePointX_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_SeaRouteXYRecorderParam.m_CentrePointX = tbCentrePointX.Value;

            ReLoadParam();
        }

        // 长度
        private void tbLength_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_SeaRouteXYRecorderParam.m_Length = tbLength.Value;

            ReLoadParam();
        }

        // 航线类型
        private void cmbSeaRouteType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A SelectedIndex of -1 becomes a value outside the named members, which ReLoadParam
            // and SetVisible both treat like REFERENCE_DEFINE.
            m_SeaRouteXYRecorderParam.m_ReferenceType = (REFERENCETYPE)cmbSeaRouteType.SelectedIndex;
            
            m_SeaRouteXYRecorderParam.Init();

            ReLoadParam();

            // Of all the handlers, only a type change asks the chat to refresh.
            chat.Refresh();
        }

        // 基准角度
        private void tbBaseAngle_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_SeaRouteXYRecorderParam.m_BaseAngle = tbBaseAngle.Value;

            ReLoadParam();
        }

        #endregion 界面初始化及处理事件

        #region 可见

        /// <summary>
        /// Sets the defaults first (no reference-line panel, length panel shown with the first
        /// caption), then each branch overrides only what differs for its type.
        /// </summary>
        private void SetVisible()
        {
            spRefLine.Visibility = Visibility.Collapsed;
            cbLength.Text = MultiLanguage.GetText(53077);
            spLength.Visibility = Visibility.Visible;

            if (cmbSeaRouteType.SelectedIndex == (int)REFERENCETYPE.REFERENCE_LINE)
            {
                spCentrePoint.Visibility = Visibility.Collapsed;
            }
            else if (cmbSeaRouteType.SelectedIndex == (int)REFERENCETYPE.REFERENCE_CYCLE)
            {
                spCentrePoint.Visibility = Visibility.Visible;
                cbLength.Text = MultiLanguage.GetText(53079);
            }
            else
            {
                spCentrePoint.Visibility = Visibility.Collapsed;
                spRefLine.Visibility = Visibility.Visible;
                spLength.Visibility = Visibility.Collapsed;
            }
        }

        #endregion 可见

        #region 类接口

        private void ReLoadParam()
        {
            if (chat == null)
            {
                return;
            }

            // Controls are refreshed from the parameter object before the points are rebuilt.
            InitUI();

            // 设置默认参考轨迹线
            m_SeaRouteXYRecorderParam.m_ReferenceLine.Points.Clear();

            // 直线
            if (m_SeaRouteXYRecorderParam.m_ReferenceType == REFERENCETYPE.REFERENCE_LINE)
            {
                // 起点
                var OriPoint = new DbPOS();
                // The line always starts at the origin.
                OriPoint.x = 0;
                OriPoint.y = 0;
                m_SeaRouteXYRecorderParam.m_ReferenceLine.Points.Add(OriPoint);

                // 终点
                var otherPoint = new DbPOS();
                // The angle is in degrees, measured from the +y axis toward +x. For example,
                // length 100 at angle 90 gives (100, 0), and at angle 0 gives (0, 100).
                otherPoint.x    = m_SeaRouteXYRecorderParam.m_Length * Math.Sin(m_SeaRouteXYRecorderParam.m_BaseAngle / 180 * Math.PI);
                otherPoint.y    = m_SeaRouteXYRecorderParam.m_Length * Math.Cos(m_SeaRouteXYRecorderParam.m_BaseAngle / 180 * Math.PI);
                m_SeaRouteXYRecorderParam.m_ReferenceLine.Points.Add(otherPoint);
            }
            // 圆
            else if (m_SeaRouteXYRecorderParam.m_ReferenceType == REFERENCETYPE.REFERENCE_CYCLE)
            {
                // 中心点
                var centrePoint = new DbPOS();
                // The first point is the centre taken from the parameters.
                centrePoint.x = m_SeaRouteXYRecorderParam.m_CentrePointX;
                centrePoint.y = m_SeaRouteXYRecorderParam.m_CentrePointY;
                m_SeaRouteXYRecorderParam.m_ReferenceLine.Points.Add(centrePoint);

                // 半径
                var pos = new DbPOS();

                // The second point is offset by -Length in x and +Length in y from the centre. For
                // example, centre (10, 20) with length 5 gives (5, 25).
                pos.x = centrePoint.x - m_SeaRouteXYRecorderParam.m_Length;
                pos.y = centrePoint.y + m_SeaRouteXYRecorderParam.m_Length;
                m_SeaRouteXYRecorderParam.m_ReferenceLine.Points.Add(pos);
            }
            else
            {
                List<ReferenceLine> refLines = null;
                // Only the first returned reference line is copied. A failed query, null or empty
                // list leaves the point list empty after the Clear above.
                if (ExtFun.QueryCmd(chat, qCmd, 113, null, null))
                {
                    refLines = qCmd.m_wParam as List<ReferenceLine>;
                }

                if (refLines != null && refLines.Count > 0)
                {
                    for (int i = 0; i < refLines[0].Points.Count; ++i)
                    {
                        m_SeaRouteXYRecorderParam.m_ReferenceLine.Points.Add(refLines[0].Points[i]);
                    }
                }
            }

            // Runs last because it reads the combo box index that InitUI has just set.
            SetVisible();
        }

        #endregion 类接口
    }
 }
