namespace Balancer
{
    partial class TwoDControl
    {
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "TwoDControl";
            this.ResumeLayout(false);
        }
    }
}
