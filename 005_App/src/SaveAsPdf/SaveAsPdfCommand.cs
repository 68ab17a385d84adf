/*
 * A Navisworks command-handler plugin that adds a ribbon tab with a save button and a help button.
 * ExecuteCommand branches on the additionalOptions string. "SAVEAS" asks the user for a target
 * file, builds a PDF writer with the chosen path, and passes it to a model query over the active
 * document. "HLP" shows a modal help window. When a marker file exists, the export is timed. The
 * plugin keeps every command and the tab enabled, and it opens a PDF guide from a Docs folder when
 * command help is requested.
 */
using Autodesk.Navisworks.Api;

using Autodesk.Navisworks.Api.Plugins;

using System;

using System.Diagnostics;

using System.IO;

using System.Reflection;



namespace SaveAsPdf

{

    [Plugin("3DPDF", "ADSK_3DPDF", DisplayName = "3DPDF VisionWorkplace")]

    [Strings("PDFConverter.name")]

    [RibbonLayout("PDFConverter.xaml")]

    [RibbonTab("ID_CustomTab_SaveAsPDF", DisplayName = "Save as PDF", LoadForCanExecute = true)]

    [Command("ID_Button_Help")]

    [Command("ID_Button_SaveAsPDF")]

    class SaveAsPdfCommand : CommandHandlerPlugin

    {

        bool test = false;

        bool loaded = false;

        /// <summary>

        /// Constructor

        /// </summary>

        public SaveAsPdfCommand()

        {

            test = false;



            // Runs the license call once, when the plugin object is created, passing the enum
            // names as strings.
            CommonFiles.ProductInfocs.AppliactionName LApplication = CommonFiles.ProductInfocs.AppliactionName.NW;

            string Licence = VWChecker.VWLicense.License(LApplication.ToString(), CommonFiles.ProductInfocs.ProductName.UnityPlayer.ToString());

            loaded = false;

        }



        /// <summary>

        /// Runs the save or help command.

        /// </summary>

        /// <param name="additionalOptions"></param>

        /// <param name="parameters"></param>

        /// <returns></returns>

        public override int ExecuteCommand(string additionalOptions, params string[] parameters)

        {

            WriterFactory.WriterFactoryInterface finalWriter;



            // Both branches use ordinal string equality. Any other option, including null, matches
            // neither branch and reaches the final return 0 without doing anything.
            if ("SAVEAS" == additionalOptions)

            {

                CommonFiles.ProductInfocs.AppliactionName LApplication = CommonFiles.ProductInfocs.AppliactionName.NW;

                // Each save runs the license call again, this time with the Unknown product name.
                string Licence = VWChecker.VWLicense.License(LApplication.ToString(), CommonFiles.ProductInfocs.ProductName.Unknown.ToString());



                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();

                // The filter offers two entries. FilterIndex is 1-based, so the pdf entry is
                // preselected.
                saveFileDialog.Filter = "3DPDF(*.pdf)|*.pdf;|Brio(*.brio)|*.brio";

                saveFileDialog.FilterIndex = 1;

                saveFileDialog.RestoreDirectory = true;



                Document doc = Autodesk.Navisworks.Api.Application.ActiveDocument;



                // The suggested name is the model's file name without folder or extension. For
                // example, C:\models\Plant.nwd suggests Plant.
                saveFileDialog.FileName = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileName(doc.FileName));



                // Cancelling returns before any writer or query is created, so nothing is written.
                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)

                {

                    return 0;

                }



                NavisworksTraversal.ModelQuery modelQuery = new NavisworksTraversal.ModelQuery();



                // The writer carries the target path, the output type and the progress and
                // completion texts, and modelQuery receives it fully set. OutputType is
                // UnityPlayer whichever filter the user picked.
                finalWriter = new WriterFactory.CommonPDFWriteFactory();

                finalWriter.FilePath = saveFileDialog.FileName;

                finalWriter.OutputType = CommonFiles.ProductInfocs.ProductName.UnityPlayer;

                finalWriter.m_ProgressMessage = Localization.StringTable.GetString(122);

                finalWriter.m_SaveMessageCaption = "3DPDF VisionWorkplace";

                finalWriter.m_SaveMessage = "CREATED REPORT";



                // The target file is in use by another program

                if (File.Exists(finalWriter.FilePath) && UserInterface.BaseUnknown.isFileLocked(finalWriter.FilePath))

                {

                    // The && short-circuits, so a file that does not exist skips the lock check. A
                    // locked file stops the export before it starts.
                    System.Windows.Forms.MessageBox.Show(Localization.StringTable.GetString(344), Localization.StringTable.GetString(514));

                    return 0;

                }



                // For example, if the common desktop is C:\Users\Public\Desktop, its parent is
                // C:\Users\Public, and the marker is C:\Users\Public\Docs\SlideCameraView\Ap.dll.
                System.IO.DirectoryInfo desktopParent = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory)).Parent;

                string timingFile = desktopParent.FullName + @"\Docs\SlideCameraView\Ap.dll";



                // The clock stays null when the marker is absent, which disables the timing report
                // below.
                Stopwatch l_clock = null;

                if (File.Exists(timingFile))

                {

                    l_clock = new Stopwatch();

                    l_clock.Restart();

                }



                // NW

                bool l_result = modelQuery.modelQuery(finalWriter);



                // Checks the marker file again; one that appears during the export started no
                // clock, so nothing is timed.
                if (l_clock != null && File.Exists(timingFile))

                {

                    l_clock.Stop();

                    // Elapsed is a TimeSpan, so the text reads like "Creation Time
                    // 00:00:12.3456789".
                    System.Windows.Forms.MessageBox.Show("Creation Time " + l_clock.Elapsed, Localization.StringTable.GetString(634));

                }

            }

            else if ("HLP" == additionalOptions)

            {

                // The using block disposes the help window once its modal dialog closes.
                using (UserInterface.Help help = new UserInterface.Help(false))
                {
                    help.ShowDialog();
                }

                return 0;

            }



            // Every path through this method returns 0.
            return 0;

        }



        /// <summary>

        /// CanExecuteCommand

        /// </summary>

        /// <param name="commandId"></param>

        /// <returns></returns>

        public override CommandState CanExecuteCommand(string commandId)

        {

            // Every command id gets the same state: visible, enabled and unchecked.
            CommandState state = new CommandState();

            state.IsVisible = true;

            state.IsEnabled = true;

            state.IsChecked = false;



            return state;

        }



        /// <summary>

        /// ShowCommandHelp

        /// </summary>

        /// <param name="CommandName"></param>

        /// <returns></returns>

        public override bool TryShowCommandHelp(string CommandName)

        {

            // Any exception, such as an unreachable folder, is swallowed, and the method still
            // returns true.
            try

            {

                // The path resolves to the parent of the assembly's folder. For example,
                // C:\Plugins\App\bin\SaveAsPdf.dll gives
                // C:\Plugins\App\Docs\VisionWorkplaceHelpGuide.pdf.
                string helpGuidePath = (Directory.GetParent(Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString()).ToString()) + "\\Docs\\VisionWorkplaceHelpGuide.pdf";

                if (!string.IsNullOrEmpty(helpGuidePath))

                {

                    System.Diagnostics.Process.Start(helpGuidePath);

                }

            }

            catch { };

            return true;

        }





        /// <summary>

        /// CanExecuteRibbonTab

        /// </summary>

        /// <param name="tabId"></param>

        /// <returns></returns>

        public override bool CanExecuteRibbonTab(string tabId)

        {

            // The tab is available for every tab id.
            return true;

        }

    }

}
