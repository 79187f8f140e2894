// Stand-in for Unity's Matrix4x4 (UnityEngine.CoreModule): a real 4x4 matrix acting on column vectors.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        private System.Numerics.Matrix4x4 m;

        public float this[int row, int column]
        {
            get => m[row, column];
            set => m[row, column] = value;
        }

        public static Matrix4x4 identity => new Matrix4x4 { m = System.Numerics.Matrix4x4.Identity };

        public Matrix4x4 inverse => System.Numerics.Matrix4x4.Invert(m, out System.Numerics.Matrix4x4 result) ? new Matrix4x4 { m = result } : default;

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 c0 = q * new Vector3(s.x, 0f, 0f), c1 = q * new Vector3(0f, s.y, 0f), c2 = q * new Vector3(0f, 0f, s.z);
            return new Matrix4x4 { m = new System.Numerics.Matrix4x4(c0.x, c1.x, c2.x, pos.x, c0.y, c1.y, c2.y, pos.y, c0.z, c1.z, c2.z, pos.z, 0f, 0f, 0f, 1f) };
        }

        public Vector3 MultiplyPoint3x4(Vector3 p) => MultiplyVector(p) + new Vector3(m.M14, m.M24, m.M34);

        public Vector3 MultiplyPoint(Vector3 p)
        {
            float w = m.M41 * p.x + m.M42 * p.y + m.M43 * p.z + m.M44;
            return MultiplyPoint3x4(p) / w;
        }

        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(m.M11 * v.x + m.M12 * v.y + m.M13 * v.z, m.M21 * v.x + m.M22 * v.y + m.M23 * v.z, m.M31 * v.x + m.M32 * v.y + m.M33 * v.z);
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4 { m = a.m * b.m };
    }
}
