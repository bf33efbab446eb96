/*
 * Numbered transfer-function kinds marked for protobuf. Value 3 is unused, Switch and Formula sit
 * at 16 and 32, and only the first three have description strings.
 */
using ProtoBuf;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPCEX
{
    [ProtoContract]
    public enum XferFunTypes
    {
        [EnumDescription("DPCEX_Txfunc_Linear")]
        Linear = 0,
        [EnumDescription("DPCEX_Txfunc_SquareRoot")]
        SquareRoot = 1,
        [EnumDescription("DPCEX_Txfunc_Square")]
        Square = 2,
        Pow3SquareRoot = 4,
        Pow5SquareRoot = 5,
        Switch = 16,
        Formula = 32
    }
}
