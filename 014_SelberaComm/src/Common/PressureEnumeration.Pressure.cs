/*
 * Transfer functions, starting with Linear at 0; the Power names alias the Pow…SquareRoot members.
 */
namespace Selbera.Comm.Common
{
    [System.Serializable]
    public enum TransferFunction
    {
        Unknow = -1, Linear, SquareRoot, Square, Pow3SquareRoot, Pow5SquareRoot,
        Power3Over2 = Pow3SquareRoot, Power5Over2 = Pow5SquareRoot
    }
}
