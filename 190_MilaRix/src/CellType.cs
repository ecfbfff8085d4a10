/*
 * Names the cell kinds: four headers, three value cells and one signal result, which
 * WpfSignalResult receives through its constructor.
 */
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using FenbeVel;
using Algorithm;

namespace MilaRix
{
    enum CellType
    {
        IdHeader,
        ChannelNumberHeader,
        VesselNumberHeader,
        RunNameHeader,
        IdValue,
        ChannelNumberValue,
        VesselNumberValue,
        SignalResult,
    }
}
