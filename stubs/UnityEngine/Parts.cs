// Stand-in for the Unity engine: camera, light, sound, art and mesh parts. No renderer and no sound
// device: clips and sprites are named placeholders, and a played sound is a printed line.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        /// <summary>The camera drawing now, set while OnWillRenderObject runs.</summary>
        public static Camera current { get; internal set; }
        public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.isMain);

        public bool isMain;
        public float fieldOfView = 60;
        public float farClipPlane = 1000;
        public int pixelWidth = 800;
        public int pixelHeight = 600;

        public Ray ScreenPointToRay(Vector3 position) =>
            ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, 0));

        /// <summary>From the camera through a point of its perspective view, (0, 0) bottom left to (1, 1) top right.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360);
            var direction = new Vector3((2 * position.x - 1) * tan * pixelWidth / pixelHeight, (2 * position.y - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public class Light : Component
    {
        public float intensity = 1;
        public float spotAngle = 30;
    }

    public class ParticleSystem : Component
    {
    }

    public class MeshRenderer : Component
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector2[] uv;
        public int[] triangles;

        public void MarkDynamic()
        {
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public static class AudioSource
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) =>
            Console.WriteLine("sound: " + (clip ? clip.name : "none"));
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Interpolates linearly between its keys, and holds the end values outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    var a = keys[i - 1];
                    var b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }
}
