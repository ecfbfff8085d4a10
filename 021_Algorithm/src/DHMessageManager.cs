// Written from its caller (_AnalysisPlugin): no file of the project holds this class.
using System.Collections.Generic;

namespace Window
{
    /// <summary>
    /// The registry of objects that observe the program's messages; the analysis plug-in enters itself
    /// when it is created.
    /// </summary>
    public static class DHMessageManager
    {
        static readonly List<object> observers = new List<object>();

        public static void AddObserver(object observer)
        {
            lock (observers)
            {
                if (observer != null && !observers.Contains(observer))
                    observers.Add(observer);
            }
        }
    }
}
