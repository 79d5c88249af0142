/*
 * Stand-in for the Unity engine's built-in components: physics (no solver: nothing moves unless
 * code or the host moves it; colliders are boxes of their transform's position and localScale),
 * rendering, sound, animation and particles. Nothing is drawn or played; each keeps the state that
 * the scripts set and read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public bool isKinematic { get; set; }
    }

    public class Collider : Component { }

    public class Collision
    {
        public Collision(Collider collider) { this.collider = collider; }
        public Collider collider { get; }
    }

    public struct WheelHit
    {
        public Collider collider;
    }

    public class WheelCollider : Collider
    {
        public float steerAngle { get; set; }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }

        /// <summary>What the wheel stands on, as the host says; null when it is in the air.</summary>
        public Collider ground;

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit { collider = ground ? ground : null };
            return hit.collider != null;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>Every active collider whose box the ray enters within maxDistance, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            float length = direction.magnitude;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                Vector3 p = c.transform.position, s = c.transform.localScale;
                float[] o = { origin.x, origin.y, origin.z }, d = { direction.x / length, direction.y / length, direction.z / length };
                float[] min = { p.x - s.x / 2, p.y - s.y / 2, p.z - s.z / 2 }, max = { p.x + s.x / 2, p.y + s.y / 2, p.z + s.z / 2 };
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (o[i] < min[i] || o[i] > max[i]) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter >= 0 && enter <= exit && enter <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = enter });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }

    public class Material
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        public Material material { get; set; } = new Material();
    }

    public class Camera : Behaviour { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public class Animation : Behaviour
    {
        string playing;

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public bool IsPlaying(string name) { return playing == name; }
    }

    public class ParticleSystem : Component
    {
        public Color startColor { get; set; }
    }

    public class Texture : Object { }

    /// <summary>A blank texture: nothing is decoded or drawn.</summary>
    public class Texture2D : Texture { }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
