/*
 * Distinguishes data files (0) from image files (1).
 */
namespace Selbera.Comm.Devices.PGC2
{
	public enum FileType : int
	{
		Data = 0x00,

		Image = 0x01
    }
}
