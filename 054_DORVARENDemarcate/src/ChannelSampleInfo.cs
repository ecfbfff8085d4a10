// The sampling modes under the names of the older channel-sample library (ChannelSample.ChannelSampleInfo)
// that the strain balance parameters save; no part holds it. The values are those the hardware reports
// (GetSampleMode), as StrainBalanceScopeControl maps them back: 1 single, 2 continuous, 3 split.
namespace ChannelSample
{
    internal static class ChannelSampleInfo
    {
        internal static class SampleModes
        {
            public const int SAMPLEMODE_SINGLE = 1;
            public const int SAMPLEMODE_CONTINUOUS = 2;
            public const int SAMPLEMODE_SPLIT = 3;
        }
    }
}
