/*
 * Shows a confirmation dialog whose text and caption are loaded by id, and reports the user's
 * choice through a ref integer.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Management;

using CommonFiles;

namespace VWChecker
{
    public static class ManagedClass
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowValue(ref int value)
        {
            // OK sets 1; Cancel, or closing the dialog, sets 2.
            if (MessageBox.Show(LookupText(5164), LookupText(5164), MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                value = 1;
            }
            else
            {
                value = 2;
            }
        }

        internal static string LookupText(int id)
        {
            return ResourceLookup.ResourceStrings.kU1CHx6LAU(id) as string;
        }
    }

}
