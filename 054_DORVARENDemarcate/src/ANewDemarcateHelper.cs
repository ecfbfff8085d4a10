/*
 * Defines the shared base for calibration helpers that pair a template read from storage with a
 * grid displayer and an event handler supplied by the derived class. The constructor loads the
 * calibration item by ItemName. InitializeTemplate then reads the template for the default machine
 * and hands the grid, item and template to GridDisplayer, so DataGrid must be assigned first.
 * DoDemarcate resets and starts EventHandler, copies precision, selected channels and grid
 * orientation onto it, and appends one online signal per selected usable channel. Stop, Pause and
 * Continus only forward to EventHandler, and the chat callbacks do nothing beyond returning true
 * where a result is required.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Channel;
using DORVAREN.Demarcate.FreqResponse;
using ObdeVio;
using DH.Windows.Forms;

namespace DORVAREN.Demarcate
{
    public abstract class ANewDemarcateHelper<T, K> : IDemarcateHelper, Algorithm.IChat
    {
        /// <summary>
        /// Loaded once in the constructor and passed to GridDisplayer by each InitializeTemplate
        /// call.
        /// </summary>
        private DemarcateItem _mDemarcateItem;

        #region 内容资源
        protected abstract AGridDisplayer<T,K> GridDisplayer { get; }
        /// <summary>
        /// Null until InitializeTemplate runs; Template returns this field, so derived code that
        /// reads it earlier sees null.
        /// </summary>
        private DecmarcateTemplate<T, K> m_template;
        private DecmarcateTemplateHelper<T, K> m_templateHelper = new DecmarcateTemplateHelper<T, K>();
        private bool m_isHorizontalGrid;
        private RowMergedGrid m_Grid;
        /// <summary>
        /// Tolerance copied onto EventHandler at each DoDemarcate; a later change does not reach a
        /// run already started through this class.
        /// </summary>
        private float m_Precision = 1;
        private float m_SourcePrecision=1f;
        /// <summary>
        /// Starts empty; DoDemarcate hands this list reference to EventHandler and uses it to pick
        /// which channels get signals.
        /// </summary>
        private List<Channel_Key> m_selectedChannel=new List<Channel_Key>();
        #endregion 内容资源结束

        #region IDemarcateHelper 成员

        /// <summary>
        /// ItemName is read here, in the base constructor, before any derived constructor body has
        /// run, so a derived override must return its name without depending on its own instance
        /// fields.
        /// </summary>
        protected ANewDemarcateHelper()
        {
            _mDemarcateItem = DemarcateItemFactory.Read(ItemName);
        }

        #region 公共属性

        #region Template
        protected DecmarcateTemplate<T, K> Template
        {
            get
            {
                return m_template;
            }
        }

        protected DecmarcateTemplateHelper<T, K> TemplateHelper
        {
            get
            {
                return m_templateHelper;
            }
        }
        #endregion Template

        #region Status
        /// <summary>
        /// 标定状态
        /// </summary>
        public DemarcateStatusEnum Status
        {
            get
            {
                // Status is not stored here; it comes from the handler returned by EventHandler.
                return EventHandler.Status;
            }
        }
        #endregion Status

        #region IsHorizontalGrid
        public bool IsHorizontalGrid
        {
            get
            {
                return m_isHorizontalGrid;
            }
            set
            {
                m_isHorizontalGrid = value;
            }
        }
 
        #endregion IsHorizontalGrid

        #endregion 公共属性

        #region 基类方法

        #region InitializeTemplate
        /// <summary>
        /// 初始化模板
        /// </summary>
        public virtual void InitializeTemplate()
        {
            int machineid;
            int instrumentid;
            // The template is looked up by the default machine id together with ItemName.
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineid, out instrumentid);
            m_template = m_templateHelper.Read(machineid, ItemName);
            // The grid is taken from DataGrid at this moment, so DataGrid must be assigned before
            // InitializeTemplate; a later assignment does not reach the displayer through this
            // method.
            GridDisplayer.DataGrid = m_Grid;
            GridDisplayer.DemarcateItem = _mDemarcateItem;
            GridDisplayer.Template = m_template;
        }
        #endregion InitializeTemplate

       /// <summary>
        /// 清空模板
        /// </summary>
        public virtual void ClearTemplate()
        {
            // Clears through the displayer only; the template loaded by InitializeTemplate is
            // kept.
            GridDisplayer.ClearGrid();
        }


        #region DoDemarcate
        /// <summary>
        /// 做标定
        /// </summary>
        public virtual void DoDemarcate()
        {
            // The delete notification is raised before the add notification on every start, with
            // this helper as both sender and event argument.
            DemarcateEnv.Instance.ProcessChatEvent.processChatDelEvent(this, new Algorithm.ChatChangeEventArgs(this));
            DemarcateEnv.Instance.ProcessChatEvent.processChatAddEvent(this, new Algorithm.ChatChangeEventArgs(this));
            // Reset and Start run before SelectedChannel and IsHorizontalGrid are assigned, so the
            // handler receives the channel list and orientation only after Start has returned.
            EventHandler.Reset();
            EventHandler.Precision = Precision;
            EventHandler.Start();
            EventHandler.SelectedChannel = SelectedChannel;
            EventHandler.IsHorizontalGrid = m_isHorizontalGrid;
            // Signals are appended in the order of UsefullChannels, not of SelectedChannel: with
            // selection (1,3),(1,1) and usable channels (1,1),(1,2),(1,3), the signal for (1,1) is
            // added before the one for (1,3). A selected key with no usable channel gets no
            // signal.
            foreach (HardChannel channel in DemarcateEnv.Instance.UsefullChannels())
            {
                bool seleted = false;
                foreach (Channel_Key mychannel in SelectedChannel)
                {
                    // Channels are matched on machine id plus machine channel id; m_nChannelID is
                    // not compared.
                    if (mychannel.m_nMacChnID == channel.m_nMacChnID && mychannel.m_nMachineID == channel.m_nMachineID)
                    {
                        seleted = true;
                        break;
                    }
                }
                if (seleted)
                {
                    Algorithm.Signal sig = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(channel);
                    EventHandler.AppendSignal(sig);
                }
            }
        }
        #endregion DoDemarcate

        #region Stop

        /// <summary>
        /// 停止标定
        /// </summary>
        public virtual void Stop()
        {
            EventHandler.Stop();
        }

        #endregion Stop

        #region Pause

        /// <summary>
        /// 暂停标定
        /// </summary>
        public virtual void Pause()
        {
            EventHandler.Pause();
        }

        #endregion Pause

        #region Continus
        public void Continus()
        {
            EventHandler.Continus();
        }
        #endregion Continus

        #region DataGrid

        public RowMergedGrid DataGrid
        {
            get
            {
                return m_Grid;
            }

            set
            {
                m_Grid = value;
            }
        }
        /// <summary>
        /// 获取标定模板名称
        /// </summary>
        public abstract string TemplateName { get; }

        /// <summary>
        /// 获取标定事件处理器
        /// </summary>
        public abstract ADemarcateEventHandler EventHandler { get; }

        #endregion DataGrid

        #region Precision

        public float Precision
        {
            get { return m_Precision; }
            set
            {
                m_Precision = value;
             }
        }

        public float SourcePrecision {
            get
            {
                return m_SourcePrecision;

            }
            set
            {
                m_SourcePrecision=value;
            }
        }

        #endregion Precision

        #region SelectedChannel

        /// <summary>
        /// The setter replaces the list reference; DoDemarcate uses whatever list is set at the
        /// moment it runs.
        /// </summary>
        public List<Channel_Key> SelectedChannel
        {
            get{return m_selectedChannel;}
            set{m_selectedChannel=value;}
        }

        #endregion SelectedChannel

        #region ShowConfig
        public abstract bool ShowConfig();
        public abstract void Save(ReportComment reportHeader, string fileName);
        #endregion ShowConfig
        #region ParameterControl
        public abstract ADemarcateParameterControl ParameterControl { get; }
        #endregion
        #endregion 基类方法

        #region 抽象方法
        public abstract string ItemName { get; }
        public abstract bool SelectSignalSource();
        #endregion

        #endregion

        #region IChat 成员

        /// <summary>
        /// The recalculation start and end, refresh and wait callbacks are empty, and both sample
        /// checks report success.
        /// </summary>
        public virtual void EndReCal(List<string> ListRunNumber)
        {
      
        }
        public virtual bool EndSample()
        {
            return true;
        }

        /// <summary>
        /// nBlockSize is passed by ref but left unchanged, so the caller keeps its own block size.
        /// </summary>
        public void GetMinContinueDataCount(ref int nBlockSize)
        {
     
        }

        public bool PrepareSample(bool bKeepSample, long nLastSaveCount, bool bScopeSample = true)
        {

            // Accepts the request whatever the scope flag, so the sample is always prepared.
            return true;
        }

        /// <summary>
        /// Returns true for any sample info, the same as the other overload.
        /// </summary>
        public bool PrepareSample(Algorithm.Sample_Info sampleinfo)
        {
            return true;
        }

        public void RefreshChat()
        {
    
        }

        public void StartReCal(List<string> ListRunNumber)
        {
     
        }

        public void WaitChatRefresh()
        {
       
        }

        #endregion
    }
}
