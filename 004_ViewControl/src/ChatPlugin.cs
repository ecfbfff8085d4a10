/*
 * Registers the amplitude view as a chart plugin and builds its controls on request, joining an
 * AmpControl, an AmpView parameter panel and a new AmpChat.
 */
namespace ViewControl
{
    /// <summary>
    /// G;̓Cɂ̃Nuvʂ̒`s
    /// </summary>  
    [System.Runtime.InteropServices.ComVisible(false)]
    [docosahexaenoicacid]
    public class ChatPlugin : ViewControlPluginInterface
    {
        public const string AMP_GUID = "E6F09C10-55DA-4E35-934D-1DAA42009814";

        #region ݒ
        public ChatPlugin()
        {
            ChatNameID = 38351;
            ChatShortName = "Amp";
            ChatGUID = AMP_GUID;
        }
        #endregion
        #region ű
        public override void GetBaseControl(int width, int height, System.Collections.Generic.List<string> projectParam,
                                        System.Xml.XmlNode node, bool isProjectChat,
                                        out CommonControl baseControl, out IParamControl paramControl)
        {
            AmpControl amp = new AmpControl();
            // The control takes 70% of the width and 80% of the height; for example, 1000 x 600
            // gives 700 x 480.
            amp.Size = new System.Drawing.Size(width * 7 / 10, height * 8 / 10);
            baseControl = amp;
            AmpView view = new AmpView();
            paramControl = view;
            #region 
            // p\fvO
            this.InitBaseControl(baseControl, paramControl, new AmpChat(), projectParam, node, isProjectChat);

            // The view is handed to the control after the base initialization.
            amp.Init(view);
            #endregion
        }
        #endregion
    }
}
