/*
 * Creates the data-offset element for a line; the base builder returns null and the common builder
 * returns a new PelsDataOffer.
 */
using System.Windows.Forms;


namespace Display
{
    public class ICreatePelsDataOffer_Type_Builder
    {
        /// <summary>
        /// 中间数据
        /// </summary>
        public MiddleData m_MiddleData;

        /// <summary>
        /// 创建DataOffset元素
        /// </summary>
        /// <param name="singleline"></param>
        public virtual PelsDataOffer CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }

    public class CreatePelsDataOffer_Common_Builder : ICreatePelsDataOffer_Type_Builder
    {
        /// <summary>
        /// 创建DataOffset元素
        /// </summary>
        /// <param name="singleline"></param>
        public override PelsDataOffer CreateModel(BaseLineController singleline)
        {
            // The line argument and m_MiddleData are not used; every call just returns a fresh,
            // unconfigured instance.
            return new PelsDataOffer();
        }
    }
}
