/*
 * Handles the plugin's two ribbon commands inside Navisworks. The export command checks the
 * license, asks for a target path seeded from the active document's name, and rejects a target
 * that exists and is locked. It then hands a configured PDF writer to a ModelQuery, which walks
 * the model and writes the output. If a marker file exists under the common desktop folder's
 * parent, the export is timed and the elapsed time is shown. The help command opens a modal help
 * form, and every ribbon state is reported as visible and enabled.
 */
using CommonFiles.ProductInfocs;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Plugins;
using NavisworksTraversal;
using System;
using System.IO;
using System.Windows.Forms;
using VWChecker;
using UserInterface;
using WriterFactory;
using System.Diagnostics;

namespace PdfConverter
{
  [Plugin("3DPDF", "ADSK_3DPDF", DisplayName = "3DPDF VisionWorkplace")]
  [RibbonLayout("PDFConverter.xaml")]
  [RibbonTab("ID_CustomTab_SaveAsPDF", DisplayName = "Save as PDF", LoadForCanExecute = true)]
  [Command("ID_Button_SaveAsPDF")]
  [Strings("PDFConverter.name")]
  [Command("ID_Button_Help")]
    internal partial class SaveAsPdfPlugin : CommandHandlerPlugin
    {
      bool firstFlag;
      bool secondFlag;
            /// <summary>
            /// When Navisworks constructs the plugin, the bootstrap call runs first, then the
            /// instance is registered and the license is checked.
            /// </summary>
            public SaveAsPdfPlugin()
      {
        InitializeTelemetry();
        RegisterInstance(this);
        // License Checker
        AppliactionName productName = AppliactionName.Mireren;
        CheckLicense(productName.ToString(), ProductName.UASNWPlugin.ToString());
        firstFlag = false;
        secondFlag = false;
      }

      /// <summary>
      /// Command ids are compared with string-table entries, not literals. An id that matches
      /// neither branch falls through, and every path returns 0.
      /// </summary>
      public override int ExecuteCommand(string commandId, params string[] parameters)
            {
                if (AreEqual(commandId, GetString(0)))
                {
                    String productName = AppliactionName.Mireren.ToString();
                    CommonFiles.ProductInfocs.ProductName productInfo = default(ProductName);
                    CheckLicense(productName, productInfo.ToString());

                    SaveFileDialog dialog = new SaveFileDialog();
                    SetFileDialogFilter(dialog, GetString(74));
                    SetFilterIndex(dialog, 1);
                    SetRestoreDirectory(dialog, true);
                    // The suggested name is the active document's file name without its extension,
                    // so a document "C:\models\Plant.nwd" yields "Plant". Cancelling the dialog
                    // returns before the query or writer is created.
                    SetFileName(dialog, GetFileNameWithoutExtension(GetFileName(GetDocumentFileName(GetActiveDocument()))));
                    if (ShowFileDialog(dialog) != DialogResult.OK)
                    {
                        return 0;
                    }

                    ModelQuery modelQuery = new ModelQuery();
                    WriterFactoryInterface writer = new CommonPDFWriteFactory();
                    SetFilePath(writer, GetDialogFileName(dialog));
                    SetOutputType(writer, ProductName.UASNWPlugin);
                    // The progress text and the save caption and message the writer uses all come
                    // from the string table.
                    writer.m_ProgressMessage = (string)GetString(122);
                    writer.m_SaveMessageCaption = (string)GetString(186);
                    writer.m_SaveMessage = (string)GetString(230);

                    // A target that exists and is locked is refused with a message. A missing
                    // file, or an existing unlocked one, goes on to the export.
                    if (FileExists(GetFilePath(writer)) && IsFileLocked(GetFilePath(writer)))
                    {
                        ShowMessage(GetString(344), GetString(514));
                        return 0;
                    }

                    // The marker path is a string-table suffix appended to the full path of the
                    // common desktop folder's parent, with no separator inserted between them.
                    object timingMarker = ConcatPaths(GetFullName(GetParentDirectory(new DirectoryInfo((string)GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory)))), GetString(548));
                    Stopwatch stopwatch = null;
                    if (FileExists(timingMarker))
                    {
                        stopwatch = new Stopwatch();
                        RestartStopwatch(stopwatch);
                    }
                    // The export runs synchronously on this thread, and its boolean result is not
                    // used here.
                    RunModelQuery(modelQuery, writer);
                    // The marker is checked a second time; one that appears during the export
                    // started no stopwatch, so nothing is timed.
                    if (stopwatch != null && FileExists(timingMarker))
                    {
                        StopStopwatch(stopwatch);
                        ShowMessage(ConcatObjects(GetString(604), (object)GetElapsed(stopwatch)), GetString(634));
                    }
                }
                else if (AreEqual(commandId, GetString(42)))
                {
                    // The help form is shown modally and disposed when the using block ends.
                    using (UserInterface.Help help = new UserInterface.Help(false))
                    {
                        ShowForm(help);
                    }
                }
            return 0;
        }
        
        /// <summary>
        /// Returns the same state for every command name: visible, enabled and unchecked.
        /// </summary>
        public override CommandState CanExecuteCommand(String commandName)
        {
            CommandState state = new CommandState();

            state.IsVisible = true;
            state.IsEnabled = true;
            state.IsChecked = false;

            return state;
        }
        
        /// <summary>
        /// Builds a path from the parent of the assembly's folder plus a string-table suffix, then
        /// starts it as a process. Any exception makes this return false; otherwise it returns
        /// true, even when the path is empty and nothing is started.
        /// </summary>
        public override bool TryShowCommandHelp(string commandName)
        {
            try
            {
                string path = (string)ConcatObjects(GetDirectoryParent(GetDirectoryName(GetAssemblyLocation(GetExecutingAssembly()))), GetString(666));
                if (!IsNullOrEmptyString(path)) { StartProcess(path); }
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// The ribbon tab is available for every tab name.
        /// </summary>
        public override bool CanExecuteRibbonTab(String tabName)
        {
            return true;
        }
    }
}
