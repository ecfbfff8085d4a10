/*
 * A base class holds three references, null until set, that X and Y subclasses share alongside
 * their own overridable CalGridPels.
 */
using System.Windows.Forms;

namespace Display
{
    public class GridPels
    {
        public SingleLineArea m_LineArea = null;
        public Information m_Information = null;
        public PelsPosition m_PelsPosition = null;

        public GridPels()
        {
        }
    }

    public class CalXGridPels : GridPels
    {
        /// <summary>
        /// Empty here, so calling it does nothing unless overridden.
        /// </summary>
        public virtual void CalGridPels()
        {
        }

        public CalXGridPels()
        {
        }
    }

    public class CalYGridPels : GridPels
    {
        public virtual void CalGridPels()
        {
        }

        public CalYGridPels()
        {
        }
    }
}
