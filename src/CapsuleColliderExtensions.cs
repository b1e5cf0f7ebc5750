using System.Linq;
using UnityEngine;

public static class CapsuleColliderExtensions
{
    /// <summary>The colliders overlapping the capsule, the capsule itself left out.</summary>
    public static Collider[] OverlapCapsule(this CapsuleCollider coll, int layerMask)
    {
        Bounds b = coll.bounds;
        float radius = b.extents.x;
        Vector3 offset = Vector3.up * (b.extents.y - radius);
        return Physics.OverlapCapsule(b.center + offset, b.center - offset, radius, layerMask).Where(c => c != coll).ToArray();
    }
}
