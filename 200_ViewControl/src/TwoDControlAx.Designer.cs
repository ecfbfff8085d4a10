namespace ViewControl
{
    partial class TwoDControlAx
    {
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "TwoDControlAx";
            this.ResumeLayout(false);
        }
    }
}
