/*
 * Lists the two CoiefType kinds, Line and Octave.
 */
using System.Windows;

namespace CalibrateSystem
{
    public enum CoiefType
    {
        Line,//线性
        Octave,//倍频
    }
}
