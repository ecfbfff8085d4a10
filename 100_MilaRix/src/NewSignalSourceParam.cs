/*
 * Plain property bags for a signal source. One holds a measurement node, a configuration, display
 * text, source settings, a list of extra-signal choices and the selected choice. Each choice ties
 * a hardware channel and its group to a signal and a channel name.
 */
using System.Collections.Generic;
using Algorithm;
using Channel;

namespace MilaRix
{
    public class NewSignalSourceParam
    {
        public int MeaNode { get; set; }
        public SpiritCfg SpiritCfg { get; set; }
        public string ShowText { get; set; }
        public ParamCommonControl.SignalSourceParam SignalSourceParam { get; set; }
        public WPFExtraSignal SelectExtraSignal { get; set; }
        public List<WPFExtraSignal> WPFExtraSignalItems { get; set; }
    }
    public class WPFExtraSignal
    {
        public HardChannel Channel { get; set; }
        public ChannelGroup ChnGroup { get; set; }
        public Signal Signal { get; set; }
        public string ChannelName { get; set; }

    }
}
