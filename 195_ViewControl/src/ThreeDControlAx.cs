/*
 * Hosts a 3D chart in a fixed-size control that has a hidden toggle button and a timer. Load
 * builds the chart view from XmlData, and paint and resize are passed to that view once it exists.
 * For big data, Load builds a data file path, shows the button and starts the timer. Each tick
 * then calls ShowData, and the button handler stops the timer when ShowData returns true.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Display;
using ThreeDGraph;
using System.IO;
using ObdeVio;

namespace ViewControl
{
    [ClassInterface(ClassInterfaceType.AutoDispatch), Guid("4DBC4B5B-2F20-4444-A1A4-9D4024BEE021")]
    public class ThreeDControlAx : AxCtrl
    {
        private ThreeDChatView chat;
        private Timer tm = new Timer();
        private Button btn = new Button();
        /// <summary>
        /// True while the timer is stopped, whether by a button click or by a tick. The button text
        /// follows this state.
        /// </summary>
        private bool b;

        public ThreeDControlAx()
        {
            base.Size = new System.Drawing.Size(560, 430); 

            btn.Top = 5;
            btn.Left = 450;
            btn.Height =  25;
            btn.Width = 105;
            btn.Click += new EventHandler(btn_Click);
            btn.Text = MultiLanguage.GetText(4439);
            this.Controls.Add(btn);

            btn.Hide();  
            tm.Interval = 1200;
            tm.Tick += new EventHandler(tm_Tick); 
        }

        void tm_Tick(object sender, EventArgs e)
        {
            // The timer only starts after Load has assigned chat, so chat is set here.
            if (chat.ShowData())
            {
                // A true result takes the same path as a click: the timer stops and b flips to
                // true.
                this.btn_Click(null, null);
            }
        }

        void btn_Click(object sender, EventArgs e)
        { 
            if (!b)
            {
                tm.Stop();
                b = true;
                btn.Text = MultiLanguage.GetText(4093); 
            }
            else
            {
                tm.Start();
                b = false;
                btn.Text = MultiLanguage.GetText(4439);
            }  
        }

        protected override void AxCtrl_Paint(object sender, PaintEventArgs e)
        {
            if (chat != null)
                chat.DrawAllLine(e.Graphics);  
        } 

        protected override void OnResize(EventArgs e)
        { 
            base.OnResize(e);

            if (chat != null) 
            {
                // Passes command 0 with the new client area to the chart view. This is skipped
                // until Load creates the view.
                ExtFun.SendCmd(chat, 0, this.ClientRectangle, null);  
            }
        }

        protected override void AxCtrl_Load(object sender, EventArgs e)
        {
            // Without XmlData nothing is created, so chat stays null and paint and resize do
            // nothing.
            if (string.IsNullOrWhiteSpace(this.XmlData))
            {
                return;
            }

            string str = string.Empty;
            if (this.IsBigData)
            {
                // Only big data uses a file path; otherwise setup receives an empty string.
                str = Path.Combine(AxUtil.GetPath(), "DHWordData", this.DataFileName);
            }
 
            var ctrl = new ThreeDControl();
            chat = new ThreeDChatView(true);
            ctrl.Parent = this;
            ctrl.SetupForWord(this.Width, this.Height, this.XmlData, "ThreeD", chat, str, this.IsBigData, "//LineSourceDataY", 0);
            if (this.IsBigData)
            {
                btn.Show();
                tm.Start();  
            }
        }
    }

    class  XIndex
    {
        public int m_BlockRealIndex;
        public int m_Index;
        public float m_TimeOrRenneliaValue;
        public XIndex() 
        {
        }
    }
}
