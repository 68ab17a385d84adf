using System;
using System.IO;
using System.Windows.Forms;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Plugins;
using WriterFactory;
using NavisworksTraversal;
using System.Diagnostics;
using System.Reflection;
using UserInterface;

namespace PdfConverter
{
    [PluginAttribute("3DPDF", "ADSK_3DPDF",
    DisplayName = "3DPDF TalveLio")]
    [RibbonLayout("PDFConverter.xaml")]
    [RibbonTabAttribute("ID_CustomTab_SaveAsPDF",
    DisplayName = "Save as PDF",
    LoadForCanExecute = true)]
    [CommandAttribute("ID_Button_SaveAsPDF")]
    [CommandAttribute("ID_Button_Help")]
    [StringsAttribute("PDFConverter.name")]
    class SaveAsPdfPlugin : CommandHandlerPlugin
    {
        #region Public methods

        /// <summary>
        /// This constructor validates the license when the plugin is created.
        /// </summary>
        public SaveAsPdfPlugin()
        {
            VWChecker.VWLicense.License(CommonFiles.ProductInfocs.AppliactionName.Navisworks.ToString(), CommonFiles.ProductInfocs.ProductName._3DPDF_Converter.ToString());
        }

        /// <summary>
        /// Executes the plugin when its button has been pressed.
        /// </summary>
        /// <param name="name">The plugin name.</param>
        /// <param name="parameters">The plugin parameters</param>
        /// <returns>Not used.</returns>
        public override int ExecuteCommand(string name, params string[] parameters)
        {
            if (name.Equals("ID_Button_Help"))
            {
                using (UserInterface.Help help = new UserInterface.Help(false))
                {
                    help.ShowDialog();
                }
            }
            else if (name.Equals("ID_Button_SaveAsPDF"))
            {
                CommonFiles.ProductInfocs.AppliactionName productInfoType = CommonFiles.ProductInfocs.AppliactionName.Navisworks;
                // The save command names the same product and application as the constructor.
                VWChecker.VWLicense.License(productInfoType.ToString(), CommonFiles.ProductInfocs.ProductName._3DPDF_Converter.ToString());

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "PDF Files (*.pdf)|*.pdf";
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;
                // Suggests the open model's name without its extension; the dialog's filter
                // supplies ".pdf".
                saveFileDialog.FileName = Path.GetFileNameWithoutExtension(Path.GetFileName(Autodesk.Navisworks.Api.Application.ActiveDocument.FileName));
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    // Cancelling the dialog ends the command before any writer is created or
                    // export is run.
                    return 0;
                }

                ModelQuery modelQuery = new ModelQuery();
                WriterFactoryInterface writer = new CommonPDFWriteFactory();
                writer.OutputType = CommonFiles.ProductInfocs.ProductName._3DPDF_Converter;
                writer.m_ProgressMessage = "Generating PDF...";
                writer.FilePath = saveFileDialog.FileName;

                writer.m_SaveMessageCaption = "";
                writer.m_SaveMessage = "Location the file is saved";

                // A locked file is refused before the export starts, so the user can close it and
                // retry instead of the export running against a file it cannot write. A file that
                // does not exist yet skips the lock check.
                if (File.Exists(writer.FilePath) && UserInterface.BaseUnknown.isFileLocked(writer.FilePath))
                {
                    MessageBox.Show("The target file is in use. Close it and try again.", "Save as PDF");
                    return 0;
                }

                // The marker lives in the parent of the all-users desktop folder; only its
                // existence matters, its contents are never read. Where that folder is not known
                // (Mono gives ""), there is no marker and so no timing.
                string commonDesktop = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
                string timingFlagPath = commonDesktop == "" ? null : new DirectoryInfo(commonDesktop).Parent.FullName + "\\PdfExportTiming.flag";
                bool timingEnabled = File.Exists(timingFlagPath);

                // Stays null unless the marker file exists, and is only used under the same flag.
                Stopwatch stopWatch = null;
                if (timingEnabled == true)
                {
                    stopWatch = new Stopwatch();
                    stopWatch.Restart();
                }
                // Runs the whole export with the configured writer; with timing on, the stopwatch
                // measures only this call.
                modelQuery.modelQuery(writer);
                if (timingEnabled == true)
                {
                    stopWatch.Stop();
                    MessageBox.Show("Time for Export: " + stopWatch.Elapsed, "Save as PDF");
                }
            }
            // The return value is not used by the caller, so 0 is returned on every path.
            return 0;
        }

        /// <summary>
        /// Sets the command state initially and after each event.
        /// </summary>
        /// <param name="name">The plugin name.</param>
        /// <returns>The command state.</returns>
        public override CommandState CanExecuteCommand(string name)
        {
            // The commands are always visible and enabled, whatever the document state.
            CommandState state = new CommandState();
            state.IsVisible = true;
            state.IsEnabled = true;
            state.IsChecked = false;

            return state;
        }

        /// <summary>
        /// Show the help file for this plugin
        /// </summary>
        /// <param name="name">The plugin name.</param>
        /// <returns>flag to indicate if the command help has been handled</returns>
        public override bool TryShowCommandHelp(string name)
        {
            string file = "PDFConverter.chm"; //the help-file
            try
            {
                string directoryPath = Assembly.GetExecutingAssembly().Location;
                directoryPath = Path.GetDirectoryName(directoryPath);
                directoryPath = Directory.GetParent(directoryPath).ToString();
                // The help file sits in the parent of the plug-in assembly's folder.
                var fullName = Path.Combine(directoryPath, file);
                if (!string.IsNullOrEmpty(fullName))
                {
                    Process.Start(fullName);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines in which tab the button should appear.
        /// Instead of this methode we may define TabID explicitly in the xaml file (i.e., TabID="Home").
        /// </summary>
        /// <param name="name">Name of the Ribbon Tab.</param>
        /// <returns>True if visible</returns>
        public override bool CanExecuteRibbonTab(string name)
        {
            return true;
        }

        #endregion
    }
}
