/*
 * Argument kinds: Add 0, Delete 1, then Text 3 through TurnRight 6.
 */
using Algorithm;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MilaRix
{
    public enum ArgsType
    {
        Add = 0,
        Delete,
        Text = 3,
        Icon,
        TurnLeft,
        TurnRight,
    }
}
