// Stand-in for the mathematics package's float3 and quaternion (angles in radians).
#pragma warning disable CS8981
using System;
using UnityEngine;

namespace Unity.Mathematics
{
    public struct float3
    {
        public float x, y, z;

        public float3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static implicit operator float3(Vector3 v) => new float3(v.x, v.y, v.z);
        public static implicit operator Vector3(float3 v) => new Vector3(v.x, v.y, v.z);
    }

    public struct quaternion
    {
        Quaternion q;

        // Rotates about z, then x, then y.
        public static quaternion Euler(float3 xyz)
        {
            float sx = MathF.Sin(xyz.x / 2), cx = MathF.Cos(xyz.x / 2);
            float sy = MathF.Sin(xyz.y / 2), cy = MathF.Cos(xyz.y / 2);
            float sz = MathF.Sin(xyz.z / 2), cz = MathF.Cos(xyz.z / 2);
            return new quaternion { q = new Quaternion(
                cy * sx * cz + sy * cx * sz,
                sy * cx * cz - cy * sx * sz,
                cy * cx * sz - sy * sx * cz,
                cy * cx * cz + sy * sx * sz) };
        }

        public static implicit operator Quaternion(quaternion q) => q.q;
        public static implicit operator quaternion(Quaternion q) => new quaternion { q = q };
    }
}
