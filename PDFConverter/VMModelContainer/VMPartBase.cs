using System.Windows.Media.Media3D;

namespace VMModelContainer
{
    /// <summary>
    /// Base of faces, lines and parts: the transformation into model space, the identity until set.
    /// </summary>
    public class VMPartBase
    {
        public Matrix3D Transformation = Matrix3D.Identity;
    }

    public class VMUVPoint
    {
    }

    public class VMMaterialOffSet
    {
    }
}
