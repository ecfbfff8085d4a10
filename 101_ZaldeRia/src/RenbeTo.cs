namespace ZaldeRia {
    using System.Runtime.InteropServices;
    
    // 组件类型库中 RenbeTo coclass 的接口与 _IRenbeToEvents 的事件接口（tlbimp 生成的互操作类型，源文件中缺少）。
    
    [ComImport()]
    [Guid("8FC9217C-AFF1-49F3-A858-A0E474935F42")]
    [CoClass(typeof(RenbeToClass))]
    public interface RenbeTo : IRenbeTo, _IRenbeToEvents_Event {
    }
    
    [ComVisible(false)]
    [TypeLibType(16)]
    [ComEventInterface(typeof(_IRenbeToEvents), typeof(_IRenbeToEvents_EventProvider))]
    public interface _IRenbeToEvents_Event {
        event _IRenbeToEvents_StatusChangeEventHandler StatusChange;
        event _IRenbeToEvents_SampleDataChangeEventHandler SampleDataChange;
        event _IRenbeToEvents_RebackDataChangeEventHandler RebackDataChange;
        event _IRenbeToEvents_SampleDataChange32EventHandler SampleDataChange32;
        event _IRenbeToEvents_RebackDataChange32EventHandler RebackDataChange32;
        event _IRenbeToEvents_SampleDataChange64EventHandler SampleDataChange64;
        event _IRenbeToEvents_RebackDataChange64EventHandler RebackDataChange64;
        event _IRenbeToEvents_SampleDataChangeVbEventHandler SampleDataChangeVb;
    }
    
    public partial class RenbeToClass {
        public virtual extern event _IRenbeToEvents_StatusChangeEventHandler StatusChange;
        public virtual extern event _IRenbeToEvents_SampleDataChangeEventHandler SampleDataChange;
        public virtual extern event _IRenbeToEvents_RebackDataChangeEventHandler RebackDataChange;
        public virtual extern event _IRenbeToEvents_SampleDataChange32EventHandler SampleDataChange32;
        public virtual extern event _IRenbeToEvents_RebackDataChange32EventHandler RebackDataChange32;
        public virtual extern event _IRenbeToEvents_SampleDataChange64EventHandler SampleDataChange64;
        public virtual extern event _IRenbeToEvents_RebackDataChange64EventHandler RebackDataChange64;
        public virtual extern event _IRenbeToEvents_SampleDataChangeVbEventHandler SampleDataChangeVb;
    }
    
    internal sealed partial class _IRenbeToEvents_EventProvider {
        
        // 运行时按 ComEventInterface 创建事件提供者时传入组件的连接点容器。
        public _IRenbeToEvents_EventProvider(object pointContainer) {
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)pointContainer;
        }
        
        ~_IRenbeToEvents_EventProvider() {
            ReleaseConnection();
        }
        
        // 终结时的清理（Dispose 也调用）：逐个 Unadvise 已登记的接收器，然后释放连接点。
        private void ReleaseConnection() {
            lock (this) {
                if (m_ConnectionPoint == null) {
                    return;
                }
                foreach (_IRenbeToEvents_SinkHelper tmpSinkHelper in m_aEventSinkHelpers) {
                    m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
        
        event _IRenbeToEvents_StatusChangeEventHandler _IRenbeToEvents_Event.StatusChange { add { add_StatusChange(value); } remove { remove_StatusChange(value); } }
        event _IRenbeToEvents_SampleDataChangeEventHandler _IRenbeToEvents_Event.SampleDataChange { add { add_SampleDataChange(value); } remove { remove_SampleDataChange(value); } }
        event _IRenbeToEvents_RebackDataChangeEventHandler _IRenbeToEvents_Event.RebackDataChange { add { add_RebackDataChange(value); } remove { remove_RebackDataChange(value); } }
        event _IRenbeToEvents_SampleDataChange32EventHandler _IRenbeToEvents_Event.SampleDataChange32 { add { add_SampleDataChange32(value); } remove { remove_SampleDataChange32(value); } }
        event _IRenbeToEvents_RebackDataChange32EventHandler _IRenbeToEvents_Event.RebackDataChange32 { add { add_RebackDataChange32(value); } remove { remove_RebackDataChange32(value); } }
        event _IRenbeToEvents_SampleDataChange64EventHandler _IRenbeToEvents_Event.SampleDataChange64 { add { add_SampleDataChange64(value); } remove { remove_SampleDataChange64(value); } }
        event _IRenbeToEvents_RebackDataChange64EventHandler _IRenbeToEvents_Event.RebackDataChange64 { add { add_RebackDataChange64(value); } remove { remove_RebackDataChange64(value); } }
        event _IRenbeToEvents_SampleDataChangeVbEventHandler _IRenbeToEvents_Event.SampleDataChangeVb { add { add_SampleDataChangeVb(value); } remove { remove_SampleDataChangeVb(value); } }
    }
}
