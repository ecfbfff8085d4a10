/*
 * Declares a COM event sink interface and a matching set of .NET delegates for a data-acquisition
 * source that raises eight events. These cover one status notice, four sample-data variants and
 * three reback-data variants. The interface is imported from COM rather than implemented here, so
 * its GUID and DispId values bind it to the native event source. Each delegate mirrors one
 * interface method parameter for parameter, so .NET code can subscribe to an event in a typed way.
 * The variants differ mainly in how wide their time, count and data arguments are.
 */
namespace ZaldeRia {
    /// <summary>
    /// The GUID is the identity the COM side uses for this interface, so changing it breaks the
    /// link to the event source even if every method stays the same. The ComImport attribute means
    /// the runtime supplies the implementation behind these declarations, which is why none of the
    /// methods has a body.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("7C7252D0-5329-44F2-9762-B91072CBB210")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(4096)]
    [global::System.Runtime.InteropServices.InterfaceTypeAttribute(2)]
    public interface _IRenbeToEvents {

        /// <summary>
        /// Marked InternalCall like every method here, so the body comes from the runtime and COM,
        /// not from managed code. When a call arrives through dispatch, the DispId value (1 here)
        /// picks the method, not its name. Renumbering the methods would therefore send events to
        /// the wrong handler. The status details arrive as one BSTR string, and the ID field
        /// travels beside it as a plain int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        void StatusChange([System.Runtime.InteropServices.InAttribute()] int ID, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strXMLInfo);
        
        /// <summary>
        /// The base sample-data event uses a long SampleTime and a long nTotalDataCount, but keeps
        /// varSampleData as an int. It therefore sits between the 32 and 64 variants below. As an
        /// example, a total count of 3,000,000,000 exceeds int.MaxValue (2,147,483,647) and only
        /// fits this method and SampleDataChange64. All arguments are marked In, so nothing written
        /// to them flows back to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        void SampleDataChange([System.Runtime.InteropServices.InAttribute()] long SampleTime, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strNoDataGroupID, [System.Runtime.InteropServices.InAttribute()] int nMessageType, [System.Runtime.InteropServices.InAttribute()] int nGroupID, [System.Runtime.InteropServices.InAttribute()] int nChannelStyle, [System.Runtime.InteropServices.InAttribute()] int nChannelID, [System.Runtime.InteropServices.InAttribute()] int nMachineID, [System.Runtime.InteropServices.InAttribute()] long nTotalDataCount, [System.Runtime.InteropServices.InAttribute()] int nDataCountPerChannel, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] int nBlockIndex, [System.Runtime.InteropServices.InAttribute()] int varSampleData);
        
        /// <summary>
        /// The base reback event widens only SampleTime to long. TotalCount, ReceiveCount,
        /// BlockIndex, nBufferCount and RebackDataPoint all stay int. The machine is identified
        /// twice: by a BSTR IP string and by an int nMachineID, which sit side by side in the
        /// argument list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        void RebackDataChange([System.Runtime.InteropServices.InAttribute()] long SampleTime, [System.Runtime.InteropServices.InAttribute()] int MessageType, [System.Runtime.InteropServices.InAttribute()] int nChannelGroupID, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strMachineIP, [System.Runtime.InteropServices.InAttribute()] int ChannelStyle, [System.Runtime.InteropServices.InAttribute()] int nMachineID, [System.Runtime.InteropServices.InAttribute()] int nChannelID, [System.Runtime.InteropServices.InAttribute()] int TotalCount, [System.Runtime.InteropServices.InAttribute()] int ReceiveCount, [System.Runtime.InteropServices.InAttribute()] int BlockIndex, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] int RebackDataPoint);
        
        /// <summary>
        /// This is the all-int form of the sample event under DispId 4. It keeps the same twelve
        /// arguments in the same order as the base form, but narrows SampleTime and nTotalDataCount
        /// to int. A sender whose time or total count goes past 2,147,483,647 cannot pass it
        /// through this method without loss.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        void SampleDataChange32([System.Runtime.InteropServices.InAttribute()] int SampleTime, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strNoDataGroupID, [System.Runtime.InteropServices.InAttribute()] int nMessageType, [System.Runtime.InteropServices.InAttribute()] int nGroupID, [System.Runtime.InteropServices.InAttribute()] int nChannelStyle, [System.Runtime.InteropServices.InAttribute()] int nChannelID, [System.Runtime.InteropServices.InAttribute()] int nMachineID, [System.Runtime.InteropServices.InAttribute()] int nTotalDataCount, [System.Runtime.InteropServices.InAttribute()] int nDataCountPerChannel, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] int nBlockIndex, [System.Runtime.InteropServices.InAttribute()] int varSampleData);
        
        /// <summary>
        /// This is the all-int reback form under DispId 5. It differs from the base reback event
        /// only in SampleTime, which is int here instead of long.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        void RebackDataChange32([System.Runtime.InteropServices.InAttribute()] int SampleTime, [System.Runtime.InteropServices.InAttribute()] int MessageType, [System.Runtime.InteropServices.InAttribute()] int nChannelGroupID, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strMachineIP, [System.Runtime.InteropServices.InAttribute()] int ChannelStyle, [System.Runtime.InteropServices.InAttribute()] int nMachineID, [System.Runtime.InteropServices.InAttribute()] int nChannelID, [System.Runtime.InteropServices.InAttribute()] int TotalCount, [System.Runtime.InteropServices.InAttribute()] int ReceiveCount, [System.Runtime.InteropServices.InAttribute()] int BlockIndex, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] int RebackDataPoint);
        
        /// <summary>
        /// The 64 form widens varSampleData to long, on top of the long SampleTime and
        /// nTotalDataCount it shares with the base sample event. The other counts and indexes stay
        /// int in this variant too.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        void SampleDataChange64([System.Runtime.InteropServices.InAttribute()] long SampleTime, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strNoDataGroupID, [System.Runtime.InteropServices.InAttribute()] int nMessageType, [System.Runtime.InteropServices.InAttribute()] int nGroupID, [System.Runtime.InteropServices.InAttribute()] int nChannelStyle, [System.Runtime.InteropServices.InAttribute()] int nChannelID, [System.Runtime.InteropServices.InAttribute()] int nMachineID, [System.Runtime.InteropServices.InAttribute()] long nTotalDataCount, [System.Runtime.InteropServices.InAttribute()] int nDataCountPerChannel, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] int nBlockIndex, [System.Runtime.InteropServices.InAttribute()] long varSampleData);
        
        /// <summary>
        /// This 64 reback form widens RebackDataPoint to long, beside a long SampleTime. TotalCount
        /// and ReceiveCount remain int, so larger counts still do not fit here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        void RebackDataChange64([System.Runtime.InteropServices.InAttribute()] long SampleTime, [System.Runtime.InteropServices.InAttribute()] int MessageType, [System.Runtime.InteropServices.InAttribute()] int nChannelGroupID, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strMachineIP, [System.Runtime.InteropServices.InAttribute()] int ChannelStyle, [System.Runtime.InteropServices.InAttribute()] int nMachineID, [System.Runtime.InteropServices.InAttribute()] int nChannelID, [System.Runtime.InteropServices.InAttribute()] int TotalCount, [System.Runtime.InteropServices.InAttribute()] int ReceiveCount, [System.Runtime.InteropServices.InAttribute()] int BlockIndex, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] long RebackDataPoint);

        /// <summary>
        /// This is the only sample event whose data arrives as a BSTR string (strSampleData)
        /// instead of a number. The rest of its arguments are int, matching the 32 form. The
        /// handler must parse the string itself to get at the values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        void SampleDataChangeVb([System.Runtime.InteropServices.InAttribute()] int SampleTime, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strNoDataGroupID, [System.Runtime.InteropServices.InAttribute()] int nMessageType, [System.Runtime.InteropServices.InAttribute()] int nGroupID, [System.Runtime.InteropServices.InAttribute()] int nChannelStyle, [System.Runtime.InteropServices.InAttribute()] int nChannelID, [System.Runtime.InteropServices.InAttribute()] int nMachineID, [System.Runtime.InteropServices.InAttribute()] int nTotalDataCount, [System.Runtime.InteropServices.InAttribute()] int nDataCountPerChannel, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] int nBlockIndex, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strSampleData);
    }

    /// <summary>
    /// This delegate and the seven after it are hidden from COM and exist for .NET subscribers
    /// only. Each one must keep the exact types and order of its interface method, so any change to
    /// an interface signature has to be made here as well. This one matches RebackDataChange32,
    /// with every number an int.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IRenbeToEvents_RebackDataChange32EventHandler([System.Runtime.InteropServices.InAttribute()] int SampleTime, [System.Runtime.InteropServices.InAttribute()] int MessageType, [System.Runtime.InteropServices.InAttribute()] int nChannelGroupID,[System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strMachineIP, [System.Runtime.InteropServices.InAttribute()] int ChannelStyle,[System.Runtime.InteropServices.InAttribute()] int nMachineID, [System.Runtime.InteropServices.InAttribute()] int nChannelID,[System.Runtime.InteropServices.InAttribute()] int TotalCount, [System.Runtime.InteropServices.InAttribute()] int ReceiveCount, [System.Runtime.InteropServices.InAttribute()] int BlockIndex, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] int RebackDataPoint);
    
    /// <summary>
    /// Matches RebackDataChange64. SampleTime and RebackDataPoint are long, while TotalCount and
    /// ReceiveCount stay int.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IRenbeToEvents_RebackDataChange64EventHandler([System.Runtime.InteropServices.InAttribute()] long SampleTime, [System.Runtime.InteropServices.InAttribute()] int MessageType, [System.Runtime.InteropServices.InAttribute()] int nChannelGroupID,[System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strMachineIP, [System.Runtime.InteropServices.InAttribute()] int ChannelStyle,[System.Runtime.InteropServices.InAttribute()] int nMachineID, [System.Runtime.InteropServices.InAttribute()] int nChannelID,[System.Runtime.InteropServices.InAttribute()] int TotalCount, [System.Runtime.InteropServices.InAttribute()] int ReceiveCount, [System.Runtime.InteropServices.InAttribute()] int BlockIndex, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] long RebackDataPoint);
    
    /// <summary>
    /// Matches the base RebackDataChange. SampleTime is long and RebackDataPoint is int, which is
    /// the one difference from the 64 delegate above.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IRenbeToEvents_RebackDataChangeEventHandler([System.Runtime.InteropServices.InAttribute()] long SampleTime, [System.Runtime.InteropServices.InAttribute()] int MessageType, [System.Runtime.InteropServices.InAttribute()] int nChannelGroupID,[System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strMachineIP, [System.Runtime.InteropServices.InAttribute()] int ChannelStyle,[System.Runtime.InteropServices.InAttribute()] int nMachineID, [System.Runtime.InteropServices.InAttribute()] int nChannelID,[System.Runtime.InteropServices.InAttribute()] int TotalCount, [System.Runtime.InteropServices.InAttribute()] int ReceiveCount, [System.Runtime.InteropServices.InAttribute()] int BlockIndex, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] int RebackDataPoint);
    
    /// <summary>
    /// Matches SampleDataChange32. All twelve arguments except the group-ID string are int, so a
    /// handler can read them without narrowing.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IRenbeToEvents_SampleDataChange32EventHandler([System.Runtime.InteropServices.InAttribute()] int SampleTime, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strNoDataGroupID, [System.Runtime.InteropServices.InAttribute()] int nMessageType, [System.Runtime.InteropServices.InAttribute()] int nGroupID, [System.Runtime.InteropServices.InAttribute()] int nChannelStyle, [System.Runtime.InteropServices.InAttribute()] int nChannelID,[System.Runtime.InteropServices.InAttribute()] int nMachineID, [System.Runtime.InteropServices.InAttribute()] int nTotalDataCount, [System.Runtime.InteropServices.InAttribute()] int nDataCountPerChannel, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] int nBlockIndex, [System.Runtime.InteropServices.InAttribute()] int varSampleData);
    
    /// <summary>
    /// Matches SampleDataChange64. SampleTime, nTotalDataCount and varSampleData are all long here.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IRenbeToEvents_SampleDataChange64EventHandler([System.Runtime.InteropServices.InAttribute()] long SampleTime, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strNoDataGroupID, [System.Runtime.InteropServices.InAttribute()] int nMessageType, [System.Runtime.InteropServices.InAttribute()] int nGroupID, [System.Runtime.InteropServices.InAttribute()] int nChannelStyle,[System.Runtime.InteropServices.InAttribute()] int nChannelID, [System.Runtime.InteropServices.InAttribute()] int nMachineID, [System.Runtime.InteropServices.InAttribute()] long nTotalDataCount, [System.Runtime.InteropServices.InAttribute()] int nDataCountPerChannel, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] int nBlockIndex, [System.Runtime.InteropServices.InAttribute()] long varSampleData);

    /// <summary>
    /// Matches the base SampleDataChange, with a long SampleTime and nTotalDataCount but an int
    /// varSampleData. Mixing this up with the 64 delegate gives a type mismatch on the last
    /// argument.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IRenbeToEvents_SampleDataChangeEventHandler([System.Runtime.InteropServices.InAttribute()] long SampleTime, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strNoDataGroupID, [System.Runtime.InteropServices.InAttribute()] int nMessageType, [System.Runtime.InteropServices.InAttribute()] int nGroupID, [System.Runtime.InteropServices.InAttribute()] int nChannelStyle, [System.Runtime.InteropServices.InAttribute()] int nChannelID,[System.Runtime.InteropServices.InAttribute()] int nMachineID,[System.Runtime.InteropServices.InAttribute()] long nTotalDataCount, [System.Runtime.InteropServices.InAttribute()] int nDataCountPerChannel, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] int nBlockIndex, [System.Runtime.InteropServices.InAttribute()] int varSampleData);

    /// <summary>
    /// Matches SampleDataChangeVb. The sample data comes as a BSTR string, while the time and
    /// counts are int.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IRenbeToEvents_SampleDataChangeVbEventHandler([System.Runtime.InteropServices.InAttribute()] int SampleTime, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strNoDataGroupID, [System.Runtime.InteropServices.InAttribute()] int nMessageType, [System.Runtime.InteropServices.InAttribute()] int nGroupID, [System.Runtime.InteropServices.InAttribute()] int nChannelStyle, [System.Runtime.InteropServices.InAttribute()] int nChannelID, [System.Runtime.InteropServices.InAttribute()] int nMachineID, [System.Runtime.InteropServices.InAttribute()] int nTotalDataCount, [System.Runtime.InteropServices.InAttribute()] int nDataCountPerChannel, [System.Runtime.InteropServices.InAttribute()] int nBufferCount, [System.Runtime.InteropServices.InAttribute()] int nBlockIndex, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strSampleData);

    /// <summary>
    /// Matches StatusChange. It carries an int ID and the status text, which arrives as a BSTR
    /// string.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _IRenbeToEvents_StatusChangeEventHandler([System.Runtime.InteropServices.InAttribute()] int ID, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string strXMLInfo);
}
