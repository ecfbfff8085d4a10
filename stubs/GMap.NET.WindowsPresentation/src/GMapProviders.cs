// Stands in for GMap.NET.MapProviders.GMapProvider / GMapProviders and the MapTypeChanged delegate (GMap.NET.Core):
// a named tile source.
namespace GMap.NET
{
    public delegate void MapTypeChanged(MapProviders.GMapProvider type);
}

namespace GMap.NET.MapProviders
{
    public class GMapProvider
    {
        public GMapProvider(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public static class GMapProviders
    {
        public static readonly GMapProvider GoogleChinaMap = new GMapProvider("GoogleChinaMap");
    }
}
