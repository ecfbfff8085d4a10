/*
 * Registers a chart plugin under a fixed numeric ID, short name and GUID. On request it builds
 * three parts: a CloudView parameter panel, a CloundControl container and a Cloud3DChart.
 * InitBaseControl joins them, and only then does the chart receive the container's signal query.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Display;
using ObdeVio;
using System.Xml;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ViewControl
{
    /// <summary>
    /// 窗口主程序
    /// </summary>
    [ComVisible(false)]
    class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            ChatNameID = 28301;
            ChatShortName = "Cloud3D";
            ChatGUID = "DB603BAF-3610-4AB4-81D7-51B56619F0D0";
        }

        // 获取视图容器接口
        public override void GetBaseControl(int nWidth, int nHeight, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            paramControl = new CloudView();
            CloundControl control = new CloundControl();
            baseControl = control;
            // Integer math multiplies before dividing, so 1000 x 600 gives 800 x 480 and a width
            // of 999 gives 799.
            baseControl.Size = new System.Drawing.Size(nWidth * 8 / 10, nHeight * 8 / 10);
            Cloud3DChart chart = new Cloud3DChart();
            InitBaseControl(baseControl, paramControl, chart, projectParam, node, isProjectChat);
            chart.m_FindSignal = control.GetFindSignal();
        }
    }
}
