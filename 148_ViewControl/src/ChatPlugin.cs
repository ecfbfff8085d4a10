/*
 * Registers the plugin that builds the 3D path-track chart. The constructor sets its numeric ID,
 * short name and GUID. GetBaseControl wires one PathTrack3DViewModel into the parameter view, the
 * chart control and the chart settings object, then hands them all to InitBaseControl.
 */
using System.Xml;
using System.Collections.Generic;

namespace ViewControl
{
    /// <summary>
    /// 轨迹3D图表插件
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        /// <summary>
        /// 默认构造
        /// </summary>
        public ChatPlugin()
        {
            ChatNameID = 31001;
            ChatShortName = "PathTrack3D";
            ChatGUID = "4C51DCFF-BFF2-41D2-8998-99A8AB998C59";
        }

        /// <summary>
        /// 创建图表ViewControl和ParamControl
        /// </summary>
        /// <param name="nWidth">参数界面宽度</param>
        /// <param name="nHeight">参数界面高度</param>
        /// <param name="projectParam">特殊图表参数</param>
        /// <param name="node">加载chat配置xml节点</param>
        /// <param name="isProjectChat">是否是工程图表</param>
        /// <param name="baseControl">图表的ViewControl</param>
        /// <param name="paramControl">图表的ParamControl</param>
        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam,
            XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            //特殊图表基类
            PathTrack3DViewModel viewModel = new PathTrack3DViewModel(m_MainController);
            // The same view model instance is the parameter view's DataContext and the chart
            // control's source, so edits made in the panel reach the chart directly.
            PathTrack3DView paramView = new PathTrack3DView() { DataContext = viewModel };
            paramControl = paramView;
            baseControl = new PathTrack3DControl(viewModel);
            //图表特有设置(非图表通用部分)
            PathTrack3DChat paramChart = new PathTrack3DChat();
            // The shared view model is attached before InitBaseControl runs, so the chart settings
            // object already holds it during that call.
            paramChart.VM = viewModel;
            InitBaseControl(baseControl, paramControl, paramChart, projectParam, node, isProjectChat); //设置baseControl基本信息(图表类型),并将共有参数与paramControl进行关联
        }
    }
}
