// Stand-in for Unity's physics types (colliders, rigidbodies, raycasts, layer masks) and grids / tilemaps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers, then the game's own by the number its code gives them (the map is layer 10)
        private static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "GameMap" };

        public int value { get; set; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(s_Names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
        public Mesh sharedMesh { get; set; }
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>
        /// Moves the transform at once, unlike Unity, which moves the body during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;

        /// <summary>
        /// Sets the position at once, keeping z, unlike Unity, which moves the body during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector2 position) { transform.position = new Vector3(position.x, position.y, transform.position.z); }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public float distance { get; internal set; }
    }

    public class Physics
    {
        // Rays along the camera's +z meet box and sphere colliders (meshes by their bounds) on the masked layers.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in GameObject.AllObjects.ToArray())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Collider collider in go.GetComponents<Collider>())
                {
                    if (collider.enabled && Hit(collider, origin, direction, maxDistance, out float distance))
                    {
                        hits.Add(new RaycastHit { collider = collider, distance = distance });
                    }
                }
            }
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        internal static Bounds WorldBounds(Collider collider)
        {
            Transform t = collider.transform;
            Vector3 scale = t.lossyScale;
            Vector3 abs = new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
            switch (collider)
            {
                case BoxCollider box:
                    // The box stays axis-aligned whatever the rotation, so a rotated collider is
                    // hit as if unrotated, unlike Unity's oriented box test.
                    return new Bounds(t.TransformPoint(box.center), Vector3.Scale(abs, box.size));
                case SphereCollider sphere:
                    float r = sphere.radius * Mathf.Max(abs.x, Mathf.Max(abs.y, abs.z));
                    return new Bounds(t.TransformPoint(sphere.center), new Vector3(r, r, r) * 2f);
                case MeshCollider mesh when mesh.sharedMesh != null:
                    return new Bounds(t.TransformPoint(mesh.sharedMesh.bounds.center), Vector3.Scale(abs, mesh.sharedMesh.bounds.size));
                default:
                    return new Bounds(t.position, Vector3.zero);
            }
        }

        private static bool Hit(Collider collider, Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            Bounds bounds = WorldBounds(collider);
            if (collider is SphereCollider)
            {
                Vector3 toCenter = bounds.center - origin;
                // This distance is to the ray point nearest the sphere's centre, not to where the
                // ray enters the sphere, as Unity reports.
                distance = Vector3.Dot(toCenter, direction.normalized);
                Vector3 closest = origin + direction.normalized * distance;
                return distance >= 0f && distance <= maxDistance && Vector3.Distance(closest, bounds.center) <= bounds.extents.x;
            }
            // slab test against the box
            float near = 0f;
            float far = maxDistance;
            Vector3 d = direction.normalized;
            float[] o = { origin.x, origin.y, origin.z };
            float[] dir = { d.x, d.y, d.z };
            float[] min = { bounds.min.x, bounds.min.y, bounds.min.z };
            float[] max = { bounds.max.x, bounds.max.y, bounds.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(dir[i]) < 1e-6f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - o[i]) / dir[i];
                float t2 = (max[i] - o[i]) / dir[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            // An origin inside the box gives a hit at distance 0, unlike Unity, which does not
            // detect a collider that contains the ray's origin.
            distance = near;
            return near <= far;
        }
    }

    // An isometric grid: a cell is cellSize wide and high, x running right-up and y left-up.
    public class GridLayout : Behaviour
    {
        public Vector3 cellSize { get; set; } = new Vector3(1f, 0.5f, 1f);

        public Vector3 CellToWorld(Vector3Int cellPosition)
        {
            Vector3 local = new Vector3((cellPosition.x - cellPosition.y) * cellSize.x / 2f,
                (cellPosition.x + cellPosition.y) * cellSize.y / 2f, 0f);
            return transform.TransformPoint(local);
        }

        public Vector3Int WorldToCell(Vector3 worldPosition)
        {
            Vector3 local = transform.InverseTransformPoint(worldPosition);
            float u = local.x / cellSize.x;
            float v = local.y / cellSize.y;
            return new Vector3Int(Mathf.FloorToInt(v + u), Mathf.FloorToInt(v - u), 0);
        }
    }

    // The 2d-extras rule tile, as the game's customised copy: it carries the map node kind its tiles stand for
    // (a game enum, which this assembly cannot name, hence dynamic).
    public class RuleTile : Tilemaps.TileBase
    {
        public dynamic TileType;
    }
}

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject
    {
    }

    public sealed class Tilemap : GridLayout
    {
        private readonly Dictionary<Vector3Int, TileBase> m_Tiles = new Dictionary<Vector3Int, TileBase>();

        public void ClearAllTiles() { m_Tiles.Clear(); }
        public bool HasTile(Vector3Int position) { return m_Tiles.ContainsKey(position); }
        public TileBase GetTile(Vector3Int position) { return m_Tiles.TryGetValue(position, out TileBase tile) ? tile : null; }

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                m_Tiles.Remove(position);
            }
            else
            {
                m_Tiles[position] = tile;
            }
        }

        public void SetTiles(Vector3Int[] positionArray, TileBase[] tileArray)
        {
            for (int i = 0; i < positionArray.Length; i++)
            {
                SetTile(positionArray[i], tileArray[i]);
            }
        }
    }
}
