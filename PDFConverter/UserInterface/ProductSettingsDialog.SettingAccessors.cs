/*
 * Static helpers that each cast an object argument to a WinForms control, a settings object, a
 * dialog or a string, then read or write one member or make one library call. They fall into
 * groups: control accessors, getters and setters for the object returned by
 * Properties.Settings.Default, setters for the object returned by
 * ProductSettings.CommonSettings.getSettings, and small wrappers over resources, processes,
 * characters, the VWLicense check and reflection. ApplyConfiguration ties the settings groups
 * together by reading 23 values through the Get*Setting helpers and writing each into the matching
 * SetCommon* helper. A wrong runtime type makes a cast throw InvalidCastException, and a null
 * target throws NullReferenceException at the member access.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace UserInterface
{
    /// <summary>
    /// Класс настроек продукта.
    /// </summary>
    public partial class ProductSettingsDialog : Form
    {
        /// <summary>
        /// Only forwards to Internal.Support.Bootstrapper.Prime; it adds no checks and no return
        /// value of its own.
        /// </summary>
        internal static void RunStartupRoutine()
        {
            Internal.Support.Bootstrapper.Prime();
        }

        /// <summary>
        /// Control accessors share one pattern: the argument is cast to Control, so any control
        /// type works, but a non-control throws InvalidCastException.
        /// </summary>
        internal static void SetControlVisible(object control, bool visible)
        {
            ((Control)control).Visible = visible;
        }

        internal static void SetControlHeight(object control, int height)
        {
            ((Control)control).Height = height;
        }

        /// <summary>
        /// Point is a struct, so the caller gets a copy; changing its X or Y does not move the
        /// control until the copy is passed back through SetControlLocation.
        /// </summary>
        internal static Point GetControlLocation(object control)
        {
            return ((Control)control).Location;
        }

        internal static void SetControlLocation(object control, Point location)
        {
            ((Control)control).Location = location;
        }

        internal static int GetControlHeight(object control)
        {
            return ((Control)control).Height;
        }

        /// <summary>
        /// Returns a constant and reads no state, and AlwaysFalse below is its counterpart.
        /// </summary>
        internal static bool AlwaysTrue()
        {
            return true;
        }

        internal static bool AlwaysFalse()
        {
            return false;
        }

        /// <summary>
        /// Callers pass the object returned here into the Get*Setting and Set*Setting helpers,
        /// which each cast it back to Properties.Settings.
        /// </summary>
        internal static object GetDefaultSettings()
        {
            return Properties.Settings.Default;
        }

        /// <summary>
        /// TrackBar.Value always lies within the bar's Minimum and Maximum, so values read here are
        /// inside that range.
        /// </summary>
        internal static int GetTrackBarValue(object trackBar)
        {
            return ((TrackBar)trackBar).Value;
        }

        /// <summary>
        /// Set*Setting helpers change only the in-memory settings object; nothing is written to
        /// storage until SaveSettings is called on it.
        /// </summary>
        internal static void SetAccuracySetting(object settings, int value)
        {
            ((Properties.Settings)settings).Accuracy = value;
        }

        internal static bool GetRadioButtonChecked(object radioButton)
        {
            return ((RadioButton)radioButton).Checked;
        }

        internal static void SetNormalsSetting(object settings, bool value)
        {
            ((Properties.Settings)settings).Normals = value;
        }

        internal static bool GetCheckBoxChecked(object checkBox)
        {
            return ((CheckBox)checkBox).Checked;
        }

        internal static void SetDontShowAtConvertSetting(object settings, bool value)
        {
            ((Properties.Settings)settings).CheckBoxDontShowAtConvert = value;
        }

        internal static void SetYZFlipSetting(object settings, bool value)
        {
            ((Properties.Settings)settings).y_z_flip = value;
        }

        internal static object GetControlText(object control)
        {
            return ((Control)control).Text;
        }

        /// <summary>
        /// Unit arrives as object and is cast to string, so a null passes through unchanged while
        /// any non-string value throws InvalidCastException. PDFRenderType, PdfLightType and
        /// Pdf2DViewQuality follow the same rule.
        /// </summary>
        internal static void SetUnitSetting(object settings, object value)
        {
            ((Properties.Settings)settings).Unit = (string)value;
        }

        internal static void SetSectionBoxSetting(object settings, bool value)
        {
            ((Properties.Settings)settings).SectionBox = value;
        }

        internal static void SetSkipHiddenSetting(object settings, bool value)
        {
            ((Properties.Settings)settings).skipHidden = value;
        }

        internal static void SetDetailingSetting(object settings, int value)
        {
            ((Properties.Settings)settings).Detailing = value;
        }

        internal static void SetStadyConversionFlowSetting(object settings, bool value)
        {
            ((Properties.Settings)settings).StadyConversionFlow = value;
        }

        internal static void SetTextureSetting(object settings, bool value)
        {
            ((Properties.Settings)settings).Texture = value;
        }

        internal static void SetPdfRenderTypeSetting(object settings, object value)
        {
            ((Properties.Settings)settings).PDFRenderType = (string)value;
        }

        internal static void SetLodSetting(object settings, int value)
        {
            ((Properties.Settings)settings).LOD = value;
        }

        internal static void SetPdfLightTypeSetting(object settings, object value)
        {
            ((Properties.Settings)settings).PdfLightType = (string)value;
        }

        internal static void SetInclude2dViewsSetting(object settings, bool value)
        {
            ((Properties.Settings)settings).Include2dViews = value;
        }

        internal static Color GetControlBackColor(object control)
        {
            return ((Control)control).BackColor;
        }

        internal static void SetPdfBackGroundColorSetting(object settings, Color value)
        {
            ((Properties.Settings)settings).PdfBackGroundColor = value;
        }

        internal static void SetPdf2DViewQualitySetting(object settings, object value)
        {
            ((Properties.Settings)settings).Pdf2DViewQuality = (string)value;
        }

        internal static void SetPropertyToPdfSetting(object settings, bool value)
        {
            ((Properties.Settings)settings).PropertyToPDF = value;
        }

        internal static void SetPropCsvExportSetting(object settings, bool value)
        {
            ((Properties.Settings)settings).PropCSVExport = value;
        }

        /// <summary>
        /// OBJScaleFactor is stored as a double, unlike the int Accuracy, Detailing and LOD values.
        /// </summary>
        internal static void SetObjScaleFactorSetting(object settings, double value)
        {
            ((Properties.Settings)settings).OBJScaleFactor = value;
        }

        /// <summary>
        /// The cast is to the base SettingsBase, so any settings object can be saved here, not only
        /// Properties.Settings.
        /// </summary>
        internal static void SaveSettings(object settings)
        {
            ((SettingsBase)settings).Save();
        }

        /// <summary>
        /// String-valued settings such as Unit are returned as object so they can be handed
        /// straight to the object-typed SetCommon* helpers without a cast at the call site.
        /// </summary>
        internal static bool GetNormalsSetting(object settings)
        {
            return ((Properties.Settings)settings).Normals;
        }

        /// <summary>
        /// With AutoCheck left on, checking one radio button this way clears the others in the same
        /// container.
        /// </summary>
        internal static void SetRadioButtonChecked(object radioButton, bool isChecked)
        {
            ((RadioButton)radioButton).Checked = isChecked;
        }

        internal static bool GetDontShowAtConvertSetting(object settings)
        {
            return ((Properties.Settings)settings).CheckBoxDontShowAtConvert;
        }

        internal static void SetCheckBoxChecked(object checkBox, bool isChecked)
        {
            ((CheckBox)checkBox).Checked = isChecked;
        }

        internal static bool GetYZFlipSetting(object settings)
        {
            return ((Properties.Settings)settings).y_z_flip;
        }

        internal static object GetUnitSetting(object settings)
        {
            return ((Properties.Settings)settings).Unit;
        }

        /// <summary>
        /// Same cast rule as the string settings: null is passed through and a non-string value
        /// throws InvalidCastException.
        /// </summary>
        internal static void SetControlText(object control, object text)
        {
            ((Control)control).Text = (string)text;
        }

        internal static bool GetSectionBoxSetting(object settings)
        {
            return ((Properties.Settings)settings).SectionBox;
        }

        internal static bool GetSkipHiddenSetting(object settings)
        {
            return ((Properties.Settings)settings).skipHidden;
        }

        internal static int GetDetailingSetting(object settings)
        {
            return ((Properties.Settings)settings).Detailing;
        }

        /// <summary>
        /// TrackBar rejects a value outside its Minimum to Maximum range with
        /// ArgumentOutOfRangeException, so a stored value must fit the bar's current range.
        /// </summary>
        internal static void SetTrackBarValue(object trackBar, int value)
        {
            ((TrackBar)trackBar).Value = value;
        }

        internal static bool GetStadyConversionFlowSetting(object settings)
        {
            return ((Properties.Settings)settings).StadyConversionFlow;
        }

        internal static bool GetTextureSetting(object settings)
        {
            return ((Properties.Settings)settings).Texture;
        }

        internal static object GetPdfRenderTypeSetting(object settings)
        {
            return ((Properties.Settings)settings).PDFRenderType;
        }

        internal static object GetPdfLightTypeSetting(object settings)
        {
            return ((Properties.Settings)settings).PdfLightType;
        }

        internal static bool GetInclude2dViewsSetting(object settings)
        {
            return ((Properties.Settings)settings).Include2dViews;
        }

        internal static Color GetPdfBackGroundColorSetting(object settings)
        {
            return ((Properties.Settings)settings).PdfBackGroundColor;
        }

        internal static void SetControlBackColor(object control, Color color)
        {
            ((Control)control).BackColor = color;
        }

        internal static object GetPdf2DViewQualitySetting(object settings)
        {
            return ((Properties.Settings)settings).Pdf2DViewQuality;
        }

        internal static bool GetPropertyToPdfSetting(object settings)
        {
            return ((Properties.Settings)settings).PropertyToPDF;
        }

        internal static bool GetPropCsvExportSetting(object settings)
        {
            return ((Properties.Settings)settings).PropCSVExport;
        }

        /// <summary>
        /// SeparateOBJs, isGuidAsGroupName and SeparateObjChunkSize have getters here but no
        /// Properties.Settings setters; ApplyConfiguration copies them into the common settings.
        /// </summary>
        internal static bool GetSeparateObjsSetting(object settings)
        {
            return ((Properties.Settings)settings).SeparateOBJs;
        }

        internal static bool GetIsGuidAsGroupNameSetting(object settings)
        {
            return ((Properties.Settings)settings).isGuidAsGroupName;
        }

        internal static double GetSeparateObjChunkSizeSetting(object settings)
        {
            return ((Properties.Settings)settings).SeparateObjChunkSize;
        }

        internal static double GetObjScaleFactorSetting(object settings)
        {
            return ((Properties.Settings)settings).OBJScaleFactor;
        }

        internal static int GetAccuracySetting(object settings)
        {
            return ((Properties.Settings)settings).Accuracy;
        }

        internal static int GetLodSetting(object settings)
        {
            return ((Properties.Settings)settings).LOD;
        }

        /// <summary>
        /// Form.Close raises FormClosing first, so a handler can cancel the close.
        /// </summary>
        internal static void CloseForm(object form)
        {
            ((Form)form).Close();
        }

        /// <summary>
        /// Forwards the index to ValueLookup.Td4CvSa3hI and returns its result as given.
        /// </summary>
        internal static object LookupByIndex(int index)
        {
            return ValueLookup.Td4CvSa3hI(index);
        }

        /// <summary>
        /// NumericUpDown throws ArgumentOutOfRangeException for a value outside its Minimum and
        /// Maximum.
        /// </summary>
        internal static void SetNumericUpDownValue(object numericUpDown, decimal value)
        {
            ((NumericUpDown)numericUpDown).Value = value;
        }

        /// <summary>
        /// Alpha is fixed at 255, and each component must lie in 0 to 255 or Color.FromArgb throws
        /// ArgumentException; for example (255, 255, 255) gives opaque white.
        /// </summary>
        internal static Color CreateColorFromArgb(int red, int green, int blue)
        {
            return Color.FromArgb(red, green, blue);
        }

        /// <summary>
        /// Every SetCommon* helper casts the object returned here to
        /// ProductSettings.CommonSettings.
        /// </summary>
        internal static object GetCommonSettings()
        {
            return ProductSettings.CommonSettings.getSettings;
        }

        internal static void SetCommonAccuracy(object commonSettings, int value)
        {
            ((ProductSettings.CommonSettings)commonSettings).Accuracy = value;
        }

        internal static void SetCommonNormals(object commonSettings, bool value)
        {
            ((ProductSettings.CommonSettings)commonSettings).Normals = value;
        }

        internal static void SetCommonDontShowAtConvert(object commonSettings, bool value)
        {
            ((ProductSettings.CommonSettings)commonSettings).CheckBoxDontShowAtConvert = value;
        }

        internal static void SetCommonYZFlip(object commonSettings, bool value)
        {
            ((ProductSettings.CommonSettings)commonSettings).Y_Z_Flip = value;
        }

        internal static bool GetExportSelecterEntitiesSetting(object settings)
        {
            return ((Properties.Settings)settings).exportSelecterEntities;
        }

        internal static void SetCommonExportSelecterEntities(object commonSettings, bool value)
        {
            ((ProductSettings.CommonSettings)commonSettings).ExportSelecterEntities = value;
        }

        internal static void SetCommonSkipHiddenEntities(object commonSettings, bool value)
        {
            ((ProductSettings.CommonSettings)commonSettings).SkipHiddenEntities = value;
        }

        internal static void SetCommonUnit(object commonSettings, object value)
        {
            ((ProductSettings.CommonSettings)commonSettings).Unit = (string)value;
        }

        internal static void SetCommonSectionBox(object commonSettings, bool value)
        {
            ((ProductSettings.CommonSettings)commonSettings).SectionBox = value;
        }

        internal static void SetCommonDetailing(object commonSettings, int value)
        {
            ((ProductSettings.CommonSettings)commonSettings).Detailing = value;
        }

        internal static void SetCommonStadyConversionFlow(object commonSettings, bool value)
        {
            ((ProductSettings.CommonSettings)commonSettings).StadyConversionFlow = value;
        }

        internal static void SetCommonTexture(object commonSettings, bool value)
        {
            ((ProductSettings.CommonSettings)commonSettings).Texture = value;
        }

        internal static void SetCommonPdfRenderType(object commonSettings, object value)
        {
            ((ProductSettings.CommonSettings)commonSettings).PdfRenderType = (string)value;
        }

        /// <summary>
        /// Property names differ between the two settings types: LOD maps to lod, y_z_flip to
        /// Y_Z_Flip, skipHidden to SkipHiddenEntities and PdfBackGroundColor to PdfBgColor.
        /// </summary>
        internal static void SetCommonLod(object commonSettings, int value)
        {
            ((ProductSettings.CommonSettings)commonSettings).lod = value;
        }

        internal static void SetCommonPdfLightType(object commonSettings, object value)
        {
            ((ProductSettings.CommonSettings)commonSettings).PdfLightType = (string)value;
        }

        internal static void SetCommonInclude2dViews(object commonSettings, bool value)
        {
            ((ProductSettings.CommonSettings)commonSettings).Include2dViews = value;
        }

        internal static void SetCommonPdfBgColor(object commonSettings, Color value)
        {
            ((ProductSettings.CommonSettings)commonSettings).PdfBgColor = value;
        }

        internal static void SetCommonPdf2DViewQuality(object commonSettings, object value)
        {
            ((ProductSettings.CommonSettings)commonSettings).Pdf2DViewQuality = (string)value;
        }

        internal static void SetCommonPropertyToPdf(object commonSettings, bool value)
        {
            ((ProductSettings.CommonSettings)commonSettings).PropertyToPDF = value;
        }

        internal static void SetCommonPropCsvExport(object commonSettings, bool value)
        {
            ((ProductSettings.CommonSettings)commonSettings).PropCSVExport = value;
        }

        internal static void SetCommonSeparateObjs(object commonSettings, bool value)
        {
            ((ProductSettings.CommonSettings)commonSettings).SeparateOBJs = value;
        }

        internal static void SetCommonSeparateObjChunkSize(object commonSettings, double value)
        {
            ((ProductSettings.CommonSettings)commonSettings).SeparateObjChunkSize = value;
        }

        internal static void SetCommonObjScaleFactor(object commonSettings, double value)
        {
            ((ProductSettings.CommonSettings)commonSettings).ObjScaleFactor = value;
        }

        internal static void SetCommonIsGuidAsGroupName(object commonSettings, bool value)
        {
            ((ProductSettings.CommonSettings)commonSettings).IsGuidAsGroupName = value;
        }

        /// <summary>
        /// The five resource getters each return the result of one Properties.Resources method as
        /// object, ready to be passed to SetPictureBoxImage, which casts it to Image.
        /// </summary>
        internal static object GetFirstResource()
        {
            return Properties.Resources.u0iCq0ktky();
        }

        internal static void SetPictureBoxImage(object pictureBox, object image)
        {
            ((PictureBox)pictureBox).Image = (Image)image;
        }

        internal static object GetSecondResource()
        {
            return Properties.Resources.wAsCIW5yIo();
        }

        internal static object GetThirdResource()
        {
            return Properties.Resources.gmhCgyb6Zg();
        }

        internal static object GetFourthResource()
        {
            return Properties.Resources.L6YCkUaJrs();
        }

        internal static object GetFifthResource()
        {
            return Properties.Resources.i76CWHX96P();
        }

        /// <summary>
        /// string.Concat treats a null argument as empty, so ("a", null, "b", "c") yields "abc"; an
        /// argument that is not a string throws InvalidCastException.
        /// </summary>
        internal static object ConcatFourStrings(object first, object second, object third, object fourth)
        {
            return string.Concat((string)first, (string)second, (string)third, (string)fourth);
        }

        /// <summary>
        /// Process.Start returns the started Process, or null when no new process resource is
        /// started.
        /// </summary>
        internal static object StartProcess(object fileName)
        {
            return Process.Start((string)fileName);
        }

        /// <summary>
        /// ShowDialog blocks until the dialog closes and returns its DialogResult, so
        /// GetDialogColor should be read only after this returns OK.
        /// </summary>
        internal static DialogResult ShowCommonDialog(object dialog)
        {
            return ((CommonDialog)dialog).ShowDialog();
        }

        internal static Color GetDialogColor(object colorDialog)
        {
            return ((ColorDialog)colorDialog).Color;
        }

        internal static void SetControlForeColor(object control, Color color)
        {
            ((Control)control).ForeColor = color;
        }

        internal static void SetControlEnabled(object control, bool enabled)
        {
            ((Control)control).Enabled = enabled;
        }

        /// <summary>
        /// With the helpers below a KeyPress handler can read the typed character, test it, and
        /// reject it.
        /// </summary>
        internal static char GetKeyPressChar(object eventArgs)
        {
            return ((KeyPressEventArgs)eventArgs).KeyChar;
        }

        /// <summary>
        /// char.IsControl is true for characters such as backspace, '\b', and false for '5'.
        /// </summary>
        internal static bool IsControlCharacter(char character)
        {
            return char.IsControl(character);
        }

        /// <summary>
        /// char.IsDigit accepts every Unicode decimal digit, not only ASCII '0' to '9'.
        /// </summary>
        internal static bool IsDigitCharacter(char character)
        {
            return char.IsDigit(character);
        }

        /// <summary>
        /// Setting Handled to true keeps the control from receiving the typed character.
        /// </summary>
        internal static void SetKeyPressHandled(object eventArgs, bool handled)
        {
            ((KeyPressEventArgs)eventArgs).Handled = handled;
        }

        /// <summary>
        /// IndexOf gives the zero-based position of the first match, or -1 when absent; for "1.5"
        /// and '.' it returns 1.
        /// </summary>
        internal static int FindCharIndex(object text, char character)
        {
            return ((string)text).IndexOf(character);
        }

        /// <summary>
        /// Returns the result of VWChecker.VWLicense.License as object; the next helper casts it
        /// back to read AppliactionName.
        /// </summary>
        internal static object GetVwLicense()
        {
            return VWChecker.VWLicense.License();
        }

        internal static object GetVwLicenseApplicationName(object license)
        {
            return ((VWChecker.VWLicense)license).AppliactionName;
        }

        /// <summary>
        /// string.Contains is an ordinal, case-sensitive search and throws ArgumentNullException
        /// when value is null.
        /// </summary>
        internal static bool StringContains(object text, object value)
        {
            return ((string)text).Contains((string)value);
        }

        /// <summary>
        /// Assembly.GetExecutingAssembly returns the assembly that contains this code, whichever
        /// assembly calls the helper.
        /// </summary>
        internal static object GetExecutingAssemblyObject()
        {
            return Assembly.GetExecutingAssembly();
        }

        /// <summary>
        /// Location is the full path of the file the assembly was loaded from.
        /// </summary>
        internal static object GetAssemblyLocation(object assembly)
        {
            return ((Assembly)assembly).Location;
        }
    }
}

namespace UserInterface
{
    public partial class ProductSettingsDialog
    {
        /// <summary>
        /// Copies the saved settings into the shared settings that an export reads.
        /// </summary>
        internal static void ApplyConfiguration()
        {
            // Both objects are fetched once and reused for every copy below, so all 23 values come
            // from one settings object and go into one common object.
            object settings = GetDefaultSettings();
            object common = GetCommonSettings();
            // Each step reads one value with a Get*Setting helper and passes it straight to the
            // matching SetCommon* helper; no value is converted or range-checked on the way.
            SetCommonAccuracy(common, GetAccuracySetting(settings));
            SetCommonNormals(common, GetNormalsSetting(settings));
            SetCommonDontShowAtConvert(common, GetDontShowAtConvertSetting(settings));
            SetCommonYZFlip(common, GetYZFlipSetting(settings));
            SetCommonExportSelecterEntities(common, GetExportSelecterEntitiesSetting(settings));
            // The skipHidden setting feeds SkipHiddenEntities, so the two sides are named
            // differently.
            SetCommonSkipHiddenEntities(common, GetSkipHiddenSetting(settings));
            SetCommonUnit(common, GetUnitSetting(settings));
            SetCommonSectionBox(common, GetSectionBoxSetting(settings));
            SetCommonDetailing(common, GetDetailingSetting(settings));
            SetCommonStadyConversionFlow(common, GetStadyConversionFlowSetting(settings));
            SetCommonTexture(common, GetTextureSetting(settings));
            SetCommonPdfRenderType(common, GetPdfRenderTypeSetting(settings));
            // LOD is copied into the lowercase lod member of the common settings.
            SetCommonLod(common, GetLodSetting(settings));
            SetCommonPdfLightType(common, GetPdfLightTypeSetting(settings));
            SetCommonInclude2dViews(common, GetInclude2dViewsSetting(settings));
            // The Color value is copied as is, so the common settings get the same ARGB background
            // color as the saved PdfBackGroundColor.
            SetCommonPdfBgColor(common, GetPdfBackGroundColorSetting(settings));
            SetCommonPdf2DViewQuality(common, GetPdf2DViewQualitySetting(settings));
            SetCommonPropertyToPdf(common, GetPropertyToPdfSetting(settings));
            SetCommonPropCsvExport(common, GetPropCsvExportSetting(settings));
            SetCommonSeparateObjs(common, GetSeparateObjsSetting(settings));
            // The chunk size and scale factor stay doubles end to end, so no precision is lost in
            // the copy.
            SetCommonSeparateObjChunkSize(common, GetSeparateObjChunkSizeSetting(settings));
            SetCommonObjScaleFactor(common, GetObjScaleFactorSetting(settings));
            SetCommonIsGuidAsGroupName(common, GetIsGuidAsGroupNameSetting(settings));
        }
    }
}
