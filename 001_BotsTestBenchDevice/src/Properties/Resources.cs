using System.Drawing;

namespace Bots.TestBench.Device.Properties
{
    /// <summary>
    /// The devices' pictures: blank placeholders (the product's pictures are not in the tree).
    /// </summary>
    public static class Resources
    {
        private static Bitmap Blank => new Bitmap(64, 64);

        public static Bitmap ConST283 => Blank;
        public static Bitmap _326 => Blank;
        public static Bitmap _602 => Blank;
        public static Bitmap _326Ex => Blank;
        public static Bitmap _285Ex => Blank;
        public static Bitmap _286Ex => Blank;
    }
}
