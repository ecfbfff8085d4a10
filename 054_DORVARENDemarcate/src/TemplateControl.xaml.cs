/*
 * Hosts one calibration template helper and relays commands and events between it and the rest of
 * the window. ChangeDemarcateItem gets a helper from DemarcateItemFactory and subscribes to its
 * completion and pause events. It then pushes the held scope and channel list into the helper and
 * places the helper's parameter control in the upper container. The helper's Windows Forms data
 * grid and wave preview go into a panel in the lower container. Scope and channels reach the
 * helper only through InitializeTemplate, and the three precision values only through DoDemarcate,
 * so setting these properties alone does not change a loaded template. When no helper is loaded,
 * most commands return quietly and Status reads Stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Channel;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 标定控件
    /// </summary>
    public partial class TemplateControl : UserControl
    {
        /// <summary>
        /// 标定模板接口
        /// </summary>
        private ADemarcateHelper m_demarcateTemplate = null;

        /// <summary>
        /// 当前标定范围
        /// </summary>
        private DemarcateScope m_eScope = DemarcateScope.System;
        /// <summary>
        /// 当前使用通道列表(标定的通道)
        /// </summary>
        private List<Channel_Key> m_selectedChannel = new List<Channel_Key>();
        /// <summary>
        /// 相对精度
        /// </summary>
        protected float m_Precision = 1.0f;

        /// <summary>
        /// 绝对精度
        /// </summary>
        protected float m_AbsPrecision = 1.0f;

        /// <summary>
        /// 信号源精度
        /// </summary>
        protected float m_sourcePrecision = 1.0f;

        /// <summary>
        /// 标定模板名称
        /// </summary>
        private string m_templateName = string.Empty;

        /// <summary>
        /// 构造模板控件
        /// </summary>
        public TemplateControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 标定范围
        /// </summary>
        public DemarcateScope DemarcateScope
        {
            get
            {
                return m_eScope;
            }
            set
            {
                m_eScope = value;
            }
        }

        /// <summary>
        /// 正在标定的物理通道
        /// </summary>
        public List<Channel_Key> SelectedChannel
        {
            get
            {
                return m_selectedChannel;
            }
            set
            {
                m_selectedChannel = value;
            }
        }

        /// <summary>
        /// 设置相对精度
        /// </summary>
        public float Precision
        {
            set
            {
                // The value is only stored here; it is given to the helper at the next
                // DoDemarcate.
                m_Precision = value;
            }
        }

        /// <summary>
        /// 设置绝对精度
        /// </summary>
        public float AbsPrecision
        {
            set
            {
                // DoDemarcate passes this on only when the current item has
                // AbsolutePrecisionEnabled; otherwise the helper keeps its own absolute precision.
                m_AbsPrecision = value;
            }
        }

        /// <summary>
        /// 获取设置信号源精度
        /// </summary>
        public float SourcePrecision
        {
            get
            {
                return m_sourcePrecision;
            }
            set
            {
                m_sourcePrecision = value;
            }
        }

        /// <summary>
        /// 标定模板名称
        /// </summary>
        public string TemplateName
        {
            get
            {
                // Filled from the helper after it is initialized in ChangeDemarcateItem, so it
                // reflects the most recently loaded item.
                return m_templateName;
            }
        }

        /// <summary>
        /// 获取标定模板的状态
        /// </summary>
        public DemarcateStatusEnum Status
        {
            get
            {
                // With no helper loaded the control reports Stopped rather than failing.
                if (m_demarcateTemplate != null)
                {
                    return m_demarcateTemplate.Status;
                }
                return DemarcateStatusEnum.Stopped;
            }
        }

        /// <summary>
        /// 标定网格内容是否为空
        /// </summary>
        public bool IsEmptyTemplate
        {
            get
            {
                // True both when no helper is loaded and when the helper's grid has zero rows.
                return m_demarcateTemplate == null || m_demarcateTemplate.DataGrid.Rows.Count < 1;
            }
        }

        /// <summary>
        /// 获取标定模板辅助类
        /// </summary>
        public ADemarcateHelper DemarcateHelper
        {
            get
            {
                return m_demarcateTemplate;
            }
        }

        /// <summary>
        /// 初始化标定模板
        /// </summary>
        /// <param name="item">标定方法类别对象项</param>
        /// <remarks>
        /// ADemarcateHelper 是标定模板处理类的基类
        /// </remarks>
        public void ChangeDemarcateItem(DemarcateItem item)
        {
            // Unhooks the previous helper first, so its completion and pause events stop reaching
            // this control once another item is chosen.
            if (m_demarcateTemplate != null)
            {
                m_demarcateTemplate.Decmarcated -= new EventHandler(OnDecmarcateCompleted);
                m_demarcateTemplate.DemarcatePaused -= new EventHandler(OnDemarcatePaused);
            }
            if (item == null)
            {
                // With a null item the old helper object stays in the field but is already
                // unhooked, and both containers keep their previous content.
                return;
            }
            m_demarcateTemplate = DemarcateItemFactory.CreateDemarcateGrid(item);
            m_demarcateTemplate.Decmarcated += new EventHandler(OnDecmarcateCompleted);
            m_demarcateTemplate.DemarcatePaused += new EventHandler(OnDemarcatePaused);
            // Sets scope and channels before the template builds its grid.
            InitializeTemplate();
            // Read only after initialization: for the voltage nonlinear helper the name is set
            // inside InitializeTemplate, so reading it earlier would return the name's initial
            // value.
            m_templateName = m_demarcateTemplate.TemplateName;
            // The old parameter control is found through the container rather than the old helper
            // and is unhooked, so it no longer forwards download or change events.
            ADemarcateParameterControl control = this.parameterControlContainer.Child as ADemarcateParameterControl;
            if (control != null)
            {
                control.ParameterDownloaded -= new EventHandler(OnParameterDownloadCompleted);
                control.ParameterChanged -= new EventHandler(OnDecmarcatedParameterChanged);
            }
            if (item.ShowParameter == false)
            {
                // Hiding the parameter area empties its container, sets its height to zero,
                // collapses the first grid row and removes the template area's top margin, so the
                // grid takes the whole control.
                this.parameterControlContainer.Visibility = Visibility.Hidden;
                this.parameterControlContainer.Child = null;
                this.parameterControlContainer.Height = 0;
                this.gridTemplate.RowDefinitions[0].Height = new GridLength(0);
                this.demarcateTemplateContainer.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            }
            else
            {
                this.parameterControlContainer.Visibility = Visibility.Visible;
                // The helper's parameter control is hosted and hooked so its download and change
                // events come back through this control.
                this.parameterControlContainer.Child = m_demarcateTemplate.ParameterControl;
                m_demarcateTemplate.ParameterControl.ParameterDownloaded += new EventHandler(OnParameterDownloadCompleted);
                m_demarcateTemplate.ParameterControl.ParameterChanged += new EventHandler(OnDecmarcatedParameterChanged);
                this.parameterControlContainer.Height = m_demarcateTemplate.ParameterControl.Height;
                // The first row is the parameter control's height plus 5; for example, a 120-pixel
                // control gives a 125-pixel row. The template area below is then pushed down by
                // 12.
                this.gridTemplate.RowDefinitions[0].Height = new GridLength(this.parameterControlContainer.Height + 5);
                this.demarcateTemplateContainer.Margin = new System.Windows.Thickness(0, 12, 0, 0);
            }

            System.Windows.Forms.Panel p;
            // An existing Windows Forms panel in the host is reused after being cleared, otherwise
            // a new one is made; in both cases the panel becomes the host's child.
            if (this.demarcateTemplateContainer.Child is System.Windows.Forms.Panel)
            {
                p = this.demarcateTemplateContainer.Child as System.Windows.Forms.Panel;
                p.Controls.Clear();
            }
            else
            {
                p = new System.Windows.Forms.Panel();
            }
            m_demarcateTemplate.DataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            p.Controls.Add(m_demarcateTemplate.DataGrid);
            p.Controls.Add(m_demarcateTemplate.WavePreview);
            p.Dock = System.Windows.Forms.DockStyle.Fill;
            this.demarcateTemplateContainer.Child = p;
        }

        /// <summary>
        /// 标定暂停事件
        /// </summary>
        public event EventHandler DemarcatePaused;
        /// <summary>
        /// 标定暂停事件处理函数
        /// </summary>
        private void OnDemarcatePaused()
        {
            if (DemarcatePaused != null)
            {
                // Re-raised with this control as sender, so subscribers see the control rather
                // than the helper.
                DemarcatePaused(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// 暂停时事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        void OnDemarcatePaused(object sender, EventArgs e)
        {
            // Adapts the helper's EventHandler signature to the parameterless raiser above.
            OnDemarcatePaused();
        }

        /// <summary>
        /// 标定参数设置发生改变事件
        /// </summary>
        /// <param name="sender">标定参数所在控件</param>
        /// <param name="e">参数事件</param>
        void OnDecmarcatedParameterChanged(object sender, EventArgs e)
        {
            // Unlike the other relays, this keeps the original sender, which is the parameter
            // control, not this control.
            OnParameterChanged(sender, e);
        }

        /// <summary>
        /// 参数发生改变事件
        /// </summary>
        private event EventHandler m_ParameterChanged;
        /// <summary>
        /// 参数发生改变事件句柄
        /// </summary>
        public event EventHandler ParameterChanged
        {
            add { m_ParameterChanged += value; }
            remove { m_ParameterChanged -= value; }
        }
        /// <summary>
        /// 参数发生改变函数处理
        /// </summary>
        /// <param name="sender">标定参数所在控件</param>
        /// <param name="e">参数事件</param>
        protected void OnParameterChanged(object sender, EventArgs e)
        {
            if (m_ParameterChanged == null)
            {
                return;
            }
            m_ParameterChanged(sender, e);
        }

        /// <summary>
        /// 根据最新参数重新初始化
        /// </summary>
        public void InitializeTemplate()
        {
            if (m_demarcateTemplate == null)
            {
                return;
            }
            // The order matters: scope and channels must be in place before the helper
            // initializes. The voltage nonlinear helper, for example, hands SelectedChannel to its
            // grid helper during InitializeTemplate.
            m_demarcateTemplate.DemarcateScope = m_eScope;
            m_demarcateTemplate.SelectedChannel = m_selectedChannel;
            m_demarcateTemplate.InitializeTemplate();
        }

        /// <summary>
        /// 模板参数控件的显示模式
        /// </summary>
        public virtual bool DisplayMode
        {
            get
            {
                ADemarcateParameterControl control = this.parameterControlContainer.Child as ADemarcateParameterControl;
                // Reads false when the parameter area is hidden, because the container then holds
                // no child.
                return control != null ? control.DisplayMode : false;
            }
            set
            {
                ADemarcateParameterControl control = this.parameterControlContainer.Child as ADemarcateParameterControl;
                // Setting the mode has no effect while no parameter control is hosted.
                if (control != null)
                {
                    control.DisplayMode = value;
                }
            }
        }

        /// <summary>
        /// 选择信号源
        /// </summary>
        /// <returns>返回选择结果</returns>
        public bool SelectSignalSource()
        {
            // False with no helper loaded; the voltage nonlinear helper always answers true.
            return m_demarcateTemplate != null && m_demarcateTemplate.SelectSignalSource();
        }

        /// <summary>
        /// 模板参数在窗口外部调用后下载
        /// </summary>
        public void Download()
        {
            ADemarcateParameterControl control = this.parameterControlContainer.Child as ADemarcateParameterControl;
            if (control == null)
            {
                return;
            }
            // Completion returns through the control's ParameterDownloaded event, which
            // OnParameterDownloadCompleted turns into this control's DownloadCompleted.
            control.Download();
        }

        /// <summary>
        /// 清空模板
        /// </summary>
        public void ClearGrid()
        {
            if (m_demarcateTemplate == null)
            {
                return;
            }
            m_demarcateTemplate.ClearTemplate();
        }

        /// <summary>
        /// 结束标定
        /// </summary>
        public void Stop()
        {
            if (m_demarcateTemplate == null)
            {
                return;
            }
            m_demarcateTemplate.Stop();
        }

        /// <summary>
        /// 暂停标定
        /// </summary>
        public void Pause()
        {
            if (m_demarcateTemplate == null)
            {
                return;
            }
            m_demarcateTemplate.Pause();
        }

        /// <summary>
        /// 继续标定
        /// </summary>
        public void Continus()
        {
            if (m_demarcateTemplate == null)
            {
                return;
            }
            m_demarcateTemplate.Continus();
        }

        /// <summary>
        /// 移除所有信号
        /// </summary>
        public void RemoveAllSignal()
        {
            if (m_demarcateTemplate == null)
            {
                return;
            }
            m_demarcateTemplate.RemoveAllSignal();
        }

        /// <summary>
        /// 标定
        /// </summary>
        public void DoDemarcate()
        {
            if (m_demarcateTemplate == null)
            {
                return;
            }
            //精度设置
            m_demarcateTemplate.Precision = m_Precision;
            if (m_demarcateTemplate.CurrentItem.AbsolutePrecisionEnabled)
            {//启用绝对精度时设置绝对精度
                // Only in this case does the stored absolute precision reach the helper.
                m_demarcateTemplate.AbsPrecision = m_AbsPrecision;
            }
            //信号源精度设置
            m_demarcateTemplate.SourcePrecision = m_sourcePrecision;
            // The template is cleared right before the run, so each calibration starts from an
            // empty template.
            m_demarcateTemplate.ClearTemplate();
            m_demarcateTemplate.DoDemarcate();
        }

        /// <summary>
        /// 配置模板特定参数
        /// </summary>
        public void ShowConfig()
        {
            if (m_demarcateTemplate == null)
            {
                return;
            }
            // A true result means the configuration was accepted. The helper's own
            // InitializeTemplate is then called, so scope and channels are not pushed again and
            // the helper keeps the values it last received.
            if (m_demarcateTemplate.ShowConfig())
            {
                m_demarcateTemplate.InitializeTemplate();
            }
        }

        /// <summary>
        /// 保存结果
        /// </summary>
        /// <param name="reportHeader">报表文件头信息对象</param>
        /// <param name="fileName">状态信息栏保存的文件名</param>
        public void Save(ReportComment reportHeader, string fileName)
        {
            // This uses the helper directly, so a template must be loaded before saving. The
            // helper's data folder is written into the report header before the helper saves.
            reportHeader.DataFolder = m_demarcateTemplate.DataStorageFolder;
            m_demarcateTemplate.Save(reportHeader, fileName);
        }

        /// <summary>
        /// 标定完成事件处理器
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        void OnDecmarcateCompleted(object sender, EventArgs e)
        {
            // Re-raised through OnDecmarcated with this control as sender.
            OnDecmarcated(e);
        }

        /// <summary>
        /// 参数下载完成事件处理函数
        /// </summary>
        /// <param name="sender">参数下载完成控件</param>
        /// <param name="e">事件参数</param>
        void OnParameterDownloadCompleted(object sender, EventArgs e)
        {
            OnDownloadCompleted(e);
        }

        /// <summary>
        /// 参数下载事件
        /// </summary>
        private event EventHandler m_DownloadCompleted;
        /// <summary>
        /// 参数下载事件事件句柄
        /// </summary>
        public event EventHandler DownloadCompleted
        {
            add { m_DownloadCompleted += value; }
            remove { m_DownloadCompleted -= value; }
        }

        /// <summary>
        /// 参数下载发生后函数回调
        /// </summary>
        /// <param name="e">参数下载事件参数</param>
        protected virtual void OnDownloadCompleted(EventArgs e)
        {
            // Nothing happens when no handler is attached.
            if (m_DownloadCompleted == null)
            {
                return;
            }
            m_DownloadCompleted(this, e);
        }

        /// <summary>
        /// 标定完成事件
        /// </summary>
        private event EventHandler m_Decmarcated;
        /// <summary>
        /// 标定完成事件句柄
        /// </summary>
        public event EventHandler Decmarcated
        {
            add { m_Decmarcated += value; }
            remove { m_Decmarcated -= value; }
        }
        /// <summary>
        /// 标定完成调用函数
        /// </summary>
        /// <param name="e">标定完成参数</param>
        protected virtual void OnDecmarcated(EventArgs e)
        {
            // Nothing happens when no handler is attached.
            if (m_Decmarcated == null)
            {
                return;
            }
            m_Decmarcated(this, e);
        }
    }

}
