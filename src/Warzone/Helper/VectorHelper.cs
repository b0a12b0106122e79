using UnityEngine;

namespace Warzone.Helper
{
    public class VectorHelper
    {
        public static float SignedAngleBetween(Vector3 from, Vector3 to)
        {
            var angle = Vector3.Angle(from, to);

            var cross = Vector3.Cross(from, to).normalized;

            // Example: from (1,0,0) to (0,1,0) the angle is 90 and cross z is 1, giving -90;
            // opposite vectors have a zero cross and give +180.
            var inverseDirection = angle != 0 && cross.z == 0 ? 1 : -cross.z;

            return angle * inverseDirection;
        }

        public static Vector3 ProjectOnto(Vector3 toProject, Vector3 projectedOnto)
        {
            // The length is |a|·cos θ, negative past 90 degrees, so the result can point against
            // projectedOnto.
            var projectionLenght = toProject.magnitude * Mathf.Cos(Vector3.Angle(toProject, projectedOnto) * Mathf.Deg2Rad);

            return projectionLenght * projectedOnto.normalized;
        }
    }
}
