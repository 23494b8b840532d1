/*
 * Debug helpers for the renderer and collider on this object. The selection gizmo outlines the
 * renderer bounds. DecalCast probes four directions around a hit point on the same collider to see
 * whether the surface stays flat, drawing one-second debug lines, and on a right-click places a
 * plain decal on flat surface or a corner decal at the first edge found. Update raycasts the mouse
 * against the collider and logs the hit's second texture coordinate set.
 */
using System;

[Serializable]
[UnityEngine.ExecuteInEditMode]
public class test : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject decal;
    public UnityEngine.GameObject decal2;
    public UnityEngine.GameObject decal3;

    public virtual void OnDrawGizmosSelected()
    {
        UnityEngine.Vector3 center = renderer.bounds.center;
        // Half the bounds diagonal, so the sphere encloses the whole box.
        float radius = renderer.bounds.extents.magnitude;
        UnityEngine.Gizmos.color = UnityEngine.Color.white;
        UnityEngine.Gizmos.DrawWireSphere(center, radius);
        UnityEngine.Gizmos.DrawWireCube(center, renderer.bounds.size);
    }

    public virtual void DecalCast(UnityEngine.RaycastHit _raycast_hit)
    {
        float distance = 10f;
        // When the normal lies within about 25.8 degrees of vertical, world up is nearly parallel
        // to it and the cross product would degenerate, so negative right is used instead.
        UnityEngine.Vector3 up = UnityEngine.Mathf.Abs(UnityEngine.Vector3.Dot(_raycast_hit.normal, UnityEngine.Vector3.up)) <= 0.9f ? UnityEngine.Vector3.up : -UnityEngine.Vector3.right;
        UnityEngine.Vector3 tangent = UnityEngine.Vector3.Cross(up, -_raycast_hit.normal);
        tangent.Normalize();
        UnityEngine.Vector3 bitangent = UnityEngine.Vector3.Cross(-_raycast_hit.normal, tangent);
        bitangent.Normalize();
        // Tangent and bitangent span the surface plane; the four entries probe both ways along
        // each axis of it.
        UnityEngine.Vector3[] directions = new[] { tangent, -tangent, bitangent, -bitangent };
        UnityEngine.Debug.DrawLine(_raycast_hit.point, _raycast_hit.point + _raycast_hit.normal * 10f, UnityEngine.Color.green, 1f);
        int i;
        for (i = 0; i < directions.Length; i++)
        {
            UnityEngine.Debug.DrawLine(_raycast_hit.point, _raycast_hit.point + directions[i] * 10f, UnityEngine.Color.blue, 1f);
            // Casts back down at the surface from 10 units out and 2 above it, up to 5 units,
            // against this collider only.
            UnityEngine.Ray ray = new UnityEngine.Ray(_raycast_hit.point + directions[i] * distance + _raycast_hit.normal * 2f, -_raycast_hit.normal);
            UnityEngine.RaycastHit edge_hit;
            // A hit whose normal stays within about 25.8 degrees of the original counts as the
            // same flat surface, so the loop goes on to the next direction.
            if (_raycast_hit.collider.Raycast(ray, out edge_hit, 5f) && !(UnityEngine.Vector3.Dot(_raycast_hit.normal, edge_hit.normal) <= 0.9f))
            {
                UnityEngine.Debug.DrawLine(edge_hit.point, edge_hit.point + edge_hit.normal * 10f, UnityEngine.Color.white, 1f);
            }
            else
            {
                // Otherwise the surface falls away or turns here: a ray from 10 units out and 5
                // below, aimed back toward the hit, looks for the face forming the edge.
                ray = new UnityEngine.Ray(_raycast_hit.point + (directions[i] * distance - _raycast_hit.normal * distance * 0.5f), -directions[i]);
                if (_raycast_hit.collider.Raycast(ray, out edge_hit, distance))
                {
                    // Averaging the two face normals gives a normal bisecting the edge, and the
                    // decal frame is rebuilt around it.
                    UnityEngine.Vector3 edge_normal = edge_hit.normal + _raycast_hit.normal;
                    edge_normal.Normalize();
                    UnityEngine.Vector3 edge_tangent = UnityEngine.Vector3.Cross(up, -edge_normal);
                    edge_tangent.Normalize();
                    UnityEngine.Vector3 edge_bitangent = UnityEngine.Vector3.Cross(-edge_normal, edge_tangent);
                    edge_bitangent.Normalize();
                    UnityEngine.Vector3[] edge_directions = new[] { edge_tangent, -edge_tangent, edge_bitangent, -edge_bitangent };
                    // Pulls the decal back from the edge along its probe direction by 10 × 0.5 ×
                    // 0.7071, about 3.54 units.
                    UnityEngine.Vector3 decal_pos = edge_hit.point - edge_directions[i] * distance * 0.5f * 0.7071f;
                    UnityEngine.Debug.DrawLine(edge_hit.point, edge_hit.point + edge_hit.normal * 10f, UnityEngine.Color.yellow, 1f);
                    UnityEngine.Debug.DrawLine(decal_pos, decal_pos + edge_normal * 10f, UnityEngine.Color.magenta, 1f);
                    if (UnityEngine.Input.GetMouseButtonDown(1))
                    {
                        // Directions 0 and 1 are the tangent pair and use decal2; 2 and 3 are the
                        // bitangent pair and use decal3.
                        UnityEngine.Object.Instantiate(i <= 1 ? decal2 : decal3, decal_pos, UnityEngine.Quaternion.LookRotation(edge_normal));
                    }
                }
                // Only the first non-flat direction is handled, whether or not the edge ray hit.
                break;
            }
        }
        // i reaches 4 only when all four probes found flat surface, so only then does the plain
        // decal go at the hit point.
        if (i == directions.Length && UnityEngine.Input.GetMouseButtonDown(1))
        {
            UnityEngine.Object.Instantiate(decal, _raycast_hit.point, UnityEngine.Quaternion.LookRotation(_raycast_hit.normal));
        }
    }

    public virtual void Update()
    {
        if (!(UnityEngine.Camera.main != null)) UnityEngine.Debug.Log("KOKOKOKOKO");
        else
        {
            UnityEngine.Ray ray = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
            UnityEngine.RaycastHit hit;
            // Only this object's collider is tested, up to 1000 units.
            if (collider.Raycast(ray, out hit, 1000f))
            {
                UnityEngine.Debug.Log("u: " + hit.textureCoord2.x.ToString() + " v: " + hit.textureCoord2.y.ToString());
            }
        }
    }
}
