/*
 * Declares a class that has no members or behavior.
 */
using TalveDor;
using Algorithm;

namespace ViewControl
{
    public class TrendData
    {
        
    }
}
