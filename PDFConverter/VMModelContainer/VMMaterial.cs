/*
 * Describes a surface material made of four VMColor channels, a name, and a texture given as a
 * path or as raw image bytes with a type string. Both constructors set the strings to empty rather
 * than null, but neither sets the image bytes, so those start null. Equals compares the ambient,
 * diffuse and emissive colors channel by channel, plus TexturePath; specular color, name and image
 * data play no part. GetHashCode returns one constant for every material, so any two materials
 * that Equals accepts hash alike.
 */
using System;
using System.Windows.Media.Media3D;
using System.Runtime.CompilerServices;

namespace VMModelContainer
{
    public class VMMaterial : IEquatable<VMMaterial>
    {
        private VMColor mDiffuseColor, mAmbientColor, mSpecularColor,mEmissiveColor;
        private String mTexturePath, mName;
        byte[] mImageBytes;
        String mImageType;

        public String TextureImageType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mImageType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mImageType = value; }
        }
        public byte[] TextureImageArr
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mImageBytes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mImageBytes = value; }
        }
        public String Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mName = value; }
        }
        public String TexturePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mTexturePath; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mTexturePath = value; }
        }

        /// <summary>
        /// Each channel gets its own new VMColor, so changing one material's color object does not
        /// affect another material.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VMMaterial()
        {
            mDiffuseColor = new VMColor();
            mAmbientColor = new VMColor();
            mSpecularColor = new VMColor();
            mEmissiveColor = new VMColor();
            mTexturePath = "";
            mName = "";
            mImageType = "";
        }

        /// <summary>
        /// The given color references are stored as they are; a null color is accepted and is later
        /// skipped by Equals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VMMaterial(VMColor diffuseColor, VMColor ambientColor, VMColor specularColor,VMColor emissiveColor)
        {
            mDiffuseColor = diffuseColor;
            mAmbientColor = ambientColor;
            mSpecularColor = specularColor;
            mEmissiveColor = emissiveColor;
            mTexturePath = "";
            mName = "";
            mImageType = "";
        }

        public VMColor DiffuseColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mDiffuseColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mDiffuseColor = value; }
        }

        public VMColor AmbientColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mAmbientColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mAmbientColor = value; }
        }

        public VMColor SpecularColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mSpecularColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mSpecularColor = value; }
        }

        public VMColor EmissiveColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return mEmissiveColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { mEmissiveColor = value; }
        }



        #region IEquatable Members
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(VMMaterial obj)
        {
            // Each flag starts true, so a channel whose color is null on either side counts as
            // matching.
            bool isDiffuseEqual = true;
            bool isAmbientEqual = true;
            bool isEmissiveEqual = true;
            if (obj != null)    
            {  
                // A channel matches only if R, G, B and A are all equal under ==.
                if (obj.mAmbientColor != null && mAmbientColor != null)
                {
                    isAmbientEqual = ((obj.mAmbientColor.R == mAmbientColor.R) &&
                            (obj.mAmbientColor.G == mAmbientColor.G) &&
                            (obj.mAmbientColor.B == mAmbientColor.B) &&
                            (obj.mAmbientColor.A == mAmbientColor.A));
                }
                if (obj.mDiffuseColor != null && mDiffuseColor != null)
                {
                    isDiffuseEqual = ((obj.mDiffuseColor.R == mDiffuseColor.R) &&
                            (obj.mDiffuseColor.G == mDiffuseColor.G) &&
                            (obj.mDiffuseColor.B == mDiffuseColor.B) &&
                            (obj.mDiffuseColor.A == mDiffuseColor.A));
                }
                if (obj.mEmissiveColor != null && mEmissiveColor != null)
                {
                    isEmissiveEqual = ((obj.mEmissiveColor.R == mEmissiveColor.R) &&
                            (obj.mEmissiveColor.G == mEmissiveColor.G) &&
                            (obj.mEmissiveColor.B == mEmissiveColor.B) &&
                            (obj.mEmissiveColor.A == mEmissiveColor.A));
                }
                // TexturePath is compared by string value, so two materials built by either
                // constructor without a path match on this test.
                if (isAmbientEqual && isDiffuseEqual && isEmissiveEqual && (obj.TexturePath == TexturePath))    
                    return true;    
            } 
            // A null argument, or any mismatch above, ends here.
            return false; 
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Every material hashes to 0, so hash-based collections keep working with Equals, but
            // all materials fall into one bucket and lookups degrade to checking each entry.
            return 0;
        }
        #endregion
    }
}
