/*
 * Members are listed from 5 down to 0, so their declaration order is the reverse of their numeric
 * order, and default(SRPT_HR_Type) is A6B6C6DW660_323. Each member has an EnumDescription with its
 * own name.
 */
namespace Selbera.Comm.Devices.DPC2
{
    using System.Runtime.CompilerServices;

    public enum SRPT_HR_Type
    {
        [EnumDescription("A11")]
        A11 = 5,
        [EnumDescription("A10")]
        A10 = 4,
        [EnumDescription("A9B9")]
        A9B9 = 3,
        [EnumDescription("A8B8")]
        A8B8 = 2,
        [EnumDescription("A7B7C7")]
        A7B7C7 = 1,
        [EnumDescription("A6B6C6DW660_323")]
        A6B6C6DW660_323 = 0
    }
}
