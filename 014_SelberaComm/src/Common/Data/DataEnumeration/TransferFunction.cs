namespace Selbera.Comm.Common.Data.DataEnumeration
{
    /// <summary>
    /// Square is 1 here but 2 in Selbera.Comm.Common.TransferFunction, so convert by name, not by
    /// number.
    /// </summary>
    public enum TransferFunction
    {
        Unknow = -1,
        Linear,
        Square
    }
}
