using System.Drawing;

namespace ProductSettings
{
    /// <summary>
    /// The settings an export reads, one instance shared by the whole program. It starts from the
    /// saved user settings, and the settings dialog copies them in again when it saves.
    /// </summary>
    public class CommonSettings
    {
        /// <summary>
        /// This is created on the first access to getSettings and then kept for the life of the
        /// program.
        /// </summary>
        private static CommonSettings settings;

        public static CommonSettings getSettings
        {
            get
            {
                if (settings == null)
                {
                    // The instance is stored before ApplyConfiguration runs. Any getSettings
                    // access during that call therefore returns this same instance instead of
                    // making another.
                    settings = new CommonSettings();
                    UserInterface.ProductSettingsDialog.ApplyConfiguration();
                }
                return settings;
            }
        }

        /// <summary>
        /// Until ApplyConfiguration assigns them, the properties hold their type defaults, such as
        /// 0, false or null.
        /// </summary>
        public int Accuracy { get; set; }
        public bool Normals { get; set; }
        public bool CheckBoxDontShowAtConvert { get; set; }
        public bool Y_Z_Flip { get; set; }
        public bool ExportSelecterEntities { get; set; }
        public bool SkipHiddenEntities { get; set; }
        public string Unit { get; set; }
        public bool SectionBox { get; set; }
        public int Detailing { get; set; }
        public bool StadyConversionFlow { get; set; }
        public bool Texture { get; set; }
        public string PdfRenderType { get; set; }
        public int lod { get; set; }
        public string PdfLightType { get; set; }
        public bool Include2dViews { get; set; }
        public Color PdfBgColor { get; set; }
        public string Pdf2DViewQuality { get; set; }
        public bool PropertyToPDF { get; set; }
        public bool PropCSVExport { get; set; }
        public bool SeparateOBJs { get; set; }
        public double SeparateObjChunkSize { get; set; }
        public double ObjScaleFactor { get; set; }
        public bool IsGuidAsGroupName { get; set; }
    }
}
