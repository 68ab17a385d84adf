using System.IO;

namespace UserInterface
{
    public static class BaseUnknown
    {
        /// <summary>
        /// True when the file exists but cannot be opened for writing because another program
        /// holds it.
        /// </summary>
        public static bool isFileLocked(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
