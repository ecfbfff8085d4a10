/*
 * Registers the plugin that builds the Weapon view. The constructor sets a fixed name ID, short
 * name and GUID. GetBaseControl assembles the WeaponControl display, the WeaponView parameter
 * panel and the WeaponChat canvas, joins them through the base class, and then initializes first
 * the display and then the canvas.
 */
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Runtime.InteropServices;
using Algorithm;
using ObdeVio;
using Display;

namespace ViewControl
{
    [ComVisible(false), Plugin(typeof(ViewControlPluginInterface))]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public const string VIEWPANEL_WEAPON = "3E0D683F-6238-409B-8BB1-25E753637CDC";
        /// <summary>
        /// 初始化，主要是设置唯一标识的视图
        /// </summary>
        public ChatPlugin()
        {
            ChatNameID = 53521;
            ChatShortName = "Weapon";
            ChatGUID = VIEWPANEL_WEAPON;
        }
        /// <summary>
        /// 生成视图所必须的控件
        /// </summary>
        /// <param name="width">视图的初始宽度</param>
        /// <param name="height">视图的初始高度</param>
        /// <param name="projectParam">视图的创建参数，不推荐使用</param>
        /// <param name="node">当创建的视图需要从布局文件中恢复时，传入的XML布局节点，如果不为空，则根据此节点来初始化视图</param>
        /// <param name="isProjectChat">是否为工程视图</param>
        /// <param name="baseControl">传出生成的控件，如果此控件为空，不能生成视图</param>
        /// <param name="paramControl">传出的参数面板，可以为空</param>
        /// <returns></returns>
        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat,
            out CommonControl baseControl, out IParamControl paramControl)
        {
            //基本操作界面和画线区
            WeaponControl wpfControl = new WeaponControl();
            // Integer sizing to 70% of the width and 80% of the height, multiplying before
            // dividing: a 1000 by 600 area gives 700 by 480, and a width of 15 gives 105 / 10 =
            // 10.
            wpfControl.Size = new Size(width * 7 / 10, height * 8 / 10);
            baseControl = wpfControl;
            //参数操作界面
            WeaponView view = new WeaponView();
            paramControl = view;
            //画布   
            WeaponChat weaponChat = new WeaponChat();
            //给视图的负责数据展示的panel，视图参数面板和画布初始化
            InitBaseControl(baseControl, paramControl, weaponChat, projectParam, node, isProjectChat);
            // Runs after InitBaseControl. WeaponControl.Init hands its WeaponModel to the chat
            // when GetChat returns a WeaponChat, so the canvas holds the shared model before
            // weaponChat.Init fetches MainPanel through its parent.
            wpfControl.Init(paramControl as WeaponView, m_DataPreview.GetTimeArea());
            weaponChat.Init();
        }
    }
}
