using OpenTK;

namespace Xeno.Physics
{
    /// <summary>
    /// What a raycast brought back.
    /// </summary>
    public class CastHit
    {
        public bool Hit { get; set; }
        public Vector3 Point { get; set; }
        public Vector3 Normal { get; set; }
    }

    /// <summary>
    /// Made on first use, which starts the native side.
    /// </summary>
    public class XenoPhysicsManager
    {
        private static XenoPhysicsManager instance;
        public static XenoPhysicsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    XP.InitXP();
                    instance = new XenoPhysicsManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// The first seven arguments carry the ray in; the rest bring the hit back.
        /// </summary>
        public CastHit Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            float ox = origin.X, oy = origin.Y, oz = origin.Z;
            float dx = direction.X, dy = direction.Y, dz = direction.Z;
            float dis = distance;
            float hx, hy, hz, nx, ny, nz;
            bool hit;
            XP.RayCast(out ox, out oy, out oz, out dx, out dy, out dz, out dis, out hx, out hy, out hz, out nx, out ny, out nz, out hit);

            CastHit ret = new CastHit();
            ret.Hit = hit;
            ret.Point = new Vector3(hx, hy, hz);
            ret.Normal = new Vector3(nx, ny, nz);
            return ret;
        }
    }
}
