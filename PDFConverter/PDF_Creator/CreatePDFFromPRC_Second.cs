using System.Linq;
using System.IO;
using System.Windows.Forms;

using VWChecker;

using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Annotations;
using PdfSharp.Snippets.Font;

namespace PDF_Creator
{
    public class CreatePDFFromPRC_Second
    {
        /// <summary>
        /// PDFsharp needs a font resolver where it finds no system fonts (Linux); the package's
        /// fail-safe one serves the caption's font. It is set once, for both creators.
        /// </summary>
        static CreatePDFFromPRC_Second()
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new FailsafeFontResolver();
            }
        }

        /// <summary>
        /// Returns true once the file has been saved. On any failure the user sees a message box
        /// and the method returns false without throwing.
        /// </summary>
        public bool createPDF(string PdfFilePathWithoutExtension, string PRCFilePathWithoutExtention)
        {
            try
            {
                // Create a new PDF document
                PdfDocument document = new PdfDocument();
                // PDFsharp's own deflate (its .NET Framework build) leaves its streams unfinished,
                // which PDF checkers report, so the few streams of this page stay uncompressed.
                document.Options.CompressContentStreams = false;
                document.Options.NoCompression = true;
                document.Info.Title = "VW_Create PDF from PRC File";
                // The product name is stored here and compared again further down, so the blue
                // caption and toolbar link appear only for that product name.
                document.Info.Subject = VWLicense.License().ApplicationProductName;

                PdfPage pg;

                pg = document.AddPage();
                pg.Width = 650;
                pg.Height = 380;

                if (VWLicense.License().LicenseType == VWLicense.licenseType.Trial)
                {
                    // Free licences get 30 extra points, so the band from 380 to 410 sits below
                    // the 3D view and holds the caption, the logo and the links.
                    pg.Height = 410;
                }

                // Get an XGraphics object for drawing

                XGraphics gfx = XGraphics.FromPdfPage(pg);

                // Create a prc annotation
                Pdf3DAnnotation prcAnnotation = new Pdf3DAnnotation();

                // Create a content object
                Pdf3DContent prc = new Pdf3DContent(PRCFilePathWithoutExtention);

                // The 640 x 370 box at (5, 5) leaves a 5-point margin on the 650 x 380 page. The
                // conversion turns XGraphics top-left coordinates into the PDF page coordinates
                // that the annotation rectangle expects.
                XRect drawingRect = gfx.Transformer.WorldToDefaultPage(new XRect(new XPoint(5, 5), new XSize(640, 370)));

                // Set the surrounding rectangle
                // Note: The U3D/PRC function shows 3D content only inside this rectangle.
                prcAnnotation.Rectangle = new PdfRectangle(drawingRect);

                pg.Annotations.Add(prcAnnotation);

                // put the pieces together
                prcAnnotation.Add(prc);

                // Create a view object (optional)
                AddViews(prc);
                prc.Add(new Pdf3DFitVisible());

                if (VWLicense.License().LicenseType == VWLicense.licenseType.Trial)
                {
                    // Create a font

                    XFont font = new XFont("Times New Roman", 10, XFontStyleEx.BoldItalic);

                    // The caption starts at x = 101, one point to the right of the 100-point-wide
                    // logo, on the same 30-point strip at the bottom.
                    gfx.DrawString(VWLicense.License().ApplicationProductName, font, XBrushes.Black, new XRect(101, pg.Height - 30, pg.Width, 30), XStringFormats.CenterLeft);

                    if (document.Info.Subject == "ZENDENOR_Extractor_printing_purposes")
                    {
                        gfx.DrawString(VWLicense.License().ApplicationProductName, font, XBrushes.Blue, new XRect(352, pg.Height - 30, pg.Width, 30), XStringFormats.CenterLeft);
                        PdfRectangle reactangleForDrawInTheToolbar = new PdfRectangle(new XRect(352, 0, pg.Width - 352, 30));
                        PdfLinkAnnotation PDFLinkforToolbar = pg.AddWebLink(reactangleForDrawInTheToolbar, "http://www.vendor.example/Extractor/?evaluation_request=true");
                    }
                    else if (document.Info.Subject == "ZENDENOR_Extractor_printing_purposes")
                    {
                        gfx.DrawString(VWLicense.License().ApplicationProductName, font, XBrushes.Blue, new XRect(352, pg.Height - 30, pg.Width, 30), XStringFormats.CenterLeft);
                        PdfRectangle reactangleForDrawInTheToolbar = new PdfRectangle(new XRect(352, 0, pg.Width - 352, 30));
                        PdfLinkAnnotation PDFLinkforToolbar = pg.AddWebLink(reactangleForDrawInTheToolbar, "http://www.vendor.example/Extractor/?evaluation_request=true");
                    }

                    MemoryStream bitmapMemoryStreamPRC = new MemoryStream();
                    using (System.Drawing.Bitmap logo = PDF_Creator.Properties.Resources.GetLogo())
                    {
                        logo.Save(bitmapMemoryStreamPRC, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    XImage img = XImage.FromStream(bitmapMemoryStreamPRC);
                    // The logo fills the left 100 x 30 points of the bottom strip, so it never
                    // overlaps the 3D view, which ends at y = 375.
                    gfx.DrawImage(img, 0, pg.Height - 30, 100, 30);
                    // This link area matches the logo's box, so clicking the logo opens the
                    // evaluation request page. Link rectangles are in PDF page coordinates (origin
                    // bottom left), so the logo's strip is 0 to 30 there.
                    PdfRectangle reactangleForDrawInTheLogo = new PdfRectangle(new XRect(0, 0, 100, 30));
                    PdfLinkAnnotation PDFLinkforLogo = pg.AddWebLink(reactangleForDrawInTheLogo, "http://www.vendor.example/Extractor/?evaluation_request=true");
                }

                document.Save(PdfFilePathWithoutExtension + ".pdf");

                return true;
            }
            catch
            {
                MessageBox.Show("Unhandled error!", "ZENDENOR Extractor Information", MessageBoxButtons.OK);
                return false;
            }//end Cath
        }//end createPDF

        /// <summary>
        /// Views that come before the view of the whole model; the first view added is the default
        /// one. This page has none.
        /// </summary>
        protected virtual void AddViews(Pdf3DContent prc)
        {
        }
    }
}
