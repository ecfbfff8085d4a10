/*
 * A WinForms panel that pairs a chart preview (dataCommonPreview1) with an MSFlexGrid table. For
 * every online channel, the table holds up to five readings under each of three working
 * conditions. The shared m_AirParam holds the selected condition (m_nWorkType), the selected
 * reading (m_nLabIndex) and the judge value. PrepareSample and EndSample bracket an acquisition
 * and move that selection forward. The 取数 button runs CalDetectData, which reads the samples
 * between the chart's two cursors and stores half their peak-to-peak span in the selected cell.
 * Signal events keep the channel list current, the parameters load and save under the XML key
 * "AirconditionParam", and btnOutPut writes the table to an Excel sheet.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Display;
using Algorithm;
using ObdeVio;
using System.Diagnostics;
using FenbeVel;
using Common;
using System.Xml;
using System.Drawing;
using System.Runtime.CompilerServices;
using AnalysisInterface;

namespace ViewControl
{
    /// <summary>
    /// 风压气密 窗控件
    /// </summary>
    public class DetectControl : BaseControl
    {
        #region 变量
        /// <summary>
        /// 平均值所在类下表
        /// </summary>
        const int COLUMN_INDEX_AVERAGE = 9;
        /// <summary>
        /// 最大值所在列下标
        /// </summary>
        const int COLUMN_INDEX_MAX = 10;
        /// <summary>
        /// 判断所在类下标
        /// </summary>
        const int COLUMN_INDEX_JUDGE = 11;
        /// <summary>
        /// 风压气密参数
        /// </summary>
        AirconditionParam m_AirParam;
        /// <summary>
        /// 检测通道集
        /// </summary>
        List<ChnData> m_lstChnData;
        /// <summary>
        /// 当前是否采样
        /// </summary>
        bool m_bSample = false;
        /// <summary>
        /// 是否是用户主动更改
        /// </summary>
        bool m_bUserChange = false;
        /// <summary>
        /// 查到的实时信号
        /// </summary>
        List<Signal> m_lstRealSignal;
        /// <summary>
        /// 是否加载完成
        /// </summary>
        bool isLoad;
        /// <summary>
        /// 工况名称
        /// </summary>
        string[] status;
        /// <summary>
        /// 检测次数名称
        /// </summary>
        string[] times;
        #endregion
        #region 界面控件定义
        /// <summary>
        /// 实验次数标签
        /// </summary>
        Label label1;
        /// <summary>
        /// 实验次数
        /// </summary>
        TextBox txtExperiCount;
        /// <summary>
        /// 判定标签
        /// </summary>
        Label label2;
        /// <summary>
        /// 判定内容
        /// </summary>
        TextBox txtPanDing;
        /// <summary>
        /// 工况标签
        /// </summary>
        Label label3;
        /// <summary>
        /// 检测次数标签
        /// </summary>
        Label label4;

        /// <summary>
        /// 取数按钮
        /// </summary>
        Button btnQuShu;
        /// <summary>
        /// 清零按钮
        /// </summary>
        Button btnZero;
        /// <summary>
        /// 输出按钮
        /// </summary>
        Button btnOutPut;
        /// <summary>
        /// 工况下拉框
        /// </summary>
        ComboBox comboGongKuang;
        /// <summary>
        /// 主分割窗
        /// </summary>
        SplitContainer splitContainer1;
        /// <summary>
        /// 数据窗
        /// </summary>
        CommonControl dataCommonPreview1 ;
        /// <summary>
        /// 数据
        /// </summary>
        AxMSFlexGridLib.AxMSFlexGrid axMSFlexGrid1 ;
        /// <summary>
        /// 下面的显示
        /// </summary>
        Panel panel1 ;
        /// <summary>
        /// 上面的显示
        /// </summary>
        Panel topPanel ;
        /// <summary>
        /// 实验窗次数
        /// </summary>
        ComboBox comboBoxCount ;
        /// <summary>
        /// 设备信息
        /// </summary>
        Button btnMacInfo ;
        /// <summary>
        /// 重取按钮
        /// </summary>
        Button btnReset;
        #endregion
        /// <summary>
        ///  初始化界面框
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetectControl));
            this.topPanel = new System.Windows.Forms.Panel();
            this.btnOutPut = new System.Windows.Forms.Button();
            this.btnZero = new System.Windows.Forms.Button();
            this.btnQuShu = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.comboGongKuang = new System.Windows.Forms.ComboBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dataCommonPreview1 = new ViewControl.CommonControl();
            this.axMSFlexGrid1 = new AxMSFlexGridLib.AxMSFlexGrid();
            this.comboBoxCount = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtPanDing = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtExperiCount = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnMacInfo = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axMSFlexGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.topPanel.Controls.Add(this.btnReset);
            this.topPanel.Controls.Add(this.btnMacInfo);
            this.topPanel.Controls.Add(this.label1);
            this.topPanel.Controls.Add(this.comboBoxCount);
            this.topPanel.Controls.Add(this.comboGongKuang);
            this.topPanel.Controls.Add(this.btnOutPut);
            this.topPanel.Controls.Add(this.btnZero);
            this.topPanel.Controls.Add(this.btnQuShu);
            this.topPanel.Controls.Add(this.label4);
            this.topPanel.Controls.Add(this.label3);
            this.topPanel.Controls.Add(this.txtPanDing);
            this.topPanel.Controls.Add(this.label2);
            this.topPanel.Controls.Add(this.txtExperiCount);
            this.topPanel.Location = new System.Drawing.Point(2, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(728, 55);
            this.topPanel.TabIndex = 50;
            // 
            // btnOutPut
            // 
            this.btnOutPut.Location = new System.Drawing.Point(460, 32);
            this.btnOutPut.Name = "btnOutPut";
            this.btnOutPut.Size = new System.Drawing.Size(72, 21);
            this.btnOutPut.TabIndex = 10;
            this.btnOutPut.Text = ObdeVio.MultiLanguage.GetText(77);
            this.btnOutPut.UseVisualStyleBackColor = true;
            this.btnOutPut.Click += new System.EventHandler(this.btnOutPut_Click);
            // 
            // btnZero
            // 
            this.btnZero.Location = new System.Drawing.Point(375, 7);
            this.btnZero.Name = "btnZero";
            this.btnZero.Size = new System.Drawing.Size(72, 21);
            this.btnZero.TabIndex = 9;
            this.btnZero.Text = ObdeVio.MultiLanguage.GetText(431);
            this.btnZero.UseVisualStyleBackColor = true;
            this.btnZero.Click += btnZero_Click;
            // 
            // btnQuShu
            // 
            this.btnQuShu.Location = new System.Drawing.Point(375, 32);
            this.btnQuShu.Name = "btnQuShu";
            this.btnQuShu.Size = new System.Drawing.Size(72, 21);
            this.btnQuShu.TabIndex = 8;
            this.btnQuShu.Text = ObdeVio.MultiLanguage.GetText(4921);
            this.btnQuShu.UseVisualStyleBackColor = true;
            this.btnQuShu.Click += new System.EventHandler(this.btnQuShu_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(224, 38);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(29, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = ObdeVio.MultiLanguage.GetText(4505);
            // 
            // comboGongKuang
            // 
            this.comboGongKuang.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboGongKuang.FormattingEnabled = true;
            this.comboGongKuang.Items.AddRange(status);
            this.comboGongKuang.Location = new System.Drawing.Point(97, 34);
            this.comboGongKuang.Name = "comboGongKuang";
            this.comboGongKuang.Size = new System.Drawing.Size(97, 20);
            this.comboGongKuang.TabIndex = 14;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.Location = new System.Drawing.Point(34, 60);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            this.splitContainer1.Panel1.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.Controls.Add(this.axMSFlexGrid1);
            this.splitContainer1.Panel2.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.splitContainer1.Size = new System.Drawing.Size(728, 335);
            this.splitContainer1.SplitterDistance = 219;
            this.splitContainer1.TabIndex = 17;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dataCommonPreview1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(728, 219);
            this.panel1.TabIndex = 0;
            // 
            // dataCommonPreview1
            // 
            this.dataCommonPreview1.BackColor = System.Drawing.SystemColors.Control;
            this.dataCommonPreview1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataCommonPreview1.Location = new System.Drawing.Point(0, 0);
            this.dataCommonPreview1.Name = "dataCommonPreview1";
            this.dataCommonPreview1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.dataCommonPreview1.Size = new System.Drawing.Size(728, 219);
            this.dataCommonPreview1.TabIndex = 0;
            // 
            // axMSFlexGrid1
            // 
            this.axMSFlexGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axMSFlexGrid1.Location = new System.Drawing.Point(0, 0);
            this.axMSFlexGrid1.Name = "axMSFlexGrid1";
            this.axMSFlexGrid1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axMSFlexGrid1.OcxState")));
            this.axMSFlexGrid1.Size = new System.Drawing.Size(728, 112);
            this.axMSFlexGrid1.TabIndex = 0;
            this.axMSFlexGrid1.Enter += new System.EventHandler(this.axMSFlexGrid1_Enter);
            // 
            // comboBoxCount
            // 
            this.comboBoxCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCount.FormattingEnabled = true;
            this.comboBoxCount.Items.AddRange(times);
            this.comboBoxCount.Location = new System.Drawing.Point(261, 34);
            this.comboBoxCount.Name = "comboBoxCount";
            this.comboBoxCount.Size = new System.Drawing.Size(97, 20);
            this.comboBoxCount.TabIndex = 15;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(214, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = ObdeVio.MultiLanguage.GetText(4503);
            // 
            // txtPanDing
            // 
            this.txtPanDing.Location = new System.Drawing.Point(261, 9);
            this.txtPanDing.Name = "txtPanDing";
            this.txtPanDing.Size = new System.Drawing.Size(97, 21);
            this.txtPanDing.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(58, 38);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = ObdeVio.MultiLanguage.GetText(4504);
            // 
            // txtExperiCount
            // 
            this.txtExperiCount.Enabled = false;
            this.txtExperiCount.Location = new System.Drawing.Point(97, 9);
            this.txtExperiCount.Name = "txtExperiCount";
            this.txtExperiCount.Size = new System.Drawing.Size(97, 21);
            this.txtExperiCount.TabIndex = 1;
            this.txtExperiCount.Text = "5";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(39, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = ObdeVio.MultiLanguage.GetText(4502);
            // 
            // btnMacInfo
            // 
            this.btnMacInfo.Location = new System.Drawing.Point(460, 7);
            this.btnMacInfo.Name = "btnMacInfo";
            this.btnMacInfo.Size = new System.Drawing.Size(72, 21);
            this.btnMacInfo.TabIndex = 18;
            this.btnMacInfo.Text = ObdeVio.MultiLanguage.GetText(1143);
            this.btnMacInfo.UseVisualStyleBackColor = true;
            this.btnMacInfo.Click += new System.EventHandler(this.btnMacInfo_Click);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(545, 7);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(72, 21);
            this.btnReset.TabIndex = 19;
            this.btnReset.Text = ObdeVio.MultiLanguage.GetText(4508);
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.button2_Click);
            // 
            // DetectControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.topPanel);
            this.Controls.Add(this.splitContainer1);
            this.Name = "DetectControl";
            this.Size = new System.Drawing.Size(800, 419);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.DetectControl_MouseWheel);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axMSFlexGrid1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// 刷新标题
        /// </summary>
        /// <param name="isDrawTitle"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetIsDrawTitle(bool isDrawTitle)
        {
            // The base class records the title state first; after that, every direct child is
            // moved down to make room for the title bar when it is drawn.
            base.SetIsDrawTitle(isDrawTitle);
            int nAddHeight = 0;
            if (isDrawTitle)
            {
                nAddHeight = 25;
            }
            // The offset is added to each child's current Location rather than set as an absolute
            // position. A call with true moves topPanel and splitContainer1 a further 25 pixels
            // down, and a call with false leaves every position unchanged.
            foreach (Control oControl in this.Controls)
            {
                Point point =  oControl.Location;
                Point newPoint = new Point(point.X, point.Y + nAddHeight);
                oControl.Location = newPoint;
            }
        }
        /// <summary>
        /// 鼠标滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DetectControl_MouseWheel(object sender, MouseEventArgs e)
        {
            int nIndex;
            int iRowCount;
            // The handler is attached to the whole control's MouseWheel event, so it acts only
            // while the grid itself holds focus and otherwise lets the wheel do nothing here.
            if (!axMSFlexGrid1.Focused)
            {
                return;
            }
            nIndex = axMSFlexGrid1.TopRow;
            iRowCount = axMSFlexGrid1.Rows;
            if (e.Delta < 0)                //脚本中，delta为－120是向下滚动鼠标，120是向上
            {
                // Scrolling down moves the first visible row one step further into the table.
                nIndex++;
                // TopRow is capped at the last row. For example, with Rows = 7 and TopRow = 6, one
                // step down gives 7, which is clamped back to 6.
                if (nIndex >= iRowCount)
                {
                    nIndex = iRowCount - 1;
                }
            }
            else if (e.Delta > 0)
            {
                // Scrolling up moves the first visible row one step back toward the start of the
                // table.
                nIndex--;
                // The lower bound is 1 rather than 0, so one step up from TopRow 2 gives 1, and a
                // further step from 1 stays at 1.
                if (nIndex <= 1)
                {
                    nIndex = 1;
                }
            }

            // The grid is scrolled only once, by one row per wheel event, whatever the size of
            // e.Delta.
            axMSFlexGrid1.TopRow = nIndex;
        }
        #region 构造函数
        /// <summary>
        /// 初始化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DetectControl()
        {
            // The parameter object and both lists are created before InitializeComponent, because
            // layout and resize callbacks can run during it and later code reads these collections
            // without null checks.
            m_AirParam         = new AirconditionParam();
            m_lstChnData  = new List<ChnData>();
            m_lstRealSignal = new List<Signal>();
            // Both arrays must exist before InitializeComponent runs, because it passes them to
            // the two combo boxes' Items.AddRange. Each array is made by splitting one localized
            // text on commas, so three comma-separated entries give three items.
            status = MultiLanguage.GetText(4506).Split(',');
            times = ObdeVio.MultiLanguage.GetText(4507).Split(',');
            InitializeComponent();
            // This key is the one that Save and SetValue switch on, so the base class's
            // persistence routes this control's parameter node to m_AirParam.
            m_NodesName.Add("AirconditionParam");
            // Detaching before attaching keeps each of the three handlers subscribed once, even if
            // some handler were already attached.
            DelEvent();
            AddEvent();
            // Until this flag is set, BaseControl_Resize skips the grid column sizing, because
            // resize events during construction arrive before the grid is ready.
            isLoad = true;
        }
        /// <summary>
        /// 添加事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEvent()
        {
            // InitTable detaches these three handlers while it writes to the controls in code and
            // attaches them again afterward, so only user edits reach ChangeWorkType,
            // ChangeJudgeValue and ChangeIndex.
            comboGongKuang.SelectedIndexChanged +=new EventHandler(comboGongKuang_SelectedIndexChanged);
            txtPanDing.TextChanged +=new EventHandler(txtPanDing_TextChanged);
            comboBoxCount.SelectedIndexChanged +=new EventHandler(comboBoxCount_SelectedIndexChanged);
        }
        /// <summary>
        /// 删除事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelEvent()
        {
            // A freshly built delegate removes the attached one because delegates compare equal by
            // target and method. Removing a handler that is not attached does nothing, so this is
            // harmless on first use.
            comboBoxCount.SelectedIndexChanged -= new EventHandler(comboBoxCount_SelectedIndexChanged);
            comboGongKuang.SelectedIndexChanged -= new EventHandler(comboGongKuang_SelectedIndexChanged);
            txtPanDing.TextChanged -= new EventHandler(txtPanDing_TextChanged);
        }
        #endregion
        #region ADD MODIFY DELETE SIGNAL
        #region 添加，修改，删除通道
        /// <summary>
        /// 获取图表窗口句柄
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntPtr GetChatWnd()
        {
            // Reading Control.Handle creates the preview control's window handle if it does not
            // exist yet.
            return dataCommonPreview1.Handle;
        }
        /// <summary>
        /// 设置图表
        /// </summary>
        /// <param name="chat"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetChat(Display.Chat chat)
        {
            // The preview control gets the chart before the base class stores it in m_Chat.
            dataCommonPreview1.SetChat(chat);
            base.SetChat(chat);
        }
        /// <summary>
        /// 画线
        /// </summary>
        /// <param name="signainfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ChangeSelectLine(SignalInfo signainfo)
        {
            // Nothing can be drawn until a signal query object has been supplied.
            if (m_SignalQuery == null)
            {
                return;
            }
            // Query code 0 fills m_QueyCmd.m_wParam with the list of signals the chart currently
            // shows. If the query fails, no line is added or removed.
            if (!ExtFun.QueryCmd(m_Chat, m_QueyCmd, 0, null, null))
            {
                return;
            }
            bool bHave = false;
            // The chart's list is searched by RunSerialNumber only, so any shown line from the
            // same run counts as a match, whatever its serial number.
            List<SignalInfo> lstsigninfo = m_QueyCmd.m_wParam as List<SignalInfo>;
            if (lstsigninfo != null && lstsigninfo.Count > 0)
            {
                foreach (SignalInfo tmpsignalinfo in lstsigninfo)
                {
                    if (signainfo.RunSerialNumber == tmpsignalinfo.RunSerialNumber)
                    {
                        bHave = true;
                        break;
                    }
                }
                if (bHave)
                {
                    // When the run is already on the chart, command 170 is sent before the line
                    // command below.
                    ExtFun.SendCmd(m_Chat, 170, null, null);
                }
            }
            int actioncode;
            Display.AddLineInfo lineinfo;
            Object param;
            Signal signal = m_SignalQuery.FindSignal(signainfo.RunSerialNumber, signainfo.SignalType, signainfo.SerialNumber);
            // Action 3 with an AddLineInfo is the default. Action 113, which is sent with the
            // SignalInfo itself, is chosen only when the run is not yet shown and the signal's
            // serial number is in m_SelSignalSerial.
            actioncode = 3;
            if (!bHave && Array.Exists(m_SelSignalSerial, F => F == signainfo.SerialNumber))
            {
                actioncode = 113;
            }
            if (actioncode == 3)
            {
                // If the signal was not found or no line geometry could be built, nothing is sent
                // and the cursor state is not touched.
                if (!GetAddLineInfo(signal, signainfo.RunSerialNumber, out lineinfo))
                {
                    return;
                }
                param = lineinfo;
            }
            else
            {
                param = signainfo;
            }
            ExtFun.SendCmd(m_Chat, actioncode, param, null);
            // After any line change, the chart is switched to two cursors, which is what
            // CalDetectData needs.
            ForceDoubleCursor();
        }
        /// <summary>
        /// 增加线
        /// </summary>
        /// <param name="lstsignainfo"></param>
        /// <param name="bAdd"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ChangeSelectLine(List<SignalInfo> lstsignainfo, bool bAdd)
        {
            if (m_SignalQuery == null)
            {
                return;
            }
            // When bAdd is false the list stays empty and only the false flag goes out with
            // command 7. When bAdd is true, signals that cannot be resolved are skipped and the
            // rest are sent together.
            List<Display.AddLineInfo> lstRealSignalLine = new List<AddLineInfo>();
            if (bAdd)
            {
                foreach (SignalInfo oSignalInfo in lstsignainfo)
                {
                    Signal oSignal = m_SignalQuery.FindSignal(oSignalInfo.RunSerialNumber, oSignalInfo.SignalType, oSignalInfo.SerialNumber);
                    AddLineInfo oAddInfo;
                    if (GetAddLineInfo(oSignal, oSignalInfo.RunSerialNumber, out oAddInfo))
                    {
                        lstRealSignalLine.Add(oAddInfo);
                    }
                }
            }
            ExtFun.SendCmd(m_Chat, 7, lstRealSignalLine, bAdd);
            ForceDoubleCursor();
        }

        /// <summary>
        /// 强制显示两根光标对应的数值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ForceDoubleCursor()
        {
            // Query code 19 returns the chart's CURSOR object in m_wParam. If the query fails, the
            // cursor mode is left alone.
            if (!ExtFun.QueryCmd(m_Chat, m_QueyCmd, 19, null, null))
            {
                return;
            }
            CURSOR cur = (CURSOR)m_QueyCmd.m_wParam;
            // If exactly two cursors are already shown, nothing changes. Any other count triggers
            // command 109 with CURSOR_TYPE_DOUBLE.
            if (cur.GetCursorCount() == 2)
            {
                return;
            }
            ExtFun.SendCmd(m_Chat, 109, CURSOR_TYPE.CURSOR_TYPE_DOUBLE, null);
        }




        /// <summary>
        /// 封装的通道
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="strRunSerialNumber"></param>
        /// <param name="lineinfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetAddLineInfo(Signal signal, string strRunSerialNumber, out AddLineInfo lineinfo)
        {
            // The out value is null on every false return, so callers must test the result before
            // using lineinfo.
            lineinfo = null;
            if (signal == null)
            {
                return false;
            }
            LineAgent lineagent = new LineAgent();
            // Read-count and freeze settings come from m_Query only when it is set. Otherwise the
            // LineAgent keeps its own defaults.
            if (m_Query != null)
            {
                lineagent.m_nGetSerialDataFromFileCount = m_Query.GetShowSerialReadRealDataMaxCount();
                lineagent.m_bFreeze = m_Query.IsFreeze();
            }
            {
                int nIntantIndex;
                double _start,_end;
                // The return value of GetDataRange is not checked here, because signal is already
                // known to be non-null and GetDataRange returns false only for a null signal.
                GetDataRange(strRunSerialNumber, signal, out nIntantIndex, out _start, out _end);
                // The range start is passed twice: once as the start and once as the final
                // position argument. EndSample likewise puts the yellow line at the start of the
                // range.
                lineagent.setPositionInfo(m_IsAnalysis, nIntantIndex, _start, _end, _start);
             
            }
            lineagent.m_strYRunSerialNumber = strRunSerialNumber;
            lineagent.m_YSignal = signal;
            // The LineAgent builds the final AddLineInfo from the run number, signal and positions
            // set above. If it fails, this method returns false.
            if (!lineagent.GetLineCondition(out lineinfo))
            {
                return false;
            }
   
            return true;
           
        }

        /// <summary>
        /// 获取数据的范围
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetDataRange(string strRunSerialNumber, Signal signal, out int nIntantIndex,out double _start,out double _end)
        {
            // All outputs are zeroed first, so a null signal yields index 0 and an empty range of
            // 0 to 0.
            _start = 0;
            _end = 0;
            nIntantIndex = 0;
            if (null == signal)
            {
                return false;
            }
            // The instant index is the last instant, count minus one, and stays 0 when the signal
            // has no instants.
            nIntantIndex = signal.GetInstantCount();
            if (nIntantIndex > 0)
            {
                nIntantIndex -= 1;
            }
            // Only the online run has a moving buffer. Every other run number shows its full
            // length, from 0 to total data count divided by sample frequency.
            if (strRunSerialNumber == "OnLineRunSerialNumber")
            {
                if (m_bSample)
                {
                    // While sampling, the window is ten units wide and starts at the buffer end
                    // time rounded down to a multiple of ten. For example, an end position of
                    // 12500 at frequency 100 gives 125, then 120, so the range is 120 to 130.
                    _start = (int)(signal.GetSerialBufferEndPos() / signal.GetSampleFreq()) / 10*10;
                    _end = _start + 10;

                }
                else
                {
                    // After sampling ends, a signal with an associated signal shows its whole data
                    // count. A signal without one shows only the span still held in its serial
                    // buffer, from buffer start to buffer end.
                    if (signal.IsExistAssicateSignal())
                    {
                        _start = 0;
                        _end = signal.GetTotalDataCount() / signal.GetSampleFreq();
                    }
                    else
                    {
                        _start = signal.GetSerialBufferStartPos() / signal.GetSampleFreq();
                        _end = (signal.GetSerialBufferEndPos() / signal.GetSampleFreq());
                    }
                   
                }
            }
            else
            {
                _start = 0;
                _end = signal.GetTotalDataCount() / signal.GetSampleFreq();
            }
           
            return true;
        }
        #endregion
        #endregion
        #region 获取当前显示内容是否是测量数据
        /// <summary>
        /// 是否是测量内容
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsCurrentMeasure()
        {
            // The result is true as soon as any channel has a stored value at the selected
            // condition and reading. PrepareSample uses this to decide whether the selected cell
            // would be overwritten.
            bool bHave = false;
            for (int i =0;i<m_lstChnData.Count;i++)
            {
                if (m_lstChnData[i].IsMeasure(m_AirParam.m_nWorkType, m_AirParam.m_nLabIndex))
                {
                    bHave = true;
                    break;
                }
            }
            return bHave;
        }
        /// <summary>
        /// 采集前派发事件
        /// </summary>
        /// <param name="sampleinfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            // m_bSample switches GetDataRange to the moving ten-unit window. The export and
            // read-data buttons stay disabled until EndSample turns them back on.
            m_bSample = true;
            bool bMeasure = false;
            // An acquisition counts as a measurement here only when some registered real-time
            // signal has an associated signal. Otherwise the selection is left as it is and no
            // table refresh happens.
            for (var j = 0; j < m_lstRealSignal.Count; j++)
            {
                if (m_lstRealSignal[j].IsExistAssicateSignal())
                {
                    bMeasure = true;
                    break;
                }
            }
            btnOutPut.Enabled = false;
            btnQuShu.Enabled = false;
            //有通道才右采集
            if (!bMeasure)
            {
                return base.PrepareSample(sampleinfo);
            }
            if (IsCurrentMeasure())
            {
                // If the user picked the current cell by hand, the stored values are kept unless
                // they confirm message 4509. Confirming resets that one cell on every channel so
                // the new run can fill it.
                if (m_bUserChange)
                {
                    if (DHMsgBox.Show(4509, DHMsgBoxIcon.Question))
                    {
                        for (int i = 0; i < m_lstChnData.Count; i++)
                        {
                            m_lstChnData[i].Reset(m_AirParam.m_nWorkType, m_AirParam.m_nLabIndex);
                        }
                    }
                }
                else
                {
                    // Index 0 is handled first because 0 % n is always 0 and would otherwise jump
                    // straight to the next condition.
                    if (m_AirParam.m_nLabIndex == 0)
                    {
                        m_AirParam.m_nLabIndex++;
                    }
                    else if (m_AirParam.m_nLabIndex % (m_AirParam.m_nLabCount - 1) != 0)
                    {
                        m_AirParam.m_nLabIndex++;
                    }
                    else if (m_AirParam.m_nWorkType < 2)
                    {
                        m_AirParam.m_nWorkType++;
                        m_AirParam.m_nLabIndex = 0;
                    }
                }
            }
            // The table is redrawn so that the orange highlight shows the cell the acquisition
            // will fill.
            InitTable();
            return base.PrepareSample(sampleinfo);
        }
        /// <summary>
        /// 采集完成后
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool EndSample()
        {
            // Clearing m_bSample before computing the range makes GetDataRange return the full
            // buffer or data span instead of the live window.
            m_bSample = false;
            btnOutPut.Enabled = true;
            btnQuShu.Enabled = true;
            if (!ExtFun.QueryCmd(m_Chat, m_QueyCmd, 0, null, null))
            {
                return base.EndSample();
            }
            // Only the first signal the chart shows decides the preview range. It is looked up in
            // the online signal query, while its own run number still chooses the branch in
            // GetDataRange.
            List<SignalInfo> lstsignaInfo = m_QueyCmd.m_wParam as List<SignalInfo>;
            int instant = 0;
            double start = 0, end = 0;
            
            if (lstsignaInfo != null)
            {
                if (lstsignaInfo.Count > 0)
                {
                    Signal signal = m_OnlineSignalQuery.FindSignal(lstsignaInfo[0].SignalType, lstsignaInfo[0].SerialNumber);
                    if (GetDataRange(lstsignaInfo[0].RunSerialNumber, signal , out instant, out start, out end))
                    {
                        // The preview is set to the last instant and the full data range, with the
                        // yellow line at the range start.
                        PreviewInfo previewinfo = new PreviewInfo();//初始化信息
                        previewinfo.InstantIndex = instant;
                        previewinfo.StartTime = start;
                        previewinfo.EndTime = end;
                        previewinfo.YellowLinePos = start;
                        SetTimeArea(previewinfo);
                    }
                }
            }
           
            return base.EndSample();

        }
        #endregion
        #region 界面绘制相关
        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void BaseControl_Paint(object sender, PaintEventArgs e)
        {
            // Painting here draws only the title strip and the outer frame. The child controls
            // paint themselves.
            CheckTitlePaint();
            DrawTitleImage(e.Graphics);
            DrawRect(e.Graphics);
        }
        /// <summary>
        /// 按健按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BaseControlKeyUp(object sender, KeyEventArgs e)
        {
           
        }
        /// <summary>
        /// 鼠标双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void BaseControl_MouseDoubleClick(Object sender, MouseEventArgs e)
        {
           
            // A double-click is handled only where the title area helper accepts it, and nothing
            // else is done with the result.
            bool bDeal = DealTitleDoubleClick(e.Location);
        }
        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void BaseControl_MouseDown(Object sender, MouseEventArgs e)
        {
            bool bDeal;
            if (m_Chat == null)
            {
                // Mouse handling is ignored until a chart is attached.
                return;
            }
            // The context menu is cleared on every press, so the designer menu appears only when
            // the designer branch below sets it again.
            this.ContextMenuStrip = null;
            if (m_IsDrawTitle)
            {
                // In title mode the control comes to the front. A hit on the maximize or close
                // button takes priority, and any other press starts a drag through
                // m_ControlMoveProcesser.
                ForceToFront();
                if ((bDeal = DealMaxCloseButton(e.Location)) == true)
                {
                    return;
                }
                m_ControlMoveProcesser.MouseDown(this, e.X, e.Y);
            }
            else if (m_IsDesigner)
            {
                // Without a title, dragging and the designer popup menu are available only in
                // designer mode.
                this.ContextMenuStrip = m_DesignerPopMenu;
                m_ControlMoveProcesser.MouseDown(this, e.X, e.Y);
            }
        }
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void BaseControl_MouseMove(Object sender, MouseEventArgs e)
        {
            // The cursor is reset on every move. DealMaxCloseMouseMove may then change it while
            // hovering a title button, and in that case the drag processor does not see the move.
            Cursor = Cursors.Default;
            if (!m_IsDrawTitle)
            {
                if (m_IsDesigner)
                {
                    m_ControlMoveProcesser.MouseMove(this, e.X, e.Y);
                }
            }
            else
            {
                bool bDeal = false;
                bDeal = DealMaxCloseMouseMove(e.Location);
                if (bDeal == true)
                {
                    return;
                }
                m_ControlMoveProcesser.MouseMove(this, e.X, e.Y);
            }
        }
        /// <summary>
        /// 松开鼠标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void BaseControl_MouseUp(Object sender, MouseEventArgs e)
        {
            // Every release goes to the move processor along with the designer flag, so a drag
            // started in either mode is finished here.
            m_ControlMoveProcesser.MouseUp(this, e.X, e.Y, m_IsDesigner);
        }
        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void BaseControl_Resize(object sender, EventArgs e)
        {
            Rectangle rcControl;
            int nHeight;
            int nWidth;
            Size size;
            // CommonControl's InitializeComponent raises Resize before this control's own are made.
            if (splitContainer1 == null)
            {
                return;
            }
            // The split container fills the chart area below its own top-left offset, keeping a
            // 30-pixel margin on the right and bottom. It is resized only when both dimensions
            // stay positive.
            rcControl = GetChartRect();
            nHeight = rcControl.Height - splitContainer1.Location.Y - 30;
            nWidth = rcControl.Width - splitContainer1.Location.X - 30;
            size = new Size(nWidth, nHeight);
            if (nHeight > 0)
            {
                if (nWidth > 0)
                {
                    splitContainer1.Size = size;
                }
            }
            if (axMSFlexGrid1 == null || !isLoad)
            {
                Invalidate();
                return;
            }
            Rectangle rec = axMSFlexGrid1.ClientRectangle;
            // The grid's client width is scaled by 14.6 and split into 12 equal units, with a
            // floor of 800 per unit. Column 1 takes two units, and columns 0, 2 and 3 to 10 take
            // one each, so 11 columns fill 12 units. For example, a width of 700 gives 10220, then
            // 851 per unit.
            int nTotalWidth = (int)(rec.Width * 14.6);
            // Redraw is switched off so the eleven width changes repaint the grid once instead of
            // once per column.
            axMSFlexGrid1.Redraw = false;
            int ncolwidht = nTotalWidth / 12;
            if (ncolwidht < 800)
            {
                ncolwidht = 800;
            }
            int ncolwidht2 = ncolwidht * 2;
            axMSFlexGrid1.set_ColWidth(0, ncolwidht);
            axMSFlexGrid1.set_ColWidth(1, ncolwidht2);
            axMSFlexGrid1.set_ColWidth(2, ncolwidht);
            for (int i = 0; i < 8; i++)
            {
                axMSFlexGrid1.set_ColWidth(i + 3, ncolwidht);
            }
            axMSFlexGrid1.Redraw = true;
            Invalidate();
        }
        /// <summary>
        /// 对话框按健
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
        {
            // Dialog keys get no special handling here and go straight to the base class.
            return base.ProcessDialogKey(keyData);
        }

        #endregion
        #region 文件操作
        /// <summary>
        /// 关闭窗口
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CloseChat()
        {
            // Signal event handlers are detached before the base class closes the chart, so closed
            // signals no longer call back into this control.
            UnRegisterAllSignal();
            base.CloseChat();
        }
        /// <summary>
        /// 注销注册信号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnRegisterAllSignal()
        {

            // Every tracked signal has its six event subscriptions removed, and then the list is
            // emptied. After this call, RegisterAllSignal has nothing to register until
            // FindAllUseChn fills the list again.
            for (int nSignalIndex = 0; nSignalIndex < m_lstRealSignal.Count; nSignalIndex++)
            {
                UnRegisterSignal(m_lstRealSignal[nSignalIndex]);
            }
            m_lstRealSignal.Clear();
        }
        /// <summary>
        /// 注册全部信号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterAllSignal()
        {
            // Handlers are added once per call, so this is only run right after m_lstRealSignal
            // has been rebuilt from an empty, unregistered state.
            for (int nSignalIndex = 0; nSignalIndex < m_lstRealSignal.Count; nSignalIndex++)
            {
                RegisterSignal(m_lstRealSignal[nSignalIndex]);
            }
        }
        #endregion
        #region 初始化控件
        /// <summary>
        /// 初始化控件
        /// </summary>
        /// <param name="bLoadLayout"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InitControl(bool bLoadLayout)
        {
            Rectangle rcControl;
            int nHeight, nWidth;
            Size size;
            // Channels are collected and the table is built before the size is fixed and before
            // the base class sets up the rest of the control.
            FindAllUseChn();
            rcControl = GetChartRect();
            nHeight = rcControl.Height - splitContainer1.Location.Y - 30;
            nWidth = rcControl.Width - splitContainer1.Location.X - 30;
            size = new Size(nWidth, nHeight);
            if (nHeight > 0)
            {
                if (nWidth > 0)
                {
                    splitContainer1.Size = size;
                }
            }
            base.InitControl(bLoadLayout);
        }
        #endregion
        #region 对面板和数据的操作
        /// <summary>
        /// 找到使用中的通道
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FindAllUseChn()
        {
            List<int> hashruntype;
            List<Signal> signals;
            List<ChnData> lstData;
            ChnData chnData;
            int nMachineID = 0, nChannelID = 0;
            int i = 0, j = 0;
            // Unregistering first clears the old signal list, so signals that have gone away lose
            // their event handlers before the list is replaced.
            UnRegisterAllSignal();
            hashruntype = new List<int>();
            hashruntype.Add(1);
            signals = new List<Signal>();
            // The online signals are filtered by a list holding the value 1, and the result
            // becomes the new set of signals whose events this control follows.
            m_OnlineSignalQuery.FindSignal(hashruntype, ref signals, true, false);
            m_lstRealSignal = signals;
            lstData = new List<ChnData>();
            for (i = 0; i < signals.Count; i++) //设置通道用的界面
            {
                nMachineID = signals[i].GetMachineID();
                nChannelID = signals[i].GetMacChnID();
                // FindChnData still searches the previous m_lstChnData here, because that list is
                // replaced only after the loop. A channel with the same machine and channel number
                // therefore keeps its stored readings, and a new one starts empty.
                chnData = FindChnData(nMachineID, nChannelID);
                if (chnData == null)
                {
                    chnData = new ChnData();
                    chnData.m_nMachineID = nMachineID;
                    chnData.m_nChnID = nChannelID;
                }
                // Name and detail are refreshed from the signal every time, because they may have
                // changed while the channel's data stayed the same.
                chnData.m_strSignalName = signals[i].GetName();
                chnData.m_strDetail = signals[i].GetSignalDetail();
                for (j = 0; j < chnData.m_lstData.Length; j++)
                {
                    // The current judge value is applied to each of the channel's DetectData
                    // entries, so reused and new channels judge against the same threshold.
                    chnData.m_lstData[j].ChangeJudgeValue(m_AirParam.m_fltJumpValue);
                }
                lstData.Add(chnData);
            }
            // Channels whose signals are no longer found are dropped here together with their
            // readings, because only the entries built in this loop survive.
            m_lstChnData = lstData;
            RegisterAllSignal();
            InitTable();
        }
        /// <summary>
        /// 根据视频机器号和通道号找到数据内容 
        /// </summary>
        /// <param name="nMachineID"></param>
        /// <param name="nChnID"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChnData FindChnData(int nMachineID, int nChnID)
        {
            // The first entry matching both machine and channel number is returned, and null is
            // returned when none matches. The search is linear over m_lstChnData.
            for (int i = 0; i < m_lstChnData.Count; i++)
            {
                if (m_lstChnData[i].m_nMachineID != nMachineID)
                {
                    continue;
                }
                if (m_lstChnData[i].m_nChnID != nChnID)
                {
                    continue;
                }
                return m_lstChnData[i];
            }
            return null;
        }
        /// <summary>
        /// 在数据删除时也要删除相关信号,删除面板内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SourceSignal_EventValidSignal(object sender, SignalEventArgs e)
        {
            // A status change to ON is ignored. Any other status is handled exactly like a
            // deletion of the signal.
            if (e.datachangesignal.IsSignalStatusON())
            {
                return;
            }
            SourceSignal_EventDelSignal(sender, e);
        }
        /// <summary>
        /// 删除后更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SourceSignal_EventDelSignal(object sender, SignalEventArgs e)
        {
            int nMachineID, nChannelID, i;
            ChnData chndata;
            nMachineID = e.datachangesignal.GetMachineID();
            nChannelID = e.datachangesignal.GetMacChnID();
            // The signal is matched by reference, unsubscribed and removed. The loop breaks at
            // once, so at most one entry goes and the index never walks past a removed item.
            for (i = 0; i < m_lstRealSignal.Count; i++)
            {
                if (m_lstRealSignal[i] != e.datachangesignal)
                {
                    continue;
                }
                UnRegisterSignal(m_lstRealSignal[i]);
                m_lstRealSignal.Remove(m_lstRealSignal[i]);
                break;
            }
            // The table row is removed by machine and channel number, even when the signal itself
            // was not in m_lstRealSignal. The table is refreshed only if a row was found.
            chndata = FindChnData(nMachineID, nChannelID);
            if (chndata != null)
            {
                m_lstChnData.Remove(chndata);
                InitTable();
            }
        }
        /// <summary>
        /// 参数更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void BaseParamChanged(Object sender, SignalEventArgs e)
        {
            ChnData chndata;
            int nMachineID, nChannelID;
            nMachineID = e.datachangesignal.GetMachineID();
            nChannelID = e.datachangesignal.GetMacChnID();
            // Changes to signals with no matching channel are ignored. For a known channel only
            // the displayed name and detail change, and its readings stay.
            chndata = FindChnData(nMachineID, nChannelID);
            if (chndata == null)
            {
                return;
            }
            chndata.m_strSignalName = e.datachangesignal.GetName();
            chndata.m_strDetail = e.datachangesignal.GetSignalDetail();
            InitTable();
        }
        /// <summary>
        /// 名字更改事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ySignal_EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            int nMachineID, nChannelID;
            ChnData chndata;
            nMachineID = e.datachangesignal.GetMachineID();
            nChannelID = e.datachangesignal.GetMacChnID();
            // This updates the same two fields as BaseParamChanged, so a rename shows in both
            // table columns 0 and 1 after the refresh.
            chndata = FindChnData(nMachineID, nChannelID);
            if (chndata == null)
            {
                return;
            }
            chndata.m_strSignalName = e.datachangesignal.GetName();
            chndata.m_strDetail = e.datachangesignal.GetSignalDetail();
            InitTable();
        }
        /// <summary>
        /// 注销信号
        /// </summary>
        /// <param name="ySignal"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnRegisterSignal(Signal ySignal)
        {
            if (ySignal != null)
            {
                // These are the same six subscriptions that RegisterSignal adds. A null signal is
                // skipped.
                ySignal.EventDelSignal -= SourceSignal_EventDelSignal;
                ySignal.EventSignalClosed -= SourceSignal_EventDelSignal;
                ySignal.EventValidChanged -= SourceSignal_EventDelSignal;
                ySignal.EventStatusChanged -= SourceSignal_EventValidSignal;
                ySignal.EventBaseChanged -= BaseParamChanged;
                ySignal.EventSignalNameChanged -= ySignal_EventSignalNameChanged;
            }
        }
        /// <summary>
        /// 注册信号
        /// </summary>
        /// <param name="ySignal"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterSignal(Signal ySignal)
        {
            if (ySignal != null)
            {
                // Deletion, closing and validity changes all lead to the same removal handler.
                // Status changes go through SourceSignal_EventValidSignal, which removes the
                // channel only when the new status is not ON.
                ySignal.EventDelSignal += SourceSignal_EventDelSignal;
                ySignal.EventSignalClosed += SourceSignal_EventDelSignal; //关闭
                ySignal.EventValidChanged += SourceSignal_EventDelSignal;
                ySignal.EventStatusChanged += SourceSignal_EventValidSignal;//字符状态事件   
                ySignal.EventBaseChanged += BaseParamChanged;
                ySignal.EventSignalNameChanged += ySignal_EventSignalNameChanged;
            }
        }
        /// <summary>
        /// 初始化列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitTable()
        {
            // Handlers are detached while the text box and combo boxes are written from
            // m_AirParam. Otherwise each assignment would call back into ChangeJudgeValue,
            // ChangeWorkType or ChangeIndex, set m_bUserChange and run InitTable again.
            DelEvent();
            double dbShown;
            // The text is rewritten only when it does not parse to the stored value, so what the
            // user typed is kept. For example, "1.50" stays as it is while the value is 1.5.
            if (!double.TryParse(txtPanDing.Text, out dbShown) || dbShown != m_AirParam.m_fltJumpValue)
            {
                txtPanDing.Text = m_AirParam.m_fltJumpValue.ToString();
            }
            // The stored condition and reading must lie within the combo boxes' item counts,
            // because WinForms throws ArgumentOutOfRangeException for an invalid SelectedIndex.
            comboGongKuang.SelectedIndex = m_AirParam.m_nWorkType;
            comboBoxCount.SelectedIndex = m_AirParam.m_nLabIndex;
            // The grid is filled after the combo boxes are set, because RefreshDataRecord reads
            // their SelectedIndex to choose the orange cell.
            RefreshDataRecord();
            AddEvent();
        }
        /// <summary>
        /// 刷新数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshDataRecord()
        {
            int i;
            ChnData chndata;
            int j; //0，1，2,工况
            int k; //检测次数
            int nStat;
            
            // Redraw stays off during the many cell writes and is turned back on at the end, so
            // the grid repaints once.
            axMSFlexGrid1.Redraw = false;
            int nNum = m_lstChnData.Count;
            
            // Row 0 is the header, and each channel takes three rows, one per condition. Two
            // channels give 7 rows, and channel i uses rows i*3+1 to i*3+3.
            axMSFlexGrid1.Rows = 3 * nNum + 1;
            // The repeated signal name and detail in columns 0 and 1 merge vertically into one
            // cell per channel, because restricted column merging is on and MergeCol is set for
            // those columns.
            axMSFlexGrid1.MergeCells = MSFlexGridLib.MergeCellsSettings.flexMergeRestrictColumns;
            for (i = 0; i < m_lstChnData.Count; i++)
            {
                chndata = m_lstChnData[i];
                axMSFlexGrid1.set_TextMatrix(i * 3 + 1, 0, chndata.m_strSignalName);
                axMSFlexGrid1.set_TextMatrix(i * 3 + 2, 0, chndata.m_strSignalName);
                axMSFlexGrid1.set_TextMatrix(i * 3 + 3, 0, chndata.m_strSignalName);
                axMSFlexGrid1.set_MergeCol(0, true);
                // When a channel has no detail text, localized text 16227 is shown with its
                // 1-based position, so the second channel gets that text followed by 2.
                string strName = (string.IsNullOrEmpty(chndata.m_strDetail)) ? MultiLanguage.GetText(16227) + (i + 1) : chndata.m_strDetail;
                axMSFlexGrid1.set_TextMatrix(i * 3 + 1, 1, strName);
                axMSFlexGrid1.set_TextMatrix(i * 3 + 2, 1, strName);
                axMSFlexGrid1.set_TextMatrix(i * 3 + 3, 1, strName);
                axMSFlexGrid1.set_MergeCol(1, true);
                axMSFlexGrid1.set_TextMatrix(i * 3 + 1, 2, status[0]);
                axMSFlexGrid1.set_TextMatrix(i * 3 + 2, 2, status[1]);
                axMSFlexGrid1.set_TextMatrix(i * 3 + 3, 2, status[2]);

                // Columns 3 to 7 hold readings 0 to 4 for each condition. Unmeasured cells are
                // written as empty strings, so old values from a previous refresh do not remain.
                for (k = 0; k < 5; k++)
                {
                    for (j = 0; j < 3; j++)
                    {
                        string strValue = string.Empty;
                        axMSFlexGrid1.Row = i * 3 + j + 1;
                        axMSFlexGrid1.Col = k + 3;
                        // Each cell is first set back to white because the grid rows are reused
                        // between refreshes. Only the cell at the selected condition and reading
                        // is then made orange.
                        axMSFlexGrid1.CellBackColor = System.Drawing.Color.White;
                        if (chndata.IsMeasure(j, k))
                        {
                            // Values are written with three decimals, so 1.5 shows as 1.500.
                            strValue = ObdeVio.ExtFun.ToStringEx(chndata.GetValue(j, k), 3, "f");
                        }
                        if (j == comboGongKuang.SelectedIndex && k == comboBoxCount.SelectedIndex)
                        {
                            axMSFlexGrid1.CellBackColor = System.Drawing.Color.Orange;
                        }
                        axMSFlexGrid1.set_TextMatrix(i * 3 + j + 1, k + 3, strValue);
                    }
                   
                }
                
                // Columns 8 to 10 hold the per-condition statistics, and they are filled only when
                // that condition has at least one measurement. Column 8+nStat shows the StatEnum
                // member whose value is nStat.
                for (j = 0; j < 3; j++)
                {
                    for (nStat = 0; nStat < 3; nStat++)
                    {
                        string strValue = string.Empty;
                        axMSFlexGrid1.Row = i * 3 + j + 1;
                        axMSFlexGrid1.Col = 8 + nStat;
                        axMSFlexGrid1.CellBackColor = System.Drawing.Color.White;
                        if (chndata.IsMeasure(j))
                        {
                            switch ((StatEnum)nStat)
                            {
                                case StatEnum.Ave:
                                    strValue = ObdeVio.ExtFun.ToStringEx(chndata.GetAveValue(j), 3, "f");
                                    break;
                                case StatEnum.Max:
                                    strValue = ObdeVio.ExtFun.ToStringEx(chndata.GetMaxValue(j), 3, "f");
                                    break;
                                case StatEnum.PanDing:
                                    if (chndata.IsEligibility(j))
                                    {
                                        strValue = MultiLanguage.GetText(4510);
                                    }
                                    else
                                    {
                                        // A condition that fails eligibility shows text 4511 on a
                                        // red background. A passing one shows text 4510 on white.
                                        strValue = MultiLanguage.GetText(4511);
                                        axMSFlexGrid1.CellBackColor = System.Drawing.Color.Red;
                                    }
                                    break;
                            }
                        }
                        axMSFlexGrid1.set_TextMatrix(i * 3 + j + 1, 8 + nStat, strValue);
                    }
                }
            }
            axMSFlexGrid1.Redraw = true;
        }
        /// <summary>
        /// 修改判断值
        /// </summary>
        /// <param name="dbvalue"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ChangeJudgeValue(double dbvalue)
        {
            int i = 0;
            // The value is stored in m_AirParam so that Save writes it and FindAllUseChn applies
            // it to channels added later. It is also pushed into every existing channel before the
            // table is redrawn.
            m_AirParam.m_fltJumpValue = dbvalue;
            for (i = 0; i < m_lstChnData.Count; i++)
            {
                m_lstChnData[i].ChangeJudgeValue(dbvalue);
            }
            InitTable();
        }
        /// <summary>
        /// 计算数据并绘图
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CalDetectData()
        {
            CURSOR olecursor;
            long startTime = 0, endTime = 0;
            int count;
            Position position;
            int nBlockIndex;
            long screenstart;
            List<SignalInfo> lstsignainfo;
            List<Signal> lstYSignal;
            List<int> lstSignalSN;
            bool bHaveRealData = false;

            Signal rSignal;
            int i;
            int nMachineID, nChannelID;
            float[] dtbfArray = null;
            float[] timeArray = null;
            long nFactCount = 0;
            float fltMinValue = 0;
            float fltMaxValue = 0;
            double dbvalue = 0;
            // Query code 19 must succeed and report exactly two cursors. Otherwise the user is
            // told so and no value changes.
            if (!ExtFun.QueryCmd(m_Chat, m_QueyCmd, 19, null, null))
            {
                DHMsgBox.Show(4512, DHMsgBoxIcon.Information);
                return;
            }
            olecursor= (CURSOR)m_QueyCmd.m_wParam;
            if (olecursor.GetCursorCount() != 2)
            {
                DHMsgBox.Show(4513, DHMsgBoxIcon.Information);
                return;
            }
            startTime = olecursor.GetCursorPos(0);
            endTime = olecursor.GetCursorPos(1);
			// The cursors may be placed in either order, so the smaller position becomes the
			// start.
			if (startTime > endTime)
			{
				long tmp = startTime;
				startTime = endTime;
				endTime = tmp;
			}
            // The sample count includes both ends and is at least 2. For example, cursors at 150
            // and 100 give a range of 100 to 150 and a count of 51, while two cursors on the same
            // position give a count of 2 rather than 1.
            count = (int)(endTime - startTime + 1);
            if (count < 2)
            {
                count = 2;
            }
            //获取位置
            if (!ExtFun.QueryCmd(m_Chat, m_QueyCmd, 34, null, null))
            {
                DHMsgBox.Show(4514, DHMsgBoxIcon.Warning);
                return;
            }
            position = (Position)m_QueyCmd.m_wParam;
            nBlockIndex = position.BlockIndex;
            screenstart = position.ScreenStartPos;
            if (!ExtFun.QueryCmd(m_Chat, m_QueyCmd, 0, null, null))
            {
                return;
            }

            lstsignainfo = m_QueyCmd.m_wParam as List<SignalInfo>;
            if (lstsignainfo == null || lstsignainfo.Count == 0)
            {
                return;
            }

            lstYSignal = new List<Signal>();
            lstSignalSN = new List<int>();
            lstSignalSN.Add(1);
            // The first signal shown on the chart decides the source. For the online run, all
            // online signals matching the list holding 1 are collected. For any other run, the
            // project's signals for that run number are collected.
            if (lstsignainfo[0].RunSerialNumber == "OnLineRunSerialNumber")
            {
                Signal oSignal = m_OnlineSignalQuery.FindSignal(lstsignainfo[0].SignalType, lstsignainfo[0].SerialNumber);
                m_OnlineSignalQuery.FindSignal(lstSignalSN, ref lstYSignal, true, false);
                // Real-time data is read from the memory buffer only for an online signal with no
                // associated signal. Every other case reads from the file.
                if (oSignal != null && oSignal.IsExistAssicateSignal() == false)
                {
                    bHaveRealData = true;
                }
            }
            else
            {
                m_Project.FindRunSignal(lstsignainfo[0].RunSerialNumber, lstSignalSN, ref lstYSignal, true, false);
            }
            if (lstYSignal.Count == 0)
            {
                DHMsgBox.Show(4515, DHMsgBoxIcon.Information);
                return;
            }
            // Clearing m_bUserChange tells the next PrepareSample that this cell was filled by
            // reading data, so it can move to the next cell without asking.
            m_bUserChange = false;

            foreach (ChnData chdata in m_lstChnData)
            {
                nMachineID = chdata.m_nMachineID;
                nChannelID = chdata.m_nChnID;
                rSignal = null;
                // Each channel is matched to a found signal by machine and channel number.
                // Channels with no match, or with no samples read, keep their earlier value.
                for (i = 0; i < lstYSignal.Count; i++)
                {
                    if (lstYSignal[i].GetMachineID() != nMachineID)
                    {
                        continue;
                    }
                    if (lstYSignal[i].GetMacChnID() != nChannelID)
                    {
                        continue;
                    }
                    rSignal = lstYSignal[i];
                    break;
                }
                if (rSignal == null)
                {
                    continue;
                }
                dtbfArray = null;
                timeArray = null;
                nFactCount = 0;
                if (bHaveRealData == true)
                {
                    // Reading starts at the screen start plus the first cursor position and asks
                    // for count samples. Only nFactCount of them are used below.
                    nFactCount = rSignal.ReadSerialDataFromBuffer(nBlockIndex, screenstart + startTime, count, ref dtbfArray, ref timeArray, false);
                }
                else
                {
                    nFactCount = rSignal.ReadSerialDataFromFile(nBlockIndex, screenstart + startTime, count, ref dtbfArray, ref timeArray, false);
                }
                timeArray = null;
                if (nFactCount == 0)
                {
                    continue;
                }
                fltMinValue = dtbfArray[0];
                fltMaxValue = dtbfArray[0];
                for (int p = 1; p < nFactCount; p++)
                {
                    if (fltMaxValue < dtbfArray[p])
                    {
                        fltMaxValue = dtbfArray[p];
                    }
                    if (fltMinValue > dtbfArray[p])
                    {
                        fltMinValue = dtbfArray[p];
                    }
                }
                // The stored value is half the peak-to-peak span of the samples read. For example,
                // samples 2.0, 5.0 and 3.0 give (5.0 - 2.0) / 2 = 1.5.
                dbvalue = (fltMaxValue - fltMinValue) / 2f;
                // The value goes into the cell at the currently selected condition and reading.
                chdata.ChangeValue(m_AirParam.m_nWorkType, m_AirParam.m_nLabIndex, dbvalue);
            }
            InitTable();
        }
        /// <summary>
        /// 工况变化
        /// </summary>
        /// <param name="nWorkType"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ChangeWorkType(int nWorkType)
        {
            // Marking the selection as user-chosen makes the next PrepareSample ask before
            // overwriting the selected cell, instead of moving the selection forward.
            m_bUserChange = true;
            m_AirParam.m_nWorkType = nWorkType;
            InitTable();
        }
        /// <summary>
        /// 改变类
        /// </summary>
        /// <param name="nIndex"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ChangeIndex(int nIndex)
        {
            // A reading index picked by hand gets the same protection as a condition picked by
            // hand through m_bUserChange.
            m_bUserChange = true;
            m_AirParam.m_nLabIndex = nIndex;
            InitTable();
        }
        #endregion
        #region 保存参数
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="node"></param>
        /// <param name="_key"></param>
        /// <param name="replaceInfo"></param>
        /// <param name="bWordSave"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Save(XmlElement node, string _key,ReplaceOnlineSignalInfo replaceInfo, bool bWordSave = false)
        {
            switch (_key)
            {
                // This is the key registered in the constructor, so only the parameter node is
                // handled here. Every other key is saved by the base class.
                case "AirconditionParam":
                    {
                        m_AirParam.SaveParam(node);
                        break;
                    }
                default:
                    {
                        base.Save(node, _key, replaceInfo, bWordSave);
                        break;
                    }
            }
        }
        /// <summary>
        /// 设置数据结果    
        /// </summary>
        /// <param name="node"></param>
        /// <param name="_key"></param>
        /// <param name="_value"></param>
        /// <param name="findsignal"></param>
        /// <param name="query"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetValue(XmlNode node, string _key, string _value, IFindSignal findsignal, ISignalInfoQuery query)
        {
            switch (_key)
            {
                case "AirconditionParam":
                    {
                        // After the parameters are read, the loaded judge value is pushed into the
                        // existing channel data. The table itself is not redrawn here.
                        m_AirParam.ReadParam(node);
                        UpdateJudgeValue();
                        break;
                    }
                default:
                    {
                        base.SetValue(node, _key, _value, findsignal, query);
                        break;
                    }
            }
        }
        /// <summary>
        /// 更新判断方法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateJudgeValue()
        {
            // This applies m_fltJumpValue to every DetectData of every channel, as FindAllUseChn
            // does for new channels, but it does not update the text box or the grid.
            for (int i =0;i<m_lstChnData.Count;i++)
            {
                for (int j = 0; j < m_lstChnData[i].m_lstData.Length; j++)
                {
                    m_lstChnData[i].m_lstData[j].ChangeJudgeValue(m_AirParam.m_fltJumpValue);
                }
            }
        }
        #endregion
        #region 点击事件
        /// <summary>
        /// 取数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnQuShu_Click(object sender, EventArgs e)
        {
            // Reading data needs two chart cursors and at least one shown signal. CalDetectData
            // tells the user with a message when either is missing.
            CalDetectData();
        }
        /// <summary>
        /// 清零
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnZero_Click(object sender, EventArgs e)
        {
            // Zeroing is handed to the main controller and is skipped when none is attached.
            if (m_MainController != null)
            {
                m_MainController.ClearZero();
            }
        }
        /// <summary>
        /// 输出按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnOutPut_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlgSave = new SaveFileDialog();
            // The suggested file name is localized text 4516 formatted with the report number. The
            // filter list is localized text 4050.
            dlgSave.FileName = string.Format(MultiLanguage.GetText(4516),m_AirParam.m_strReportNumber);
            dlgSave.Filter = MultiLanguage.GetText(4050);
            if (dlgSave.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The path is passed through Utility.CheckFilePath together with the chosen filter,
            // and the shared parameter object and channel list are exported as they are.
            DoExport(m_AirParam, m_lstChnData, Utility.CheckFilePath(dlgSave.FilterIndex, dlgSave.Filter, dlgSave.FileName));
        }
        /// <summary>
        /// 导出设置
        /// </summary>
        /// <param name="oParam"></param>
        /// <param name="lstChnData"></param>
        /// <param name="sFileName"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoExport(AirconditionParam oParam, List<ChnData> lstChnData, string sFileName)
        {
            bool bShow = true; 
            // The workbook is closed in finally and disposed by using, even when writing fails
            // partway through.
            using (MSOffice.ExcelFile excel = new MSOffice.ExcelFile(sFileName))
            {
                try
                {
                    // The first sheet is renamed to the machine position only when one is set.
                    if (!string.IsNullOrEmpty(oParam.m_strMachinePos))
                    {
                        excel.SetSheetName("Sheet1", oParam.m_strMachinePos);
                    }
                    excel.Merge("A1", "K1");
                    excel.SetValue(1, 1, MultiLanguage.GetText(4517));
                    excel.SetFontSize(1, 1, 15, false);
                    excel.SetRowHeight(1, 20);
                    excel.Merge("A2","K2");
                    excel.SetValue(2, 1, string.Format(MultiLanguage.GetText(4518), oParam.m_strReportNumber));
                    excel.SetFontSize(2, 1, 12, false);
                    excel.SetRowHeight(2, 20);
                    excel.Merge("A3", "C5");
                    excel.SetValue(3, 1, oParam.m_strMachinePos + ObdeVio.MultiLanguage.GetText(4519));
                    excel.Merge("D3", "E4");
                    excel.SetValue(3, 4, string.Format(MultiLanguage.GetText(4520), oParam.m_strMachineType));
                    excel.Merge("F3", "G4");
                    excel.SetValue(3, 6, string.Format(MultiLanguage.GetText(4521), oParam.m_strWorkTypeName));
                    excel.Merge("H3", "I3");
                    excel.SetValue(3, 8, status[0] + "/" + status[2]);
                    excel.Merge("H4","I4");
                    excel.SetValue(4, 8, status[1]);
                    excel.Merge("J3", "K4");
                    excel.SetValue(3, 10, "");
                    excel.SetValue(5, 4, times[0]);
                    excel.SetValue(5, 5, times[1]);
                    excel.SetValue(5, 6, times[2]);
                    excel.SetValue(5, 7, times[3]);
                    excel.SetValue(5, 8, times[4]);
                    excel.SetValue(5, 9, MultiLanguage.GetText(532));
                    excel.SetValue(5, 10, MultiLanguage.GetText(1558));
                    excel.SetValue(5, 11, ObdeVio.MultiLanguage.GetText(4522));

                    int index = 1;
                    // Data starts at row 6, and each channel takes three rows in the same
                    // condition order as the grid. Two channels fill rows 6 to 8 and 9 to 11.
                    int nStartIndex = 6;
                    foreach (ChnData chnData in lstChnData)
                    {
                        excel.Merge("A" + nStartIndex, "A" + (nStartIndex + 2));
                        excel.SetValue(nStartIndex, 1, index.ToString());
                        excel.Merge("B" + nStartIndex, "B" + (nStartIndex + 2));
                        excel.SetValue(nStartIndex, 2, chnData.m_strDetail);
                        excel.SetValue(nStartIndex,3,status[0]);
                        excel.SetValue(nStartIndex + 1, 3, status[1]);
                        excel.SetValue(nStartIndex + 2, 3, status[2]);

                        // Entries 0, 1 and 2 of m_lstData are written in the rows labelled
                        // status[0], status[1] and status[2].
                        DetectData oCalmData = chnData.m_lstData[0];
                        DetectData oRootedData = chnData.m_lstData[1];
                        DetectData oBreakData = chnData.m_lstData[2];
                        // Sheet columns 4 to 8 (D to H) take readings 0 to 4, with three decimals.
                        // Unmeasured readings leave their cells empty.
                        for(int j = 4;j <=8;j++)
                        {
                            int tmpj = j - 4;
                            if (oCalmData.IsMeasure(tmpj))
                            {
                                excel.SetValue(nStartIndex, j, string.Format("{0:F3}", oCalmData.GetValue(tmpj)));
                            }
                            if (oRootedData.IsMeasure(tmpj))
                            {
                                excel.SetValue(nStartIndex + 1, j, string.Format("{0:F3}", oRootedData.GetValue(tmpj)));
                            }
                            if(oBreakData.IsMeasure(tmpj))
                            {
                                excel.SetValue(nStartIndex + 2,j,string.Format("{0:f3}",oBreakData.GetValue(tmpj)));
                            }

                        }
                        SetMeasureVal(excel, nStartIndex, oCalmData);
                        SetMeasureVal(excel, nStartIndex + 1, oRootedData);
                        SetMeasureVal(excel, nStartIndex + 2, oBreakData);
                        nStartIndex += 3;
                        index++;
                    }
                    // The border covers the header block and all data rows, ending at the last row
                    // written. With two channels the range is A3:K11.
                    excel.SetBorderColor("A3", "K" + (nStartIndex - 1));

                    excel.Save();
                }
                catch (System.Exception ex)
                {
                    // On failure, the error message is shown and the prompt to open the file is
                    // skipped.
                    bShow = false;
                    DHMsgBox.Show(ex.Message, DHMsgBoxIcon.Information);
                }
                finally
                {
                    excel.Close();
                }
            }

            // After a successful save the user is asked, with text 3711, whether to open the file,
            // and it is then opened through the shell with its associated program.
            if (bShow && DHMsgBox.Show(3711,DHMsgBoxIcon.Question))
            {
                Process.Start(sFileName);
            }
        }
        /// <summary>
        /// 设置平均值哪些
        /// </summary>
        /// <param name="excel"></param>
        /// <param name="nStartRowIndex"></param>
        /// <param name="oDetectData"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMeasureVal(MSOffice.ExcelFile excel, int nStartRowIndex,DetectData oDetectData)
        {
            if (!oDetectData.IsMeasure())
            {
                return;
            }
            // The statistics go into sheet columns 9, 10 and 11 (I, J and K), right after the five
            // reading columns.
            excel.SetValue(nStartRowIndex, COLUMN_INDEX_AVERAGE, string.Format("{0:F3}", oDetectData.m_fltAverageValue));
            excel.SetValue(nStartRowIndex, COLUMN_INDEX_MAX, string.Format("{0:F3}", oDetectData.m_fltMaxValue));
            excel.SetValue(nStartRowIndex, COLUMN_INDEX_JUDGE, oDetectData.m_bEligibility == true ? MultiLanguage.GetText(4510) : ObdeVio.MultiLanguage.GetText(4511));
            if (!oDetectData.m_bEligibility)
            {
                // Only a failing judgement gets a red cell background.
                excel.SetBackColor(nStartRowIndex, COLUMN_INDEX_JUDGE, System.Drawing.Color.Red);
            }
        }
        #endregion
        #region 修改相关

        /// <summary>
        /// 改变样本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void comboBoxCount_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1, meaning no selection, is ignored, so clearing the box does not
            // change m_AirParam.
            if (comboBoxCount.SelectedIndex != -1)
            {
                ChangeIndex(comboBoxCount.SelectedIndex);
            }
        }
        /// <summary>
        /// 判断用的类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void txtPanDing_TextChanged(object sender, EventArgs e)
        {
            double dbValue;
            // Only text that parses as a number is applied. While the text does not parse, the
            // previous judge value stays in force.
            if (double.TryParse(txtPanDing.Text, out dbValue))
            {
                ChangeJudgeValue(dbValue);
            }
        }
        /// <summary>
        /// 工况
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void comboGongKuang_SelectedIndexChanged(object sender, EventArgs e)
        {
            // As with the reading box, a selection of -1 leaves the stored condition unchanged.
            if (comboGongKuang.SelectedIndex != -1)
            {
                ChangeWorkType(comboGongKuang.SelectedIndex);
            }
        }
        #endregion
        /// <summary>
        /// 表格获得焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void axMSFlexGrid1_Enter(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// 重取数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void button2_Click(object sender, EventArgs e)
        {
            bool hasMeasure = false;
            // The reset asks first only when some channel has at least one stored reading.
            for(var i = 0; i < m_lstChnData.Count; i++)
            {
                if (!m_lstChnData[i].IsMeasure())
                {
                    continue;
                }
                hasMeasure = true;
                break;
            }
            if (hasMeasure)
            {
                // Declining still rebuilds the channel list from the current signals, and channels
                // that still match keep their readings.
                if (!FenbeVel.DHMsgBox.Show(4523, DHMsgBoxIcon.Question))
                {
                    FindAllUseChn();
                    return;
                }
                // Confirming clears the list, so FindAllUseChn finds no existing entries and
                // builds every channel with empty data.
                m_lstChnData.Clear();
            }
            FindAllUseChn();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnMacInfo_Click(System.Object sender, System.EventArgs e)
        {
            // The dialog is modal, opens centred on the screen and gets the same m_AirParam object
            // this control uses for export and persistence.
            MacInfoWindow oMacInfo = new MacInfoWindow();
            oMacInfo.StartPosition = FormStartPosition.CenterScreen;
            oMacInfo.Init(m_AirParam);
            oMacInfo.ShowDialog();
        }
        
    }
}
