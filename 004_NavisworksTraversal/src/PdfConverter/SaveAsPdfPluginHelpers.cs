/*
 * Wraps each Navisworks, WinForms, file-system and license call used by SaveAsPdfPlugin in a small
 * static method that takes and returns object, casting to the real type inside. Callers chain
 * these helpers, feeding one object result into the next. Because the casts happen at run time, a
 * wrong argument type throws InvalidCastException at the call rather than failing to compile.
 */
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
        /// <summary>
        /// Delegates to ApplicationBootstrap with no arguments.
        /// </summary>
        internal static void InitializeTelemetry()
        {
            ApplicationBootstrap.TXRMQv2zV3maP();
        }

        /// <summary>
        /// Both arguments must be strings or null, or the cast throws; the license result is
        /// returned untyped.
        /// </summary>
        internal static object CheckLicense(object o, object s)
        {
            return VWLicense.License((string)o, (string)s);
        }

        /// <summary>
        /// Returns the string-table entry for the numeric id as object, and callers cast it to
        /// string where a typed value is needed.
        /// </summary>
        internal static object GetString(int id)
        {
            return StringTable.VIs63gXte(id);
        }

        /// <summary>
        /// Uses ordinal string equality, so two nulls are equal and a non-string argument throws.
        /// </summary>
        internal static bool AreEqual(object left, object right)
        {
            return (string)left == (string)right;
        }

        internal static void SetFileDialogFilter(object dialog, object filter)
        {
            ((FileDialog)dialog).Filter = (string)filter;
        }

        internal static void SetFilterIndex(object dialog, int index)
        {
            ((FileDialog)dialog).FilterIndex = index;
        }

        internal static void SetRestoreDirectory(object dialog, bool value)
        {
            ((FileDialog)dialog).RestoreDirectory = value;
        }

        internal static object GetActiveDocument()
        {
            return Autodesk.Navisworks.Api.Application.ActiveDocument;
        }

        internal static object GetDocumentFileName(object document)
        {
            return ((Autodesk.Navisworks.Api.Document)document).FileName;
        }

        /// <summary>
        /// Chained with GetFileNameWithoutExtension, this strips folders and then the extension:
        /// "C:\a\b.nwd" gives "b.nwd" and then "b".
        /// </summary>
        internal static object GetFileName(object path)
        {
            return Path.GetFileName((string)path);
        }

        internal static object GetFileNameWithoutExtension(object path)
        {
            return Path.GetFileNameWithoutExtension((string)path);
        }

        internal static void SetFileName(object dialog, object fileName)
        {
            ((FileDialog)dialog).FileName = (string)fileName;
        }

        /// <summary>
        /// Blocks until the user closes the dialog.
        /// </summary>
        internal static DialogResult ShowFileDialog(object dialog)
        {
            return ((CommonDialog)dialog).ShowDialog();
        }

        internal static object GetDialogFileName(object dialog)
        {
            return ((FileDialog)dialog).FileName;
        }

        internal static void SetFilePath(object writer, object filePath)
        {
            ((WriterFactoryInterface)writer).FilePath = (string)filePath;
        }

        internal static void SetOutputType(object writer, ProductName productName)
        {
            ((WriterFactoryInterface)writer).OutputType = productName;
        }

        internal static object GetFilePath(object writer)
        {
            return ((WriterFactoryInterface)writer).FilePath;
        }

        internal static bool FileExists(object path)
        {
            return File.Exists((string)path);
        }

        /// <summary>
        /// The caller only asks about the lock after FileExists has returned true.
        /// </summary>
        internal static bool IsFileLocked(object path)
        {
            return BaseUnknown.isFileLocked((string)path);
        }

        internal static DialogResult ShowMessage(object text, object caption)
        {
            return MessageBox.Show((string)text, (string)caption);
        }

        internal static object GetFolderPath(Environment.SpecialFolder specialFolder)
        {
            return Environment.GetFolderPath(specialFolder);
        }

        /// <summary>
        /// Returns null when the directory is a root.
        /// </summary>
        internal static object GetParentDirectory(object directory)
        {
            return ((DirectoryInfo)directory).Parent;
        }

        internal static object GetFullName(object info)
        {
            return ((FileSystemInfo)info).FullName;
        }

        /// <summary>
        /// Plain concatenation, unlike Path.Combine: no separator is added, and a null piece counts
        /// as empty.
        /// </summary>
        internal static object ConcatPaths(object first, object second)
        {
            return String.Concat((string)first, (string)second);
        }

        internal static void RestartStopwatch(object stopwatch)
        {
            ((Stopwatch)stopwatch).Restart();
        }

        /// <summary>
        /// Runs the model traversal with the configured writer and returns its boolean result.
        /// </summary>
        internal static bool RunModelQuery(object modelQuery, object writer)
        {
            return ((ModelQuery)modelQuery).modelQuery((WriterFactoryInterface)writer);
        }

        internal static void StopStopwatch(object stopwatch)
        {
            ((Stopwatch)stopwatch).Stop();
        }

        /// <summary>
        /// Holds the total time between Restart and Stop.
        /// </summary>
        internal static TimeSpan GetElapsed(object stopwatch)
        {
            return ((Stopwatch)stopwatch).Elapsed;
        }

        /// <summary>
        /// Concatenates the string forms of any objects, so a TimeSpan renders through its
        /// ToString, for example "00:00:12.3456789"; null counts as empty.
        /// </summary>
        internal static object ConcatObjects(object first, object second)
        {
            return String.Concat(first, second);
        }

        /// <summary>
        /// Shows the form modally and returns once it closes.
        /// </summary>
        internal static DialogResult ShowForm(object form)
        {
            return ((Form)form).ShowDialog();
        }

        /// <summary>
        /// These setters mirror what CanExecuteCommand sets directly on CommandState.
        /// </summary>
        internal static void SetIsVisible(object state, bool value)
        {
            ((CommandState)state).IsVisible = value;
        }

        internal static void SetIsEnabled(object state, bool value)
        {
            ((CommandState)state).IsEnabled = value;
        }

        internal static void SetIsChecked(object state, bool value)
        {
            ((CommandState)state).IsChecked = value;
        }

        internal static object GetExecutingAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        internal static object GetAssemblyLocation(object assembly)
        {
            return ((Assembly)assembly).Location;
        }

        internal static object GetDirectoryName(object path)
        {
            return Path.GetDirectoryName((string)path);
        }

        /// <summary>
        /// Returns a DirectoryInfo rather than a string, or null when the path has no parent.
        /// </summary>
        internal static object GetDirectoryParent(object path)
        {
            return Directory.GetParent((string)path);
        }

        /// <summary>
        /// A non-string argument throws before the test.
        /// </summary>
        internal static bool IsNullOrEmptyString(object value)
        {
            return String.IsNullOrEmpty((string)value);
        }

        /// <summary>
        /// Returns the started Process, or null when no new process is started.
        /// </summary>
        internal static object StartProcess(object fileName)
        {
            return Process.Start((string)fileName);
        }
    }
}
