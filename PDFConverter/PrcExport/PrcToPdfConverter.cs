/*
 * Exports a model to PDF by running a bundled external converter as a hidden child process and
 * mirroring its progress in the Navisworks progress bar. ExportPdfFromPrc has the converter write
 * an intermediate file to the temp folder, then hands that file to a PDF creator and deletes it.
 * ExportPdfFallback has a second converter write the target directly. Both read the child's
 * redirected output line by line, turn lines holding a progress marker into a fraction, and stop
 * the child when the user cancels, recording the cancel in a shared field. Most remaining members
 * are thin static wrappers over framework and host calls that take and return object and cast
 * inside.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace PrcExport
{
	internal partial class PrcToPdfConverter
	{
		/// <summary>
		/// Set only when the user cancels during either export. Each finally block reads it to skip
		/// a second EndProgress, since the cancel branch already ended the bar. ExportPdfFromPrc
		/// also reads it to skip building the PDF.
		/// </summary>
		private bool exportCanceled;

		/// <summary>
		/// This tells whether the PDF was built.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool ExportPdfFromPrc(string input, string targetPath, double unitScale)
		{
			// Created before the try so the finally can dispose it on every path, including when
			// Start throws.
			System.Diagnostics.Process process = new System.Diagnostics.Process();
			// Stays null until the converter has started, and the finally uses that to tell
			// whether a bar was begun.
			Autodesk.Navisworks.Api.Progress progress = null;
			try
			{
				// The intermediate file goes in the temp folder under the target's base name. The
				// same suffix is rebuilt below to delete it, so the two must stay in step.
				string prcPath = (string)ConcatStrings(CombinePaths(GetTempPath(), GetFileNameWithoutExtension(targetPath)), LookupString(2736));
				// This is the temp path without an extension. CreatePdf below receives it in
				// this form.
				string tempBasePath = (string)CombinePaths(GetTempPath(), GetFileNameWithoutExtension(targetPath));
				// The converter is located relative to the folder above the one holding this
				// assembly. The parent folder's text is joined directly to the looked-up piece, so
				// that piece must supply the path separator.
				string converterPath = (string)ConcatObjects(GetParentDirectory(GetDirectoryName(GetAssemblyLocation(GetExecutingAssembly()))), LookupString(2748));
				string axisOption = (string)LookupString(2792);
				// The Y/Z flip setting swaps which axis option is passed.
				if (IsYZFlipped(GetCommonSettings()))
				{
					axisOption = (string)LookupString(2806);
				}

				// The unit option is fixed, and the numeric unitScale is what varies per call.
				string unitOption = (string)LookupString(2166);
				System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
				SetFileName(startInfo, converterPath);
				// The command line is plain concatenation. EscapeArgument only backslash-escapes
				// quotes, so any surrounding quotes come from the looked-up pieces.
				// unitScale is written with the invariant culture, so the decimal separator is a point.
				SetArguments(startInfo, JoinStrings(new string[] { (string)LookupString(2818), EscapeArgument(input), (string)LookupString(2862), EscapeArgument(prcPath), (string)LookupString(2872), axisOption, (string)LookupString(2880), unitOption, (string)LookupString(2872), unitScale.ToString(System.Globalization.CultureInfo.InvariantCulture) }));
				// Redirecting standard output requires UseShellExecute to be false, and
				// CreateNoWindow keeps a console from appearing.
				SetUseShellExecute(startInfo, false);
				SetRedirectStandardOutput(startInfo, true);
				SetCreateNoWindow(startInfo, true);
				SetStartInfo(process, startInfo);
				// The converter is started before the progress bar opens. If Start throws, the
				// catch below reports it and no progress bar is ever begun. A begun bar is ended on
				// cancel, otherwise in the finally below.
				StartProcessInstance(process);
				progress = (Autodesk.Navisworks.Api.Progress)BeginProgress(LookupString(1292), LookupString(2888));
				// ReadLine blocks until the converter writes a line, so a cancel is only noticed
				// after the next line arrives or the stream ends.
				while (!IsEndOfStream(GetStandardOutput(process)))
				{
					string line = (string)ReadOutputLine(GetStandardOutput(process));
					if (StringContains(line, LookupString(2954)))
					{
						// The percentage is taken from two characters past the colon up to the
						// percent sign. For example, with ':' at index 8 and '%' at 12, the text
						// starts at index 10 with length 2, so "45" gives 0.45. Text that does not
						// parse leaves percent at 0.
						int colonIndex = IndexOfChar(line, ':');
						int percentIndex = IndexOfChar(line, '%');
						object percentText = ExtractSubstring(line, colonIndex + 2, percentIndex - colonIndex - 2);
						int percent = 0;
						int.TryParse((string)percentText, out percent);
						UpdateProgress(progress, percent / 100d);
					}

					// Checked after every line, not only after progress lines.
					if (IsProgressCanceled(progress))
					{
						EndProgress();
						exportCanceled = true;
						// A converter still running is stopped, and no PDF is built below from its
						// partial file.
						if (!process.HasExited)
						{
							process.Kill();
						}
						ShowMessage(LookupString(2976), LookupString(1354));
						break;
					}
				}
				// Waits for the converter to exit, or to finish being stopped, before its output
				// file is read or deleted.
				process.WaitForExit();

				PDF_Creator.CreatePDFFromPRC_Second creator = new PDF_Creator.CreatePDFFromPRC_Second();
				// For a target of C:\out\model.pdf this gives C:\out\model, and tempBasePath is
				// the temp folder plus model. CreatePdf takes the output base first and the
				// intermediate base second.
				string pdfBasePath = (string)CombinePaths(GetDirectoryName(targetPath), GetFileNameWithoutExtension(targetPath));
				// On cancel the && short-circuits, so CreatePdf is never called and the result is
				// false.
				bool created = !exportCanceled && CreatePdf(creator, pdfBasePath, tempBasePath);
				// The intermediate file is removed whether or not the PDF was built, including
				// after a cancel.
				if (FileExists(ConcatStrings(tempBasePath, LookupString(2736))))
				{
					DeleteFile(ConcatStrings(tempBasePath, LookupString(2736)));
				}
				return created;
			}
			catch (System.Exception e)
			{
				// Any exception, from starting the converter to building the PDF, is reported in a
				// message box and turned into a false result.
				ShowMessage("Error while exporting to PDF " + e.Message + ".", "Error");
				return false;
			}
			finally
			{
				// The bar is ended here only if it was begun and not already ended by the cancel
				// branch.
				if (progress != null && !exportCanceled)
				{
					EndProgress();
				}
				// Disposing releases the process object's resources on success, cancel and failure
				// alike.
				process.Dispose();
			}
		}
		/// <summary>
		/// This variant runs a different bundled converter that writes straight to targetPath.
		/// There is no intermediate file and no separate PDF-building step. It tells whether the
		/// converter ran to its end.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ExportPdfFallback(string input, string targetPath, double unitScale)
		{
			// Follows the same start, read, cancel and cleanup sequence as ExportPdfFromPrc. Only
			// the converter, its first argument piece, the progress message and the output path
			// differ.
			System.Diagnostics.Process process = new System.Diagnostics.Process();
			Autodesk.Navisworks.Api.Progress progress = null;
			try
			{
				string axisOption = (string)LookupString(2792);
				string unitOption = (string)LookupString(2166);
				if (IsYZFlipped(GetCommonSettings()))
				{
					axisOption = (string)LookupString(2806);
				}

				// A different bundled converter, found the same way relative to the folder above
				// this assembly's.
				string converterPath = (string)ConcatObjects(GetParentDirectory(GetDirectoryName(GetAssemblyLocation(GetExecutingAssembly()))), LookupString(3012));
				System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
				SetFileName(startInfo, converterPath);
				// targetPath is passed as the converter's output, so what it writes lands at the
				// final location with nothing to clean up afterwards.
				SetArguments(startInfo, JoinStrings(new string[] { (string)LookupString(3056), EscapeArgument(input), (string)LookupString(2862), EscapeArgument(targetPath), (string)LookupString(2872), axisOption, (string)LookupString(2880), unitOption, (string)LookupString(2872), unitScale.ToString(System.Globalization.CultureInfo.InvariantCulture) }));
				SetUseShellExecute(startInfo, false);
				SetRedirectStandardOutput(startInfo, true);
				SetCreateNoWindow(startInfo, true);
				SetStartInfo(process, startInfo);
				StartProcessInstance(process);
				progress = (Autodesk.Navisworks.Api.Progress)BeginProgress(LookupString(1292), LookupString(3100));
				while (!IsEndOfStream(GetStandardOutput(process)))
				{
					string line = (string)ReadOutputLine(GetStandardOutput(process));
					if (StringContains(line, LookupString(2954)))
					{
						int colonIndex = IndexOfChar(line, ':');
						int percentIndex = IndexOfChar(line, '%');
						object percentText = ExtractSubstring(line, colonIndex + 2, percentIndex - colonIndex - 2);
						int percent = 0;
						int.TryParse((string)percentText, out percent);
						UpdateProgress(progress, percent / 100d);
					}

					if (IsProgressCanceled(progress))
					{
						EndProgress();
						exportCanceled = true;
						if (!process.HasExited)
						{
							process.Kill();
						}
						ShowMessage(LookupString(2976), LookupString(1354));
						break;
					}
				}
				process.WaitForExit();
				// The result reflects only whether the user canceled, and the converter's exit
				// code plays no part.
				return !exportCanceled;
			}
			catch (System.Exception e)
			{
				ShowMessage("Error while exporting to PDF " + e.Message + ".", "Error");
				return false;
			}
			finally
			{
				if (progress != null && !exportCanceled)
				{
					EndProgress();
				}
				process.Dispose();
			}
		}
		/// <summary>
		/// Only double quotes are changed: a"b becomes a\"b. A null value stays null, which
		/// string.Concat then treats as empty.
		/// </summary>
		private static string EscapeArgument(string value)
		{
			return value?.Replace("\"", "\\\"");
		}
		/// <summary>
		/// Each construction runs the bootstrap initialization before either export can be called
		/// on the instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PrcToPdfConverter()
		{
			InitializeLicensing();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetNavisworksPlugins()
		{
			return Autodesk.Navisworks.Api.Application.Plugins;
		}
		/// <summary>
		/// Returns the table entry for an id as object, and callers cast it to string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object LookupString(int id)
		{
			return LookupProvider.StringTable.GetString(id);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FindPluginByName(object plugins, object name)
		{
			return ((Autodesk.Navisworks.Api.ApplicationParts.ApplicationPlugins)plugins).FindPlugin((string)name);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetWriterFilePath(object writer)
		{
			return ((WriterFactory.WriterFactoryInterface)writer).FilePath;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDirectoryName(object path)
		{
			return System.IO.Path.GetDirectoryName((string)path);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetFileNameWithoutExtension(object path)
		{
			return System.IO.Path.GetFileNameWithoutExtension((string)path);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CombinePaths(object first, object second)
		{
			return System.IO.Path.Combine((string)first, (string)second);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLoadedPlugin(object record)
		{
			return ((Autodesk.Navisworks.Api.Plugins.PluginRecord)record).LoadedPlugin;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool RegexMatches(object regex, object input)
		{
			return ((System.Text.RegularExpressions.Regex)regex).IsMatch((string)input);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetTempPath()
		{
			return System.IO.Path.GetTempPath();
		}
		/// <summary>
		/// The arguments object must be a string array, and the plugin's integer result is passed
		/// back unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ExecutePlugin(object plugin, object arguments)
		{
			return ((Autodesk.Navisworks.Api.Plugins.AddInPlugin)plugin).Execute((string[])arguments);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static CommonFiles.ProductInfocs.ProductName GetOutputType(object writer)
		{
			return ((WriterFactory.WriterFactoryInterface)writer).OutputType;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatStrings(object first, object second)
		{
			return string.Concat((string)first, (string)second);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool FileExists(object path)
		{
			return System.IO.File.Exists((string)path);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DeleteFile(object path)
		{
			System.IO.File.Delete((string)path);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void EndProgress()
		{
			Autodesk.Navisworks.Api.Application.EndProgress();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static System.Windows.Forms.DialogResult ShowMessageWithButtons(object text, object caption, System.Windows.Forms.MessageBoxButtons buttons)
		{
			return System.Windows.Forms.MessageBox.Show((string)text, (string)caption, buttons);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object StartProcess(object fileName)
		{
			return System.Diagnostics.Process.Start((string)fileName);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static System.Windows.Forms.DialogResult ShowMessage(object text, object caption)
		{
			return System.Windows.Forms.MessageBox.Show((string)text, (string)caption);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysTrue()
		{
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysFalse()
		{
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetExecutingAssembly()
		{
			return System.Reflection.Assembly.GetExecutingAssembly();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyLocation(object assembly)
		{
			return ((System.Reflection.Assembly)assembly).Location;
		}
		/// <summary>
		/// Returns a DirectoryInfo rather than a string, which is why the converter path is built
		/// with ConcatObjects instead of ConcatStrings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetParentDirectory(object path)
		{
			return System.IO.Directory.GetParent((string)path);
		}
		/// <summary>
		/// string.Concat on objects formats each one through ToString and treats null as empty, so
		/// a DirectoryInfo can be joined with text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatObjects(object first, object second)
		{
			return string.Concat(first, second);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCommonSettings()
		{
			return ProductSettings.CommonSettings.getSettings;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsYZFlipped(object settings)
		{
			return ((ProductSettings.CommonSettings)settings).Y_Z_Flip;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFileName(object startInfo, object fileName)
		{
			((System.Diagnostics.ProcessStartInfo)startInfo).FileName = (string)fileName;
		}
		/// <summary>
		/// Joins the pieces with no separator, so spacing and quoting come from the pieces
		/// themselves. Null entries add nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object JoinStrings(object parts)
		{
			return string.Concat((string[])parts);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetArguments(object startInfo, object arguments)
		{
			((System.Diagnostics.ProcessStartInfo)startInfo).Arguments = (string)arguments;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetUseShellExecute(object startInfo, bool value)
		{
			((System.Diagnostics.ProcessStartInfo)startInfo).UseShellExecute = value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetRedirectStandardOutput(object startInfo, bool value)
		{
			((System.Diagnostics.ProcessStartInfo)startInfo).RedirectStandardOutput = value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetCreateNoWindow(object startInfo, bool value)
		{
			((System.Diagnostics.ProcessStartInfo)startInfo).CreateNoWindow = value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStartInfo(object process, object startInfo)
		{
			((System.Diagnostics.Process)process).StartInfo = (System.Diagnostics.ProcessStartInfo)startInfo;
		}
		/// <summary>
		/// Both exports ignore the returned bool. A missing converter file throws instead, and
		/// their catch blocks report it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool StartProcessInstance(object process)
		{
			return ((System.Diagnostics.Process)process).Start();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object BeginProgress(object title, object message)
		{
			return Autodesk.Navisworks.Api.Application.BeginProgress((string)title, (string)message);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetStandardOutput(object process)
		{
			return ((System.Diagnostics.Process)process).StandardOutput;
		}
		/// <summary>
		/// Returns null at end of stream, which the exports avoid by checking EndOfStream first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadOutputLine(object reader)
		{
			return ((System.IO.TextReader)reader).ReadLine();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool StringContains(object text, object value)
		{
			return ((string)text).Contains((string)value);
		}
		/// <summary>
		/// Returns -1 when the character is absent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int IndexOfChar(object text, char value)
		{
			return ((string)text).IndexOf(value);
		}
		/// <summary>
		/// Throws ArgumentOutOfRangeException when the start or length falls outside the text, and
		/// in the exports that lands in the catch block.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ExtractSubstring(object text, int startIndex, int length)
		{
			return ((string)text).Substring(startIndex, length);
		}
		/// <summary>
		/// The exports ignore the bool that Update returns and check IsCanceled separately after
		/// each line.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool UpdateProgress(object progress, double fraction)
		{
			return ((Autodesk.Navisworks.Api.Progress)progress).Update(fraction);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsProgressCanceled(object progress)
		{
			return ((Autodesk.Navisworks.Api.Progress)progress).IsCanceled;
		}
		/// <summary>
		/// Casts to StreamReader, which is what Process.StandardOutput returns, because EndOfStream
		/// is not on TextReader.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsEndOfStream(object reader)
		{
			return ((System.IO.StreamReader)reader).EndOfStream;
		}
		/// <summary>
		/// The output base path comes first and the intermediate base path second. ExportPdfFromPrc
		/// passes both without file extensions.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool CreatePdf(object creator, object outputFile, object prcFile)
		{
			return ((PDF_Creator.CreatePDFFromPRC_Second)creator).createPDF((string)outputFile, (string)prcFile);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeLicensing()
		{
			Bootstrap.ApplicationBootstrap.Initialize();
		}
	}
}
