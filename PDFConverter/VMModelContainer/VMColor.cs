/*
 * Holds a color as four float channels, red, green, blue and alpha, which can be read and set
 * freely and compared channel by channel.
 */
using System;

namespace VMModelContainer
{
    public class VMColor : IEquatable<VMColor>
    {
        private float red;
        private float green;
        private float blue;
        private float alpha;

        /// <summary>
        /// Starts with red, green and blue at 0 and alpha at 1; the four-argument constructor
        /// instead stores every channel exactly as given.
        /// </summary>
        public VMColor()
        {
            R = 0.0f;
            G = 0.0f;
            B = 0.0f;
            A = 1.0f;
        }

        public VMColor(float r, float g, float b, float a)
        {
            red = r;
            green = g;
            blue = b;
            alpha = a;
        }

        public float R 
        { 
            get 
            { 
                return red; 
            } 
            set 
            { 
                red = value; 
            } 
        }
        public float G 
        { 
            get 
            { 
                return green; 
            } 
            set 
            { 
                green = value; 
            } 
        }
        public float B
        { 
            get 
            { 
                return blue; 
            } 
            set 
            { 
                blue = value; 
            } 
        }
        public float A 
        { 
            get 
            { 
                return alpha; 
            } 
            set 
            { 
                alpha = value; 
            } 
        }

        /// <summary>
        /// Two colors match only when all four channels are exactly equal as floats; no tolerance
        /// is applied.
        /// </summary>
        public bool Equals(VMColor color)
        {
            return color.red == red && color.green == green && color.blue == blue && color.alpha == alpha;
        }

        /// <summary>
        /// Every instance returns the same hash code, so hashed lookups rely wholly on the equality
        /// check.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
    }
}
