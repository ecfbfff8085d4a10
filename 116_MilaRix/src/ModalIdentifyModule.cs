extern alias ModalIDMeasure;
using System.Linq;
using System.Windows.Controls;
using Algorithm;
using PelviFen;

namespace MilaRix
{
    /// <summary>
    /// 模态辨识模块：按识别方法键创建对应的 IModalIdentifyCommon(118 ModalIDAcs、119 ModalIDEFDD、
    /// 120 ModalIDMeasure)，显示其步骤页面；步骤命令交给当前识别方法处理
    /// </summary>
    public class ModalIdentifyModule : DHBaseModule
    {
        // 识别方法键
        private static readonly string[] s_Methods =
        {
            IdentifyDefine.MODELIDENTIFY_NYQUIST_MODULE_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_POLY_MODULE_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_POLYLSCF_MODULE_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_PRONY_MODULE_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_PEAK_MODULE_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_OPPOLYLSCF_MODULE_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_AUTOCROSSSPECT_MODULE_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_TRANSRATE_MODULE_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_EFDD_MODULE_ANALYSIS,
        };

        // 识别方法的步骤命令(各实现的 CmdSupported)
        private static readonly string[] s_Steps =
        {
            IdentifyDefine.MODELIDENTIFY_FFT_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_SELFREQ_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_SELFREQWIDTH_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_STABLYPIC_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_PLOY_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_MODALIDEN_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_CORRELATION_ANALYSIS,
            IdentifyDefine.MODELIDENTIFY_DUMP_ANALYSIS,
        };

        private IModalIdentifyCommon m_Identify;
        private string m_Method;
        private string m_Step;
        private UserControl m_Page;

        public ModalIdentifyModule()
        {
            // 菜单文件(config/menu)中该模块的 Module ID
            m_ModuleType = "ModalIdentifyModule";
        }

        protected override void InitCalDealID()
        {
            m_CanDealID.Add(IdentifyDefine.MODAL_PARAMIDENTIFY_MODULE_ANALYSIS);
            m_CanDealID.AddRange(s_Methods);
            m_CanDealID.AddRange(s_Steps);
        }

        protected override bool OnInitModule()
        {
            ModelService.ST.Init(m_Project);
            return true;
        }

        protected override void OnShowModule()
        {
            m_MainController.GetChartStyle().EventChangedStyle -= ModalIdentifyModule_EventChangedStyle;
            m_MainController.GetChartStyle().EventChangedStyle += ModalIdentifyModule_EventChangedStyle;
        }

        void ModalIdentifyModule_EventChangedStyle()
        {
            if (m_Identify != null)
            {
                m_Identify.SetStyleParamter(m_MainController.GetChartStyle().GetStyle());
            }
        }

        protected override bool OnCloseModule()
        {
            m_MainController.GetChartStyle().EventChangedStyle -= ModalIdentifyModule_EventChangedStyle;
            ReleaseIdentify();
            return true;
        }

        protected override bool OnDisposeModule()
        {
            return OnCloseModule();
        }

        /// <summary>
        /// 再次显示菜单时按当前选中的数据刷新(数据未变时识别方法不重新加载)
        /// </summary>
        protected override bool OnShowMenu(MenuInfo menu, out UserControl control)
        {
            if (m_Identify != null)
            {
                m_Identify.SetData(ModelService.ST.ModalData.GetCurSelModalDataName(m_Identify.TypeID));
            }
            control = m_Page;
            return true;
        }

        protected override bool OnCloseMenu(MenuInfo menu)
        {
            return true;
        }

        protected override bool OnProcessToolButton(DHControlInfo info)
        {
            if (s_Methods.Contains(info.CmdID))
            {
                info.IsSelected = true;
                if (m_Identify == null || m_Method != info.CmdID)
                {
                    CreateIdentify(info.CmdID);
                }
                m_Identify.SetData(ModelService.ST.ModalData.GetCurSelModalDataName(m_Identify.TypeID));
                m_Basewindow.ShowControl(m_Page);
                return true;
            }
            if (m_Identify == null || !m_Identify.OnProcessToolButton(info, m_Basewindow))
            {
                return false;
            }
            m_Step = info.CmdID;
            m_Page = m_Identify.FindPage(m_Step);
            return true;
        }

        /// <summary>
        /// 步骤按钮只在当前识别方法支持时可用
        /// </summary>
        protected override void OnUpdateToolButtonStatus(DHControlInfo info)
        {
            if (s_Steps.Contains(info.CmdID) && info.ToolBarControl != null)
            {
                info.ToolBarControl.IsEnabled = m_Identify != null && m_Identify.CmdSupported.Contains(info.CmdID);
            }
        }

        /// <summary>
        /// 实现的 SetData 在数据名不变时不重新加载，Init 又新建页面，所以换识别方法时新建实现再 Init；
        /// 之前选中的步骤新方法也支持时保留
        /// </summary>
        private void CreateIdentify(string method)
        {
            ReleaseIdentify();
            if (method == IdentifyDefine.MODELIDENTIFY_EFDD_MODULE_ANALYSIS)
            {
                m_Identify = new ModalIDEFDD();
            }
            else if (method == IdentifyDefine.MODELIDENTIFY_AUTOCROSSSPECT_MODULE_ANALYSIS
                || method == IdentifyDefine.MODELIDENTIFY_TRANSRATE_MODULE_ANALYSIS)
            {
                m_Identify = new ModalIDAcs() { IsTransrate = method == IdentifyDefine.MODELIDENTIFY_TRANSRATE_MODULE_ANALYSIS };
            }
            else
            {
                m_Identify = new ModalIDMeasure::MilaRix.ModalIDMeasure() { AnalysisMethod = method };
            }
            m_Method = method;
            string step = m_Identify.CmdSupported.Contains(m_Step) ? m_Step : null;
            m_Step = m_Identify.Init(step, out m_Page);
            m_Identify.SetStyleParamter(m_MainController.GetChartStyle().GetStyle());
        }

        private void ReleaseIdentify()
        {
            if (m_Identify != null)
            {
                m_Identify.Release();
                m_Identify = null;
            }
            m_Method = null;
            m_Page = null;
        }
    }
}
