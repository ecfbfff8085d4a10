/*
 * Plain record pairing a channel name and time text with a float value.
 */
namespace DORVAREN.Demarcate.StrainZero
{
    class DemarcateInfo
    {
        public string ChannelName;
        public string Time;

        public float Value;
    }
}
