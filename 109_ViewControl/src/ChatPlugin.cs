/*
 * Builds the material display for the host. When asked for its controls, it creates a MaterialView
 * parameter panel and a MaterialControl, routes the panel's button and export events into the
 * control, and passes both to the shared base initialisation.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using Common;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Display;
using Algorithm;
using System.Windows;
using System.Xml.Serialization;
using System.Xml;
namespace ViewControl
{
    [ComVisible(false)]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public ChatPlugin()
        {
            // The GUID, name ID and short name are set once here and never changed in this class.
            this.ChatGUID = "EA512F3E-4F6E-4867-A267-77FD37D5C866";
            this.ChatNameID = 5101;
            this.ChatShortName = "Material";
        }

        public override void GetBaseControl(int width, int height, List<string> projectParam, XmlNode node, bool isProjectChat, out CommonControl baseControl, out IParamControl paramControl)
        {
            MaterialView pp = new MaterialView();
            MaterialControl bc = new MaterialControl(m_MainController);
            // Both subscriptions must exist before the panel is handed out, or its first button or
            // export events reach no handler.
            pp.ButtonEvent += bc.ButtonEvnet;
            pp.ExportResult += bc.SaveExcel;
            paramControl = pp;
            baseControl = bc;
            baseControl.Size = new System.Drawing.Size(650, 450);
            base.InitBaseControl(baseControl, paramControl, new MaterialChat(), projectParam, node, isProjectChat);
            // InitParam runs last, after InitBaseControl has received this pair, so the panel sees
            // whatever the base setup assigned.
            bc.InitParam();
        }
    }
}
