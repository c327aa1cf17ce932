// Stand-in for the engine's components and assets: they hold their values and log what would be heard; nothing is rendered or simulated.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type Type;

        public RequireComponent(Type type)
        {
            Type = type;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 a = Vector3.Scale(transform.lossyScale, size);
            Vector3 b = Vector3.Scale(other.transform.lossyScale, other.size);
            var delta = transform.position + Vector3.Scale(transform.lossyScale, offset)
                        - other.transform.position - Vector3.Scale(other.transform.lossyScale, other.offset);
            return Math.Abs(delta.x) * 2 < Math.Abs(a.x) + Math.Abs(b.x) && Math.Abs(delta.y) * 2 < Math.Abs(a.y) + Math.Abs(b.y);
        }
    }

    public enum RigidbodyInterpolation2D
    {
        None,
        Interpolate
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public RigidbodyInterpolation2D interpolation;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
    }

    public class Rigidbody : Component
    {
    }

    public class SpringJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts = new ContactPoint2D[0];
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string State;
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            State = stateName;
        }

        public void SetFloat(string parameter, float value)
        {
            _parameters[parameter] = value;
        }

        public void SetBool(string parameter, bool value)
        {
            _parameters[parameter] = value;
        }

        public bool GetBool(string parameter)
        {
            object value;
            return _parameters.TryGetValue(parameter, out value) && (bool)value;
        }

        public void SetTrigger(string parameter)
        {
            _parameters[parameter] = true;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;

        public void Play()
        {
            Debug.Log("sound: " + name + " plays");
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Debug.Log(string.Format(System.Globalization.CultureInfo.InvariantCulture, "sound: {0} plays {1} at volume {2:F2}", name, clip.name, volumeScale));
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            Debug.Log("sound: " + clip.name + " at " + position);
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor;
    }

    public class Material : Object
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class LineRenderer : Renderer
    {
        public float Width;
        public Vector3[] Positions = new Vector3[0];

        public void SetWidth(float start, float end)
        {
            Width = start;
        }

        public void SetVertexCount(int count)
        {
            Array.Resize(ref Positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            Positions[index] = position;
        }
    }

    public class ParticleSystem : Component
    {
        public int Emitted;

        public void Emit(int count)
        {
            Emitted += count;
        }
    }

    public class Sprite : Object
    {
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// Pixels stay blank: nothing is rendered, so a read copies nothing.
    /// </summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            header.Write(BigEndian(width), 0, 4);
            header.Write(BigEndian(height), 0, 4);
            header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                zlib.Write(new byte[(width * 3 + 1) * height], 0, (width * 3 + 1) * height);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte[] BigEndian(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var typed = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            var crc = 0xFFFFFFFFu;
            foreach (var b in typed)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            png.Write(BigEndian(data.Length), 0, 4);
            png.Write(typed, 0, typed.Length);
            png.Write(BigEndian((int)~crc), 0, 4);
        }
    }
}

namespace UnityEngine.Events
{
    public abstract class UnityEvent<T0>
    {
        private Action<T0> _listeners;

        public void AddListener(Action<T0> call)
        {
            _listeners += call;
        }

        public void Invoke(T0 arg0)
        {
            if (_listeners != null)
            {
                _listeners(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }
}
