using System.ComponentModel;
using System.Windows.Forms;
using AxDHHardWareLib;

namespace LorveRa
{
    /// <summary>
    /// 承载采集设备 ActiveX 控件的隐藏窗体
    /// </summary>
    public class DHHard : Form
    {
        public AxRenbeTo axRenbeTo1;

        public DHHard()
        {
            axRenbeTo1 = new AxRenbeTo();
            ((ISupportInitialize)axRenbeTo1).BeginInit();
            SuspendLayout();
            axRenbeTo1.Enabled = true;
            axRenbeTo1.Name = "axRenbeTo1";
            Controls.Add(axRenbeTo1);
            Name = "DHHard";
            ShowInTaskbar = false;
            ((ISupportInitialize)axRenbeTo1).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// 退出时释放控件
        /// </summary>
        public void Release()
        {
            axRenbeTo1.Dispose();
            Dispose();
        }
    }
}
