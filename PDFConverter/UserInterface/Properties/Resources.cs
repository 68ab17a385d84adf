using System.Drawing;

namespace UserInterface.Properties
{
    /// <summary>
    /// The dialog's images, behind their hidden accessor names; blank placeholders.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap u0iCq0ktky() => new Bitmap(32, 32);
        internal static Bitmap wAsCIW5yIo() => new Bitmap(32, 32);
        internal static Bitmap gmhCgyb6Zg() => new Bitmap(32, 32);
        internal static Bitmap L6YCkUaJrs() => new Bitmap(32, 32);
        internal static Bitmap i76CWHX96P() => new Bitmap(32, 32);
        internal static Bitmap nDxCo7uJ7S() => new Bitmap(16, 16);
    }
}
