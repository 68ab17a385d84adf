/*
 * Builds a part's face list and reports whether its faces share one material and whether any uses
 * a texture. AddFace either appends faces, comparing each new material with the first face's, or,
 * in merge mode, folds a face into an existing face of equal material by appending its data and
 * shifting its indices. The two static helpers then work on a finished part: one rebuilds every
 * face through VMFace.ShareFaceVerticeMap, the other flattens all faces into a single face in part
 * space.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using System.Windows;

namespace VMModelContainer
{
    /// <summary>
    /// 零件
    /// </summary>
    public partial class VMPart : VMPartBase
    {
        #region member
        public string partName;

        Dictionary<string, string> mPropertyList;
        
        /// <summary>
        /// only contain face
        /// </summary>
        public List<VMFace> faceList;
        /// <summary>
        /// only contain line
        /// </summary>
        public List<VMLine> lineList;

        /// <summary>
        /// Current material of Part
        /// </summary>
        public VMMaterial partMaterial;

        /// <summary>
        /// All the material offset used by the faces
        /// </summary>
        public List<VMMaterialOffSet> vmMaterialOffSet;
        
        /// <summary>
        /// Non normalized Material list, offset are calculated for use in pdf
        /// </summary>
        public IList<VMMaterial> faceMaterialList;

        /// <summary>
        /// Non normalized index used by Faces, which offset to index of << faceMaterialList >> rather than << vmMaterialOffSet >>
        /// </summary>
        public IList<int> materialIndicesForPDF;
        #endregion
        
        public Dictionary<string, string> PropertyList
        {
            get => mPropertyList;
            set => mPropertyList = value;
        }
        
        /// <summary>
        /// Only ever cleared in the code here, so it must start true for the non-merging comparison
        /// in AddFace to run at all.
        /// </summary>
        private bool mIsSameMaterial; // 材料是否统一
        private bool mIsMerged;
	private bool mHaveTexture; // 材料是否有贴图
        
        public bool HaveTexture
        {
            get => mHaveTexture;
            set => mHaveTexture = value;
        }
        public bool IsSameMaterial
        {
            get => mIsSameMaterial;
            set => mIsSameMaterial = value;
        }
        public bool IsMerged
        {
            get => mIsMerged;
            set => mIsMerged = value;
        }
        #region func
        /// <summary>
        /// With mergeFaces false the face is always appended; with it true the face is appended
        /// only when no existing face has an equal material.
        /// </summary>
        public void AddFace(VMFace face, bool mergeFaces = false)
        {
            if (mergeFaces)
            {
                // 检查是否是第一个面
                if (faceList.Count > 0)
                {
                    bool isMerged = false;
                    for (int i = 0; i < faceList.Count; i++)
                    {
                        // Material equality is the only merge criterion, so faces of one material
                        // collapse into whichever matching face comes first.
                        if (!faceList[i].faceMaterial.Equals(face.faceMaterial))
                        {
                            continue;
                        }

                        if (face.vertices != null)
                        {
                            // Indices of the incoming face are shifted by the target's vertex
                            // count, e.g. a target with 4 vertices turns incoming indices 0,1,2
                            // into 4,5,6.
                            int originVertexCount = faceList[i].vertices.Count;
                            for (int k = 0; k < face.indices.Count; k++)
                            {
                                faceList[i].indices.Add(face.indices[k] + originVertexCount);
                            }
                            faceList[i].vertices.AddRange(face.vertices);
                        }

                        // Normals are merged only when the Normals setting is on, with normal
                        // indices shifted by the target's existing normal count in the same way as
                        // vertex indices.
                        if (ProductSettings.CommonSettings.getSettings.Normals && face.normals != null)
                        {
                            int originNormalCount = faceList[i].normals.Count;
                            for (int l = 0; l < face.normalIndices.Count; l++)
                            {
                                faceList[i].normalIndices.Add(face.normalIndices[l] + originNormalCount);
                            }
                            faceList[i].normals.AddRange(face.normals);
                        }

                        if (ProductSettings.CommonSettings.getSettings.Texture && face.uvList != null)
                        {
                            faceList[i].uvList.AddRange(face.uvList);
                        }

                        isMerged = true;
                        break;
                    }

                    if (!isMerged)
                    {
                        faceList.Add(face);
                    }
                }
                else
                {
                    faceList.Add(face);
                }

                // The texture flag follows the incoming face's material whether or not that face
                // was merged.
                if (face.faceMaterial.TexturePath != "")
                {
                    mHaveTexture = true;
                }

                // In merge mode a second list entry appears only when no existing face matched, so
                // more than one face means the materials differ.
                if (faceList.Count > 1)
                {
                    mIsSameMaterial = false;
                }
                return;
            }

            // 检查材料是否统一
            if (mIsSameMaterial && faceList.Count > 0)
            {
                // Comparing against the first face is enough: the flag drops at the first
                // mismatch, so while it holds every earlier face equals the first.
                if (!faceList[0].faceMaterial.Equals(face.faceMaterial))
                {
                    mIsSameMaterial = false;
                }
            }
            if (face.faceMaterial.TexturePath != "")
            {
                mHaveTexture = true;
            }

            faceList.Add(face);
        }
        
        /// <summary>
        /// Each list slot is replaced by the face that ShareFaceVerticeMap returns.
        /// </summary>
        public static void SharePartVerticesMap(ref VMPart ioPart)
        {
            for (int i = 0; i < ioPart.faceList.Count; i++)
            {
                ioPart.faceList[i] = VMFace.ShareFaceVerticeMap(ioPart.faceList[i]);
            }
        }
        
        /// <summary>
        /// The result keeps the name and the same PropertyList dictionary object; only vertices and
        /// indices are carried over, with material and material index taken from the first face, so
        /// an empty face list throws on faceList[0].
        /// </summary>
        public static VMPart MergeFaces(VMPart iPart)
        {
            VMFace mergedFace = new VMFace();
            int vertexOffset = 0;
            VMPart mergedPart = new VMPart(iPart.partName);
            mergedPart.PropertyList = iPart.PropertyList;
            foreach (VMFace face in iPart.faceList)
            {
                foreach (Point3D vertex in face.vertices)
                {
					// Each face's own Transformation is applied, so the merged vertices share one
					// coordinate space.
					Point3D point3D = face.Transformation.Transform(vertex);
					// The casts round each coordinate to single precision.
					point3D.X = (float)point3D.X;
					point3D.Y = (float)point3D.Y;
					point3D.Z = (float)point3D.Z;
					mergedFace.vertices.Add(point3D);
                }
                
                for (int i = 0; i < face.indices.Count; i++)
                {
                    // With faces of 3 and 4 vertices, the second face's index 0 becomes 3.
                    mergedFace.indices.Add(face.indices[i] + vertexOffset);
                }
                
                // vertexOffset counts the vertices emitted so far, so indices of later faces refer past
                // earlier faces' vertices.
                vertexOffset += face.vertices.Count;
            }

            mergedFace.faceMaterial = iPart.faceList[0].faceMaterial;
            mergedFace.materialIndex = iPart.faceList[0].materialIndex;
            mergedPart.faceList.Add(mergedFace);
            return mergedPart;
        }
		
        #endregion
    }
}
