namespace Selbera.Comm.HartProtocal.Common
{
    /// <summary>
    /// Converts a value from this unit into another unit of the same kind.
    /// </summary>
    public interface IHUnitConverter
    {
        double Convert(double source, HUnit destUnit);
    }
}
