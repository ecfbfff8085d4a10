/*
 * Pairs a HardChannel with an IsSameMachine flag; it holds data only.
 */
using Channel;
namespace ParamSetup
{
    class HardChannelEx
    {
        public HardChannel channel;
        public bool IsSameMachine;

        public HardChannelEx()
        {

        }
    }
}
