/*
 * Shows one of two views as this control's content, chosen by a flag on a shared output-parameter
 * object. The constructor gives that same object to the main panel and to the supplied view,
 * forwards the view's button presses to the panel, and lets the panel set the view's output
 * enabling.
 */
using Algorithm;
using System.Windows;
using System.Runtime;
using ViewControl.Views;

namespace ViewControl
{
    public class BalancetControl : WpfControl
    {
        public MainPanel m_MainPanel;
        public MainBalance m_MainBalance;
        public BalancerView balanceView;
        public OutPutParam param = new OutPutParam();

        public BalancetControl(ILookupSignal m_OnLineQuery, IQuery m_Query, BalancerView balancerView)
        {
            m_MainPanel = new MainPanel() { QueryControl= m_OnLineQuery ,Query= m_Query ,m_OutPutParam = param};
            m_MainBalance = new MainBalance() ;
            balanceView=balancerView;

            // Sets the initial content from the flag before the view's events are wired up.
            ChangeView();
            balancerView.SetParam(param);
            balancerView.ButtonEvent += new BalancerView.ButtonHanlder(ButtonEvnet);
            // Lets the view make the control pick its content again from the shared flag.
            balancerView.ChangeView += ChangeView;
            m_MainPanel.OutputEnable=balancerView.SetOutputEnable;
        }

        public void ButtonEvnet(string name)
        {
            m_MainPanel.ButtonEvent(name);
        }

        public void ChangeView()
        {
            // A true flag shows the main panel; false shows the balance view.
            if (param.IsShowMesaureView)
            {
                double height = m_MainBalance.ActualHeight;
                double width = m_MainBalance.ActualWidth;
                base.Content = m_MainPanel;
            }
            else
            {
                double height = m_MainPanel.ActualHeight;
                double width = m_MainPanel.ActualWidth;
                base.Content = m_MainBalance;
            }
        }

        public override void CloseChat()
        {
            base.CloseChat();
            // Each view is disposed only when it is not null.
            if (m_MainPanel != null)
            {
                m_MainPanel.Dispose();
            }
            if (!(m_MainBalance==null))
            {
                m_MainBalance.Dispose();
            }
        }
    }
}
