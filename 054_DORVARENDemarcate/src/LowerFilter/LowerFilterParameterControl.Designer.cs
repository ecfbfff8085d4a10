namespace DORVAREN.Demarcate.LowerFilter
{
    partial class LowerFilterParameterControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ComboBox cbMeasureType;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox cbSampleMode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbSampleFreq;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbAntiFilter;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cbScope;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtCoffie;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cbInputMode;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cbFilterType;
        private System.Windows.Forms.Label label5;
    }
}
