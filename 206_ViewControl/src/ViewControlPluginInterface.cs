/*
 * Base class for view plugins: a subclass implements GetBaseControl to build the view's control
 * and parameter panel, and calls InitBaseControl to connect them to a Chat and the main
 * controller. The public fields m_MainController, m_DataPreview and m_IsAnalysis must be set
 * before InitBaseControl, which reads them. The protected getters forward to m_MainController.
 * GetPluginInfo derives the plugin key, name and icon path from ChatGUID, ChatNameID and
 * ChatShortName.
 */
using System.Collections.Generic; 
using System.Drawing;
using Algorithm;
using System.Xml;
using System.Windows.Forms;
using Display;
using ObdeVio;
using FenbeVel;
using ViewControl;
namespace ViewControl
{
    /// <summary>
    /// 每个视图需要提供一个视图控件，用于展示该视图
    /// </summary>
    public abstract class ViewControlPluginInterface
    {
        public bool m_IsAnalysis;
        /// <summary>
        /// 对应的视图的GUID
        /// </summary>
        public string ChatGUID { get; set; }
        /// <summary>
        /// 视图显示的多语言ID
        /// </summary>
        public int ChatNameID { get; set; }

        public string ChatShortName { get; set; }

        /// <summary>
        /// 视图是否绘制坐标轴
        /// </summary>
        public bool IsPaintAxis { get; set; }

        /// <summary>
        /// 获得插件的信息
        /// </summary>
        /// <returns></returns>
        public PluginInfo GetPluginInfo()
        {
            return new PluginInfo
            {
                Key = ObdeVio.ExtFun.ToGuid(this.ChatGUID),
                Name = MultiLanguage.GetText(this.ChatNameID),
                Icon = string.Format("/{0}Chat;Component/Source/Images/{0}Chat.png", this.ChatShortName)
            };
        }

        /// <summary>
        /// 创建UI
        /// </summary>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="projectParam">工程过滤器参数</param>
        /// <param name="node">布局信息</param>
        /// <param name="isProjectChat">是否工程图形</param>
        /// <param name="baseControl">视图对应的基础UI界面</param>
        /// <param name="paramControl">参数界面</param>
        public abstract void GetBaseControl(int width,
            int height,
            List<string> projectParam, XmlNode node, bool isProjectChat,
            out CommonControl baseControl, out IParamControl paramControl);

        public Common.IMainController m_MainController;

        public Algorithm.IDataPreview m_DataPreview;

        /// <summary>
        /// 初始化基础UI
        /// </summary>
        /// <param name="baseControl"></param>
        /// <param name="paramControl"></param>
        /// <param name="chat"></param>
        /// <param name="projectParam"></param>
        /// <param name="node"></param>
        /// <param name="isProjectChat"></param>
        protected void InitBaseControl(CommonControl baseControl, IParamControl paramControl,
            Chat chat,
            List<string> projectParam,
            XmlNode node,
            bool isProjectChat)
        {
            // Both controls are required; with either missing nothing is initialized.
            if (null == baseControl || paramControl == null)
            {
                return;
            }

            if (chat != null)
            {
                // The chat takes its parent, analysis flag, sampling state, line limit, title and
                // scale coefficient before it is attached, and its range and anchor-point events
                // are forwarded to the base control's preview.
                chat.m_Parent = baseControl;

                chat.m_isAnalysisChat = m_IsAnalysis;
                chat.m_bSampling = m_MainController.IsSampling();
                chat.m_nMaxLineCount = m_MainController.GetChatMaxLineCount();
                chat.m_strTitle = MultiLanguage.GetText(this.ChatNameID);
                chat.SetAutoScaleCoief(m_MainController.GetAutoScaleCoief());
                chat.ChatMaxMinChanged += baseControl.SetPreViewMaxMin;

                chat.AnchorPointChanged += baseControl.SetPreViewAnchorPoint;
                baseControl.SetChat(chat);
            }
            ViewControlParam param = new ViewControlParam();
            param.ChartGuid = this.ChatGUID;
            // Signal ids come from the layout node under ChatShortName; a null node gives an empty
            // array.
            param.SupportSignalType = ViewControlParam.GetChatInputSignalID(node, ChatShortName);
            baseControl.ChatShortName = this.ChatShortName;
            baseControl.SetChartParam(param);
            //初始化
            BaseControl baseCtrl = baseControl as BaseControl;
            // Only a BaseControl gets the controller, preview and project setup; other
            // CommonControl types receive just the chat and chart param.
            if (baseCtrl != null)
            {
                baseCtrl.SetMainController(m_MainController);
                baseCtrl.SetIsAnalysis(m_IsAnalysis);
                baseCtrl.SetDataPreview(m_DataPreview);

                baseCtrl.SetProjectChat(isProjectChat);
                // Here the layout node is passed as the fourth argument with null as the third,
                // whereas CommonProjectChat.Init passes its Params node third and null fourth.
                baseCtrl.InitProject(paramControl, projectParam, null, node);
                // A parameter reset raised by the base control is routed to the panel's
                // ResetParam.
                baseCtrl.EventResetParamter += paramControl.ResetParam;
            }
        }

        /// <summary>
        /// 获得IProject内部接口
        /// </summary>
        /// <returns></returns>
        protected IProject GetIProject()
        {
            return m_MainController.GetIProject();
        }

        /// <summary>
        /// 获得IFindSignal接口用于获得当前视图可用的通道
        /// </summary>
        /// <returns></returns>
        protected IFindSignal GetSignalQuery()
        {
            // The main controller itself is returned as the IFindSignal.
            return m_MainController;
        }

        /// <summary>
        /// 获得IQuery接口
        /// </summary>
        /// <returns></returns>
        protected IQuery GetQuery()
        {
            return m_MainController.GetQuery();
        }

        protected ILookupSignal GetOnlineSignalQuery()
        {
            return m_MainController.GetOnlineQuery();
        }

        protected double GetAutoScaleCoief()
        {
            return m_MainController.GetAutoScaleCoief();
        }
    }
}
