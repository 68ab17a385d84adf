/*
 * Builds a 3D PDF from a model tree. The tree is first streamed into a temporary PRC file, and the
 * PDF is then built from that file. InitFilesAndData must be called first: it creates the PRC
 * writer that the tree-node, part and save methods all use, and it sets FilePath, from which both
 * the PDF path and the temporary PRC path are derived. Each OpenTreeNode/CloseTreeNode pair
 * becomes a PRC group around the parts written between them. SaveFile finishes the PRC, passes it
 * to one of two PDF builders and deletes it.
 */
using System.IO;
using System.Collections.Generic;
using VMModelContainer;
using System.Globalization;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media.Media3D;
using CommonFiles;
using static CommonFiles.ProductInfocs;
using PDF_Creator;
using PRC_Creator;

namespace WriterFactory
{
    public class CommonPDFWriteFactory : WriterFactoryInterface
    {
        #region Local Variables
        string m_OutputFilePath;
        double m_UnitScaleFactor;
        public CultureInfo m_Culture;
        bool m_IsLicenseFull;
        public string m_rootNodeName;
        CreatePRC m_PrcWriter;
        #endregion

        #region PDF File Creation

        public override int InitFilesAndData(string iOutputFilePath, string iActiveDocPath,bool isLicenseFull, 
            string iAppVersion = "1.0",double iUnitScaleFactor = 1.0,int iGlobalVerticesCount = 0)
        {
            // The invariant culture's own instance is read-only, so it is cloned first. This fixes
            // the decimal separator to a dot whatever the machine locale.
            m_Culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            m_Culture.NumberFormat.NumberDecimalSeparator = ".";

            m_OutputFilePath = FilePath = iOutputFilePath;

            // The PRC goes in the temp folder under the output file's base name. For example, an
            // output of out\model.pdf gives model.prc in the temp path. SaveFile rebuilds the same
            // path from FilePath, so the two must agree.
            string prcFilePath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(FilePath)) + ".prc";

            // Create streamwriter for PRC file.
            m_PrcWriter = new CreatePRC(prcFilePath, Path.GetFileName(iActiveDocPath));

            m_UnitScaleFactor = iUnitScaleFactor;
            m_IsLicenseFull = isLicenseFull;

            return 1;
        }

        public override void OpenTreeNode(string iNodeName)
        {
            m_PrcWriter.begingroup(iNodeName);
        }

        public override void CloseTreeNode()
        {
            m_PrcWriter.endgroup();
        }

        public override int WritePartToFile(ref VMPart iPart)
        {
            // Only parts with a single material that are not yet merged are flattened into one
            // face first. The merge runs on a new VMPart built from iPart, and that merged part is
            // what gets written.
            if (iPart.IsSameMaterial && !iPart.IsMerged)
            {
                VMPart actualPart = new VMPart(iPart);
                ShareVerticesNWPDF.mergePartVertices(ref actualPart);
                m_PrcWriter.write(actualPart, m_UnitScaleFactor);
            }
            else
            {
                m_PrcWriter.write(iPart, m_UnitScaleFactor);
            }
            return 1;

        }
        public override int CloseOpenFiles()
        {
            return 1;
        }

        public override void SaveFile(bool isSelectedExport, bool isSectionBoxExport , List<BaseCamera> cameraList)
        {
            // The PRC must be finished before the existence check and PDF build below read it. If
            // the file is missing, nothing is built or deleted.
            m_PrcWriter.finishPRCWriting();

            string pdfPathWithoutExtension = Path.Combine(Path.GetDirectoryName(FilePath), Path.GetFileNameWithoutExtension(FilePath));
            string prcPathWithoutExtension = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(FilePath));


            if (File.Exists(prcPathWithoutExtension + ".prc"))
            {

                if (cameraList != null)
                {
                    // Selected-element exports, section-box exports and calls without cameras use
                    // the second builder with the extensionless path. Only a full export with
                    // cameras passes the full FilePath and the camera list.
                    if (isSelectedExport || isSectionBoxExport)
                    {
                        CreatePDFFromPRC_Second pdfCreator = new CreatePDFFromPRC_Second();
                        pdfCreator.createPDF(pdfPathWithoutExtension, prcPathWithoutExtension);

                    }
                    else
                    {

                        CreatePDFFromPRC pdfCreator = new CreatePDFFromPRC();
                        pdfCreator.createPDF(FilePath, prcPathWithoutExtension, cameraList, "");
                    }
                }
                else
                {
                    CreatePDFFromPRC_Second pdfCreator = new CreatePDFFromPRC_Second();
                    pdfCreator.createPDF(pdfPathWithoutExtension, prcPathWithoutExtension);
                }

                File.Delete(prcPathWithoutExtension + ".prc");
            }


        }


        public override void OpenFile()
        {
            try
            {
                // Any failure to start the written file is caught and reported in a message box.
                Process.Start(FilePath);
            }
            catch
            {
                MessageBox.Show("U3D_Creator.resource.U3D_WRITERFACTORY._650871354", "U3D_Creator.resource.U3D_WRITERFACTORY._1082738952", MessageBoxButton.OK);
            }
        }

        #endregion
    }
}
