// Stand-in for the Unity engine: Matrix4x4 (row, column indexing; column vectors) with real arithmetic.
using System;

namespace UnityEngine
{
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        [System.Runtime.CompilerServices.InlineArray(16)]
        struct Cells { float e; }
        Cells M;

        public float this[int row, int column] { get => M[row * 4 + column]; set => M[row * 4 + column] = value; }
        public float this[int index] { get => M[(index % 4) * 4 + index / 4]; set => M[(index % 4) * 4 + index / 4] = value; }

        public static Matrix4x4 zero => new Matrix4x4();
        public static Matrix4x4 identity { get { var r = new Matrix4x4(); for (int i = 0; i < 4; i++) r[i, i] = 1; return r; } }

        public Vector4 GetRow(int i) => new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]);
        public Vector4 GetColumn(int i) => new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]);
        public void SetRow(int i, Vector4 v) { for (int c = 0; c < 4; c++) this[i, c] = v[c]; }
        public void SetColumn(int i, Vector4 v) { for (int r = 0; r < 4; r++) this[r, i] = v[r]; }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    float s = 0;
                    for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j];
                    r[i, j] = s;
                }
            return r;
        }

        public static Vector4 operator *(Matrix4x4 a, Vector4 v)
        {
            var r = new Vector4();
            for (int i = 0; i < 4; i++) r[i] = a[i, 0] * v.x + a[i, 1] * v.y + a[i, 2] * v.z + a[i, 3] * v.w;
            return r;
        }

        public Vector3 MultiplyPoint3x4(Vector3 p) => (Vector3)(this * new Vector4(p.x, p.y, p.z, 1));

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            var r = identity;
            r[0, 0] = 1 - 2 * (q.y * q.y + q.z * q.z); r[0, 1] = 2 * (q.x * q.y - q.w * q.z); r[0, 2] = 2 * (q.x * q.z + q.w * q.y);
            r[1, 0] = 2 * (q.x * q.y + q.w * q.z); r[1, 1] = 1 - 2 * (q.x * q.x + q.z * q.z); r[1, 2] = 2 * (q.y * q.z - q.w * q.x);
            r[2, 0] = 2 * (q.x * q.z - q.w * q.y); r[2, 1] = 2 * (q.y * q.z + q.w * q.x); r[2, 2] = 1 - 2 * (q.x * q.x + q.y * q.y);
            for (int i = 0; i < 3; i++) { r[i, 0] *= s.x; r[i, 1] *= s.y; r[i, 2] *= s.z; }
            r[0, 3] = pos.x; r[1, 3] = pos.y; r[2, 3] = pos.z;
            return r;
        }

        public Quaternion rotation
        {
            get
            {
                Vector3 c0 = ((Vector3)GetColumn(0)).normalized, c1 = ((Vector3)GetColumn(1)).normalized, c2 = ((Vector3)GetColumn(2)).normalized;
                float t = c0.x + c1.y + c2.z;
                if (t > 0)
                {
                    float s = (float)Math.Sqrt(t + 1) * 2;
                    return new Quaternion((c1.z - c2.y) / s, (c2.x - c0.z) / s, (c0.y - c1.x) / s, s / 4);
                }
                if (c0.x > c1.y && c0.x > c2.z)
                {
                    float s = (float)Math.Sqrt(1 + c0.x - c1.y - c2.z) * 2;
                    return new Quaternion(s / 4, (c1.x + c0.y) / s, (c2.x + c0.z) / s, (c1.z - c2.y) / s);
                }
                if (c1.y > c2.z)
                {
                    float s = (float)Math.Sqrt(1 + c1.y - c0.x - c2.z) * 2;
                    return new Quaternion((c1.x + c0.y) / s, s / 4, (c2.y + c1.z) / s, (c2.x - c0.z) / s);
                }
                float u = (float)Math.Sqrt(1 + c2.z - c0.x - c1.y) * 2;
                return new Quaternion((c2.x + c0.z) / u, (c2.y + c1.z) / u, u / 4, (c0.y - c1.x) / u);
            }
        }

        public bool Equals(Matrix4x4 o) { for (int i = 0; i < 16; i++) if (this[i] != o[i]) return false; return true; }
        public override bool Equals(object o) => o is Matrix4x4 x && Equals(x);
        public override int GetHashCode() { int h = 0; for (int i = 0; i < 16; i++) h = h * 31 + this[i].GetHashCode(); return h; }
        /// <summary>
        /// Compares all 16 cells exactly, whereas Unity's Matrix4x4 == compares each column with
        /// Vector4 ==, which treats tiny differences as equal.
        /// </summary>
        public static bool operator ==(Matrix4x4 a, Matrix4x4 b) => a.Equals(b);
        public static bool operator !=(Matrix4x4 a, Matrix4x4 b) => !a.Equals(b);
        public override string ToString() { var s = ""; for (int i = 0; i < 4; i++) s += $"{this[i, 0]:F5}\t{this[i, 1]:F5}\t{this[i, 2]:F5}\t{this[i, 3]:F5}\n"; return s; }
    }
}
