/*
 * Lets the user edit a slope control's reversal time through a text box. SetChat casts the given
 * control to SlopeControl and calls InitUI, which detaches the text box handlers, shows the
 * current value and reattaches them, so repeated setup never stacks handlers. Pressing Return or
 * leaving the box tries to store the typed value; a rejected or unparsable entry is replaced by
 * the stored value.
 */
using Display;
using ObdeVio;
using System.Windows.Controls;
using System.Windows.Input;

namespace ViewControl
{
    public partial class SlopeView : UserControl, IParamControl
    {
        /// <summary>
        /// Null until SetChat receives a SlopeControl, and the edit handlers are attached only once
        /// it is set.
        /// </summary>
        private SlopeControl m_SlopeControl = null;
        public SlopeView()
        {
            this.InitializeComponent();
        }
        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            // Any other control type yields null, so InitUI leaves the handlers detached.
            m_SlopeControl = control as SlopeControl;
            InitUI();
        }
        private void InitUI()
        {
            // Detaching first keeps repeated InitUI calls from adding handlers twice; removing a
            // handler that isn't attached has no effect.
            RemoveEvent();
            if (m_SlopeControl == null)
            {
                return;
            }
            SetReversalTime(m_SlopeControl.GetReversalTime());
            AddEvent();
        }
        private void RemoveEvent()
        {
            txtReversalTime.KeyDown -= new KeyEventHandler(txtReversalTime_KeyDown);
            txtReversalTime.LostFocus -= new System.Windows.RoutedEventHandler(txtReversalTime_LostFocus);
        }
        private void AddEvent()
        {
            txtReversalTime.KeyDown += new KeyEventHandler(txtReversalTime_KeyDown);
            txtReversalTime.LostFocus += new System.Windows.RoutedEventHandler(txtReversalTime_LostFocus);
        }
        private void txtReversalTime_KeyDown(object sender, KeyEventArgs e)
        { 
            if(e.Key == System.Windows.Input.Key.Return) {
                txtReversalTime_LostFocus(sender, e);   
             }
        }
        private void txtReversalTime_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        { 
          bool result=false;
          string reversalTime=txtReversalTime.Text;
          float f;
          // Example: "abc" fails TryParse, so result stays false and the box reverts to the stored
          // value.
          if (!string.IsNullOrEmpty(reversalTime) && float.TryParse(reversalTime,out f))
          {
              result = m_SlopeControl.SetReversalTime(ObdeVio.ExtFun.ToFloat(reversalTime));
          }
          // This also covers a parsed value that SetReversalTime returns false for.
          if (!result)
          {
             SetReversalTime(m_SlopeControl.GetReversalTime());
          }
        }
        public void SetReversalTime(float time)
        {
            txtReversalTime.Text = time.ToString();
        }
        
        public void ResetParam()
        {
            InitUI();
        }
        public void SetViewSync(bool bSync)
        {  

        }
        public void AddChildControl(UserControl control)
        { 

        }
        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }
        public void DisposeControl()
        {
            RemoveEvent();
        }
    }
}
