using System.Windows.Media.Media3D;

namespace VMModelContainer
{
    /// <summary>
    /// A camera of the model: set from a viewpoint, read by the PDF creator for its 3D views.
    /// </summary>
    public class BaseCamera
    {
        public string ViewName { get; set; }
        public Point3D CameraPosition { get; set; }
        public Point3D TargetPoint { get; set; }
        public Vector3D UpVector { get; set; }
        public Vector3D LeftDirection { get; set; }
        public Vector3D ViewDirection { get; set; }
        public Rotation ViewRotation { get; set; }
        public double Distance { get; set; }
        public double FieldOfView { get; set; }
        public bool PrespectiveView { get; set; }
        public string TransformationForPdf { get; set; }
    }

    /// <summary>
    /// A rotation quaternion: A, B, C the vector part, D the scalar.
    /// </summary>
    public class Rotation
    {
        public Rotation(double a, double b, double c, double d)
        {
            A = a;
            B = b;
            C = c;
            D = d;
        }

        public double A { get; set; }
        public double B { get; set; }
        public double C { get; set; }
        public double D { get; set; }
    }
}
