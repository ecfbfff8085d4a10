/*
 * Registers the Campbell view as a view-control plugin with a numeric name ID, a short name and a
 * GUID, and builds its controls on request. GetBaseControl creates the parameter view and the
 * chart control, sizes the chart relative to the space offered, and passes both, with a
 * CampbellChatView, to the inherited InitBaseControl.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Display;
using System.Windows.Forms;
using System.Drawing;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// ComVisible(false) keeps this class hidden from COM even when the assembly itself is
    /// COM-visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
   public class ChatPlugin:ViewControlPluginInterface
    {


        public  ChatPlugin()
        {

            this.ChatNameID = 50751;
            this.ChatShortName = "Campbell";
            this.ChatGUID = "F68C9061-E618-4489-AC1E-D543FAD4C790";
        }
        
        #region 一些 抽象的方法

        /// <summary>
        /// 取当前坐标图控制
        /// </summary>
        /// <param name="nWidth"></param>
        /// <param name="nHeight"></param>
        /// <param name="projectParam"></param>
        /// <param name="node"></param>
        /// <param name="isProjectChat"></param>
        /// <param name="baseControl"></param>
        /// <param name="paramControl"></param>
        public override void GetBaseControl(int nWidth, int nHeight, List<String> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            CampbellView pView = new CampbellView();
            paramControl = pView;

            CampbellControl pControl = new CampbellControl();
            baseControl = pControl;
            // Multiplying before dividing keeps integer precision, so 1000 × 500 becomes 800 ×
            // 400.
            baseControl.Size = new Size(nWidth * 8 / 10, nHeight * 8 / 10);

            CampbellChatView pChatView = new CampbellChatView();

            InitBaseControl(baseControl, paramControl, pChatView, projectParam, node, isProjectChat);
        }

        #endregion
    }
}
