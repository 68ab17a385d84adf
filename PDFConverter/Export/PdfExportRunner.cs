/*
 * Exports a Navisworks model to PDF by starting an external converter whose path is built from the
 * parent of this assembly's folder. The converter gets the source path, an output path, an
 * orientation chosen from the shared Y/Z flip setting, a fixed option and the unit scale. While it
 * runs, its redirected standard output is read line by line, percentages are pulled from marked
 * lines onto a Navisworks progress bar, and canceling that bar kills the process.
 * ExportActiveDocument goes through ExportPdf, which has the converter write an intermediate file
 * in the temp folder and then builds the PDF from it with CreatePDFFromPRC_Second;
 * ExportPdfViaProcess starts a different converter that writes the output path directly. Both
 * record a cancel in the isCanceled field, which their finally blocks read so the bar is not ended
 * a second time.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ApplicationParts;
using Autodesk.Navisworks.Api.Plugins;
using PDF_Creator;
using ProductSettings;
using ResourceHost;
using WriterFactory;

namespace Export
{
    /// <summary>
    /// Each export method starts its converter, tracks it with a progress bar and reports success
    /// as a bool, showing a message box instead of throwing.
    /// </summary>
    internal class PdfExportRunner
    {
        /// <summary>
        /// Set to true only when the user cancels the progress bar; it makes the export report
        /// false and tells the finally blocks that the bar was already ended.
        /// </summary>
        private bool isCanceled;

        /// <summary>
        /// Hands the open model to the converter for the writer's file and tells whether the PDF
        /// was made: false when the user canceled it or the run failed.
        /// </summary>
        public bool ExportActiveDocument(WriterFactoryInterface writer, double unitScale)
        {
            // The source is the active document's file name and the output is the writer's
            // FilePath, which the helper returns as object and is cast to string here.
            return ExportPdf(Autodesk.Navisworks.Api.Application.ActiveDocument.FileName, (string)GetWriterFilePath(writer), unitScale);
        }

        /// <summary>
        /// Runs the converter to produce an intermediate file, shows its progress, then builds the
        /// PDF from it and deletes the intermediate file. An exception is shown in a message box;
        /// the result tells whether the PDF was built.
        /// </summary>
        private bool ExportPdf(string sourcePath, string outputPath, double unitScale)
        {
            Process process = new Process();
            Progress progress = null;
            try
            {
                // Intermediate file path: the temp folder joined to the output's base name, with a
                // table string appended; for an output of C:\Out\Model.pdf the base name is Model.
                string prcFile = ConcatStrings(CombinePaths(GetTempFolder(), GetFileBaseName(outputPath)), GetLocalizedString(2270));
                // Same path without the appended table string; it is handed to the PDF builder and
                // used again to find the intermediate file for deletion.
                string tempBase = CombinePaths(GetTempFolder(), GetFileBaseName(outputPath));
                // The DirectoryInfo for the parent folder is turned into text by string.Concat and
                // the table string is appended directly, with no separator inserted.
                string converterPath = ConcatObjects(GetParentDirectory(GetDirectoryPath(GetAssemblyLocation(GetCurrentAssembly()))), GetLocalizedString(2282));
                string orientation = GetLocalizedString(2326);
                // The orientation argument switches to another table string when the shared
                // settings ask for a Y/Z flip.
                if (IsYZFlipped(GetCommonSettings()))
                {
                    orientation = GetLocalizedString(2340);
                }
                string option = GetLocalizedString(2352);

                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = converterPath;
                // string.Concat adds nothing between the pieces, so any spacing or switch text
                // comes from the table strings themselves; the scale uses the invariant culture so
                // it always has a dot, e.g. 0.3048 rather than 0,3048 under a comma locale.
                processStartInfo.Arguments = ConcatStringArray(new string[]
                {
                    GetLocalizedString(2358),
                    sourcePath,
                    GetLocalizedString(2402),
                    prcFile,
                    GetLocalizedString(2412),
                    orientation,
                    GetLocalizedString(2420),
                    option,
                    GetLocalizedString(2412),
                    unitScale.ToString(CultureInfo.InvariantCulture)
                });
                // Shell execution must be off for standard output to be redirected; without the
                // redirect the loop below would have no progress lines to read, and CreateNoWindow
                // keeps a console from appearing.
                processStartInfo.UseShellExecute = false;
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.CreateNoWindow = true;
                process.StartInfo = processStartInfo;
                process.Start();

                // The progress bar is ended on cancel, otherwise in the finally below.
                progress = BeginNavisworksProgress(GetLocalizedString(1292), GetLocalizedString(2428));
                // Reads until the converter closes its output; EndOfStream waits until a line is
                // available or the stream ends.
                while (!IsEndOfStream(GetStandardOutput(process)))
                {
                    string line = ReadNextLine(GetStandardOutput(process));
                    if (StringContains(line, GetLocalizedString(2494)))
                    {
                        // The number is taken between the ':' and the '%': with ':' at index 8 and
                        // '%' at 12, Substring(10, 2) keeps the two characters after ": ", e.g.
                        // "45", which becomes 0.45 on the bar. If either character is missing,
                        // IndexOf gives -1 and Substring can throw, which ends the run in the
                        // catch below.
                        int start = IndexOfChar(line, ':');
                        int end = IndexOfChar(line, '%');
                        string value = SubstringOf(line, start + 2, end - start - 2);
                        int percent = 0;
                        // If the text is not a whole number, TryParse leaves percent at 0, so the
                        // bar drops to zero instead of failing.
                        int.TryParse(value, out percent);
                        UpdateProgress(progress, percent / 100d);
                    }
                    // A cancel is only noticed after a line is read, so a converter that prints
                    // nothing is not stopped until its output ends.
                    if (IsProgressCanceled(progress))
                    {
                        EndNavisworksProgress();
                        isCanceled = true;
                        // A converter still running is stopped with the loop, and no PDF is built
                        // below from its partial file.
                        if (!process.HasExited)
                        {
                            process.Kill();
                        }
                        ShowMessage(GetLocalizedString(2516), GetLocalizedString(1354));
                        break;
                    }
                }
                // Waits for the exit so the intermediate file is complete before it is read; after
                // a Kill this returns once the process is gone.
                process.WaitForExit();

                // Once the converter has exited, the final PDF is built unless the user canceled,
                // from the intermediate file in the temp folder under the output file's base name.
                CreatePDFFromPRC_Second creator = new CreatePDFFromPRC_Second();
                // Output base: the output folder joined to the base name, so C:\Out\Model.pdf
                // becomes C:\Out\Model, and the builder gets it without an extension.
                string outputBase = CombinePaths(GetDirectoryPath(outputPath), GetFileBaseName(outputPath));
                // Short-circuit: after a cancel, CreatePdf is not called at all and the result is
                // false.
                bool created = !isCanceled && CreatePdf(creator, outputBase, tempBase);
                // The intermediate file is deleted whether or not the PDF was built or the run was
                // canceled, but only when this point is reached without an exception.
                if (FileExists(ConcatStrings(tempBase, GetLocalizedString(2270))))
                {
                    DeleteFile(ConcatStrings(tempBase, GetLocalizedString(2270)));
                }
                return created;
            }
            catch (Exception exception)
            {
                // Any exception from starting the converter, reading its output, parsing or
                // building the PDF lands here; the message box blocks until it is closed and the
                // caller gets false.
                ShowMessage(ConcatStringArray(new string[] { "Exception:", exception.Message, GetLocalizedString(1566) }), "Error saving the Pdf file");
                return false;
            }
            finally
            {
                // After a cancel the bar was already ended inside the loop; if the exception came
                // before BeginProgress, progress is null and there is nothing to end.
                if (progress != null && !isCanceled)
                {
                    EndNavisworksProgress();
                }
                // Dispose releases the Process object's resources; it does not stop a converter
                // that is still running.
                process.Dispose();
            }
        }

        /// <summary>
        /// Same run and progress handling as ExportPdf but with a different converter and switch,
        /// writing straight to outputPath with no second PDF step or cleanup. It tells whether the
        /// converter ran to its end.
        /// </summary>
        public bool ExportPdfViaProcess(string inputPath, string outputPath, double unitScale)
        {
            Process process = new Process();
            Progress progress = null;
            try
            {
                string orientation = GetLocalizedString(2326);
                string option = GetLocalizedString(2352);
                if (IsYZFlipped(GetCommonSettings()))
                {
                    orientation = GetLocalizedString(2340);
                }
                // Same path rule as in ExportPdf but with a different table string, so another
                // executable is launched.
                string converterPath = ConcatObjects(GetParentDirectory(GetDirectoryPath(GetAssemblyLocation(GetCurrentAssembly()))), GetLocalizedString(2552));

                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = converterPath;
                // Unlike ExportPdf, the input path and the final output path go to the converter
                // directly, behind a different leading switch; the remaining pieces and the
                // invariant-culture scale match.
                processStartInfo.Arguments = ConcatStringArray(new string[]
                {
                    GetLocalizedString(2596),
                    inputPath,
                    GetLocalizedString(2402),
                    outputPath,
                    GetLocalizedString(2412),
                    orientation,
                    GetLocalizedString(2420),
                    option,
                    GetLocalizedString(2412),
                    unitScale.ToString(CultureInfo.InvariantCulture)
                });
                processStartInfo.UseShellExecute = false;
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.CreateNoWindow = true;
                process.StartInfo = processStartInfo;
                process.Start();

                // Same line parsing and cancel handling as in ExportPdf, with a different progress
                // message.
                progress = BeginNavisworksProgress(GetLocalizedString(1292), GetLocalizedString(2640));
                while (!IsEndOfStream(GetStandardOutput(process)))
                {
                    string line = ReadNextLine(GetStandardOutput(process));
                    if (StringContains(line, GetLocalizedString(2494)))
                    {
                        int start = IndexOfChar(line, ':');
                        int end = IndexOfChar(line, '%');
                        string value = SubstringOf(line, start + 2, end - start - 2);
                        int percent = 0;
                        int.TryParse(value, out percent);
                        UpdateProgress(progress, percent / 100d);
                    }
                    if (IsProgressCanceled(progress))
                    {
                        EndNavisworksProgress();
                        isCanceled = true;
                        if (!process.HasExited)
                        {
                            process.Kill();
                        }
                        ShowMessage(GetLocalizedString(2516), GetLocalizedString(1354));
                        break;
                    }
                }
                process.WaitForExit();
                // The result depends only on the cancel flag.
                return !isCanceled;
            }
            catch (Exception exception)
            {
                ShowMessage(ConcatStringArray(new string[] { "Exception:", exception.Message, GetLocalizedString(1566) }), "Error saving the Pdf file");
                return false;
            }
            finally
            {
                if (progress != null && !isCanceled)
                {
                    EndNavisworksProgress();
                }
                process.Dispose();
            }
        }

        internal static ApplicationPlugins GetPluginsObject()
        {
            return Autodesk.Navisworks.Api.Application.Plugins;
        }

        /// <summary>
        /// Looks up a text by number in StringTable and casts it to string; every path fragment,
        /// switch, caption and message in the export methods comes through here.
        /// </summary>
        internal static string GetLocalizedString(int id)
        {
            return (string)StringTable.QmGW7TcE4(id);
        }

        internal static PluginRecord FindApplicationPlugin(ApplicationPlugins plugins, string pluginId)
        {
            return plugins.FindPlugin(pluginId);
        }

        /// <summary>
        /// Returns the path typed as object; ExportActiveDocument casts it to string.
        /// </summary>
        internal static object GetWriterFilePath(WriterFactoryInterface writer)
        {
            return writer.FilePath;
        }

        internal static string GetDirectoryPath(string path)
        {
            return Path.GetDirectoryName(path);
        }

        /// <summary>
        /// Returns the name without its last extension, e.g. Model for C:\Out\Model.pdf; used for
        /// both the temp and output base names.
        /// </summary>
        internal static string GetFileBaseName(string path)
        {
            return Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Path.Combine returns second unchanged when second is a rooted path.
        /// </summary>
        internal static string CombinePaths(string first, string second)
        {
            return Path.Combine(first, second);
        }

        internal static Plugin GetLoadedPlugin(PluginRecord record)
        {
            return record.LoadedPlugin;
        }

        internal static bool RegexMatches(Regex regex, string input)
        {
            return regex.IsMatch(input);
        }

        internal static string GetTempFolder()
        {
            return Path.GetTempPath();
        }

        internal static int ExecutePlugin(AddInPlugin plugin, string[] parameters)
        {
            return plugin.Execute(parameters);
        }

        internal static CommonFiles.ProductInfocs.ProductName GetOutputType(WriterFactoryInterface writer)
        {
            return writer.OutputType;
        }

        internal static string ConcatStrings(string first, string second)
        {
            return string.Concat(first, second);
        }

        internal static bool FileExists(string path)
        {
            return File.Exists(path);
        }

        internal static void DeleteFile(string path)
        {
            File.Delete(path);
        }

        internal static void EndNavisworksProgress()
        {
            Autodesk.Navisworks.Api.Application.EndProgress();
        }

        internal static DialogResult ShowMessageBoxWithButtons(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons);
        }

        internal static Process StartProcess(string fileName)
        {
            return Process.Start(fileName);
        }

        internal static DialogResult ShowMessage(string text, string caption)
        {
            return MessageBox.Show(text, caption);
        }

        internal static Assembly GetCurrentAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        internal static string GetAssemblyLocation(Assembly assembly)
        {
            return assembly.Location;
        }

        /// <summary>
        /// Returns null when path is already a root; string.Concat in the callers turns that null
        /// into an empty string.
        /// </summary>
        internal static DirectoryInfo GetParentDirectory(string path)
        {
            return Directory.GetParent(path);
        }

        /// <summary>
        /// Used for the converter path: the DirectoryInfo becomes text through ToString and nothing
        /// is inserted between the two parts.
        /// </summary>
        internal static string ConcatObjects(object first, object second)
        {
            return string.Concat(first, second);
        }

        internal static CommonSettings GetCommonSettings()
        {
            return CommonSettings.getSettings;
        }

        internal static bool IsYZFlipped(CommonSettings settings)
        {
            // The shared setting that picks the alternate orientation argument in both export
            // methods.
            return settings.Y_Z_Flip;
        }

        internal static void SetFileName(ProcessStartInfo startInfo, string fileName)
        {
            startInfo.FileName = fileName;
        }

        /// <summary>
        /// Joins the values in order with no separator.
        /// </summary>
        internal static string ConcatStringArray(string[] values)
        {
            return string.Concat(values);
        }

        internal static void SetArguments(ProcessStartInfo startInfo, string arguments)
        {
            startInfo.Arguments = arguments;
        }

        internal static void SetUseShellExecute(ProcessStartInfo startInfo, bool value)
        {
            startInfo.UseShellExecute = value;
        }

        internal static void SetRedirectStandardOutput(ProcessStartInfo startInfo, bool value)
        {
            startInfo.RedirectStandardOutput = value;
        }

        internal static void SetCreateNoWindow(ProcessStartInfo startInfo, bool value)
        {
            startInfo.CreateNoWindow = value;
        }

        internal static void SetStartInfo(Process process, ProcessStartInfo startInfo)
        {
            process.StartInfo = startInfo;
        }

        internal static bool StartProcessInstance(Process process)
        {
            return process.Start();
        }

        internal static Progress BeginNavisworksProgress(string title, string message)
        {
            return Autodesk.Navisworks.Api.Application.BeginProgress(title, message);
        }

        internal static StreamReader GetStandardOutput(Process process)
        {
            return process.StandardOutput;
        }

        /// <summary>
        /// Returns null only at end of stream; the callers check EndOfStream first.
        /// </summary>
        internal static string ReadNextLine(TextReader reader)
        {
            return reader.ReadLine();
        }

        internal static bool StringContains(string text, string value)
        {
            return text.Contains(value);
        }

        internal static int IndexOfChar(string text, char value)
        {
            return text.IndexOf(value);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the range falls outside text, including a
        /// negative length when '%' comes before ':'.
        /// </summary>
        internal static string SubstringOf(string text, int startIndex, int length)
        {
            return text.Substring(startIndex, length);
        }

        /// <summary>
        /// fraction is expected between 0 and 1; the callers pass percent / 100.
        /// </summary>
        internal static bool UpdateProgress(Progress progress, double fraction)
        {
            return progress.Update(fraction);
        }

        internal static bool IsProgressCanceled(Progress progress)
        {
            return progress.IsCanceled;
        }

        internal static bool IsEndOfStream(StreamReader reader)
        {
            return reader.EndOfStream;
        }

        /// <summary>
        /// Argument order is the output base path first and the intermediate base path second; the
        /// bool it returns becomes ExportPdf's result.
        /// </summary>
        internal static bool CreatePdf(CreatePDFFromPRC_Second creator, string outputFile, string prcFile)
        {
            return creator.createPDF(outputFile, prcFile);
        }
    }
}
