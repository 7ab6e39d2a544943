/*
 * Draws editor gizmos for each bone of a SkinnedMeshRenderer on the same object; without the
 * renderer it draws nothing.
 */
using UnityEngine;

public class BoneRenderer : MonoBehaviour
{

    void OnDrawGizmos()
    {
        var skinned = gameObject.GetComponent<SkinnedMeshRenderer>();
        if (skinned == null)
        {
            return;
        }
        // Draw x, y, z axis for each bone (z axis is blue, pointing toward bone)

        for (var i = 0; i < skinned.bones.Length; ++i)
        {
            var bone = skinned.bones[i];

            var forward = bone.forward;
            var upwards = Vector3.up;
            // The cross products rebuild up so that the three lines are perpendicular; a bone
            // pointing straight up gives red and green lines of zero length.
            var right = Vector3.Cross(upwards, forward);
            upwards = Vector3.Cross(forward, right);

            Gizmos.color = Color.red;
            Gizmos.DrawLine(bone.position, bone.position + right);

            Gizmos.color = Color.green;
            Gizmos.DrawLine(bone.position, bone.position + upwards);

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(bone.position, bone.position + forward);
            Gizmos.DrawSphere(bone.position, 0.1f);
        }
    }
}
