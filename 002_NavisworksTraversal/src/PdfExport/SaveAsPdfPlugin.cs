/*
 * Adds a Navisworks ribbon plugin that exports the active model to a PDF file or shows a help
 * form. ExecuteCommand compares the incoming command name with entries from a resource string
 * table. The export branch asks for a target path in a save dialog. It then fills a writer factory
 * with that path, the output type and message texts, and hands the factory to ModelQuery, which
 * walks the model. The constructor initialises external state and checks the license before any
 * command runs. Each small static helper casts its object arguments to concrete types and forwards
 * a single call to the framework or API.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Plugins;

namespace PdfExport
{
    [Plugin("3DPDF", "ADSK_3DPDF", DisplayName = "3DPDF TalveLio")]
    [Strings("PDFConverter.name")]
    [RibbonLayout("PDFConverter.xaml")]
    [Command("ID_Button_SaveAsPDF")]
    [Command("ID_Button_Help")]
    [RibbonTab("ID_CustomTab_SaveAsPDF", DisplayName = "Save as PDF", LoadForCanExecute = true)]
    internal partial class SaveAsPdfPlugin : CommandHandlerPlugin
    {
        private bool isBusy;
        private bool isCancelled;
        /// <summary>
        /// Setup order: the external state helper is initialised first, then InitializePlugin runs,
        /// then the license is checked for the PDF product name. The result of that license check
        /// is not used here.
        /// </summary>
        public SaveAsPdfPlugin()
        {
            SaveAsPdfPlugin.RunStartupCheck();
            SaveAsPdfPlugin.InitializePlugin(this);
            SaveAsPdfPlugin.CheckLicense(CommonFiles.ProductInfocs.AppliactionName.Navisworks.ToString(), CommonFiles.ProductInfocs.ProductName.PDF.ToString());
            this.isBusy = false;
            this.isCancelled = false;
        }
        /// <summary>
        /// Every path through this method returns 0, so the return value never tells whether an
        /// export ran, was cancelled or failed.
        /// </summary>
        public override int ExecuteCommand(string name, params string[] parameters)
        {
            // Command names are matched by string equality. Resource entry 0 selects the export
            // branch and entry 42 selects the help branch; a name matching neither does nothing.
            if (SaveAsPdfPlugin.AreEqual(name, SaveAsPdfPlugin.GetResourceString(0)))
            {
                // This second license check passes the Default product name rather than PDF, and
                // its result is also discarded.
                SaveAsPdfPlugin.CheckLicense(CommonFiles.ProductInfocs.AppliactionName.Navisworks.ToString(), CommonFiles.ProductInfocs.ProductName.Default.ToString());
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                SaveAsPdfPlugin.SetDialogFilter(saveFileDialog, SaveAsPdfPlugin.GetResourceString(74));
                SaveAsPdfPlugin.SetFilterIndex(saveFileDialog, 1);
                SaveAsPdfPlugin.SetRestoreDirectory(saveFileDialog, true);
                // The suggested name is the active document's file name with its directory and
                // extension removed; for example, C:\models\plant.nwd gives plant.
                SaveAsPdfPlugin.SetFileName(saveFileDialog, SaveAsPdfPlugin.GetFileNameWithoutExtension(SaveAsPdfPlugin.GetFileName(SaveAsPdfPlugin.GetDocumentFileName(SaveAsPdfPlugin.GetActiveDocument()))));
                // Any result other than OK, such as Cancel, ends the command before the query or
                // writer objects are created.
                bool confirmed = SaveAsPdfPlugin.ShowFileDialog(saveFileDialog) == DialogResult.OK;
                if (!confirmed)
                {
                    return 0;
                }
                NavisworksTraversal.ModelQuery modelQuery = new NavisworksTraversal.ModelQuery();
                WriterFactory.CommonPDFWriteFactory commonPDFWriteFactory = new WriterFactory.CommonPDFWriteFactory();
                // FilePath must be set before the lock check below, because that check reads the
                // path back from the writer.
                SaveAsPdfPlugin.SetFilePath(commonPDFWriteFactory, SaveAsPdfPlugin.GetDialogFileName(saveFileDialog));
                SaveAsPdfPlugin.SetOutputType(commonPDFWriteFactory, CommonFiles.ProductInfocs.ProductName.PDF);
                // The progress and save message texts are placed on the writer before the export
                // runs.
                commonPDFWriteFactory.m_ProgressMessage = (string)SaveAsPdfPlugin.GetResourceString(122);
                commonPDFWriteFactory.m_SaveMessageCaption = (string)SaveAsPdfPlugin.GetResourceString(186);
                commonPDFWriteFactory.m_SaveMessage = (string)SaveAsPdfPlugin.GetResourceString(230);
                // An existing file that is locked stops the command with a message. A missing
                // file, or an existing file that is not locked, lets the export proceed.
                if (SaveAsPdfPlugin.FileExists(SaveAsPdfPlugin.GetFilePath(commonPDFWriteFactory)) && SaveAsPdfPlugin.IsFileLocked(SaveAsPdfPlugin.GetFilePath(commonPDFWriteFactory)))
                {
                    SaveAsPdfPlugin.ShowMessage(SaveAsPdfPlugin.GetResourceString(344), SaveAsPdfPlugin.GetResourceString(514));
                    return 0;
                }
                // The marker path is built by plain string concatenation, not Path.Combine. It
                // joins the full name of the common desktop folder's parent with resource string
                // 548, so any separator must come from the resource text.
                object timingMarker = SaveAsPdfPlugin.ConcatPaths(SaveAsPdfPlugin.GetFullName(SaveAsPdfPlugin.GetParentDirectory(new DirectoryInfo((string)SaveAsPdfPlugin.GetSpecialFolderPath(Environment.SpecialFolder.CommonDesktopDirectory)))), SaveAsPdfPlugin.GetResourceString(548));
                Stopwatch stopwatch = null;
                // A stopwatch is created only when this marker file exists as the export starts.
                bool timingEnabled = SaveAsPdfPlugin.FileExists(timingMarker);
                if (timingEnabled)
                {
                    stopwatch = new Stopwatch();
                    SaveAsPdfPlugin.RestartStopwatch(stopwatch);
                }
                // The bool returned by the query is discarded, so timing is reported whether or
                // not the export succeeded.
                SaveAsPdfPlugin.RunModelQuery(modelQuery, commonPDFWriteFactory);
                // Existence is checked again after the export. If the file is absent at that
                // point, or was absent before it so no stopwatch runs, the command ends without
                // any timing message.
                bool skipTiming = stopwatch == null || !SaveAsPdfPlugin.FileExists(timingMarker);
                if (skipTiming)
                {
                    return 0;
                }
                SaveAsPdfPlugin.StopStopwatch(stopwatch);
                // The message is resource string 604 followed by the elapsed TimeSpan in its
                // default format, for example 00:01:23.4560000.
                SaveAsPdfPlugin.ShowMessage(SaveAsPdfPlugin.ConcatStrings(SaveAsPdfPlugin.GetResourceString(604), SaveAsPdfPlugin.GetElapsed(stopwatch)), SaveAsPdfPlugin.GetResourceString(634));
                return 0;
            }
            if (SaveAsPdfPlugin.AreEqual(name, SaveAsPdfPlugin.GetResourceString(42)))
            {
                // The help form is shown modally, and the using block disposes it once it closes.
                using (UserInterface.Help help = new UserInterface.Help(false))
                {
                    SaveAsPdfPlugin.ShowForm(help);
                }
            }
            return 0;
        }
        /// <summary>
        /// Every command name gets the same state: visible, enabled and unchecked.
        /// </summary>
        public override CommandState CanExecuteCommand(string name)
        {
            return new CommandState
            {
                IsVisible = true,
                IsEnabled = true,
                IsChecked = false
            };
        }
        public override bool TryShowCommandHelp(string name)
        {
            // Any failure while building the path or starting the process gives false.
            try
            {
                // The path is the parent of the folder holding this assembly, followed directly by
                // resource string 666. If the result is empty, no process starts, but the method
                // still returns true.
                string helpPath = (string)SaveAsPdfPlugin.ConcatStrings(SaveAsPdfPlugin.GetDirectoryParent(SaveAsPdfPlugin.GetDirectoryName(SaveAsPdfPlugin.GetAssemblyLocation(SaveAsPdfPlugin.GetExecutingAssembly()))), SaveAsPdfPlugin.GetResourceString(666));
                bool hasHelpPath = !SaveAsPdfPlugin.IsNullOrEmpty(helpPath);
                if (hasHelpPath)
                {
                    SaveAsPdfPlugin.StartProcess(helpPath);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns true for every tab name.
        /// </summary>
        public override bool CanExecuteRibbonTab(string name)
        {
            return true;
        }
        internal static void RunStartupCheck()
        {
            Licensing.ExternalStateHelper.Initialize();
        }
        /// <summary>
        /// Both arguments are cast to string, so callers must pass strings. The checker's result is
        /// returned as an object.
        /// </summary>
        internal static object CheckLicense(object application, object product)
        {
            return VWChecker.VWLicense.License((string)application, (string)product);
        }
        /// <summary>
        /// Looks up text by numeric id; callers cast the returned object to string where they need
        /// one.
        /// </summary>
        internal static object GetResourceString(int id)
        {
            return ResourceHost.StringTable.GetString(id);
        }
        /// <summary>
        /// Compares by string value after casting, so two nulls are equal, and a non-string
        /// argument throws InvalidCastException.
        /// </summary>
        internal static bool AreEqual(object left, object right)
        {
            return (string)left == (string)right;
        }
        internal static void SetDialogFilter(object dialog, object filter)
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
        /// <summary>
        /// Expects a Navisworks Document, such as the one GetActiveDocument returns.
        /// </summary>
        internal static object GetDocumentFileName(object document)
        {
            return ((Document)document).FileName;
        }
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
        internal static DialogResult ShowFileDialog(object dialog)
        {
            return ((CommonDialog)dialog).ShowDialog();
        }
        internal static object GetDialogFileName(object dialog)
        {
            return ((FileDialog)dialog).FileName;
        }
        /// <summary>
        /// The writer must implement WriterFactory.WriterFactoryInterface; here a
        /// CommonPDFWriteFactory is passed.
        /// </summary>
        internal static void SetFilePath(object writer, object filePath)
        {
            ((WriterFactory.WriterFactoryInterface)writer).FilePath = (string)filePath;
        }
        internal static void SetOutputType(object writer, CommonFiles.ProductInfocs.ProductName productName)
        {
            ((WriterFactory.WriterFactoryInterface)writer).OutputType = productName;
        }
        internal static object GetFilePath(object writer)
        {
            return ((WriterFactory.WriterFactoryInterface)writer).FilePath;
        }
        internal static bool FileExists(object path)
        {
            return File.Exists((string)path);
        }
        internal static bool IsFileLocked(object path)
        {
            return UserInterface.BaseUnknown.isFileLocked((string)path);
        }
        internal static DialogResult ShowMessage(object text, object caption)
        {
            return MessageBox.Show((string)text, (string)caption);
        }
        internal static object GetSpecialFolderPath(Environment.SpecialFolder specialFolder)
        {
            return Environment.GetFolderPath(specialFolder);
        }
        /// <summary>
        /// Parent is null when the directory is a root.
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
        /// Joins the two strings with no separator added between them.
        /// </summary>
        internal static object ConcatPaths(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }
        internal static void RestartStopwatch(object stopwatch)
        {
            ((Stopwatch)stopwatch).Restart();
        }
        /// <summary>
        /// Runs the traversal with the writer as its output target and returns the traversal's bool
        /// result.
        /// </summary>
        internal static bool RunModelQuery(object modelQuery, object writer)
        {
            return ((NavisworksTraversal.ModelQuery)modelQuery).modelQuery((WriterFactory.WriterFactoryInterface)writer);
        }
        internal static void StopStopwatch(object stopwatch)
        {
            ((Stopwatch)stopwatch).Stop();
        }
        internal static TimeSpan GetElapsed(object stopwatch)
        {
            return ((Stopwatch)stopwatch).Elapsed;
        }
        /// <summary>
        /// Uses the object overload of string.Concat, so a TimeSpan or DirectoryInfo argument
        /// becomes text through ToString, and null becomes empty.
        /// </summary>
        internal static object ConcatStrings(object first, object second)
        {
            return string.Concat(first, second);
        }
        internal static DialogResult ShowForm(object form)
        {
            return ((System.Windows.Forms.Form)form).ShowDialog();
        }
        /// <summary>
        /// CanExecuteCommand sets these same three flags through an object initialiser instead of
        /// through these setters.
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
        internal static object GetDirectoryParent(object path)
        {
            // Returns a DirectoryInfo, not a string; ConcatStrings turns it into its path text
            // through ToString.
            return Directory.GetParent((string)path);
        }
        internal static bool IsNullOrEmpty(object value)
        {
            return string.IsNullOrEmpty((string)value);
        }
        internal static object StartProcess(object fileName)
        {
            // Process.Start returns null when no new process is started; TryShowCommandHelp
            // ignores the return value.
            return Process.Start((string)fileName);
        }
    }
}
