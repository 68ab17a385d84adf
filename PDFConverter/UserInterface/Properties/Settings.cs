using System.Configuration;
using System.Drawing;

namespace UserInterface.Properties
{
    /// <summary>
    /// The saved user settings of the settings dialog; the defaults are those its Defaults button
    /// sets.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one shared instance so that reads and writes from several threads
        /// go through a lock; Default always returns this same wrapper.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// Each property reads and writes the indexer under a string that must equal the property's
        /// own name. A rename that changes only one of the two breaks the lookup. Changed values
        /// persist only once Save is called on the instance.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("4")]
        public int Accuracy { get => (int)this["Accuracy"]; set => this["Accuracy"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Normals { get => (bool)this["Normals"]; set => this["Normals"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool CheckBoxDontShowAtConvert { get => (bool)this["CheckBoxDontShowAtConvert"]; set => this["CheckBoxDontShowAtConvert"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool y_z_flip { get => (bool)this["y_z_flip"]; set => this["y_z_flip"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool exportSelecterEntities { get => (bool)this["exportSelecterEntities"]; set => this["exportSelecterEntities"] = value; }

        /// <summary>
        /// The value is kept and returned as text and is not parsed here. The same holds for
        /// PDFRenderType, PdfLightType and Pdf2DViewQuality.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("2.628")]
        public string Unit { get => (string)this["Unit"]; set => this["Unit"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SectionBox { get => (bool)this["SectionBox"]; set => this["SectionBox"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool skipHidden { get => (bool)this["skipHidden"]; set => this["skipHidden"] = value; }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int Detailing { get => (int)this["Detailing"]; set => this["Detailing"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool StadyConversionFlow { get => (bool)this["StadyConversionFlow"]; set => this["StadyConversionFlow"] = value; }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool Texture { get => (bool)this["Texture"]; set => this["Texture"] = value; }

        [UserScopedSetting, DefaultSettingValue("2.656")]
        public string PDFRenderType { get => (string)this["PDFRenderType"]; set => this["PDFRenderType"] = value; }

        [UserScopedSetting, DefaultSettingValue("8")]
        public int LOD { get => (int)this["LOD"]; set => this["LOD"] = value; }

        [UserScopedSetting, DefaultSettingValue("2.670")]
        public string PdfLightType { get => (string)this["PdfLightType"]; set => this["PdfLightType"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Include2dViews { get => (bool)this["Include2dViews"]; set => this["Include2dViews"] = value; }

        /// <summary>
        /// The Color type converter reads this default as red, green and blue text, which gives
        /// white.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("255, 255, 255")]
        public Color PdfBackGroundColor { get => (Color)this["PdfBackGroundColor"]; set => this["PdfBackGroundColor"] = value; }

        [UserScopedSetting, DefaultSettingValue("2.712")]
        public string Pdf2DViewQuality { get => (string)this["Pdf2DViewQuality"]; set => this["Pdf2DViewQuality"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool PropertyToPDF { get => (bool)this["PropertyToPDF"]; set => this["PropertyToPDF"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool PropCSVExport { get => (bool)this["PropCSVExport"]; set => this["PropCSVExport"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SeparateOBJs { get => (bool)this["SeparateOBJs"]; set => this["SeparateOBJs"] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool isGuidAsGroupName { get => (bool)this["isGuidAsGroupName"]; set => this["isGuidAsGroupName"] = value; }

        /// <summary>
        /// The value is read back as a double, so the stored text must parse as a number for the
        /// cast to succeed.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("2.722")]
        public double SeparateObjChunkSize { get => (double)this["SeparateObjChunkSize"]; set => this["SeparateObjChunkSize"] = value; }

        [UserScopedSetting, DefaultSettingValue("2.730")]
        public double OBJScaleFactor { get => (double)this["OBJScaleFactor"]; set => this["OBJScaleFactor"] = value; }
    }
}
