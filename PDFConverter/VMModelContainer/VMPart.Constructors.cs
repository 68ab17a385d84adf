using System.Collections.Generic;

namespace VMModelContainer
{
    public partial class VMPart
    {
        /// <summary>
        /// Every list starts empty and non-null, so AddFace and the merge code can append to them
        /// without checks.
        /// </summary>
        public VMPart(string name)
        {
            partName = name;
            faceList = new List<VMFace>();
            lineList = new List<VMLine>();
            faceMaterialList = new List<VMMaterial>();
            materialIndicesForPDF = new List<int>();
            vmMaterialOffSet = new List<VMMaterialOffSet>();
            mPropertyList = new Dictionary<string, string>();
            // AddFace only ever clears this, so a part starts as single-material.
            mIsSameMaterial = true;
        }

        /// <summary>
        /// A copy whose faces and lists are its own, so changing or merging it leaves the original
        /// as it was.
        /// </summary>
        public VMPart(VMPart other) : this(other.partName)
        {
            foreach (VMFace face in other.faceList)
            {
                // Each face gets new lists, so indices merged into this copy later leave the
                // source face's lists unchanged.
                VMFace copy = new VMFace();
                copy.vertices.AddRange(face.vertices);
                copy.uvList.AddRange(face.uvList);
                copy.indices.AddRange(face.indices);
                copy.normalIndices.AddRange(face.normalIndices);
                copy.normals.AddRange(face.normals);
                copy.materialIndex = face.materialIndex;
                copy.faceMaterial = face.faceMaterial;
                copy.Transformation = face.Transformation;
                faceList.Add(copy);
            }
            // These are new lists, so adding to them leaves the source part's lists as they were.
            // The casts below hold because the chained constructor has just created both lists as
            // List.
            lineList.AddRange(other.lineList);
            ((List<VMMaterial>)faceMaterialList).AddRange(other.faceMaterialList);
            ((List<int>)materialIndicesForPDF).AddRange(other.materialIndicesForPDF);
            vmMaterialOffSet.AddRange(other.vmMaterialOffSet);
            // This is a new dictionary, so editing properties on the copy does not reach the
            // original.
            mPropertyList = new Dictionary<string, string>(other.mPropertyList);
            partMaterial = other.partMaterial;
            Transformation = other.Transformation;
            mIsSameMaterial = other.mIsSameMaterial;
            mIsMerged = other.mIsMerged;
            mHaveTexture = other.mHaveTexture;
        }
    }
}
