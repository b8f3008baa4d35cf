// Stand-in for Unity, written from the calls that src/ makes: camera, physics raycast on the globe,
// animator, audio, sprites and renderers. Nothing is drawn or played; they hold what was set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Orthographic, looking along +Z; the host sets its size and pixels.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 640;
        public int pixelHeight = 480;

        /// <summary>
        /// The first live camera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject obj in PlayerLoop.objects)
                {
                    Camera camera = obj.GetComponent<Camera>();
                    if (camera != null && camera.enabled && obj.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private float unitsPerPixel
        {
            get { return orthographicSize * 2 / pixelHeight; }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 offset = new Vector3(pos.x - pixelWidth / 2f, pos.y - pixelHeight / 2f, 0) * unitsPerPixel;
            return new Ray(transform.position + offset, new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return new Vector3(offset.x / unitsPerPixel + pixelWidth / 2f, offset.y / unitsPerPixel + pixelHeight / 2f, offset.z);
        }
    }

    /// <summary>
    /// Taken as Unity's built-in sphere mesh: radius 0.5 times the object's x scale.
    /// </summary>
    public class MeshCollider : Component
    {
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest hit on an active MeshCollider; the texture coordinate comes from the hit
        /// direction in the sphere's own frame, longitude to u and latitude to v, u = 0.5 facing -Z.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.PositiveInfinity;
            foreach (GameObject obj in PlayerLoop.objects)
            {
                if (obj.GetComponent<MeshCollider>() == null || !obj.activeInHierarchy)
                {
                    continue;
                }
                Transform sphere = obj.transform;
                float radius = 0.5f * sphere.localScale.x;
                Vector3 toOrigin = ray.origin - sphere.position;
                float along = Vector3.Dot(toOrigin, ray.direction);
                float discriminant = along * along - toOrigin.sqrMagnitude + radius * radius;
                if (discriminant < 0)
                {
                    continue;
                }
                float distance = -along - (float)Math.Sqrt(discriminant);
                if (distance < 0)
                {
                    distance = -along + (float)Math.Sqrt(discriminant);
                }
                if (distance < 0 || distance >= nearest)
                {
                    continue;
                }
                nearest = distance;
                hitInfo.point = ray.origin + ray.direction * distance;
                Vector3 local = Quaternion.Inverse(sphere.rotation) * (hitInfo.point - sphere.position) / radius;
                hitInfo.textureCoord = new Vector2(
                    0.5f + (float)(Math.Atan2(local.x, -local.z) / (2 * Math.PI)),
                    0.5f + (float)(Math.Asin(Mathf.Clamp(local.y, -1, 1)) / Math.PI));
            }
            return nearest < float.PositiveInfinity;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        /// <summary>
        /// A trigger is held as a set flag: no animation here consumes it.
        /// </summary>
        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out bool value) && value;
        }
    }

    /// <summary>
    /// A blank placeholder of one unit square.
    /// </summary>
    public class Sprite : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Vector2 size;
    }

    public class Canvas : Behaviour
    {
    }
}
