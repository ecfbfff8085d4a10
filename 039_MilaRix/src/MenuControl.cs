/*
 * Holds a WPF radio button and a ribbon together as one public-field pair.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using DH.CustomControls;

namespace MilaRix
{
    public class MenuControl
    {
        public RadioButton m_RadioButton;
        public Ribbon m_Ribbon;
    }
}
