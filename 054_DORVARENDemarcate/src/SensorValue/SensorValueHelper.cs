/*
 * Runs the "SensorValue" demarcation item on top of ADemarcateHelper. InitializeTemplate has to
 * come first: it creates the event handler, loads the stored template and extension parameters for
 * the default instrument, and sets up the result grid. ShowConfig edits the template in a dialog,
 * saves it on OK and passes the new extension parameters and reference acceleration to the
 * handler. DoDemarcate resets and starts the handler, then picks the standard and calibrate
 * channels and hands their signals over in that order. The handler's Demarcated event is raised
 * again from this helper.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Algorithm;
using Channel;

namespace DORVAREN.Demarcate.SensorValue
{
    public sealed class SensorValueHelper : ADemarcateHelper
    {
        /// <summary>
        /// A new handler is created by each InitializeTemplate call and is null until then, so
        /// DoDemarcate and the OK path of ShowConfig need InitializeTemplate to have run.
        /// </summary>
        private SensorValueEventHandler m_eventHandler;
        private List<MeasureRange<int, float>> m_Template;
        /// <summary>
        /// This starts as CurrentItem.Description, then takes whatever name ReadTemplate returns.
        /// ShowConfig overwrites it with the stored name when it opens and with the dialog's name
        /// on OK.
        /// </summary>
        private string m_sTemplateName = string.Empty;
        private SensorValueTemplateExtendParameter m_extendParameter;
        private SensorValueControl m_paramCtrl = new SensorValueControl();

        public SensorValueHelper() : base()
        {
           
        }

        protected override string ItemName
        {
            get { return "SensorValue"; }
        }

        public override string TemplateName
        {
            get { return m_sTemplateName; }
        }

        protected override ADemarcateEventHandler EventHandler
        {
            get { return m_eventHandler; }
        }

        public override ADemarcateParameterControl ParameterControl
        {
            get { return m_paramCtrl; }
        }

        public override bool SelectSignalSource()
        {
            return true;
        }

        /// <summary>
        /// Raises this helper's Demarcated event when the handler reports one; InitializeTemplate
        /// subscribes it.
        /// </summary>
        private void OnDemarcated(object sender, EventArgs e)
        {
            OnDemarcated(e);
        }

        public override void DoDemarcate()
        {
            // With no known signal source, the item falls back to manual mode before the run
            // starts.
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Unknown)
            {
                this.CurrentItem.Mode = DemarcateMode.Manual;
            }

           


            DemarcateEnv.Instance.ProcessChatEvent.processChatDelEvent(this, new Algorithm.ChatChangeEventArgs(this));
            DemarcateEnv.Instance.ProcessChatEvent.processChatAddEvent(this, new Algorithm.ChatChangeEventArgs(this));

            // Removing before adding keeps exactly one pause subscription however often
            // DoDemarcate runs, since removing a handler that is not attached does nothing.
            EventHandler.DemarcatePaused -= new EventHandler(OnDemarcateEventPaused);
            EventHandler.DemarcatePaused += new EventHandler(OnDemarcateEventPaused);

            EventHandler.Reset();
            EventHandler.Precision = Precision;
            EventHandler.SetSignalHandleSource();
            EventHandler.Start();
            EventHandler.IsHorizontalGrid = this.IsHorizontalGrid;
            EventHandler.DemarcateScope = DemarcateScope;

            // The parameter control's sample frequency is used only when its parameter is a
            // SensorValueParameter; otherwise the hardware value applies.
            SensorValueParameter DeviceParam = this.m_paramCtrl.Parameter as SensorValueParameter;
            if (DeviceParam != null)
            {
                this.m_eventHandler.SampleFrequency = DeviceParam.SampleFrequency;
            }
            else
            {
                this.m_eventHandler.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
            }

            // The standard channel is added before the calibrate channel, and that order carries
            // into listsignals, where index 0 becomes the standard signal and index 1 the
            // calibrate signal. Only the first match of each ID is taken. A channel missing from
            // SelectedChannel is left out, and an identical ID for both adds the same key twice.
            List<Channel_Key> chs = new List<Channel_Key>();
            foreach (Channel_Key chn in SelectedChannel)
            {
                if (chn.m_nChannelID == CurrentItem.StandardChannel)
                {
                    chs.Add(chn);
                    break;
                }
            }

            foreach (Channel_Key chn in SelectedChannel)
            {
                if (chn.m_nChannelID == CurrentItem.CalibrateChannel)
                {
                    chs.Add(chn);    
                    break;
                }
            }
            EventHandler.SelectedChannel = chs;


            List<Signal> listsignals = new List<Signal>();
            List<HardChannel> hchs = DemarcateEnv.Instance.UsefullChannels();

            // Each key is matched to a usable hardware channel by machine and channel number. A
            // key with no match gets no signal, so fewer than two signals can result.
            foreach (Channel_Key channlkey in chs)
            {
                foreach (HardChannel hch in hchs)
                {
                    if (channlkey.m_nMacChnID == hch.m_nMacChnID && channlkey.m_nMachineID == hch.m_nMachineID)
                    {
                        Signal s = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hch);
                        EventHandler.AppendSignal(s);
                        listsignals.Add(s);
                        break;
                    }
                }
            }
            EventHandler.SetProcessSourceSignal(listsignals);
            EventHandler.ReSetProcessSource();
            // With fewer than two signals, StandardSignal and CalibrateSignal keep their earlier
            // values.
            if (listsignals.Count >= 2)
            {
                m_eventHandler.StandardSignal = listsignals[0];
                m_eventHandler.CalibrateSignal = listsignals[1];
            }

        }
        /// <summary>
        /// Returns true only when the dialog closes with OK. On cancel nothing is saved, although
        /// m_sTemplateName already holds the name read from the stored template.
        /// </summary>
        public override bool ShowConfig()
        {
            if (!base.ShowConfig())
                return false;

            int machineID = 0;
            int chanCount = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineID, out chanCount);

            SensorValueTemplateWnd wnd = new SensorValueTemplateWnd();

            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var temp = new DecmarcateTemplateHelper<int, float>();
            temp.ScopeConverter = Convert.ToInt32;
            temp.StandardConverter = Convert.ToSingle;

            bool bDefualtExtend = false;
            string name = string.Empty;
            ExtendTemplateParameter etp;
            // ReadTemplate fills name through ref. An empty result shows the current item's
            // description in the dialog, or an empty string when there is no current item.
            wnd.MeasureRanges = temp.ReadTemplate(machineID, ItemName, ref name, ref bDefualtExtend, out etp);
            wnd.TemplateName = m_sTemplateName = name;
            if (wnd.TemplateName.Length < 1)
            {
                wnd.TemplateName = this.CurrentItem == null ? string.Empty : this.CurrentItem.Description;
            }
            // The dialog fields keep their own defaults when the stored extension is missing or of
            // another type.
            SensorValueTemplateExtendParameter sensorValueParameter = etp as SensorValueTemplateExtendParameter;
            if (sensorValueParameter != null)
            {
                wnd.RefFrequency = sensorValueParameter.RefFrequency;
                wnd.RefAcceleration = sensorValueParameter.RefAcceleration;
                wnd.BaseVoltage = sensorValueParameter.BaseVoltage;
                wnd.RefPeriodicity = sensorValueParameter.RefPeriodicity;
                wnd.MeasurePrecision = sensorValueParameter.MeasurePrecision;
                wnd.ResultPrecision = sensorValueParameter.ResultPrecision;
                //bug#14973 精度字段设置，2012-08-27
                wnd.Precision = sensorValueParameter.Precision;
                wnd.MaxVoltage = sensorValueParameter.MaxVoltage;
            }
            wnd.Owner = System.Windows.Application.Current.MainWindow;
            bool? response = wnd.ShowDialog();
            if (response.HasValue && response.Value)
            {
                // A fresh parameter object is built from the dialog, saved with the measure
                // ranges, and handed to the event handler, whose standard value becomes the
                // reference acceleration.
                sensorValueParameter = new SensorValueTemplateExtendParameter();
                sensorValueParameter.RefFrequency = wnd.RefFrequency;
                sensorValueParameter.RefAcceleration = wnd.RefAcceleration;
                sensorValueParameter.BaseVoltage = wnd.BaseVoltage;
                sensorValueParameter.RefPeriodicity = wnd.RefPeriodicity;
                sensorValueParameter.MeasurePrecision = wnd.MeasurePrecision;
                sensorValueParameter.ResultPrecision = wnd.ResultPrecision;
                //bug#14973 精度字段设置，2012-08-27
                sensorValueParameter.Precision = wnd.Precision;
                sensorValueParameter.MaxVoltage = wnd.MaxVoltage;
                temp.SaveTemplate(machineID, ItemName, wnd.TemplateName, false, wnd.MeasureRanges, sensorValueParameter);
                m_sTemplateName = wnd.TemplateName;
                wnd.ExtendParameter = sensorValueParameter;

                m_eventHandler.ExtendParameter = wnd.ExtendParameter;
                m_eventHandler.DemarcatingStandardValue = wnd.RefAcceleration;
            }
            return response.HasValue && response.Value;
        }


        /// <summary>
        /// Rebuilds the event handler and grid helper for the current item. CurrentItem must be
        /// set, since its Description is read without a null check.
        /// </summary>
        public override void InitializeTemplate()
        {
            int machineID = 0;
            int chanCount = 0;
            DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineID, out chanCount);
            // The old handler is unsubscribed so it no longer raises Demarcated through this
            // helper.
            if (m_eventHandler != null)
            {
                m_eventHandler.Demarcated -= new EventHandler(OnDemarcated);
            }
            m_eventHandler = new SensorValueEventHandler();
            m_eventHandler.Demarcated += new EventHandler(OnDemarcated);            
            // The description seeds the name passed by ref to ReadTemplate below, which may
            // replace it.
            m_sTemplateName = CurrentItem.Description;            
            base.InitializeTemplate();
            var temp = new DecmarcateTemplateHelper<int, float>();
            temp.ScopeConverter = Convert.ToInt32;
            temp.StandardConverter = Convert.ToSingle;
            bool bDefualtExtend = default(bool);
            ExtendTemplateParameter extendParameter;
            m_Template = temp.ReadTemplate(machineID, ItemName, ref m_sTemplateName, ref bDefualtExtend, out extendParameter);
            m_extendParameter = extendParameter as SensorValueTemplateExtendParameter;
            // A missing or differently typed extension is replaced with a default one, so the
            // handler and grid helper do not receive null here.
            if (m_extendParameter == null)
            {
                m_extendParameter = new SensorValueTemplateExtendParameter();                
            }
            m_eventHandler.CurrentDemarcateItem = CurrentItem;
            m_eventHandler.Template = m_Template;
            m_eventHandler.ExtendParameter = m_extendParameter;
            m_eventHandler.DataGrid = DataGrid;
            m_eventHandler.Precision = Precision;
            // The grid helper gets the same grid, precision, template and extension as the
            // handler, and InitializeGrid runs only after all of them are assigned.
            m_eventHandler.GridHelper = new SensorValueGridDisplayHelper();            
            m_eventHandler.GridHelper.DataGrid = DataGrid;
            m_eventHandler.GridHelper.Precision = Precision;
            m_eventHandler.GridHelper.SelectedChannel = SelectedChannel;
            m_eventHandler.GridHelper.Template = m_Template;
            m_eventHandler.GridHelper.DemarcateItem = CurrentItem;
            m_eventHandler.GridHelper.ExtendParameter = m_extendParameter;
            m_eventHandler.GridHelper.InitializeGrid();
        }
    }
}
