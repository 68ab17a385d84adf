using Bootstrap;
using CommonFiles.ProductInfocs;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using VWChecker;
using UserInterface;
using LookupProvider;
using WriterFactory;
using NavisworksTraversal;
using Autodesk.Navisworks.Api.Plugins;

namespace PdfConverter
{
    internal partial class SaveAsPdfPlugin
    {
        internal static void InitializeTelemetry()
        {
            // Runs once per plugin instance, from the constructor, before the licence check.
            ApplicationBootstrap.TXRMQv2zV3maP();
        }

        internal static object CheckLicense(object o, object s)
        {
            // Both arguments are cast to string, so passing anything other than a string or null
            // throws InvalidCastException.
            return VWLicense.License((string)o, (string)s);
        }

        internal static object GetString(int o)
        {
            return StringTable.VIs63gXte(o);
        }

        internal static bool AreEqual(object o, object s)
        {
            // Casting makes this an ordinal string value comparison instead of a reference
            // comparison; two nulls compare equal.
            return (string)o == (string)s;
        }

        internal static void SetFileDialogFilter(object o, object s)
        {
            ((FileDialog)o).Filter = (string)s;
        }

        internal static void SetFilterIndex(object o, int s)
        {
            ((FileDialog)o).FilterIndex = s;
        }

        internal static void SetRestoreDirectory(object o, bool s)
        {
            ((FileDialog)o).RestoreDirectory = s;
        }

        internal static object GetActiveDocument()
        {
            return Autodesk.Navisworks.Api.Application.ActiveDocument;
        }

        internal static object GetDocumentFileName(object o)
        {
            // Throws InvalidCastException or NullReferenceException when no document is active,
            // because nothing here checks for null.
            return ((Autodesk.Navisworks.Api.Document)o).FileName;
        }

        internal static object GetFileName(object o)
        {
            return Path.GetFileName((string)o);
        }

        internal static object GetFileNameWithoutExtension(object o)
        {
            return Path.GetFileNameWithoutExtension((string)o);
        }

        internal static void SetFileName(object o, object s)
        {
            ((FileDialog)o).FileName = (string)s;
        }

        internal static DialogResult ShowFileDialog(object o)
        {
            return ((CommonDialog)o).ShowDialog();
        }

        internal static object GetDialogFileName(object o)
        {
            return ((FileDialog)o).FileName;
        }

        internal static void SetFilePath(object o, object s)
        {
            ((WriterFactoryInterface)o).FilePath = (string)s;
        }

        internal static void SetOutputType(object o, ProductName s)
        {
            ((WriterFactoryInterface)o).OutputType = s;
        }

        internal static object GetFilePath(object o)
        {
            return ((WriterFactoryInterface)o).FilePath;
        }

        internal static bool FileExists(object o)
        {
            // Returns false for null, empty, invalid or inaccessible paths instead of throwing.
            return File.Exists((string)o);
        }

        internal static bool IsFileLocked(object o)
        {
            return BaseUnknown.isFileLocked((string)o);
        }

        internal static DialogResult ShowMessage(object o, object s)
        {
            return MessageBox.Show((string)o, (string)s);
        }

        internal static object GetFolderPath(Environment.SpecialFolder o)
        {
            return Environment.GetFolderPath(o);
        }

        internal static object GetParentDirectory(object o)
        {
            // Parent is null at a drive root, which makes the following FullName call throw.
            return ((DirectoryInfo)o).Parent;
        }

        internal static object GetFullName(object o)
        {
            return ((FileSystemInfo)o).FullName;
        }

        internal static object ConcatPaths(object o, object s)
        {
            // Plain string concatenation with no separator handling, unlike Path.Combine.
            return String.Concat((string)o, (string)s);
        }

        internal static void RestartStopwatch(object o)
        {
            ((Stopwatch)o).Restart();
        }

        internal static bool RunModelQuery(object o, object s)
        {
            // The returned success flag is discarded by the caller, so a failed export produces no
            // message of its own.
            return ((ModelQuery)o).modelQuery((WriterFactoryInterface)s);
        }

        internal static void StopStopwatch(object o)
        {
            ((Stopwatch)o).Stop();
        }

        internal static TimeSpan GetElapsed(object o)
        {
            return ((Stopwatch)o).Elapsed;
        }

        internal static object ConcatObjects(object o, object s)
        {
            // Concatenates via ToString, so a TimeSpan appears in its default format, such as
            // 00:00:12.3456789 for about 12 seconds.
            return String.Concat(o, s);
        }

        internal static DialogResult ShowForm(object o)
        {
            return ((Form)o).ShowDialog();
        }

        internal static void SetIsVisible(object o, bool s)
        {
            ((CommandState)o).IsVisible = s;
        }

        internal static void SetIsEnabled(object o, bool s)
        {
            ((CommandState)o).IsEnabled = s;
        }

        internal static void SetIsChecked(object o, bool s)
        {
            ((CommandState)o).IsChecked = s;
        }

        internal static object GetExecutingAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        internal static object GetAssemblyLocation(object o)
        {
            return ((Assembly)o).Location;
        }

        internal static object GetDirectoryName(object o)
        {
            return Path.GetDirectoryName((string)o);
        }

        /// <summary>
        /// Returns a DirectoryInfo, so the string concatenation that uses it gets its ToString
        /// value, not necessarily a full path.
        /// </summary>
        internal static object GetDirectoryParent(object o)
        {
            return Directory.GetParent((string)o);
        }

        internal static bool IsNullOrEmptyString(object o)
        {
            return String.IsNullOrEmpty((string)o);
        }

        internal static object StartProcess(object o)
        {
            // Opens the document with its associated program; the path need not be an executable.
            return Process.Start((string)o);
        }
    }
}
