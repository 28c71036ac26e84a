/*
 * Degree-based wrappers over System.Math that multiply by pi / 180 before calling it and return
 * floats; for example, Sin(90) gives 1.
 */
using System;

namespace Xeno.Maths
{
    /// <summary>
    /// Angles are in degrees.
    /// </summary>
    public class XenoMath
    {
        public static float Deg2Rad(float deg)
        {
            return deg * (float)Math.PI / 180.0f;
        }

        public static float Cos(float deg)
        {
            return (float)Math.Cos(Deg2Rad(deg));
        }

        public static float Sin(float deg)
        {
            return (float)Math.Sin(Deg2Rad(deg));
        }
    }
}
