/*
 * Declares a Signal subtype that adds no members of its own.
 */
using Algorithm;
using TalveDor;

namespace ViewControl
{
    public class StatSignal:Signal
    {
    }
}
