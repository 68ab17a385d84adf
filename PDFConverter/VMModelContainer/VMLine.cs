/*
 * Holds a line part: point positions, indices into them, and its material.
 */
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace VMModelContainer
{
    public class VMLine : VMPartBase
    {
        public List<Point3D> vertices;
        public List<int> indices;
        public VMMaterial lineMaterial;
        public int materialIndex;
    }
}
