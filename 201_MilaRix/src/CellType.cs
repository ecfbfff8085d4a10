/*
 * Kinds of grid cell: header cells for id, channel, vessel and run name, value cells for id,
 * channel and vessel, and signal result cells.
 */
namespace MilaRix
{
    enum CellType
    {
        IdHeader = 0,
        ChannelNumberHeader = 1,
        VesselNumberHeader = 2,
        RunNameHeader = 3,
        IdValue = 4,
        ChannelNumberValue = 5,
        VesselNumberValue = 6,
        SignalResult = 7,
    }
}
