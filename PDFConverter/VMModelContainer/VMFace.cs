/*
 * Models a mesh face as triangles and welds repeated corners into shared vertices.
 * ShareFaceVerticeMap reads the source's flat vertex list as three corners per triangle and gives
 * each distinct position, as judged by FloatComparer, one number. It then renumbers every triangle
 * and drops those whose corners have collapsed together. When the product settings enable normals,
 * the normals go through the same steps, and their triangles are dropped in step with the vertex
 * triangles. The result is a new face that keeps the source's material and transformation.
 */
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using VMCommonUtils;

namespace VMModelContainer
{
    public class VMFace : VMPartBase
    {
        /// <summary>
        /// Corner positions: the input to ShareFaceVerticeMap holds three per triangle, its output
        /// one per distinct position.
        /// </summary>
        public List<Point3D> vertices;
        public List<VMUVPoint> uvList;
        /// <summary>
        /// Three entries per triangle, each an index into vertices.
        /// </summary>
        public List<int> indices;
        /// <summary>
        /// Three entries per triangle into normals, kept in step with indices.
        /// </summary>
        public List<int> normalIndices;
        public List<Point3D> normals;
        public int materialIndex;
        public VMMaterial faceMaterial;

        public VMFace()
        {
            vertices = new List<Point3D>();
            uvList = new List<VMUVPoint>();
            indices = new List<int>();
            normalIndices = new List<int>();
            normals = new List<Point3D>();
        }

        public static VMFace ShareFaceVerticeMap(VMFace iFace)
        {
            VMFace out_face = new VMFace();
            List<tridata> vertexTris = new List<tridata>();
            List<float3> floatVertices = new List<float3>();
            // Keys compare through FloatComparer, so positions it treats as equal share one
            // number, given in order of first appearance.
            Dictionary<float3, int> vertUIDMap = new Dictionary<float3, int>(new FloatComparer());
            // Maps an original corner index to its welded number, only where the two differ.
            Dictionary<int, int> vertIndexRemap = new Dictionary<int, int>();

            // collect unique vertices
            int uniqueNum = 0;
            // Vertices must come in whole triangles; a count not divisible by three would index
            // past the end of the list.
            for (int i = 0; i < iFace.vertices.Count; i += 3)
            {
                tridata tri = new tridata();
                tri.Indices[0] = i;
                tri.Indices[1] = i + 1;
                tri.Indices[2] = i + 2;
                vertexTris.Add(tri);

                // Coordinates are narrowed from double to float, so positions that differ only
                // beyond float precision weld together.
                floatVertices.Add(new float3((float)iFace.vertices[i].X, (float)iFace.vertices[i].Y, (float)iFace.vertices[i].Z));
                floatVertices.Add(new float3((float)iFace.vertices[i + 1].X, (float)iFace.vertices[i + 1].Y, (float)iFace.vertices[i + 1].Z));
                floatVertices.Add(new float3((float)iFace.vertices[i + 2].X, (float)iFace.vertices[i + 2].Y, (float)iFace.vertices[i + 2].Z));
            }

            for (int i = 0; i < floatVertices.Count; i++)
            {
                if (!vertUIDMap.ContainsKey(floatVertices[i]))
                {
                    vertUIDMap.Add(floatVertices[i], uniqueNum);
                    // Example: positions A, B, A, C give A→0 and B→1 with no entry, corner 2
                    // remapped to 0, and C numbered 2 with corner 3 remapped to 2.
                    if (i != uniqueNum)
                    {
                        vertIndexRemap.Add(i, uniqueNum);
                    }
                    uniqueNum++;
                }
                else
                {
                    vertIndexRemap.Add(i, vertUIDMap[floatVertices[i]]);
                }
            }

            // Rewrites each triangle's corners in place; a corner with no remap entry already
            // equals its welded number.
            foreach (var idx in vertexTris)
            {
                if (vertIndexRemap.ContainsKey(idx.Indices[0]))
                {
                    int newIdx;
                    vertIndexRemap.TryGetValue(idx.Indices[0], out newIdx);
                    idx.Indices[0] = newIdx;
                }
                if (vertIndexRemap.ContainsKey(idx.Indices[1]))
                {
                    int newIdx;
                    vertIndexRemap.TryGetValue(idx.Indices[1], out newIdx);
                    idx.Indices[1] = newIdx;
                }
                if (vertIndexRemap.ContainsKey(idx.Indices[2]))
                {
                    int newIdx;
                    vertIndexRemap.TryGetValue(idx.Indices[2], out newIdx);
                    idx.Indices[2] = newIdx;
                }
            }

            // Writes one output vertex per distinct position, taken from the welding map.
            foreach (var v in vertUIDMap)
            {
                out_face.vertices.Add(new Point3D(v.Key.X, v.Key.Y, v.Key.Z));
            }

            // remove degenerite
            foreach(var index in vertexTris)
            {
                // A triangle whose corners welded into a shared vertex has no area and is left out
                // of indices.
                if(index.Indices[0] == index.Indices[1]) { continue; }
                else if(index.Indices[1] == index.Indices[2]) { continue; }
                else if(index.Indices[2] == index.Indices[0]) { continue; }
                else
                {
                    out_face.indices.Add(index.Indices[0]);
                    out_face.indices.Add(index.Indices[1]);
                    out_face.indices.Add(index.Indices[2]);
                }
            }

            // With the setting off, the result's normals and normalIndices stay empty.
            if (ProductSettings.CommonSettings.getSettings.Normals)
            {
                List<tridata> normalTris = new List<tridata>();
                List<float3> floatNormals = new List<float3>();
                // Normals are read in the same layout as vertices, one per triangle corner, in the
                // same triangle order.
                for (int i = 0; i < iFace.normals.Count; i += 3)
                {
                    floatNormals.Add(new float3((float)iFace.normals[i].X, (float)iFace.normals[i].Y, (float)iFace.normals[i].Z));
                    floatNormals.Add(new float3((float)iFace.normals[i+1].X, (float)iFace.normals[i+1].Y, (float)iFace.normals[i+1].Z));
                    floatNormals.Add(new float3((float)iFace.normals[i+2].X, (float)iFace.normals[i+2].Y, (float)iFace.normals[i+2].Z));

                    tridata tri = new tridata();
                    tri.Indices[0] = i;
                    tri.Indices[1] = i + 1;
                    tri.Indices[2] = i + 2;
                    normalTris.Add(tri);
                }

                Dictionary<float3, int> normalUIDMap = new Dictionary<float3, int>(new FloatComparer());
                Dictionary<int, int> normalIndexRemap = new Dictionary<int, int>();
                int normalUID = 0;
                // Welds normals exactly as vertices were welded, numbering each distinct normal on
                // first appearance.
                for (int i = 0; i < floatNormals.Count; i++)
                {
                    if (!normalUIDMap.ContainsKey(floatNormals[i]))
                    {
                        normalUIDMap.Add(floatNormals[i], normalUID);
                        if (i != normalUID)
                        {
                            normalIndexRemap.Add(i, normalUID);
                        }
                        normalUID++;
                    }
                    else
                    {
                        normalIndexRemap.Add(i, normalUIDMap[floatNormals[i]]);
                    }
                }

                foreach (var idx in normalTris)
                {
                    if (normalIndexRemap.ContainsKey(idx.Indices[0]))
                    {
                        int newIdx;
                        normalIndexRemap.TryGetValue(idx.Indices[0], out newIdx);
                        idx.Indices[0] = newIdx;
                    }
                    if (normalIndexRemap.ContainsKey(idx.Indices[1]))
                    {
                        int newIdx;
                        normalIndexRemap.TryGetValue(idx.Indices[1], out newIdx);
                        idx.Indices[1] = newIdx;
                    }
                    if (normalIndexRemap.ContainsKey(idx.Indices[2]))
                    {
                        int newIdx;
                        normalIndexRemap.TryGetValue(idx.Indices[2], out newIdx);
                        idx.Indices[2] = newIdx;
                    }
                }

                foreach (var n in normalUIDMap)
                {
                    out_face.normals.Add(new Point3D(n.Key.X, n.Key.Y, n.Key.Z));
                }

                // A normal triangle is kept only where its vertex triangle was kept above, so
                // normalIndices and indices stay the same length, triangle for triangle.
                int triangle = 0;
                foreach (var idx in normalTris)
                {
                    // Normal triangle k is paired with vertex triangle k, so the normals list must
                    // not hold more triangles than the vertices list.
                    tridata corners = vertexTris[triangle++];
                    if (corners.Indices[0] == corners.Indices[1] || corners.Indices[1] == corners.Indices[2] || corners.Indices[2] == corners.Indices[0]) { continue; }
                    out_face.normalIndices.Add(idx.Indices[0]);
                    out_face.normalIndices.Add(idx.Indices[1]);
                    out_face.normalIndices.Add(idx.Indices[2]);
                }
            }

            // Material index, material and transformation come over from the source face
            // unchanged.
            out_face.materialIndex = iFace.materialIndex;
            out_face.faceMaterial = iFace.faceMaterial;
            out_face.Transformation = iFace.Transformation;

            return out_face;
        }
    }
}
