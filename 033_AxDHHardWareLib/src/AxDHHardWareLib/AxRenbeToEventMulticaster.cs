/*
 * Relays callbacks from the ZaldeRia._IRenbeToEvents interface to an AxRenbeTo instance. The
 * constructor stores that instance as parent. Each callback then copies its arguments unchanged
 * into a matching _IRenbeToEvents_*Event object and hands it to one of parent's RaiseOn* methods,
 * with parent as the sender. SampleDataChange and SampleDataChange64 call parent directly, while
 * the other five callbacks go through internal static Raise* helpers that take untyped objects and
 * cast them back. The class keeps no state besides parent, so beyond construction no call order is
 * required.
 */
using System.Runtime.CompilerServices;
using AxDHHardWareLib;
namespace AxDHHardWareLib
{
	[global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
	public partial class AxRenbeToEventMulticaster : global::ZaldeRia._IRenbeToEvents
	{
		/// <summary>
		/// Must receive a non-null AxRenbeTo: every callback dereferences it, so a null here
		/// surfaces later as a NullReferenceException inside the first callback.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AxRenbeToEventMulticaster(AxRenbeTo parent)
		{
			this.parent = parent;
		}

		/// <summary>
		/// The status id and XML text are wrapped exactly as received; the static helper then casts
		/// parent back to AxRenbeTo before raising.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void StatusChange(int iD, string strXMLInfo)
		{
			global::AxDHHardWareLib._IRenbeToEvents_StatusChangeEvent e = new global::AxDHHardWareLib._IRenbeToEvents_StatusChangeEvent(iD, strXMLInfo);
			RaiseStatusChange(parent, parent, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void SampleDataChange(long sampleTime, string strNoDataGroupID, int nMessageType, int nGroupID, int nChannelStyle, int nChannelID, int nMachineID, long nTotalDataCount, int nDataCountPerChannel, int nBufferCount, int nBlockIndex, int varSampleData)
		{
			global::AxDHHardWareLib._IRenbeToEvents_SampleDataChangeEvent e = new global::AxDHHardWareLib._IRenbeToEvents_SampleDataChangeEvent(sampleTime, strNoDataGroupID, nMessageType, nGroupID, nChannelStyle, nChannelID, nMachineID, nTotalDataCount, nDataCountPerChannel, nBufferCount, nBlockIndex, varSampleData);
			// Unlike most callbacks here, this one calls parent.RaiseOnSampleDataChange directly
			// instead of going through a static Raise* helper; the resulting call is the same
			// shape, with parent as sender.
			parent.RaiseOnSampleDataChange(parent, e);
		}

		/// <summary>
		/// Reback callbacks carry a machine IP string and separate total and receive counts, where
		/// the Sample callbacks carry a group-ID string, a total count and a per-channel count.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void RebackDataChange(long sampleTime, int messageType, int nChannelGroupID, string strMachineIP, int channelStyle, int nMachineID, int nChannelID, int totalCount, int receiveCount, int blockIndex, int nBufferCount, int rebackDataPoint)
		{
			global::AxDHHardWareLib._IRenbeToEvents_RebackDataChangeEvent e = new global::AxDHHardWareLib._IRenbeToEvents_RebackDataChangeEvent(sampleTime, messageType, nChannelGroupID, strMachineIP, channelStyle, nMachineID, nChannelID, totalCount, receiveCount, blockIndex, nBufferCount, rebackDataPoint);
			RaiseRebackDataChange(parent, parent, e);
		}

		/// <summary>
		/// Compared with SampleDataChange, sampleTime and nTotalDataCount narrow from long to int
		/// here; the sample value stays int.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void SampleDataChange32(int sampleTime, string strNoDataGroupID, int nMessageType, int nGroupID, int nChannelStyle, int nChannelID, int nMachineID, int nTotalDataCount, int nDataCountPerChannel, int nBufferCount, int nBlockIndex, int varSampleData)
		{
			global::AxDHHardWareLib._IRenbeToEvents_SampleDataChange32Event e = new global::AxDHHardWareLib._IRenbeToEvents_SampleDataChange32Event(sampleTime, strNoDataGroupID, nMessageType, nGroupID, nChannelStyle, nChannelID, nMachineID, nTotalDataCount, nDataCountPerChannel, nBufferCount, nBlockIndex, varSampleData);
			RaiseSampleDataChange32(parent, parent, e);
		}

		/// <summary>
		/// Compared with RebackDataChange, sampleTime narrows from long to int; rebackDataPoint
		/// stays int.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void RebackDataChange32(int sampleTime, int messageType, int nChannelGroupID, string strMachineIP, int channelStyle, int nMachineID, int nChannelID, int totalCount, int receiveCount, int blockIndex, int nBufferCount, int rebackDataPoint)
		{
			global::AxDHHardWareLib._IRenbeToEvents_RebackDataChange32Event e = new global::AxDHHardWareLib._IRenbeToEvents_RebackDataChange32Event(sampleTime, messageType, nChannelGroupID, strMachineIP, channelStyle, nMachineID, nChannelID, totalCount, receiveCount, blockIndex, nBufferCount, rebackDataPoint);
			RaiseRebackDataChange32(parent, parent, e);
		}

		/// <summary>
		/// Same as SampleDataChange except varSampleData widens to long. Like SampleDataChange, it
		/// bypasses the static helpers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void SampleDataChange64(long sampleTime, string strNoDataGroupID, int nMessageType, int nGroupID, int nChannelStyle, int nChannelID, int nMachineID, long nTotalDataCount, int nDataCountPerChannel, int nBufferCount, int nBlockIndex, long varSampleData)
		{
			global::AxDHHardWareLib._IRenbeToEvents_SampleDataChange64Event e = new global::AxDHHardWareLib._IRenbeToEvents_SampleDataChange64Event(sampleTime, strNoDataGroupID, nMessageType, nGroupID, nChannelStyle, nChannelID, nMachineID, nTotalDataCount, nDataCountPerChannel, nBufferCount, nBlockIndex, varSampleData);
			parent.RaiseOnSampleDataChange64(parent, e);
		}

		/// <summary>
		/// Same as RebackDataChange except rebackDataPoint widens to long.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void RebackDataChange64(long sampleTime, int messageType, int nChannelGroupID, string strMachineIP, int channelStyle, int nMachineID, int nChannelID, int totalCount, int receiveCount, int blockIndex, int nBufferCount, long rebackDataPoint)
		{
			global::AxDHHardWareLib._IRenbeToEvents_RebackDataChange64Event e = new global::AxDHHardWareLib._IRenbeToEvents_RebackDataChange64Event(sampleTime, messageType, nChannelGroupID, strMachineIP, channelStyle, nMachineID, nChannelID, totalCount, receiveCount, blockIndex, nBufferCount, rebackDataPoint);
			RaiseRebackDataChange64(parent, parent, e);
		}

		/// <summary>
		/// Delivers the sample payload as the string strSampleData, with the same int-sized time
		/// and counts as the 32 variant.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void SampleDataChangeVb(int sampleTime, string strNoDataGroupID, int nMessageType, int nGroupID, int nChannelStyle, int nChannelID, int nMachineID, int nTotalDataCount, int nDataCountPerChannel, int nBufferCount, int nBlockIndex, string strSampleData)
		{
			global::AxDHHardWareLib._IRenbeToEvents_SampleDataChangeVbEvent e = new global::AxDHHardWareLib._IRenbeToEvents_SampleDataChangeVbEvent(sampleTime, strNoDataGroupID, nMessageType, nGroupID, nChannelStyle, nChannelID, nMachineID, nTotalDataCount, nDataCountPerChannel, nBufferCount, nBlockIndex, strSampleData);
			RaiseSampleDataChangeVb(parent, parent, e);
		}

		/// <summary>
		/// Each helper casts its object parameters: e must be an AxRenbeTo and y the matching event
		/// type, or the cast throws InvalidCastException. o is passed through as the sender
		/// unchecked.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RaiseStatusChange(object e, object o, object y)
		{
			((AxRenbeTo)e).RaiseOnStatusChange(o, (_IRenbeToEvents_StatusChangeEvent)y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RaiseRebackDataChange(object e, object o, object y)
		{
			((AxRenbeTo)e).RaiseOnRebackDataChange(o, (_IRenbeToEvents_RebackDataChangeEvent)y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RaiseSampleDataChange32(object e, object o, object y)
		{
			((AxRenbeTo)e).RaiseOnSampleDataChange32(o, (_IRenbeToEvents_SampleDataChange32Event)y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RaiseRebackDataChange32(object e, object o, object y)
		{
			((AxRenbeTo)e).RaiseOnRebackDataChange32(o, (_IRenbeToEvents_RebackDataChange32Event)y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RaiseRebackDataChange64(object e, object o, object y)
		{
			((AxRenbeTo)e).RaiseOnRebackDataChange64(o, (_IRenbeToEvents_RebackDataChange64Event)y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RaiseSampleDataChangeVb(object e, object o, object y)
		{
			((AxRenbeTo)e).RaiseOnSampleDataChangeVb(o, (_IRenbeToEvents_SampleDataChangeVbEvent)y);
		}
	}
}
