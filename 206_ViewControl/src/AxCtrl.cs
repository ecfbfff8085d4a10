using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// 嵌入Word文档的ActiveX视图控件基类(MSWord.AddOLE插入并设置IsBigData、DataFileName、XmlData)。
    /// 加载和绘制交给派生类的AxCtrl_Load、AxCtrl_Paint
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class AxCtrl : UserControl
    {
        /// <summary>视图布局和数据的xml</summary>
        public string XmlData { get; set; }

        /// <summary>大数据模式：数据在DataFileName文件中，不在XmlData里</summary>
        public bool IsBigData { get; set; }

        /// <summary>大数据模式下的数据文件(DHWordData文件夹中)</summary>
        public string DataFileName { get; set; }

        public AxCtrl()
        {
            Load += AxCtrl_Load;
            Paint += AxCtrl_Paint;
        }

        protected virtual void AxCtrl_Load(object sender, EventArgs e)
        {
        }

        protected virtual void AxCtrl_Paint(object sender, PaintEventArgs e)
        {
        }
    }
}
