using System.Drawing;

namespace UserInterface
{
    /// <summary>
    /// The preview images of the level-of-detail bar; blank placeholders.
    /// </summary>
    internal static class Scanner
    {
        internal static Bitmap Scan_A => new Bitmap(120, 90);
        internal static Bitmap Scan_B => new Bitmap(120, 90);
        internal static Bitmap Scan_B_WithPdfImage => new Bitmap(120, 90);
        internal static Bitmap Scan_C => new Bitmap(120, 90);
        internal static Bitmap Scan_A_WithPdfImage => new Bitmap(120, 90);
    }
}
