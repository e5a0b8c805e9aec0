// Stand-in for Unity (UnityEngine): camera, 2D colliders and Physics2D, rendering, audio, animation and WWW — they keep their values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => World.Objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;
        /// <summary>
        /// This stub treats every camera as orthographic and unrotated; Unity's ScreenToWorldPoint
        /// and WorldToScreenPoint also honour perspective projection and the camera's rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    #region Physics 2D

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 Center => transform.TransformPoint(offset);
        public abstract Bounds bounds { get; }
        /// <summary>
        /// Box and polygon colliders are tested against their axis-aligned bounds here, so rotation
        /// is ignored and a polygon counts as its bounding box; Unity tests the real shape.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 p) => bounds.Contains(new Vector3(p.x, p.y, bounds.center.z));
        internal virtual bool OverlapsCircle(Vector2 c, float r)
        {
            Bounds b = bounds;
            float dx = Math.Max(b.min.x - c.x, Math.Max(0, c.x - b.max.x)), dy = Math.Max(b.min.y - c.y, Math.Max(0, c.y - b.max.y));
            return dx * dx + dy * dy <= r * r;
        }
        internal virtual float? RayDistance(Vector2 o, Vector2 d)
        {
            Bounds b = bounds;
            float t0 = 0f, t1 = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float oi = o[i], di = d[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return null; continue; }
                float a = (lo - oi) / di, c = (hi - oi) / di;
                t0 = Math.Max(t0, Math.Min(a, c)); t1 = Math.Min(t1, Math.Max(a, c));
            }
            return t0 <= t1 ? t0 : (float?)null;
        }
        internal bool Overlaps(Collider2D o) => o is CircleCollider2D c ? OverlapsCircle(c.Center, c.WorldRadius) : this is CircleCollider2D ? o.Overlaps(this) : bounds.Intersects2D(o.bounds);
    }

    static class BoundsExt
    {
        internal static bool Intersects2D(this Bounds a, Bounds b) => a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        public override Bounds bounds { get { float r = WorldRadius; return new Bounds(Center, new Vector3(2 * r, 2 * r, 0)); } }
        public override bool OverlapPoint(Vector2 p) => (p - Center).sqrMagnitude <= WorldRadius * WorldRadius;
        internal override bool OverlapsCircle(Vector2 c, float r) => (c - Center).magnitude <= r + WorldRadius;
        internal override float? RayDistance(Vector2 o, Vector2 d)
        {
            Vector2 m = o - Center;
            float b = Vector2.Dot(m, d), c = m.sqrMagnitude - WorldRadius * WorldRadius;
            if (c <= 0f) return 0f;
            float disc = b * b - c;
            return b > 0f || disc < 0f ? (float?)null : -b - (float)Math.Sqrt(disc);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(Center, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0)); } }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        public override Bounds bounds
        {
            get
            {
                var w = points.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToList();
                if (w.Count == 0) return new Bounds(Center, Vector3.zero);
                float x0 = w.Min(p => p.x), x1 = w.Max(p => p.x), y0 = w.Min(p => p.y), y1 = w.Max(p => p.y);
                return new Bounds(new Vector3((x0 + x1) / 2, (y0 + y1) / 2), new Vector3(x1 - x0, y1 - y0));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Active() => World.Objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => Active().Where(c => c.OverlapsCircle(point, radius)).ToArray();

        // Hits along the ray, nearest first; a zero direction tests the origin point only.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Active())
            {
                float? d = dir == Vector2.zero ? (c.OverlapPoint(origin) ? 0f : (float?)null) : c.RayDistance(origin, dir);
                if (d != null && d.Value <= distance) hits.Add(new RaycastHit2D { collider = c, point = origin + dir * d.Value, distance = d.Value });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }

    #endregion

    #region Rendering

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public sealed class Texture2D : Texture
    {
        internal byte[] Bytes;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>
        /// This stub only keeps the bytes and reads the width and height from a PNG or JPEG header;
        /// Unity decodes the pixels into the texture.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            Bytes = data;
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte)'P')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            // JPEG: walk the segments to a start-of-frame marker.
            for (int i = 2; i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) { i++; continue; }
                byte m = data[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    height = data[i + 5] << 8 | data[i + 6];
                    width = data[i + 7] << 8 | data[i + 8];
                    return true;
                }
                i += 2 + (data[i + 2] << 8 | data[i + 3]);
            }
            return false;
        }
        // Nothing is drawn here, so a texture that holds no image bytes encodes as a blank (black) PNG of its size.
        public byte[] EncodeToPNG() => Bytes ?? BlankPng(width, height);

        private static byte[] BlankPng(int width, int height)
        {
            var rows = new MemoryStream();
            using (var zlib = new System.IO.Compression.ZLibStream(rows, System.IO.Compression.CompressionLevel.Optimal, true))
                for (int y = 0; y < height; y++) zlib.Write(new byte[1 + 3 * width]);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            byte[] header = new byte[13];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, width);
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8; header[9] = 2; // 8-bit RGB
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", rows.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? crc >> 1 ^ 0xEDB88320u : crc >> 1;
            }
            byte[] number = new byte[4];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(typed);
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }
        /// <summary>
        /// ReadPixels and Apply do nothing here; Unity's copy pixels from the active render target
        /// and upload the texture's changes to the GPU.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        /// <summary>
        /// Find returns a new shader for any name in this stub, whereas Unity gives null when no
        /// shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => _ids.TryGetValue(name, out int id) ? id : _ids[name] = _ids.Count + 1;
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        public Material(Shader shader) { }
        public Material(Material source) { foreach (var p in source._values) _values[p.Key] = p.Value; }
        public void SetFloat(int id, float value) => _values[id] = value;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public float GetFloat(int id) => _values.TryGetValue(id, out var v) && v is float f ? f : 0f;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public void SetColor(int id, Color value) => _values[id] = value;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        Material _shared;
        [NonSerialized] Material _instance;
        public Material material
        {
            get { if (_instance == null && _shared != null) _instance = _shared = new Material(_shared); return _shared; }
            set { _shared = _instance = value; }
        }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        /// <summary>
        /// These bounds are centred on the transform position whatever the sprite's pivot, and
        /// rotation is ignored; Unity's follow the pivot and the rotated sprite.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(sprite.rect.width / sprite.pixelsPerUnit * Math.Abs(s.x), sprite.rect.height / sprite.pixelsPerUnit * Math.Abs(s.y), 0));
            }
        }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    #endregion

    #region Audio and animation

    public sealed class AudioClip : Object
    {
        int _samples, _frequency;
        public float length => _frequency == 0 ? 0f : (float)_samples / _frequency;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, _samples = lengthSamples, _frequency = frequency };
    }

    // Playing while its clip would still sound (clip length at pitch, real time) or when looping.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend;
        public bool loop, mute, ignoreListenerPause, playOnAwake = true;
        [NonSerialized] bool _playing;
        [NonSerialized] float _start;
        public bool isPlaying => _playing && clip != null && (loop || (Time.unscaledTime - _start) * Math.Abs(pitch) < clip.length);
        public void Play() { _playing = clip != null; _start = Time.unscaledTime; }
        public void Stop() => _playing = false;
        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => _playing = false;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<int, object> _params = new Dictionary<int, object>();
        public float speed = 1f;
        public string CurrentState { get; private set; }
        public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name ?? "") h = h * 31 + c; return h; } }
        public void SetFloat(string name, float v) => _params[StringToHash(name)] = v;
        public void SetFloat(int id, float v) => _params[id] = v;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => _params.TryGetValue(id, out var v) && v is float f ? f : 0f;
        public void SetBool(string name, bool v) => _params[StringToHash(name)] = v;
        public void SetBool(int id, bool v) => _params[id] = v;
        public void SetInteger(string name, int v) => _params[StringToHash(name)] = v;
        public void Play(string stateName) => CurrentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime = 0f) => CurrentState = stateName;
        /// <summary>
        /// Play with a hash does nothing in this stub, so CurrentState keeps the last name played;
        /// Unity plays the state with that hash.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    #endregion

    // Reads a local file path or file:// URL at once; done when yielded.
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        public byte[] bytes { get; }
        public string error { get; }
        public override bool keepWaiting => false;

        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { error = e.Message; bytes = new byte[0]; }
        }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);
        public void Dispose() { }
    }
}
