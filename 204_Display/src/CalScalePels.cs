/*
 * CalCoordScalePels runs the X scale calculation first, then the Y one, skipping any calculator
 * that is not set. In these base classes, CalXPels and CalYPels do nothing and GetCoordScalePels
 * returns 0. Derived classes override them to do the work.
 */
namespace Display
{
    public class CalCoordScalePels
    {
        public CalXScalePels m_CalXScalePels;
        public CalYScalePels m_CalYScalePels;
        public void CalScalePels()
        {
            if (m_CalXScalePels != null)
            {
            	m_CalXScalePels.CalXPels();
            }
            if (m_CalYScalePels != null)
            {
                m_CalYScalePels.CalYPels();
            }
        }
    }
    public class CalScalePels
    {
        public SingleLineArea m_SingleLineArea;
        public Information m_Information;
        public PelsPosition m_PelsPosition;
        public CalScaleMethod m_CalScaleMethod;
    }
    public class CalXScalePels:CalScalePels
    {
    	public virtual void CalXPels()
    	{

    	}
    }
    public class CalYScalePels : CalScalePels
    {
        public virtual void CalYPels()
        {

        }
    }
    public class CalScaleMethod
    {
        /// <summary>
        /// The base version ignores all of its arguments and always returns pel position 0.
        /// </summary>
        public virtual int GetCoordScalePels(double dbData,double dbMin,double dbRatio,int nMinPos)
        {
          	return 0;
        }
    }
}
