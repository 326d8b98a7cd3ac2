// Stand-in for Unity's audio, texture and download classes (UnityEngine): audio is a device, so
// AudioSource only prints what plays; WWW downloads for real and decodes images with StbImageSharp.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using StbImageSharp;

namespace UnityEngine
{
    /// <summary>A blank placeholder clip: only its name.</summary>
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        public void Play() => Debug.Log("Audio: play " + clip?.name + " at volume " + volume);
        public void PlayOneShot(AudioClip clip) => Debug.Log("Audio: one shot " + clip?.name);
        public void Stop() => Debug.Log("Audio: stop " + clip?.name);
    }

    public class Texture2D : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { name = "image " + rect.width + "x" + rect.height };
    }

    /// <summary>
    /// Downloads http, https and file:// addresses when made; it is done before the coroutine that
    /// yields it resumes. error is null on success.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string error { get; }
        public byte[] bytes { get; }
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

        public WWW(string url)
        {
            try
            {
                var uri = new Uri(url);
                bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : client.GetByteArrayAsync(uri).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        /// <summary>Decodes the PNG or JPEG and gives the texture its size; a failed download leaves it as it was.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            if (error != null) return;
            var image = ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha);
            texture.width = image.Width;
            texture.height = image.Height;
        }
    }
}
