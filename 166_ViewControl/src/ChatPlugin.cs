/*
 * Plugin entry for the ScaleClique view panel: it sets the panel's name text id, short name and id
 * string, and builds the control and parameter pair when a panel is created.
 */
#region using
using ObdeVio;
using Display;
using DisplayCommon;

using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;
#endregion

namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {


        public ChatPlugin()
            : base()
        {
            ChatNameID = (int)MultiLanguageEnum.TXT_DragIDCardControl;
            ChatShortName = "ScaleClique";
            // Uses the constant defined below as the panel's id.
            ChatGUID = VIEWPANEL_SCALECLIQUE;
        }

        public override void GetBaseControl(
            int width, int height,
            List<string> projectParam,
           XmlNode node,
            bool isProjectChat,
            out CommonControl baseControl, out IParamControl paramControl)
        {

            // The control gets a fixed starting size of 500 by 400 before it is registered.
            ScaleCliqueControl view = new ScaleCliqueControl();
            baseControl = view;

            view.Size = new Size(500, 400);
            ScaleCliqueView temp = new ScaleCliqueView();
            paramControl = temp;

            // A new chart object is created for each panel and passed in with the control and
            // parameter view. InitParam runs only after this call.
            InitBaseControl(baseControl, paramControl, new ScaleCliqueChat(), projectParam, node, isProjectChat);

            view.InitParam();
        }

        /// <summary>
        /// 视图面板ID号
        /// </summary>
        public const string VIEWPANEL_SCALECLIQUE = "8D64F2B5-7E8B-4186-BFDC-3ABEFD10B18E";
       

    }
}
