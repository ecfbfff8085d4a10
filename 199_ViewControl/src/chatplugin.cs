/*
 * Registers the trial view plugin with a fixed name ID, short name and GUID. When asked for a
 * control, it builds a TrialControl sized to a share of the given area, pairs it with a TrialView
 * as the parameter control, and initialises both.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Display;

namespace ViewControl
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    [global::docosahexaenoicacid]
    public class ChatPlugin : ViewControlPluginInterface
    {
        /// <summary>
        /// 试验的GUID
        /// </summary>
        public const String TRIAL_GUID = "7A7DE594-324C-4FE4-BC0A-117B16F37A0C";

        public ChatPlugin()
            : base()
        {
            this.ChatNameID = (int)ViewTextID.Trial;
            this.ChatShortName = "Trial";
            this.ChatGUID = TRIAL_GUID;
        }

        public override void GetBaseControl(int width, int height, List<String> projectParam, XmlNode node, bool isProjectChat,
            out CommonControl baseControl, out IParamControl paramControl)
        {
            TrialControl trialControl = new TrialControl();
            // Multiplying before dividing keeps integer precision: 1000 by 600 gives 700 by 480,
            // whereas 7 / 10 alone would truncate to 0.
            trialControl.Size = new System.Drawing.Size(width * 7 / 10, height * 8 / 10);//控件的大小由对话框自动计算
            baseControl = trialControl ;

            TrialView testView = new TrialView();
            paramControl = testView;
            // The base setup runs before trialControl.Init, so the control is initialised with
            // testView only after the base has wired both controls.
            InitBaseControl(baseControl, paramControl, new TrialChat(), projectParam, node, isProjectChat);
            trialControl.Init(testView);
        }
    }
}
