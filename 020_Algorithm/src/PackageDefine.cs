/*
 * Short package codes: 101 for equipment info, 102 for equipment data.
 */
namespace Algorithm
{
    class PackageDefine
    {
       public const short ORDER_EQUIP_INFO=101;
       public const short ORDER_EQUIP_DATA=102;

    }


}
