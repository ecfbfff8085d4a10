/*
 * Adds one settable float standard value to the demarcation event handler base, shared by
 * single-voltage demarcation handlers.
 */
using Algorithm;
using System.Windows.Forms;

namespace DORVAREN.Demarcate
{
    public abstract class ASingleVoltageDemarcateEventHandler : ADemarcateEventHandler
    {
        public float DemarcatingStandardValue
        {
            get { return m_standardValue; } 
            set { m_standardValue = value; }
        }

        private float m_standardValue;
    }
}
