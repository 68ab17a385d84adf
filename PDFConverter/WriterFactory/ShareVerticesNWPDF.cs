/*
 * Merges all faces of a part into a single face, with vertices and normals moved into model space
 * by each face's Transformation and rounded to single precision. For a part with more than one
 * material, each face is first replaced by the result of VMFace.ShareFaceVerticeMap. The face's
 * material is then added to faceMaterialList, and one material index per triangle goes to
 * materialIndicesForPDF. A single-material part instead passes the merged face through
 * ShareFaceVerticeMap at the end. The part is changed in place through its ref parameter.
 */
using VMModelContainer;
using System.Windows.Media.Media3D;
using static CommonFiles.ProductInfocs;

namespace WriterFactory
{
    public class ShareVerticesNWPDF
    {
        public static void mergePartVertices(ref VMPart part)
        {
            // An empty part is left unchanged, which also ensures that faceList[0] exists below.
            if (part.faceList.Count == 0)
            {
                return;
            }

            int materialIndex = 0;

            VMFace newFace = new VMFace();

            if (!part.IsSameMaterial)
            {
                for (int i = 0; i < part.faceList.Count; i++)
                {
                    VMFace currentFace = part.faceList[i];

                    VMFace sharedFace = VMFace.ShareFaceVerticeMap(currentFace);

                    part.faceMaterialList.Add(currentFace.faceMaterial);

                    // One index is added per triangle. For example, a shared face with 12 indices
                    // adds the current materialIndex four times.
                    for (int j = 0; j < sharedFace.indices.Count; j += 3)
                    {
                        part.materialIndicesForPDF.Add(materialIndex);
                    }
                    materialIndex++;

                    part.faceList[i] = sharedFace;
                }
            }

            foreach (VMFace face in part.faceList)
            {
                Matrix3D transform = new Matrix3D();

                transform = face.Transformation;

                foreach (Point3D point in face.vertices)
                {
                    Point3D pos;
                    pos = transform.Transform(point);
                    // The cast through float rounds each coordinate to single precision while it
                    // stays a double. For example, 0.1 becomes 0.100000001490116.
                    pos.X = (double)(float)pos.X;
                    pos.Y = (double)(float)pos.Y;
                    pos.Z = (double)(float)pos.Z;
                    newFace.vertices.Add(pos);
                }

                foreach (Point3D normal in face.normals)
                {
                    Matrix3D rotaMat = new Matrix3D();
                    rotaMat = transform;

                    Matrix3D normalTransform;

                    normalTransform = Matrix3D.Identity;
                    {
                        // These nine entries are the cofactor matrix of the transform's upper 3x3
                        // block, which equals the inverse transpose times the determinant. This
                        // keeps normals perpendicular under non-uniform scaling. The result is not
                        // divided by the determinant or renormalized here, and Identity keeps the
                        // translation at zero.
                        normalTransform.M11 = rotaMat.M22 * rotaMat.M33 - rotaMat.M23 * rotaMat.M32;
                        normalTransform.M12 = rotaMat.M23 * rotaMat.M31 - rotaMat.M21 * rotaMat.M33;
                        normalTransform.M13 = rotaMat.M21 * rotaMat.M32 - rotaMat.M22 * rotaMat.M31;
                        normalTransform.M21 = rotaMat.M13 * rotaMat.M32 - rotaMat.M12 * rotaMat.M33;
                        normalTransform.M22 = rotaMat.M11 * rotaMat.M33 - rotaMat.M13 * rotaMat.M31;
                        normalTransform.M23 = rotaMat.M12 * rotaMat.M31 - rotaMat.M11 * rotaMat.M32;
                        normalTransform.M31 = rotaMat.M12 * rotaMat.M23 - rotaMat.M13 * rotaMat.M22;
                        normalTransform.M32 = rotaMat.M13 * rotaMat.M21 - rotaMat.M11 * rotaMat.M23;
                        normalTransform.M33 = rotaMat.M11 * rotaMat.M22 - rotaMat.M12 * rotaMat.M21;
                    }

                    Point3D norm;
                    norm = normalTransform.Transform(normal);

                    norm.X = (double)(float)norm.X;
                    norm.Y = (double)(float)norm.Y;
                    norm.Z = (double)(float)norm.Z;
                    newFace.normals.Add(norm);
                }
            }
            // The material is read from the first face before the list is cleared.
            newFace.faceMaterial = part.faceList[0].faceMaterial;

            part.faceList.Clear();

            if (part.IsSameMaterial)
            {
                part.faceList.Add(VMFace.ShareFaceVerticeMap(newFace));
            }
            else
            {
                part.faceList.Add(newFace);
            }
            return;
        }




    }

}
