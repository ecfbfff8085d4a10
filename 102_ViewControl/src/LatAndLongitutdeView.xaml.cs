/*
 * A parameter panel paired with the latitude/longitude control. Most IParamControl members are
 * empty or return fixed values. SetChat stores the control and the XY chart and passes the chart
 * to a helper created on the first call.
 */
using System.Windows;
using System.Windows.Controls;

using Display;
using Algorithm;

namespace ViewControl
{
    public partial class LatAndLongitutdeView 
        : System.Windows.Controls.UserControl, IParamControl
    {
        private LatAndLongitutdeControl m_LatAndLongitutdeControl;
        XYChat chat;
        ParamControlUtil pcUtil;

        /// <summary>
        /// Built once when the panel is constructed, for a line-style query.
        /// </summary>
        QueryCommand qCmd = new QueryCommand(QUERY_ID.OPERATE_QUERY_LINESTYLE);

        public LatAndLongitutdeView()
        {
            InitializeComponent();
        }

        #region IParamControl 成员
        public void AddChildControl(System.Windows.Controls.UserControl control)
        {
        }

        public void DisposeControl()
        {
            
        }

        public System.Windows.Controls.UserControl GetParamControl()
        {
            return this;
        }

        /// <summary>
        /// Returns null because this panel has no view-sync check box.
        /// </summary>
        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void ResetParam()
        {
        }

        public void SetChat(Display.Chat chat, CommonControl control)
        {
            m_LatAndLongitutdeControl = control as LatAndLongitutdeControl;
            this.chat = chat as XYChat;

            // The helper is created once and reused, so repeated SetChat calls only rebind it to
            // the new chart.
            if (pcUtil == null)
            {
                pcUtil = new ParamControlUtil();
            }
            pcUtil.SetChat(chat);

            ResetParam();
        }

        public void SetViewSync(bool bSync)
        {

        }
        #endregion

    }
}
