/*
 * Rotates a transform about Z so that its chosen forward axis points at a target in the XY plane.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void LookAt2D(this Transform self, Transform target, Vector2 forward)
    {
        LookAt2D(self, target.position, forward);
    }

    public static void LookAt2D(this Transform self, Vector3 target, Vector2 forward)
    {
        var diff = GetForwardDiffPoint(forward);

        var d = target - self.position;
        var angle = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;

        self.rotation = Quaternion.AngleAxis(angle - diff, Vector3.forward);
    }

    /// <summary>
    /// Atan2 measures angles from the x axis, so an up-facing forward needs a 90 degree offset.
    /// Right, and any other vector, use 0. Example: a target straight above with up forward gives a
    /// rotation of 0.
    /// </summary>
    private static float GetForwardDiffPoint(Vector2 forward)
    {
        if (Vector2.up.Equals(forward)) { return 90f; }
        if (Vector2.right.Equals(forward)) { return 0f; }

        return 0f;
    }
}
