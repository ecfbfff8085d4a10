
/*
 * Chooses the provider of the X axis unit for a line from the condition's Y signal type, then
 * returns it with the line's condition, origin data condition and information attached. Full-cycle
 * time gets a cycle provider that also needs this builder's middle data. The three torque and
 * instant degree-per-second types share a torque provider. For Bode, the choice depends on whether
 * the view shows rennelia values. All other types, including the listed average and keyphase ones,
 * get the common provider.
 */
namespace Display
{
    public class CreateGetXUnit_Common_Builder : ICreateGetXUnit_Type_Builder
    {
        public override GetUnit CreateModel(BaseLineController singleline)
        {
            Condition con = singleline.GetCondition();
            GetUnit getxunit = null;

            switch (con.m_YSignalType)
            {

                // Only this case passes m_MiddleData; the other providers get no middle data from
                // this builder.
                case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME:
                    GetXUnit_Cyc getxunitcyc = new GetXUnit_Cyc();
                    getxunitcyc.m_MiddleData = m_MiddleData;
                    getxunit = getxunitcyc;
                    break;

                case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_INSTANT_DEG_S:
                case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG_S:
                case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TORQUE_DEG:
                    GetXUnit_Torque getxunittorque = new GetXUnit_Torque();
                    getxunittorque.m_Condition = con;
                    getxunit = getxunittorque;
                    break;

                case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_AVERAGE_DEG_S:
                case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_RENNELIA_KEYPHASE:
                    getxunit = new GetXUnit_Common();
                    break;
                // The default label sits before the Bode case, but C# matches case labels by
                // value, so Bode still reaches its own branch.
                default:
                    getxunit = new GetXUnit_Common();
                    break;
                case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_BODE:
                    // For PelsFlow, the common unit is used when the Bode view shows rennelia values.
                    // Otherwise GetXUnit_S is used.
                    if (con.IsBodeShowRenneliaValue() == true)
                    {
                        getxunit = new GetXUnit_Common();
                    }
                    else
                    {
                        getxunit = new GetXUnit_S();
                    }


                    break;
            }
            // The condition is assigned to every provider here. This repeats the earlier
            // assignment made for the torque and rennelia types.
            con = singleline.GetCondition();
            getxunit.m_Condition = con;


            getxunit.m_OriDataCondition = singleline.GetOriginDataCondition();
            getxunit.m_Information = singleline.GetInformation();
            return getxunit;
        }
    }
}
