/*
 * Hosts a storing-rule UI control inside a module framework, building it lazily when a menu or the
 * StoreModuleAnalysis tool button is activated and handing it to the host. Showing the module
 * subscribes to sample-start, parameter-load and hardware link-change events, and the last two
 * re-run the control's InitUI. Closing the menu, closing the module or disposing it all dispose
 * the control, clear the field and unsubscribe, so the next activation builds a fresh control.
 */
namespace MilaRix
{
    using Algorithm;
    using Common;
    using ParamCommonControl;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    /// <summary>
    /// StoreModule compares against string literals with these same values rather than using these
    /// constants.
    /// </summary>
    public class StoreDefine
    {
        public const string STORE_MODULE = "StoreModule";
        public const string STORE_MODULE_ANALYSIS = "StoreModuleAnalysis";
    }

    public class StoreModule : DHBaseModule
    {
        /// <summary>
        /// This is null until the first menu or tool-button activation and null again after close,
        /// which is why every handler tests it before use.
        /// </summary>
        private StoringRule m_StoringRule;

        public StoreModule()
        {
            this.m_ModuleType = "StoreModule";
        }

        protected override void InitCalDealID()
        {
            // StoreModuleAnalysis is the only command ID that the tool-button handlers below act
            // on.
            this.m_CanDealID.Add("StoreModuleAnalysis");
        }

        protected override bool OnInitModule()
        {
            return true;
        }        

        private void MainController_EventParamLoad(object sender, ParamEvent e)
        {
            if (this.m_StoringRule != null)
            {
                this.m_StoringRule.InitUI();
            }
        }

        private void AddEvent()
        {
            this.m_MainController.EventSampleStart += new EventHandler<EventArgs>(MainControl_EventSampleStart);
            this.m_MainController.GetParamOperator().EventParamLoad += new EventHandler<ParamEvent>(this.MainController_EventParamLoad);
            this.m_HardWareCtrl.MacLinkChanged += new EventHandler<EventArgs>(MainWindow_MacLinkChanged);
        }

        private void RemoveEvent()
        {
            this.m_MainController.EventSampleStart -= new EventHandler<EventArgs>(MainControl_EventSampleStart);
            this.m_MainController.GetParamOperator().EventParamLoad -= new EventHandler<ParamEvent>(this.MainController_EventParamLoad);
            this.m_HardWareCtrl.MacLinkChanged -= new EventHandler<EventArgs>(MainWindow_MacLinkChanged);
        }

        protected override void OnShowModule()
        {
            // Removing before adding stops repeated shows from attaching each handler twice, and
            // removing a delegate that was never added does nothing.
            this.RemoveEvent();
            this.AddEvent();
        }

        protected override bool OnCloseModule()
        {
            if (this.m_StoringRule != null)
            {
                this.m_StoringRule.Dispose();
                this.m_StoringRule = null;
            }
            this.RemoveEvent();
            return true;
        }

        private void RefreshStoreRule()
        {
            Action action = null;
            if (this.m_StoringRule == null)
            {
                return;
            }
            // On the control's own thread InitUI runs directly. Otherwise it is queued with
            // BeginInvoke, and the field is checked again inside the delegate because a close may
            // null it before the queued call runs.
            if (this.m_StoringRule.CheckAccess())
            {
                this.m_StoringRule.InitUI();
            }
            else
            {
                Dispatcher dispatcher = this.m_StoringRule.Dispatcher;
                if (action == null)
                {
                    action = delegate {
                        if (this.m_StoringRule != null)
                        {
                            this.m_StoringRule.InitUI();
                        }
                    };
                }
                dispatcher.BeginInvoke(action, new object[0]);
            }
        }

        private void MainWindow_MacLinkChanged(object sender, EventArgs e)
        {
            this.RefreshStoreRule();
        }

        /// <summary>
        /// This handler is subscribed in AddEvent but does nothing when sampling starts.
        /// </summary>
        private void MainControl_EventSampleStart(object sender, EventArgs e)
        {
        }

        protected override bool OnDisposeModule()
        {
            // Disposing takes the same path as closing.
            return this.OnCloseModule();
        }

        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            // An existing control is reused, so repeated menu opens return the same instance until
            // a close clears it.
            this.CreateStoreRuleControl();
            control = this.m_StoringRule;
            return true;
        }

        private void CreateStoreRuleControl()
        {
            if (this.m_StoringRule == null)
            {
                this.m_StoringRule = new StoringRule();
                this.m_StoringRule.SetProjectPathVisible(true);
                // The online analysis time is cast with as, so it arrives as null if the
                // controller returns another type.
                this.m_StoringRule.SetSearchInstrument(this.m_MainController, this.m_HardWareCtrl, this.m_MainController.GetOnlineAnalysisTime() as AnalysisTime);
            }
        }

        protected override bool OnCloseMenu(MenuInfo menu)
        {
            return this.OnCloseModule();
        }

        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            bool flag = false;
            string cmdID = info.CmdID;
            string str2 = cmdID;
            // The match is exact and case-sensitive. Any other ID, or a null one, returns false
            // without creating or showing the control.
            if ((cmdID != null) && (str2 == "StoreModuleAnalysis"))
            {
                flag = true;
                info.IsSelected = true;
                this.CreateStoreRuleControl();
                this.m_Basewindow.ShowControl(this.m_StoringRule);
            }
            return flag;
        }

        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            string cmdID = info.CmdID;
            if (cmdID != null)
            {
                // Only this ID copies IsSelected onto its tool button. Other IDs leave the button
                // untouched.
                if (!(cmdID == "StoreModuleAnalysis"))
                {
                    return;
                }
                base.SetToolButtonSelStatus(info.ToolBarControl, info.IsSelected);
            }
        }
    }
}
