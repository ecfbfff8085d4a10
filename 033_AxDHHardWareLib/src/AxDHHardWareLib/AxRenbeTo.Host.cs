namespace AxDHHardWareLib {
    using System.Windows.Forms;
    
    // aximp 为 RenbeTo 控件生成的宿主状态（源文件中缺少）：构造函数按 CLSID 创建控件，
    // ocx 在 AttachInterfaces 后指向控件接口，eventMulticaster/cookie 由 CreateSink 建立。
    public partial class AxRenbeTo : AxHost {
        
        private ZaldeRia.IRenbeTo ocx;
        
        private AxRenbeToEventMulticaster eventMulticaster;
        
        private AxHost.ConnectionPointCookie cookie;
        
        public AxRenbeTo() : 
                base("be2ddc3d-230e-4a6a-9502-30d3af268705") {
        }
    }
    
    public partial class AxRenbeToEventMulticaster {
        
        private AxRenbeTo parent;
    }
}
