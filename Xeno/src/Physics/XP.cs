/*
 * Declares static P/Invoke entry points into the native XenoPhysX.dll, so managed code can start
 * it, build shapes and actors, advance it by a time value and read back poses and ray cast
 * results. Native objects come back as IntPtr handles that callers pass back in, and vectors and
 * matrices cross the boundary as separate floats rather than structs.
 */
using System;
using System.Runtime.InteropServices;

namespace Xeno.Physics
{
    public class XP
    {
        [DllImport("XenoPhysX.dll")]
        public static extern bool InitXP();

        [DllImport("XenoPhysX.dll")]
        public static extern IntPtr RayCast(out float ox, out float oy, out float oz, out float dx, out float dy, out float dz, out float dis, out float hx, out float hy, out float hz, out float nx, out float ny, out float nz, out bool hitBool);

        [DllImport("XenoPhysX.dll")]
        public static extern IntPtr ShapeCube(float x, float y, float z, float ox, float oy, float oz, bool isStatic);

        [DllImport("XenoPhysX.dll")]
        public static extern IntPtr ActorWithCollider(IntPtr col, bool isStatic, float px, float py, float pz, float m11, float m12, float m13, float m21, float m22, float m23, float m31, float m32, float m33);

        [DllImport("XenoPhysX.dll")]
        public static extern void SDKUpdate(float time);

        /// <summary>
        /// The native call writes every out float, so callers need not initialize their locals
        /// first.
        /// </summary>
        [DllImport("XenoPhysX.dll")]
        public static extern void ActorGetPose(IntPtr actor, out float px, out float py, out float pz, out float m11, out float m12, out float m13, out float m21, out float m22, out float m23, out float m31, out float m32, out float m33);

        [DllImport("XenoPhysX.dll")]
        public static extern IntPtr ShapeMesh(IntPtr vertices, IntPtr indices, int vertexCount, int indexCount);
        [DllImport("XenoPhysX.dll")]
        public static extern IntPtr GetActor(IntPtr col);

    }
}
