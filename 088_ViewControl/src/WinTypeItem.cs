/*
 * Holds a display index and a display string alongside the WIN_TYPE value they stand for, each
 * exposed as a plain read/write property with no checks.
 */
using Algorithm;

namespace ViewControl
{
    class WinTypeItem
    {
        private int m_showid;
        private string m_showtype;
        private WIN_TYPE m_realtype;

        public int ShowIndex 
        {
            get { return m_showid; }
            set { m_showid = value; }

        }

        public string ShowWinType 
        {
            get { return m_showtype; }
            set { m_showtype = value; }
        
        }

        public WIN_TYPE RealWinType 
        {
            get { return m_realtype; }
            set { m_realtype = value; }
        }

    }

}
