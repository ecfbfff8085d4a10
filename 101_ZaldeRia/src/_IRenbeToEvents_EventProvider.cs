/*
 * Lets .NET handlers subscribe to events raised by a COM object through its connection point. One
 * connection point and one list of sink helpers are shared by every event kind and guarded by a
 * lock on this instance. Each add call wraps the handler in its own sink helper and registers it
 * with Advise. The first add creates the connection point through Init. Each remove call finds the
 * matching helper, unregisters it with Unadvise, and releases the connection point once the list
 * empties, so the next add sets it up again.
 */
namespace ZaldeRia {
    
    
    /// <summary>
    /// Provides a mechanism for managing multiple event sinks.
    /// </summary>
    internal sealed partial class _IRenbeToEvents_EventProvider : _IRenbeToEvents_Event, System.IDisposable {
        
        /// <summary>
        /// COM container that Init asks for the connection point; it must be non-null whenever Init
        /// runs, or FindConnectionPoint throws a NullReferenceException.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One sink helper per live subscription, across all event kinds; it is null before the
        /// first add and again after the last remove, which is why the remove methods test it for
        /// null.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Shared connection point for every event kind; a null value is the signal for the add
        /// methods to call Init, and the remove methods set it back to null after releasing it.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point for the event interface identified by the GUID below, and
        /// starts an empty helper list; it is called only under the lock and only while
        /// m_ConnectionPoint is null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp;
            tmp = null;
            // The sixteen bytes are the event interface identifier handed to FindConnectionPoint;
            // the Guid(byte[]) constructor requires an array of exactly 16 bytes.
            byte[] tmpGuidBytes = new byte[16];
            tmpGuidBytes[0] = 208;
            tmpGuidBytes[1] = 82;
            tmpGuidBytes[2] = 114;
            tmpGuidBytes[3] = 124;
            tmpGuidBytes[4] = 41;
            tmpGuidBytes[5] = 83;
            tmpGuidBytes[6] = 242;
            tmpGuidBytes[7] = 68;
            tmpGuidBytes[8] = 151;
            tmpGuidBytes[9] = 98;
            tmpGuidBytes[10] = 185;
            tmpGuidBytes[11] = 16;
            tmpGuidBytes[12] = 114;
            tmpGuidBytes[13] = 203;
            tmpGuidBytes[14] = 178;
            tmpGuidBytes[15] = 16;
            System.Guid tmpguid1 = new System.Guid(tmpGuidBytes);
            // If this lookup throws, the next two assignments never run, m_ConnectionPoint stays
            // null, and the following add call tries Init again.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpguid1, out tmp);
            m_ConnectionPoint = tmp;
            // A fresh list replaces any previous one; because Init runs only while
            // m_ConnectionPoint is null, no live helpers are lost here in the shown flow.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Subscribes a StatusChange handler: under the lock it ensures the connection point
        /// exists, advises a new sink helper, records its cookie and handler, and keeps it in the
        /// list so remove can find it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void add_StatusChange(_IRenbeToEvents_StatusChangeEventHandler value) {
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            int cookie;
            // Lock-taken flag; Monitor.Enter sets it only once the lock is actually held, so the
            // finally block never calls Exit on a lock it does not own.
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                // Lazy setup on first subscription, or on the first one after the last handler was
                // removed and the connection point released.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                tmpSinkHelper = new _IRenbeToEvents_SinkHelper();
                cookie = 0;
                // Advise hands the helper to the COM object as a sink and returns the cookie that
                // Unadvise needs later; if Advise throws, the helper is never added to the list.
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // Only this event's delegate field is set, so each helper serves exactly one
                // handler of one event kind, and the remove methods can match on that field alone.
                tmpSinkHelper.m_StatusChangeDelegate = value;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Unsubscribes a StatusChange handler by finding the first helper whose StatusChange
        /// delegate equals the argument, then unadvising it; the last removal also releases the
        /// connection point.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void remove_StatusChange(_IRenbeToEvents_StatusChangeEventHandler value) {
            int count;
            int index;
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                // A null list means nothing is subscribed, either never or since the last release,
                // so the call does nothing.
                if ((m_aEventSinkHelpers != null)) {
                    // Count is read before RemoveAt, so count <= 1 later means the list has just
                    // become empty; for example, with two helpers the first removal sees count 2
                    // and keeps the connection, and the second sees count 1 and releases it.
                    count = m_aEventSinkHelpers.Count;
                    index = 0;
                    while ((index < count)) {
                        tmpSinkHelper = ((_IRenbeToEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Delegates are compared with Equals, so an equivalent delegate matches.
                        // If the same handler was added twice, one call removes only the first
                        // helper, and a second remove is needed for the other.
                        if (((tmpSinkHelper.m_StatusChangeDelegate != null) 
                                    && tmpSinkHelper.m_StatusChangeDelegate.Equals(value))) {
                            // The helper leaves the list before Unadvise runs, so if Unadvise
                            // throws, the list no longer holds it.
                            m_aEventSinkHelpers.RemoveAt(index);
                            // The stored cookie from Advise identifies which sink registration the
                            // COM object should drop.
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Release happens only when no helpers of any event kind remain, since
                            // all kinds share this one connection point and list.
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Stopping here matters because RemoveAt shifted later items down and
                            // count is now stale; continuing could skip an item or index past the
                            // end.
                            break;
                        }
                        index = (index + 1);
                    }
                }
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Subscribes a SampleDataChange handler the same way as StatusChange, storing the handler
        /// in the helper's SampleDataChange field.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void add_SampleDataChange(_IRenbeToEvents_SampleDataChangeEventHandler value) {
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            int cookie;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                // The first subscription of any kind creates the shared connection point, so this
                // handler may reuse one set up by another event's add.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                tmpSinkHelper = new _IRenbeToEvents_SinkHelper();
                cookie = 0;
                // A separate Advise call per handler means the COM object holds one sink
                // registration for each subscribed delegate.
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_SampleDataChangeDelegate = value;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Removes the first helper whose SampleDataChange delegate equals the argument; helpers
        /// for other event kinds have this field null and are skipped by the null check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void remove_SampleDataChange(_IRenbeToEvents_SampleDataChangeEventHandler value) {
            int count;
            int index;
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                if ((m_aEventSinkHelpers != null)) {
                    // Captured before removal, so a value of 1 marks the last subscription
                    // overall.
                    count = m_aEventSinkHelpers.Count;
                    index = 0;
                    while ((index < count)) {
                        tmpSinkHelper = ((_IRenbeToEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpSinkHelper.m_SampleDataChangeDelegate != null) 
                                    && tmpSinkHelper.m_SampleDataChangeDelegate.Equals(value))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Releasing the COM reference and nulling both fields makes the next
                            // add run Init from scratch.
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        index = (index + 1);
                    }
                }
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Subscribes a RebackDataChange handler, storing it in the helper's RebackDataChange field
        /// after advising the helper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void add_RebackDataChange(_IRenbeToEvents_RebackDataChangeEventHandler value) {
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            int cookie;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                tmpSinkHelper = new _IRenbeToEvents_SinkHelper();
                cookie = 0;
                // The cookie is written into the helper right after Advise, so it is in place
                // before the helper enters the list where remove looks for it.
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_RebackDataChangeDelegate = value;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Removes the first helper whose RebackDataChange delegate equals the argument; a delegate
        /// that was never added leaves every structure unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void remove_RebackDataChange(_IRenbeToEvents_RebackDataChangeEventHandler value) {
            int count;
            int index;
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                if ((m_aEventSinkHelpers != null)) {
                    // Count covers helpers of every event kind, not just RebackDataChange ones.
                    count = m_aEventSinkHelpers.Count;
                    index = 0;
                    while ((index < count)) {
                        tmpSinkHelper = ((_IRenbeToEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpSinkHelper.m_RebackDataChangeDelegate != null) 
                                    && tmpSinkHelper.m_RebackDataChangeDelegate.Equals(value))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // Example: one RebackDataChange and one StatusChange helper give count
                            // 2, so removing the RebackDataChange handler keeps the connection
                            // alive for the other.
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        index = (index + 1);
                    }
                }
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Subscribes a SampleDataChange32 handler, recording it in the helper's SampleDataChange32
        /// field.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void add_SampleDataChange32(_IRenbeToEvents_SampleDataChange32EventHandler value) {
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            int cookie;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                // Checked inside the lock, so two threads adding at once cannot both run Init.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // A new helper per call, even for a handler already subscribed; duplicates each
                // get their own cookie.
                tmpSinkHelper = new _IRenbeToEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_SampleDataChange32Delegate = value;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Removes one SampleDataChange32 subscription whose delegate equals the argument,
        /// unadvising its cookie and releasing the connection when it was the last helper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void remove_SampleDataChange32(_IRenbeToEvents_SampleDataChange32EventHandler value) {
            int count;
            int index;
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    index = 0;
                    while ((index < count)) {
                        tmpSinkHelper = ((_IRenbeToEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // The null test comes first because helpers made for other event kinds
                        // leave this field unset.
                        if (((tmpSinkHelper.m_SampleDataChange32Delegate != null) 
                                    && tmpSinkHelper.m_SampleDataChange32Delegate.Equals(value))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        index = (index + 1);
                    }
                }
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Subscribes a RebackDataChange32 handler, storing it in the helper's RebackDataChange32
        /// field.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void add_RebackDataChange32(_IRenbeToEvents_RebackDataChange32EventHandler value) {
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            int cookie;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                tmpSinkHelper = new _IRenbeToEvents_SinkHelper();
                cookie = 0;
                // If the COM object refuses the sink, the exception leaves the list unchanged, and
                // the finally block still releases the lock.
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_RebackDataChange32Delegate = value;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Removes the first RebackDataChange32 subscription equal to the argument, with the same
        /// last-helper release as the other remove methods.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void remove_RebackDataChange32(_IRenbeToEvents_RebackDataChange32EventHandler value) {
            int count;
            int index;
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    index = 0;
                    while ((index < count)) {
                        tmpSinkHelper = ((_IRenbeToEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpSinkHelper.m_RebackDataChange32Delegate != null) 
                                    && tmpSinkHelper.m_RebackDataChange32Delegate.Equals(value))) {
                            // Removal by index is valid here because the loop stops right after it
                            // and never reads the shifted list.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        index = (index + 1);
                    }
                }
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Subscribes a SampleDataChange64 handler, storing it in the helper's SampleDataChange64
        /// field.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void add_SampleDataChange64(_IRenbeToEvents_SampleDataChange64EventHandler value) {
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            int cookie;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                tmpSinkHelper = new _IRenbeToEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                // Assigned after Advise succeeds, so a failed Advise never leaves a helper holding
                // this handler.
                tmpSinkHelper.m_SampleDataChange64Delegate = value;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Removes the first SampleDataChange64 subscription equal to the argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void remove_SampleDataChange64(_IRenbeToEvents_SampleDataChange64EventHandler value) {
            int count;
            int index;
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    index = 0;
                    while ((index < count)) {
                        tmpSinkHelper = ((_IRenbeToEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpSinkHelper.m_SampleDataChange64Delegate != null) 
                                    && tmpSinkHelper.m_SampleDataChange64Delegate.Equals(value))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            // After this release, m_aEventSinkHelpers is null, so further removes
                            // do nothing until a new add runs Init.
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        index = (index + 1);
                    }
                }
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Subscribes a RebackDataChange64 handler, storing it in the helper's RebackDataChange64
        /// field.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void add_RebackDataChange64(_IRenbeToEvents_RebackDataChange64EventHandler value) {
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            int cookie;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                tmpSinkHelper = new _IRenbeToEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_RebackDataChange64Delegate = value;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Removes the first RebackDataChange64 subscription equal to the argument; an unknown
        /// delegate lets the loop run to count without changing anything.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void remove_RebackDataChange64(_IRenbeToEvents_RebackDataChange64EventHandler value) {
            int count;
            int index;
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    index = 0;
                    while ((index < count)) {
                        tmpSinkHelper = ((_IRenbeToEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((tmpSinkHelper.m_RebackDataChange64Delegate != null) 
                                    && tmpSinkHelper.m_RebackDataChange64Delegate.Equals(value))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        index = (index + 1);
                    }
                }
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Subscribes a SampleDataChangeVb handler, storing it in the helper's SampleDataChangeVb
        /// field.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void add_SampleDataChangeVb(_IRenbeToEvents_SampleDataChangeVbEventHandler value) {
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            int cookie;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                tmpSinkHelper = new _IRenbeToEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper, out cookie);
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_SampleDataChangeVbDelegate = value;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Removes the first SampleDataChangeVb subscription equal to the argument, then releases
        /// the connection point if the list held only that helper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void remove_SampleDataChangeVb(_IRenbeToEvents_SampleDataChangeVbEventHandler value) {
            int count;
            int index;
            _IRenbeToEvents_SinkHelper tmpSinkHelper;
            bool voidReturn = default;
            try {
                System.Threading.Monitor.Enter(this, ref voidReturn);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    index = 0;
                    while ((index < count)) {
                        tmpSinkHelper = ((_IRenbeToEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Same match rule as the other remove methods: a non-null field that
                        // equals the argument.
                        if (((tmpSinkHelper.m_SampleDataChangeVbDelegate != null) 
                                    && tmpSinkHelper.m_SampleDataChangeVbDelegate.Equals(value))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                            if ((count <= 1)) {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        index = (index + 1);
                    }
                }
            }
            finally {
                if ((voidReturn == true)) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        
        /// <summary>
        /// Tears down through ReleaseConnection without taking the lock itself, then tells the
        /// garbage collector to skip any finalizer for this instance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose() {
            ReleaseConnection();
            System.GC.SuppressFinalize(this);
        }
    }
}
