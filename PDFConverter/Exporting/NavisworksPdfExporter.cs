/*
 * Exports a Navisworks model to PDF by running an external converter program as a child process
 * and following its progress. convertPRCtoPDF has the converter write an intermediate file into
 * the temp folder, builds the PDF from it with CreatePDFFromPRC_Second, then deletes the temp
 * file. ExportPdfViaProcess runs another converter that writes finalPath itself. Both read the
 * converter's standard output line by line, turn percentage lines into Navisworks progress
 * updates, stop the child when the user cancels, and record the cancel in the shared canceled
 * field, which decides whether their finally blocks still end the progress bar. Paths, arguments
 * and messages come from LookupResource; the static helpers below wrap single library calls behind
 * object-typed parameters.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Plugins;
using Autodesk.Navisworks.Api.ApplicationParts;
using WriterFactory;
using ProductSettings;
using PDF_Creator;

namespace Exporting
{

    internal partial class NavisworksPdfExporter
    {
        #region Private Members

        /// <summary>
        /// Set by either export method when the user cancels, and read in their finally blocks so
        /// that EndProgress is not called a second time after the cancel branch has already called
        /// it.
        /// </summary>
        private bool canceled = false;

        //Convert Prc to Pdf (true once the PDF is built):

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool convertPRCtoPDF(string sourcePath, string finalPath, double unitScale)
        {
            // Created before the try so the finally can dispose it whether or not Start succeeded.
            var process = new Process();
            // Stays null until BeginProgress runs; if building the arguments or starting the
            // converter throws first, the finally sees null and ends no progress bar.
            Progress progress = null;
            try
            {
                string tempPath = Path.GetTempPath();
                // The temp file takes its name from finalPath without extension, plus a suffix
                // from the string table. For a finalPath of "C:\out\model.pdf" the name starts
                // with "model" inside the temp folder.
                string prcPath = Path.Combine(tempPath, Path.GetFileNameWithoutExtension(finalPath)) + (string)LookupResource(2736);
                // tempBasePath has no extension, so it names the same temp location as prcPath without
                // the suffix.
                string tempBasePath = Path.Combine(tempPath, Path.GetFileNameWithoutExtension(finalPath));
                // The converter is looked for relative to the parent of this assembly's folder.
                // Concatenation turns the DirectoryInfo into its path text and appends the
                // looked-up string with no separator added by this code.
                string converterPath = Directory.GetParent(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + (string)LookupResource(2748);
                string flipOption = (string)LookupResource(2792);

                // When the Y_Z_Flip setting is on, a different looked-up flip option replaces the
                // default one.
                if (CommonSettings.getSettings.Y_Z_Flip)
                {
                    flipOption = (string)LookupResource(2806);
                }

                string optionArgument = (string)LookupResource(2166);

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = converterPath;
                // The argument order is fixed: source file, output path, flip option, option
                // argument, then unit scale. The scale is formatted with the invariant culture,
                // so its decimal separator is always a point.
                startInfo.Arguments = string.Concat(new string[] { (string)LookupResource(2818), sourcePath, (string)LookupResource(2862), prcPath, (string)LookupResource(2872), flipOption, (string)LookupResource(2880), optionArgument, (string)LookupResource(2872), unitScale.ToString(System.Globalization.CultureInfo.InvariantCulture) });
                // Redirecting standard output requires UseShellExecute to be false; CreateNoWindow
                // keeps the converter's console from showing.
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardOutput = true;
                startInfo.CreateNoWindow = true;
                process.StartInfo = startInfo;
                // If the converter can't be started, Start throws and the catch reports it before
                // any progress bar has begun.
                process.Start();

                // The progress bar is ended on cancel, otherwise in the finally below.
                progress = Autodesk.Navisworks.Api.Application.BeginProgress((string)LookupResource(1292), (string)LookupResource(2888));

                // Each ReadLine waits for the converter's next line; the loop ends when the
                // converter closes its output, normally when it exits.
                while (!process.StandardOutput.EndOfStream)
                {
                    string line = process.StandardOutput.ReadLine();

                    // Only lines holding a marker from the string table are parsed as progress;
                    // all other output is read and dropped.
                    if (line.Contains((string)LookupResource(2954)))
                    {
                        // The percentage is taken from between the first ':' and the first '%',
                        // skipping the ':' and one following character. For "Progress: 42%" with
                        // ':' at 8 and '%' at 12, that is Substring(10, 2), which gives "42". A
                        // line lacking either character makes the length negative or out of range
                        // and throws, which the outer catch reports and so ends the whole export.
                        int start = line.IndexOf(':');
                        int end = line.IndexOf('%');
                        string percentText = line.Substring(start + 2, end - start - 2);
                        int percent = 0;
                        // When the text between ':' and '%' isn't an integer, TryParse fails and
                        // percent stays 0, so the bar drops back to zero for that line.
                        int.TryParse(percentText, out percent);
                        // The whole percentage is scaled to a fraction, 42 becoming 0.42; the bool
                        // returned by Update is not used.
                        progress.Update(percent / 100d);
                    }

                    // Cancel is only checked after a line arrives, so a converter that writes
                    // nothing for a while isn't stopped until its next line.
                    if (progress.IsCanceled)
                    {
                        Autodesk.Navisworks.Api.Application.EndProgress();
                        canceled = true;
                        // A converter still running is stopped, and once the reading loop is left
                        // no PDF is built below from its partial file; the temp file is deleted.
                        if (!process.HasExited)
                        {
                            process.Kill();
                        }
                        MessageBox.Show((string)LookupResource(2976), (string)LookupResource(1354));
                        break;
                    }
                }
                // Waits for the converter to be fully gone, after normal end or Kill, before its
                // output file is read or deleted.
                process.WaitForExit();

                CreatePDFFromPRC_Second creator = new CreatePDFFromPRC_Second();
                // Like tempBasePath, this has no extension: "C:\out\model.pdf" gives
                // "C:\out\model". createPDF receives both base paths.
                string pdfBasePath = Path.Combine(System.IO.Path.GetDirectoryName(finalPath), Path.GetFileNameWithoutExtension(finalPath));

                // The && short-circuits, so after a cancel createPDF is never called and created
                // is false.
                bool created = !canceled && creator.createPDF(pdfBasePath, tempBasePath);

                // The suffix appended here is the same one used to build prcPath, so this checks
                // and removes the converter's output, on both the normal and the canceled path.
                if (File.Exists(tempBasePath + (string)LookupResource(2736)))
                {
                    File.Delete(tempBasePath + (string)LookupResource(2736));
                }
                return created;
            }
            catch (Exception e)
            {
                // Any exception from starting, parsing, waiting or building the PDF ends here, and
                // the method reports failure with false.
                MessageBox.Show("Error while exporting to PDF " + e.Message + ".", "Error");
                return false;
            }
            finally
            {
                // Ends the bar only if it was begun and the cancel branch has not already ended
                // it.
                if (progress != null && !canceled)
                {
                    Autodesk.Navisworks.Api.Application.EndProgress();
                }
                // Dispose frees the Process object's resources; it does not stop a converter that
                // is still running.
                process.Dispose();
            }
        }
        
        /// <summary>
        /// This runs a different converter that writes straight to finalPath, with no intermediate
        /// file and no later PDF step. It uses the same flip and option arguments and the same
        /// progress parsing, and tells whether the converter ran to its end.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ExportPdfViaProcess(string sourcePath, string finalPath, double unitScale)
        {
            // Disposed in the finally, which also runs after the early return on cancel.
            var process = new Process();
            Progress progress = null;
            try
            {
                string flipOption = (string)LookupResource(2792);
                string optionArgument = (string)LookupResource(2166);

                if (CommonSettings.getSettings.Y_Z_Flip)
                {
                    flipOption = (string)LookupResource(2806);
                }

                // The converter path is built as in convertPRCtoPDF but with a different looked-up
                // file name.
                String converterPath = Directory.GetParent(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + (string)LookupResource(3012);

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = converterPath;
                // The converter's output path is finalPath itself, after a different leading
                // argument from the string table; the rest of the argument order matches
                // convertPRCtoPDF.
                startInfo.Arguments = string.Concat(new string[] { (string)LookupResource(3056), sourcePath, (string)LookupResource(2862), finalPath, (string)LookupResource(2872), flipOption, (string)LookupResource(2880), optionArgument, (string)LookupResource(2872), unitScale.ToString(System.Globalization.CultureInfo.InvariantCulture) });
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardOutput = true;
                startInfo.CreateNoWindow = true;
                process.StartInfo = startInfo;
                process.Start();

                // Same title as the other export, with a different message.
                progress = Autodesk.Navisworks.Api.Application.BeginProgress((string)LookupResource(1292), (string)LookupResource(3100));

                while (!process.StandardOutput.EndOfStream)
                {
                    string line = process.StandardOutput.ReadLine();

                    if (line.Contains((string)LookupResource(2954)))
                    {
                        // Same parsing as in convertPRCtoPDF; a marker line without ':' or '%'
                        // throws into the catch below.
                        int start = line.IndexOf(':');
                        int end = line.IndexOf('%');
                        string percentText = line.Substring(start + 2, end - start - 2);
                        int percent = 0;
                        int.TryParse(percentText, out percent);
                        progress.Update(percent / 100d);
                    }

                    if (progress.IsCanceled)
                    {
                        Autodesk.Navisworks.Api.Application.EndProgress();
                        canceled = true;
                        // Unlike the conversion to PDF, this returns at once on cancel, after
                        // stopping a converter still running.
                        if (!process.HasExited)
                        {
                            process.Kill();
                        }
                        MessageBox.Show((string)LookupResource(2976), (string)LookupResource(1354));
                        // The finally still runs after this return; because canceled is now true
                        // it disposes the process without ending the progress bar again.
                        return false;
                    }
                }
                process.WaitForExit();
                // True once the output stream has ended and the process has exited; the exit code
                // is not read.
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Error while exporting to PDF " + e.Message + ".", "Error");
                return false;
            }
            finally
            {
                if (progress != null && !canceled)
                {
                    Autodesk.Navisworks.Api.Application.EndProgress();
                }
                process.Dispose();
            }
        }
        
        /// <summary>
        /// Each new instance runs InitializeDependencies before it is used.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NavisworksPdfExporter()
        {
            InitializeDependencies();
        }
        #endregion

        /// <summary>
        /// Returns the plugin collection as object; FindPluginByName casts it back to
        /// ApplicationPlugins.
        /// </summary>
        internal static object GetPlugins()
        {
            return (Autodesk.Navisworks.Api.Application.Plugins);
        }

        /// <summary>
        /// Every path fragment, argument and message in the export methods comes through here by
        /// integer id; callers cast the result to string.
        /// </summary>
        internal static object LookupResource(int id)
        {
            return (Localization.StringTable.GS3VrYB51(id));
        }

        /// <summary>
        /// Both arguments are cast, so a wrong type throws InvalidCastException.
        /// </summary>
        internal static object FindPluginByName(object plugins, object name)
        {
            return (((Autodesk.Navisworks.Api.ApplicationParts.ApplicationPlugins)(plugins)).FindPlugin(((string)(name))));
        }

        /// <summary>
        /// The writer must be a WriterFactoryInterface or the cast throws.
        /// </summary>
        internal static object GetWriterFilePath(object writer)
        {
            return (((WriterFactory.WriterFactoryInterface)(writer)).FilePath);
        }

        internal static object GetDirectoryName(object path)
        {
            return (System.IO.Path.GetDirectoryName(((string)(path))));
        }

        internal static object GetFileNameWithoutExtension(object path)
        {
            return (System.IO.Path.GetFileNameWithoutExtension(((string)(path))));
        }

        internal static object CombinePath(object path1, object path2)
        {
            return (System.IO.Path.Combine(((string)(path1)), ((string)(path2))));
        }

        internal static object GetLoadedPlugin(object record)
        {
            // The record must be a PluginRecord or the cast throws.
            return (((Autodesk.Navisworks.Api.Plugins.PluginRecord)(record)).LoadedPlugin);
        }

        internal static bool RegexIsMatch(object regex, object input)
        {
            return (((System.Text.RegularExpressions.Regex)(regex)).IsMatch(((string)(input))));
        }

        internal static object GetTempPath()
        {
            return (System.IO.Path.GetTempPath());
        }

        internal static int ExecutePlugin(object plugin, object arguments)
        {
            // The plugin must be an AddInPlugin and the arguments a string array; the int returned
            // by Execute is passed through.
            return (((Autodesk.Navisworks.Api.Plugins.AddInPlugin)(plugin)).Execute(((string[])(arguments))));
        }

        /// <summary>
        /// Same cast as GetWriterFilePath, reading the writer's output type.
        /// </summary>
        internal static CommonFiles.ProductInfocs.ProductName GetOutputType(object writer)
        {
            return (((WriterFactory.WriterFactoryInterface)(writer)).OutputType);
        }

        internal static object ConcatStrings(object first, object second)
        {
            // Both values are cast to string before joining; a null operand joins as empty text.
            return (((string)(first)) + ((string)(second)));
        }

        internal static bool FileExists(object path)
        {
            return (System.IO.File.Exists(((string)(path))));
        }

        internal static void DeleteFile(object path)
        {
            System.IO.File.Delete(((string)(path)));
        }

        internal static void EndProgress()
        {
            Autodesk.Navisworks.Api.Application.EndProgress();
        }

        internal static DialogResult ShowMessageBoxWithButtons(object text, object caption, MessageBoxButtons buttons)
        {
            return (System.Windows.Forms.MessageBox.Show(((string)(text)), ((string)(caption)), buttons));
        }

        /// <summary>
        /// Starts a process from a single file name, unlike the configured start used by the export
        /// methods.
        /// </summary>
        internal static object StartProcess(object fileName)
        {
            return (System.Diagnostics.Process.Start(((string)(fileName))));
        }

        internal static DialogResult ShowMessageBox(object text, object caption)
        {
            return (System.Windows.Forms.MessageBox.Show(((string)(text)), ((string)(caption))));
        }

        internal static object GetExecutingAssembly()
        {
            return (System.Reflection.Assembly.GetExecutingAssembly());
        }

        internal static object GetAssemblyLocation(object assembly)
        {
            return (((System.Reflection.Assembly)(assembly)).Location);
        }

        /// <summary>
        /// GetParent returns a DirectoryInfo, or null for a root path, still typed as object.
        /// </summary>
        internal static object GetParentDirectory(object path)
        {
            return (System.IO.Directory.GetParent(((string)(path))));
        }

        internal static object ConcatObjects(object first, object second)
        {
            // Uses string.Concat on objects, so a DirectoryInfo from GetParentDirectory joins by
            // its text and a null operand adds nothing.
            return (string.Concat(first, second));
        }

        internal static object GetCommonSettings()
        {
            return (ProductSettings.CommonSettings.getSettings);
        }

        internal static bool IsYZFlipEnabled(object settings)
        {
            // Reads the same Y_Z_Flip setting the export methods use to pick their flip option.
            return (((ProductSettings.CommonSettings)(settings)).Y_Z_Flip);
        }

        internal static void SetFileName(object startInfo, object fileName)
        {
            ((System.Diagnostics.ProcessStartInfo)(startInfo)).FileName = ((string)(fileName));
        }

        internal static object JoinStrings(object parts)
        {
            // Expects a string array, as in the export methods' argument concatenation.
            return (string.Concat(((string[])(parts))));
        }

        internal static void SetArguments(object startInfo, object arguments)
        {
            ((System.Diagnostics.ProcessStartInfo)(startInfo)).Arguments = ((string)(arguments));
        }

        internal static void SetUseShellExecute(object startInfo, bool value)
        {
            ((System.Diagnostics.ProcessStartInfo)(startInfo)).UseShellExecute = value;
        }

        internal static void SetRedirectStandardOutput(object startInfo, bool value)
        {
            ((System.Diagnostics.ProcessStartInfo)(startInfo)).RedirectStandardOutput = value;
        }

        internal static void SetCreateNoWindow(object startInfo, bool value)
        {
            ((System.Diagnostics.ProcessStartInfo)(startInfo)).CreateNoWindow = value;
        }

        internal static void SetStartInfo(object process, object startInfo)
        {
            ((System.Diagnostics.Process)(process)).StartInfo = ((System.Diagnostics.ProcessStartInfo)(startInfo));
        }

        internal static bool StartProcessInstance(object process)
        {
            // Returns the bool from Process.Start, which tells whether a new process was started.
            return (((System.Diagnostics.Process)(process)).Start());
        }

        internal static object BeginProgress(object title, object message)
        {
            // Each progress begun here needs a matching EndProgress.
            return (Autodesk.Navisworks.Api.Application.BeginProgress(((string)(title)), ((string)(message))));
        }

        internal static object GetStandardOutput(object process)
        {
            return (((System.Diagnostics.Process)(process)).StandardOutput);
        }

        internal static object ReadOutputLine(object reader)
        {
            return (((System.IO.TextReader)(reader)).ReadLine());
        }

        internal static bool StringContains(object text, object value)
        {
            return (((string)(text)).Contains(((string)(value))));
        }

        internal static int IndexOfChar(object text, char value)
        {
            return (((string)(text)).IndexOf(value));
        }

        internal static object GetSubstring(object text, int startIndex, int length)
        {
            return (((string)(text)).Substring(startIndex, length));
        }

        internal static bool UpdateProgress(object progress, double fraction)
        {
            // Expects a fraction such as 0.42, as the export methods pass.
            return (((Autodesk.Navisworks.Api.Progress)(progress)).Update(fraction));
        }

        internal static bool IsProgressCanceled(object progress)
        {
            return (((Autodesk.Navisworks.Api.Progress)(progress)).IsCanceled);
        }

        /// <summary>
        /// Casts to StreamReader, while ReadOutputLine accepts any TextReader.
        /// </summary>
        internal static bool IsEndOfStream(object reader)
        {
            return (((System.IO.StreamReader)(reader)).EndOfStream);
        }

        internal static bool CreatePdf(object creator, object outputFile, object prcFile)
        {
            // The creator takes the output base path first and the intermediate base path second,
            // the order convertPRCtoPDF passes them in.
            return (((PDF_Creator.CreatePDFFromPRC_Second)(creator)).createPDF(((string)(outputFile)), ((string)(prcFile))));
        }

        internal static void InitializeDependencies()
        {
            // Called from the constructor for each new instance.
            Diagnostics2.Reporter.RQSHvZMzsOOrd();
        }
    }

}
