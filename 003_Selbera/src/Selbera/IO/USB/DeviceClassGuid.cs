/*
 * Exposes device class GUIDs as brace-wrapped strings, kept as static readonly fields so they are
 * read at run time rather than compiled into callers.
 */
namespace Selbera.IO.USB
{
    public static class DeviceClassGuid
    {

        public static readonly string HIDDevice = "{745a17a0-74d3-11d0-b6fe-00a0c90f57da}";
        public static readonly string Keyboard = "{4d36e96b-e325-11ce-bfc1-08002be10318}";
        public static readonly string Mouse = "{4d36e96f-e325-11ce-bfc1-08002be10318}";
        public static readonly string USB = "{36fc9e60-c465-11cf-8056-444553540000}";
    }
}
