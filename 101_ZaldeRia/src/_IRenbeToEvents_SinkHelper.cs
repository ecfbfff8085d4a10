/*
 * Receives calls made through the _IRenbeToEvents interface and forwards each one to a matching
 * public delegate field, so handlers can subscribe to these events. Each of the eight methods
 * checks only its own field and, when that field is set, passes every argument through unchanged
 * and in the same order. When the field is null, the call ends without doing anything. The
 * variants differ only in parameter types, so each handler must use the exact signature of its
 * delegate type.
 */
namespace ZaldeRia
{
	/// <summary>
	/// FHidden marks the type as hidden in type-library terms, and ClassInterfaceType.None means no
	/// class interface is generated, so outside callers reach this class only through
	/// _IRenbeToEvents.
	/// </summary>
	[global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
	[global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
	public sealed class _IRenbeToEvents_SinkHelper : _IRenbeToEvents
	{
		/// <summary>
		/// Each delegate field starts as null, meaning nobody is subscribed. Because delegates are
		/// multicast, combining handlers into one field makes all of them run, in the order they
		/// were added.
		/// </summary>
		public _IRenbeToEvents_StatusChangeEventHandler m_StatusChangeDelegate;

		public _IRenbeToEvents_SampleDataChangeEventHandler m_SampleDataChangeDelegate;

		public _IRenbeToEvents_RebackDataChangeEventHandler m_RebackDataChangeDelegate;

		public _IRenbeToEvents_SampleDataChange32EventHandler m_SampleDataChange32Delegate;

		public _IRenbeToEvents_RebackDataChange32EventHandler m_RebackDataChange32Delegate;

		public _IRenbeToEvents_SampleDataChange64EventHandler m_SampleDataChange64Delegate;

		public _IRenbeToEvents_RebackDataChange64EventHandler m_RebackDataChange64Delegate;

		public _IRenbeToEvents_SampleDataChangeVbEventHandler m_SampleDataChangeVbDelegate;

		public int m_dwCookie;

		/// <summary>
		/// NoInlining stops the JIT from inlining this forwarder into its callers, so each event
		/// keeps its own method frame.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void StatusChange(int n, string o)
		{
			// The null check makes an event that has no subscriber a silent no-op instead of a
			// NullReferenceException.
			if (m_StatusChangeDelegate != null)
			{
				m_StatusChangeDelegate(n, o);
				return;
			}
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SampleDataChange(long n, string o, int p, int q, int r, int s, int t, long u, int v, int w, int x, int y)
		{
			if (m_SampleDataChangeDelegate != null)
			{
				m_SampleDataChangeDelegate(n, o, p, q, r, s, t, u, v, w, x, y);
				return;
			}
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void RebackDataChange(long n, int o, int p, string q, int r, int s, int t, int u, int v, int w, int x, int y)
		{
			if (m_RebackDataChangeDelegate != null)
			{
				m_RebackDataChangeDelegate(n, o, p, q, r, s, t, u, v, w, x, y);
				return;
			}
		}

		/// <summary>
		/// Unlike SampleDataChange, the 32 variant takes int in the first and eighth positions,
		/// where that method takes long.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SampleDataChange32(int n, string o, int p, int q, int r, int s, int t, int u, int v, int w, int x, int y)
		{
			if (m_SampleDataChange32Delegate != null)
			{
				m_SampleDataChange32Delegate(n, o, p, q, r, s, t, u, v, w, x, y);
				return;
			}
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void RebackDataChange32(int n, int o, int p, string q, int r, int s, int t, int u, int v, int w, int x, int y)
		{
			if (m_RebackDataChange32Delegate != null)
			{
				m_RebackDataChange32Delegate(n, o, p, q, r, s, t, u, v, w, x, y);
				return;
			}
		}

		/// <summary>
		/// The 64 variant matches SampleDataChange except that the last argument widens from int to
		/// long.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SampleDataChange64(long n, string o, int p, int q, int r, int s, int t, long u, int v, int w, int x, long y)
		{
			if (m_SampleDataChange64Delegate != null)
			{
				m_SampleDataChange64Delegate(n, o, p, q, r, s, t, u, v, w, x, y);
				return;
			}
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void RebackDataChange64(long n, int o, int p, string q, int r, int s, int t, int u, int v, int w, int x, long y)
		{
			if (m_RebackDataChange64Delegate != null)
			{
				m_RebackDataChange64Delegate(n, o, p, q, r, s, t, u, v, w, x, y);
				return;
			}
		}

		/// <summary>
		/// The Vb variant takes int first and in the eighth position, and its last argument is a
		/// string rather than a number.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SampleDataChangeVb(int n, string o, int p, int q, int r, int s, int t, int u, int v, int w, int x, string y)
		{
			if (m_SampleDataChangeVbDelegate != null)
			{
				m_SampleDataChangeVbDelegate(n, o, p, q, r, s, t, u, v, w, x, y);
				return;
			}
		}
	}
}
