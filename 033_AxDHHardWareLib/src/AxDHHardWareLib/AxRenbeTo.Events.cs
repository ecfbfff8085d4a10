/*
 * Wraps an ActiveX control in a Windows Forms AxHost. Each public method checks the interface held
 * in ocx and forwards its arguments to the control, which fills the out parameters. The AxHost
 * overrides fill ocx and connect an event sink. The internal Raise methods turn control events
 * into .NET events, and the static helpers cast object arguments to the control interface,
 * delegate or cookie types before calling them. CreateSink passes ocx to the connection cookie, so
 * it works only after AttachInterfaces has stored the interface.
 */
using AxHost = System.Windows.Forms.AxHost;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AxDHHardWareLib
{
    public partial class AxRenbeTo : AxHost
    {
        /// <summary>
        /// Every public wrapper from here to GetAllChnData follows one pattern. It checks ocx and
        /// throws InvalidActiveXStateException, naming the method with the MethodInvoke kind.
        /// Otherwise it passes the arguments through unchanged, and the control assigns every out
        /// parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetTrigDelayCount(out int nDelayCount)
        {
            // ocx stays null until AttachInterfaces has cast the control successfully. Checking it
            // here gives callers a state exception that names the method, instead of a
            // NullReferenceException from the forwarded call.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetTrigDelayCount", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.GetTrigDelayCount(out nDelayCount);
        }

        /// <summary>
        /// The control's status comes back in returnValue, and this wrapper neither checks nor
        /// converts it, so callers must test it themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetTrigDelayCount(int nDelayCount, out int returnValue)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetTrigDelayCount", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SetTrigDelayCount(nDelayCount, out returnValue);
        }

        /// <summary>
        /// Returns only a count. Read the groups one by one with GetChannelGroup, using indexes
        /// below this count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetChannelGroupCount(out int nChannelGroupCount)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetChannelGroupCount", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.GetChannelGroupCount(out nChannelGroupCount);
        }

        /// <summary>
        /// nIndex is not range-checked here; any bounds handling is left to the control.
        /// nGroupChannelID and strMachineIP come back with the same types as the groupChannelID and
        /// strMachineIP pair that the following channel methods take as their first two arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetChannelGroup(int nIndex, out int nGroupChannelID, out string strMachineIP, out int returnValue)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetChannelGroup", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.GetChannelGroup(nIndex, out nGroupChannelID, out strMachineIP, out returnValue);
        }

        /// <summary>
        /// Takes the group pair as read from GetChannelGroup. The string is forwarded as given,
        /// including null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetChannelFirstID(int groupChannelID, string strMachineIP, out int nChannelFirstID)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetChannelFirstID", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.GetChannelFirstID(groupChannelID, strMachineIP, out nChannelFirstID);
        }

        /// <summary>
        /// Like GetChannelFirstID, this returns one value for the group pair. The two calls are
        /// independent, and the wrapper keeps no cached copy of either result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetChannelCount(int groupChannelID, string strMachineIP, out int nChannelCount)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetChannelCount", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.GetChannelCount(groupChannelID, strMachineIP, out nChannelCount);
        }

        /// <summary>
        /// bOnLine is an int, not a bool. The wrapper performs no conversion, so callers must
        /// interpret the integer themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void IsChannelOnLine(int groupChannelID, string strMachineIP, int nChannelID, out int bOnLine)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsChannelOnLine", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.IsChannelOnLine(groupChannelID, strMachineIP, nChannelID, out bOnLine);
        }

        /// <summary>
        /// Unlike the per-channel queries around it, this one takes no channel id and answers for
        /// the whole group pair.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetChannelGroupDataType(int groupChannelID, string strMachineIP, out int nDataType)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetChannelGroupDataType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.GetChannelGroupDataType(groupChannelID, strMachineIP, out nDataType);
        }

        /// <summary>
        /// nMeasureType is returned as a raw int. Its values are defined only by the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetChannelMeasureType(int groupChannelID, string strMachineIP, int nChannelID, out int nMeasureType)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetChannelMeasureType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.GetChannelMeasureType(groupChannelID, strMachineIP, nChannelID, out nMeasureType);
        }

        /// <summary>
        /// This is the setter paired with GetChannelMeasureType. It reports through returnValue
        /// rather than an exception, so a rejected value only shows up if the caller checks that
        /// result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetChannelMeasureType(int groupChannelID, string strMachineIP, int nChannelID, int nMeasureType, out int returnValue)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetChannelMeasureType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SetChannelMeasureType(groupChannelID, strMachineIP, nChannelID, nMeasureType, out returnValue);
        }

        /// <summary>
        /// Returns a single-precision coefficient for one channel, exactly as the control reports
        /// it. No scaling or rounding happens on this side.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetChannelADtoMVCoief(int groupChannelID, string strMachineIP, int nChannelID, out float fltCoief)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetChannelADtoMVCoief", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.GetChannelADtoMVCoief(groupChannelID, strMachineIP, nChannelID, out fltCoief);
        }

        /// <summary>
        /// Has the same shape as GetChannelADtoMVCoief but calls a separate control method, so the
        /// two coefficients are fetched independently.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetChannelADtoEUCoief(int groupChannelID, string strMachineIP, int nChannelID, out float fltCoief)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetChannelADtoEUCoief", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.GetChannelADtoEUCoief(groupChannelID, strMachineIP, nChannelID, out fltCoief);
        }

        /// <summary>
        /// Targets one channel, identified by the group pair plus channelID. The control's status
        /// comes back in returnValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SendChannelParamCode_Single(int groupChannelID, string strMachineIP, int channelID, out int returnValue)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SendChannelParamCode_Single", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SendChannelParamCode_Single(groupChannelID, strMachineIP, channelID, out returnValue);
        }

        /// <summary>
        /// nBufferSize and bufferPoint are forwarded unchanged. The wrapper allocates, pins and
        /// validates nothing. The position, receive count, channel count and status all come back
        /// from the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetAllChnData(int nBufferSize, int bufferPoint, out int nTotalDataPos, out int nReceiveCount, out int nChnCount, out int returnValue)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetAllChnData", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.GetAllChnData(nBufferSize, bufferPoint, out nTotalDataPos, out nReceiveCount, out nChnCount, out returnValue);
        }

        /// <summary>
        /// Called by AxHost to connect event delivery. The multicaster receives this wrapper, which
        /// is the object that owns the events raised by the Raise methods below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void CreateSink()
        {
            // Any exception from either step is caught and discarded. When that happens no cookie
            // is stored and no control events arrive, but no error reaches the caller.
            try
            {
                eventMulticaster = new AxRenbeToEventMulticaster(this);
                // ConnectionPointCookie subscribes the multicaster to the control's
                // _IRenbeToEvents connection point. It needs ocx to be non-null, which is why
                // AttachInterfaces must have run first.
                cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(ZaldeRia._IRenbeToEvents));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Undoes CreateSink by disconnecting the stored cookie.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DetachSink()
        {
            // If CreateSink never stored a cookie, Disconnect is called on null and the resulting
            // exception is swallowed here, so DetachSink stays silent in that case.
            try
            {
                cookie.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called by AxHost to fetch the control's interface. It is the only place in this code
        /// where ocx is assigned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void AttachInterfaces()
        {
            try
            {
                // GetOcx returns the raw control object, and the cast requires it to implement
                // ZaldeRia.IRenbeTo. If the cast throws, the exception is discarded and ocx keeps
                // its previous value, so the wrappers above keep throwing
                // InvalidActiveXStateException.
                ocx = ((ZaldeRia.IRenbeTo)(this.GetOcx()));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each Raise method hands sender and event args straight to the matching .NET event, and
        /// they run synchronously. With no subscribers the event is dropped without error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RaiseOnStatusChange(object sender, _IRenbeToEvents_StatusChangeEvent e)
        {
            if ((this.StatusChange != null))
            {
                this.StatusChange(sender, e);
            }
        }

        /// <summary>
        /// Sample and reback events come in several variants: base, 32, 64 and Vb. Each has its own
        /// event and args type, so a handler on one variant receives none of the others.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RaiseOnSampleDataChange(object sender, _IRenbeToEvents_SampleDataChangeEvent e)
        {
            if ((this.SampleDataChange != null))
            {
                this.SampleDataChange(sender, e);
            }
        }

        /// <summary>
        /// Forwards the base reback event only. The 32 and 64 reback variants go through their own
        /// Raise methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RaiseOnRebackDataChange(object sender, _IRenbeToEvents_RebackDataChangeEvent e)
        {
            if ((this.RebackDataChange != null))
            {
                this.RebackDataChange(sender, e);
            }
        }

        /// <summary>
        /// Forwards only the 32 variant of the sample event, with its own args type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RaiseOnSampleDataChange32(object sender, _IRenbeToEvents_SampleDataChange32Event e)
        {
            if ((this.SampleDataChange32 != null))
            {
                this.SampleDataChange32(sender, e);
            }
        }

        /// <summary>
        /// Forwards only the 32 variant of the reback event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RaiseOnRebackDataChange32(object sender, _IRenbeToEvents_RebackDataChange32Event e)
        {
            if ((this.RebackDataChange32 != null))
            {
                this.RebackDataChange32(sender, e);
            }
        }

        /// <summary>
        /// Forwards only the 64 variant of the sample event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RaiseOnSampleDataChange64(object sender, _IRenbeToEvents_SampleDataChange64Event e)
        {
            if ((this.SampleDataChange64 != null))
            {
                this.SampleDataChange64(sender, e);
            }
        }

        /// <summary>
        /// Forwards only the 64 variant of the reback event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RaiseOnRebackDataChange64(object sender, _IRenbeToEvents_RebackDataChange64Event e)
        {
            if ((this.RebackDataChange64 != null))
            {
                this.RebackDataChange64(sender, e);
            }
        }

        /// <summary>
        /// Forwards only the Vb variant of the sample event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RaiseOnSampleDataChangeVb(object sender, _IRenbeToEvents_SampleDataChangeVbEvent e)
        {
            if ((this.SampleDataChangeVb != null))
            {
                this.SampleDataChangeVb(sender, e);
            }
        }

        /// <summary>
        /// Both arguments are cast to Delegate, so a non-delegate throws InvalidCastException.
        /// Delegate.Combine returns value when source is null. For example, Combine(null, h) gives
        /// h, and Combine(h, h) gives a two-entry list that calls h twice. Delegates of different
        /// types make Combine throw ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombineDelegates(object source, object value)
        {
            return Delegate.Combine((Delegate)source, (Delegate)value);
        }

        /// <summary>
        /// Delegate.Remove drops the last occurrence of value's invocation list from source.
        /// Removing h from a list holding only h returns null, and removing a delegate that is
        /// absent returns source unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveDelegate(object source, object value)
        {
            return Delegate.Remove((Delegate)source, (Delegate)value);
        }

        /// <summary>
        /// Each static Invoke helper takes the raw control as object and casts it to
        /// IRenbeTo, so passing anything else, such as the AxHost wrapper itself, throws
        /// InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetMultiRebackDataStatus(object control, int status)
        {
            ((ZaldeRia.IRenbeTo)control).SetMultiRebackDataStatus(status);
        }

        /// <summary>
        /// All the status helpers pass the int through unchanged. Any meaning of particular values
        /// belongs to the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeChangeHighStoreRuleStatus(object control, int status)
        {
            ((ZaldeRia.IRenbeTo)control).ChangeHighStoreRuleStatus(status);
        }

        /// <summary>
        /// The (string) cast accepts null, passing null to the control, but any non-string object
        /// throws InvalidCastException before the control is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetLibraryPath(object control, object path)
        {
            ((ZaldeRia.IRenbeTo)control).SetLibraryPath((string)path);
        }

        /// <summary>
        /// Uses the same string cast rule as InvokeSetLibraryPath.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetNIOutDataChannelParam(object control, object param)
        {
            ((ZaldeRia.IRenbeTo)control).SetNIOutDataChannelParam((string)param);
        }

        /// <summary>
        /// Performs only the interface cast and the call. It keeps no local state and checks
        /// nothing before the control call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeChangeKiolMulitInstrStatus(object control, int status)
        {
            ((ZaldeRia.IRenbeTo)control).ChangeKiolMulitInstrStatus(status);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetIsUseWithOtherMachine(object control, int status)
        {
            ((ZaldeRia.IRenbeTo)control).SetIsUseWithOtherMachine(status);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeChangeNeedSendClientStatus(object control, int status)
        {
            ((ZaldeRia.IRenbeTo)control).ChangeNeedSendClientStatus(status);
        }

        /// <summary>
        /// A null param is forwarded as a null string. A non-string param fails on the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeUpdateClientChannelParam(object control, object param)
        {
            ((ZaldeRia.IRenbeTo)control).UpdateClientChannelParam((string)param);
        }

        /// <summary>
        /// Takes no arguments beyond the control, so only the interface cast can fail on this side.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeStopAudioPlay(object control)
        {
            ((ZaldeRia.IRenbeTo)control).StopAudioPlay();
        }

        /// <summary>
        /// The three ints are forwarded positionally, and nothing is returned to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeGetGroupChannelFromBinary(object control, int first, int second, int third)
        {
            ((ZaldeRia.IRenbeTo)control).GetGroupChannelFromBinary(first, second, third);
        }

        /// <summary>
        /// This is one of the few helpers that returns a value. The int from the control is passed
        /// back unchanged, and text follows the same string cast rule as the others.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeClearInstrumentFS(object control, int value, object text)
        {
            return ((ZaldeRia.IRenbeTo)control).ClearInstrumentFS(value, (string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetHighSpeedSampleStatus(object control, int status)
        {
            ((ZaldeRia.IRenbeTo)control).SetHighSpeedSampleStatus(status);
        }

        /// <summary>
        /// The argument order is swapped relative to the control call: here it is the string
        /// channel first, then the int status.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeChangeOutDataChnUsedStatus(object control, object channel, int status)
        {
            ((ZaldeRia.IRenbeTo)control).ChangeOutDataChnUsedStatus((string)channel, status);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeChangeSoftParam(object control, object param)
        {
            ((ZaldeRia.IRenbeTo)control).ChangeSoftParam((string)param);
        }

        /// <summary>
        /// The int comes first and the string second, matching the control method's order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetUpSoftParam(object control, int value, object param)
        {
            ((ZaldeRia.IRenbeTo)control).SetUpSoftParam(value, (string)param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetUseSynchTrans(object control, int status)
        {
            ((ZaldeRia.IRenbeTo)control).SetUseSynchTrans(status);
        }

        /// <summary>
        /// Has the same shape as InvokeChangeOutDataChnUsedStatus but calls a different control
        /// method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeChangeNotAssicateChnUsedStatus(object control, object channel, int status)
        {
            ((ZaldeRia.IRenbeTo)control).ChangeNotAssicateChnUsedStatus((string)channel, status);
        }

        /// <summary>
        /// Same string cast rule: null passes through, other non-strings throw
        /// InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetClientSN(object control, object serialNumber)
        {
            ((ZaldeRia.IRenbeTo)control).SetClientSN((string)serialNumber);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetUseTeam(object control, int status)
        {
            ((ZaldeRia.IRenbeTo)control).SetUseTeam(status);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetUseMultimeter(object control, int status)
        {
            ((ZaldeRia.IRenbeTo)control).SetUseMultimeter(status);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetDelLinuxData(object control, int status)
        {
            ((ZaldeRia.IRenbeTo)control).SetDelLinuxData(status);
        }

        /// <summary>
        /// Has no arguments and no result. Any reply from the control can only arrive some other
        /// way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSendGetPower(object control)
        {
            ((ZaldeRia.IRenbeTo)control).SendGetPower();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetSignalSourceUseType(object control, int type)
        {
            ((ZaldeRia.IRenbeTo)control).SetSignalSourceUseType(type);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetDemoStatus(object control, int status)
        {
            ((ZaldeRia.IRenbeTo)control).SetDemoStatus(status);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeWireLessChange(object control, int status)
        {
            ((ZaldeRia.IRenbeTo)control).WireLessChange(status);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeShowSupportSetupInterface(object control)
        {
            ((ZaldeRia.IRenbeTo)control).ShowSupportSetupInterface();
        }

        /// <summary>
        /// This is the only helper taking long values. Both are forwarded without narrowing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetContinueTestCount(object control, long first, long second)
        {
            ((ZaldeRia.IRenbeTo)control).SetContinueTestCount(first, second);
        }

        /// <summary>
        /// Like the other helpers, it calls the control directly and does not touch ocx or the
        /// event cookie.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeDHQuit(object control)
        {
            ((ZaldeRia.IRenbeTo)control).DHQuit();
        }

        /// <summary>
        /// The handle is an int and is passed through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSetSignalSourceHandle(object control, int handle)
        {
            ((ZaldeRia.IRenbeTo)control).SetSignalSourceHandle(handle);
        }

        /// <summary>
        /// Starts the control's signal source. InvokeStopSignalSource is its counterpart, and
        /// nothing here tracks whether the source is running.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeStartSignalSource(object control)
        {
            ((ZaldeRia.IRenbeTo)control).StartSignalSource();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeStopSignalSource(object control)
        {
            ((ZaldeRia.IRenbeTo)control).StopSignalSource();
        }

        /// <summary>
        /// Takes the channel as a string, following the same cast rule as the other string helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeChangeChannelUsedStatus(object control, object channel, int status)
        {
            ((ZaldeRia.IRenbeTo)control).ChangeChannelUsedStatus((string)channel, status);
        }

        /// <summary>
        /// mode is forwarded unchanged to the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokePrepareInit(object control, int mode)
        {
            ((ZaldeRia.IRenbeTo)control).PrepareInit(mode);
        }

        /// <summary>
        /// Casting null to the cookie type yields null, so a null argument ends in a
        /// NullReferenceException from Disconnect. Unlike DetachSink, nothing here catches it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReleaseConnectionCookie(object connectionCookie)
        {
            ((AxHost.ConnectionPointCookie)connectionCookie).Disconnect();
        }

        /// <summary>
        /// Unlike the Invoke helpers, this expects the AxHost wrapper itself. It returns the raw
        /// control object from GetOcx, which is the form the Invoke helpers accept, so its result
        /// can be passed straight to them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ExtractOcx(object host)
        {
            return ((AxHost)host).GetOcx();
        }

        /// <summary>
        /// The handler and the args are cast to the exact StatusChange types and invoked
        /// synchronously. A wrong type throws InvalidCastException, and a null handler throws
        /// NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeStatusChangeHandler(object handler, object sender, object args)
        {
            ((_IRenbeToEvents_StatusChangeEventHandler)handler).Invoke(sender, (_IRenbeToEvents_StatusChangeEvent)args);
        }

        /// <summary>
        /// Uses the same cast-and-invoke pattern for the base sample event types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSampleDataChangeHandler(object handler, object sender, object args)
        {
            ((_IRenbeToEvents_SampleDataChangeEventHandler)handler).Invoke(sender, (_IRenbeToEvents_SampleDataChangeEvent)args);
        }

        /// <summary>
        /// Handles the base reback event types. A handler for the 32 variant fails the cast here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeRebackDataChangeHandler(object handler, object sender, object args)
        {
            ((_IRenbeToEvents_RebackDataChangeEventHandler)handler).Invoke(sender, (_IRenbeToEvents_RebackDataChangeEvent)args);
        }

        /// <summary>
        /// Casts to the 32 sample types only. A handler for the base or 64 variant throws
        /// InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSampleDataChange32Handler(object handler, object sender, object args)
        {
            ((_IRenbeToEvents_SampleDataChange32EventHandler)handler).Invoke(sender, (_IRenbeToEvents_SampleDataChange32Event)args);
        }

        /// <summary>
        /// Casts to the 32 reback types only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeRebackDataChange32Handler(object handler, object sender, object args)
        {
            ((_IRenbeToEvents_RebackDataChange32EventHandler)handler).Invoke(sender, (_IRenbeToEvents_RebackDataChange32Event)args);
        }

        /// <summary>
        /// Casts to the 64 sample types only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSampleDataChange64Handler(object handler, object sender, object args)
        {
            ((_IRenbeToEvents_SampleDataChange64EventHandler)handler).Invoke(sender, (_IRenbeToEvents_SampleDataChange64Event)args);
        }

        /// <summary>
        /// Casts to the Vb sample types only. The handler runs on the calling thread before this
        /// method returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeSampleDataChangeVbHandler(object handler, object sender, object args)
        {
            ((_IRenbeToEvents_SampleDataChangeVbEventHandler)handler).Invoke(sender, (_IRenbeToEvents_SampleDataChangeVbEvent)args);
        }
    }
}
