using Microsoft.Win32;

namespace LicenseData
{
    /// <summary>
    /// The store of the licence records, in the current user's registry under the project's own
    /// key: activation records in one sub key, trial records in another, each a text value under
    /// the name given. A record never written reads as null.
    /// </summary>
    public class LicenseStorage
    {
        internal const string KeyPath = @"Software\PDFConverter\License";

        /// <summary>
        /// Reads the activation record saved under this name.
        /// </summary>
        public string FiPt6peEF(string name)
        {
            return Read(@"\Activation", name);
        }

        /// <summary>
        /// Saves the activation record under this name; returns whether it was saved.
        /// </summary>
        public bool gX1TgRAVC(string record, string name)
        {
            try
            {
                Write(@"\Activation", name, record);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the trial record written under this name.
        /// </summary>
        public string SYD4E2beG(string name)
        {
            return Read(@"\Trial", name);
        }

        /// <summary>
        /// Writes the trial record under this name.
        /// </summary>
        public void ONNqRjJU8(string name, string record)
        {
            Write(@"\Trial", name, record);
        }

        private static string Read(string subKey, string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath + subKey))
            {
                return key == null ? null : key.GetValue(name) as string;
            }
        }

        private static void Write(string subKey, string name, string record)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath + subKey))
            {
                key.SetValue(name, record);
            }
        }
    }
}
