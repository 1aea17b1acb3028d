// Stand-in for the Unity engine (UnityEngine): assets and plain components. There is no renderer,
// audio device or animation system: materials keep their colour, sounds print the clip they play,
// an animator keeps its parameters and sends its clip's end event, the screen is blank.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public void CopyPropertiesFromMaterial(Material mat) => color = mat.color;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute;

        public void PlayOneShot(AudioClip audioClip)
        {
            if (!mute)
            {
                Console.WriteLine("[Audio] plays " + audioClip?.name);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public struct TrailModule
        {
            public bool enabled { get; set; }
        }

        /// <summary>
        /// Returns a fresh copy each time, so setting enabled on it changes nothing. Unity's module
        /// writes through to the particle system.
        /// </summary>
        public TrailModule trails => new TrailModule();
        public void Emit(int count) { }
        public void Play() { }
        public void Stop() { }
        public void Clear() { }
    }

    /// <summary>Keeps its parameters; the host may give it a clip whose end sends a message to the object's scripts.</summary>
    public class Animator : MonoBehaviour
    {
        public string clipEndEvent;
        public float clipLength;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0f;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;

        void OnEnable()
        {
            if (!string.IsNullOrEmpty(clipEndEvent))
            {
                StartCoroutine(PlayClip());
            }
        }

        IEnumerator PlayClip()
        {
            yield return new WaitForSeconds(clipLength);
            foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Send(script, clipEndEvent);
            }
        }
    }

    /// <summary>A sphere at center in its transform's space; overlapping active colliders get OnTriggerEnter.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal Vector3 WorldCenter => transform.TransformPoint(center);

        internal float WorldRadius
        {
            get
            {
                var scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 360 by 640 whatever the display, unlike Unity, which reports the real window
        /// size.
        /// </summary>
        public static int width => 360;
        public static int height => 640;
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture2D : Object
    {
        readonly int width, height;
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            // format and mipChain are ignored: the buffer always holds 3 bytes per pixel, whatever
            // format is asked for.
            pixels = new byte[width * height * 3];
        }

        /// <summary>Nothing is rendered: the screen read is black.</summary>
        public void ReadPixels(Rect source, int destX, int destY) => Array.Clear(pixels);

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (var row = height - 1; row >= 0; row--)
            {
                raw.WriteByte(0);
                raw.Write(pixels, row * width * 3, width * 3);
            }
            var packed = new MemoryStream();
            using (var zlib = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(zlib);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void BigEndian(byte[] buffer, int at, uint value)
        {
            for (var i = 0; i < 4; i++)
            {
                buffer[at + i] = (byte)(value >> (24 - 8 * i));
            }
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            var tail = new byte[4];
            BigEndian(tail, 0, ~crc);
            png.Write(head, 0, 4);
            png.Write(body);
            png.Write(tail);
        }
    }
}
