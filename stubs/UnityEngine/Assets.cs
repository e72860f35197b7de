// Stand-in for Unity's assets and audio (Resources, TextAsset, Texture2D, Sprite, ImageConversion, AudioClip, AudioSource), for running the game's scripts without Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using StbImageSharp;

namespace UnityEngine
{
    // Assets come from the Resources folder beside the program; missing ones give null or an empty array.
    public static class Resources
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            string stem = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            return Files(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem).Select(Asset<T>).FirstOrDefault(a => a != null);
        }

        // Every file of the folder that makes a T, ordered by file name.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            return Directory.Exists(dir) ? Files(dir).Select(Asset<T>).Where(a => a != null).ToArray() : new T[0];
        }

        /// <summary>
        /// This gives an operation that is already done, so a coroutine that yields it resumes on
        /// the next frame; in Unity the unload finishes over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        static IEnumerable<string> Files(string dir) => Directory.GetFiles(dir).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal);

        static T Asset<T>(string file) where T : Object
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset = null;
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && new[] { ".csv", ".txt", ".json", ".bytes", ".xml" }.Contains(ext))
            {
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            else if (typeof(T).IsAssignableFrom(typeof(AudioClip)) && new[] { ".wav", ".ogg", ".mp3" }.Contains(ext))
            {
                asset = new AudioClip();
            }
            else if (new[] { ".png", ".jpg", ".jpeg" }.Contains(ext) && typeof(T) == typeof(Sprite))
            {
                Texture2D tex = new Texture2D(2, 2) { name = name };
                if (tex.LoadImage(File.ReadAllBytes(file)))
                {
                    asset = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
            }
            if (asset != null)
            {
                asset.name = name;
            }
            return asset as T;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public byte[] bytes => data;

        // UTF-8, byte order mark dropped.
        public string text => new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        internal byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        // Decodes PNG/JPG into RGBA and takes the image's size.
        internal bool Decode(byte[] data)
        {
            try
            {
                ImageResult img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                width = img.Width;
                height = img.Height;
                pixels = img.Data;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false) => data != null && tex.Decode(data);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, name = texture?.name };
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    // Plays are printed as "[audio] <clip name>".
    public class AudioSource : Behaviour
    {
        float vol = 1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        public float volume
        {
            get => vol;
            set => vol = Math.Clamp(value, 0f, 1f);
        }

        public void Play()
        {
            if (clip != null)
            {
                Console.WriteLine("[audio] " + clip.name);
            }
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            // position and volume are ignored here; Unity plays the clip from a temporary object
            // placed at that point, at that volume.
            if (clip != null)
            {
                Console.WriteLine("[audio] " + clip.name);
            }
        }
    }
}
