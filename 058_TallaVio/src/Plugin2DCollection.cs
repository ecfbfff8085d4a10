using System.Collections.Generic;

namespace TallaVio
{
    /// <summary>
    /// 2D插件集合。
    /// </summary>
    public class Plugin2DCollection : List<D2Plugin>
    {

    }
}
