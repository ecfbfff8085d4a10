/*
 * Extends the signal attributes with fatigue settings and a scale layout, saves and loads both in
 * the same XML node as the base attributes, and copies them deeply on clone.
 */
using System.Xml;

namespace Algorithm
{
    public class FatigueAttri : SignalAttri
    {

        public FatigueParam m_FatigueParam;

        public AutoScaleHelper m_AutoScaleHelper;

        public FatigueAttri()
        {
            m_FatigueParam = new FatigueParam();
            m_AutoScaleHelper = new AutoScaleHelper();
        }


        public override void LoadSignalAttri(XmlNode node)
        {

            m_FatigueParam.LoadAlgParam(node);
            m_AutoScaleHelper.LoadLayOut(node);
            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            m_FatigueParam.SaveAlgParam(node);
            m_AutoScaleHelper.SaveLayOut(node);
            base.SaveSignalAttri(node);
        }

        public override SignalAttri Clone()
        {
            // The cast needs base.Clone to return a FatigueAttri. Both sub-objects are then
            // replaced with copies, so the clone does not share them with this instance.
            FatigueAttri newObj = (FatigueAttri)base.Clone();
            newObj.m_FatigueParam = m_FatigueParam.Clone();
            newObj.m_AutoScaleHelper = m_AutoScaleHelper.Clone();            
            return newObj;
        }
    }
}
