using System;

namespace WorkSystem
{
    /// <summary>
    /// A 2-D vector (dx, dy) for the stitch drawing maths: rotation by degrees, normalizing and a
    /// settable length.
    /// </summary>
    public class Vector
    {
        public float X;
        public float Y;

        public Vector(float dx, float dy)
        {
            X = dx;
            Y = dy;
        }

        /// <summary>Length of the vector; setting it scales the vector to that length, keeping its direction.</summary>
        public float Length
        {
            get
            {
                return (float)Math.Sqrt(X * X + Y * Y);
            }
            set
            {
                float len = Length;
                if (len > 0)
                {
                    X = X * value / len;
                    Y = Y * value / len;
                }
            }
        }

        /// <summary>Returns this vector turned by the given angle in degrees.</summary>
        public Vector Rotate(double degree)
        {
            double rad = degree * Math.PI / 180.0;
            double cos = Math.Cos(rad);
            double sin = Math.Sin(rad);
            return new Vector((float)(X * cos - Y * sin), (float)(X * sin + Y * cos));
        }

        /// <summary>Scales the vector to length 1; a zero vector is left as it is.</summary>
        public void Normalize()
        {
            Length = 1;
        }
    }
}
