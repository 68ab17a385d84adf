using System.Collections.Generic;
using System.IO;
using PdfSharp.Pdf.Annotations;
using VMModelContainer;

namespace PDF_Creator
{
    /// <summary>
    /// The page of CreatePDFFromPRC_Second with a named 3D view for each camera; the first camera
    /// gives the default view.
    /// </summary>
    public class CreatePDFFromPRC : CreatePDFFromPRC_Second
    {
        List<BaseCamera> m_Cameras;

        /// <summary>
        /// pdfPath is the full output path. Returns true once the file has been saved; on any
        /// failure the user sees a message box and false is returned, as for the page without
        /// cameras.
        /// </summary>
        public bool createPDF(string pdfPath, string prcPathWithoutExtension, List<BaseCamera> cameras, string name)
        {
            m_Cameras = cameras;
            return createPDF(Path.ChangeExtension(pdfPath, null), prcPathWithoutExtension);
        }

        /// <summary>
        /// Each camera's view: its camera-to-world matrix has the camera's left, up and view
        /// directions as the x, y and z axes of the camera, then its position.
        /// </summary>
        protected override void AddViews(Pdf3DContent prc)
        {
            foreach (BaseCamera camera in m_Cameras)
            {
                prc.Add(new Pdf3DView(camera.ViewName, new[]
                {
                    camera.LeftDirection.X, camera.LeftDirection.Y, camera.LeftDirection.Z,
                    camera.UpVector.X, camera.UpVector.Y, camera.UpVector.Z,
                    camera.ViewDirection.X, camera.ViewDirection.Y, camera.ViewDirection.Z,
                    camera.CameraPosition.X, camera.CameraPosition.Y, camera.CameraPosition.Z,
                }));
            }
        }
    }
}
