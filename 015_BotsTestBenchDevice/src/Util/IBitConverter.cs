using Bots.TestBench.Device.PelveLin.Model;

namespace Bots.TestBench.Util
{
    /// <summary>位字节转换 with an explicit byte order: 020's XBitConverter.</summary>
    public class IBitConverter : XBitConverter
    {
    }
}
