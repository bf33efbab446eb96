/*
 * Program function codes; numbering runs 0x00 to 0x04 and then jumps to KeyTest at 0x09.
 */
namespace Selbera.Comm.Devices.PGC2
{
	public enum ProgramFunction : int
	{
		TestMainInterface = 0x00,

		BadPixel = 0x01,

		Touch = 0x02,

		Speaker = 0x03,

		ScreenBrightness = 0x04,

		KeyTest = 0x09
    }
}
