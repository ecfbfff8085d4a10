/*
 * Shows loading parameters fetched from the attached Chat and sends column changes back to it.
 * SetChat stores the Chat, keeps one ParamControlUtil, and reloads. ReloadParam queries the Chat
 * and assigns the result to Loading, whose setter makes it the DataContext for the XAML bindings.
 */
using System.Windows;
using System.Windows.Controls;

using Display;

namespace ViewControl
{
	public partial class LoadingView : UserControl, IParamControl
	{
		/// <summary>
		/// Null until SetChat runs; ReloadParam returns early while it is null.
		/// </summary>
		private Chat chat = null;
        private LoadingModel loading;
        private ParamControlUtil pcUtil;

        public LoadingView()
		{
			this.InitializeComponent();
		}

        #region IParamControl 成员
        public void AddChildControl(UserControl control)
        {
        }

        public void DisposeControl()
        {
        }

        /// <summary>
        /// The ParamControlUtil is created on the first call only; later calls hand the new Chat to
        /// the same instance before reloading.
        /// </summary>
        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat;
            if (pcUtil == null)
            {
                pcUtil = new ParamControlUtil();
            }
            pcUtil.SetChat(chat);
            ReloadParam();
        }

        public void SetViewSync(bool bSync)
        {
        }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void ResetParam()
        {
            ReloadParam();
        }

        public System.Windows.Controls.UserControl GetParamControl()
        {
            return this;
        }
        #endregion

        private void ReloadParam()
        {
            if (chat == null)
                return;

            // The query result comes back in cmd.m_wParam. Assigning it through the property
            // rather than the field also refreshes DataContext.
            QueryCommand cmd = new QueryCommand((int)DrawCmd.DhZyjcQueryLoading);
            chat.Query(cmd);
            Loading = (LoadingModel)cmd.m_wParam;
        }

        public LoadingModel Loading
        {
            get { return loading; }
            set
            {
                loading = value;
                this.DataContext = loading;
            }
        }

        private void columnNum_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            ComboBox cBox = sender as ComboBox;
            // SelectedIndex is zero-based and -1 when nothing is selected; it is passed on
            // unchanged as m_wParam.
            int column = cBox.SelectedIndex;

            Command cmd = new Command((int)DrawCmd.DhZyjcChangeLoadingColumn);
            cmd.m_wParam = column;
            chat.ReceiveOperateID(cmd);
        }
    }
}
