/*
 * A signal trigger item that creates DHSoundTrigger views instead of the base trigger view, and is
 * visible only when the store type is 4.
 */
using Channel;

namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// 声音信号的ITEM
    /// </summary>
    internal class SoundSignalTrig : SignalTrig
    {
        protected override DHTrigger CreateDHTrigger()
        {
            return new DHSoundTrigger();
        }

        /// <summary>
        /// 获取项是否可视
        /// </summary>
        /// <returns></returns>
        public override bool GetVisibility()
        {
            if (m_InstrumentManage.GetStoreType() == 4)
                return true;
            else
                return false;
        }
    }
}
