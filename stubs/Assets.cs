// A stand-in for the Unity engine API, written for this project: assets (text, textures, sprites, clips,
// movies, animator controllers), Animator, AudioSource and Camera. Nothing is drawn or heard: sounds are reported.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }

    public class Texture : Object
    {
        internal int w = 1;
        internal int h = 1;

        public int width
        {
            get { return w; }
        }

        public int height
        {
            get { return h; }
        }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
        }

        /// <summary>
        /// Keeps only the size, read from the big-endian width and height fields of the PNG header.
        /// Unlike a texture that Unity loads, no pixel data is kept.
        /// </summary>
        internal static Texture2D FromPng(byte[] data)
        {
            Texture2D texture = new Texture2D(1, 1);
            if (data.Length >= 24)
            {
                texture.w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                texture.h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return texture;
        }

        /// <summary>
        /// Always returns transparent black in this stub, unlike Unity, which returns the colour
        /// stored at that pixel.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            return Color.clear;
        }
    }

    public sealed class Sprite : Object
    {
        readonly Texture2D spriteTexture;

        internal Sprite(Texture2D texture)
        {
            spriteTexture = texture;
        }

        public Texture2D texture
        {
            get { return spriteTexture; }
        }

        /// <summary>
        /// Always covers the whole texture here, whereas a Unity sprite may cover only a sub-area
        /// of its texture.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(0, 0, spriteTexture.width, spriteTexture.height); }
        }

        public Rect textureRect
        {
            get { return rect; }
        }

        /// <summary>
        /// Always zero here, unlike Unity, which returns the borders set on the sprite.
        /// </summary>
        public Vector4 border
        {
            get { return Vector4.zero; }
        }
    }

    public sealed class AudioClip : Object
    {
        readonly float clipLength;

        internal AudioClip(float length)
        {
            clipLength = length;
        }

        public float length
        {
            get { return clipLength; }
        }

        internal static float WavLength(byte[] data)
        {
            int byteRate = 0;
            int position = 12;
            while (position + 8 <= data.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(data, position, 4);
                int size = BitConverter.ToInt32(data, position + 4);
                if (id == "fmt " && position + 20 <= data.Length)
                {
                    byteRate = BitConverter.ToInt32(data, position + 16);
                }
                else if (id == "data")
                {
                    return byteRate > 0 ? (float)Math.Min(size, data.Length - position - 8) / byteRate : 0f;
                }
                position += 8 + size + (size & 1);
            }
            return 0f;
        }
    }

    public sealed class MovieTexture : Texture
    {
        readonly AudioClip clip;
        bool playing;
        double startTime;

        internal MovieTexture(AudioClip audioClip)
        {
            clip = audioClip;
        }

        public AudioClip audioClip
        {
            get { return clip; }
        }

        public float duration
        {
            get { return clip == null ? 0f : clip.length; }
        }

        public bool isPlaying
        {
            get { return playing && Engine.time < startTime + duration - 1e-6; }
        }

        public void Play()
        {
            playing = true;
            startTime = Engine.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    public sealed class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        [NonSerialized] double stateTime;
        [NonSerialized] bool stateEnded;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                stateTime = 0;
                stateEnded = false;
            }
        }

        internal override void EngineEnable()
        {
            stateTime = 0;
            stateEnded = false;
        }

        /// <summary>
        /// Stands in for the whole state graph. After one second of frame time, the single state
        /// ends once and every behaviour gets OnStateExit. OnStateEnter is never called, unlike
        /// Unity, which runs both as the controller moves between its states.
        /// </summary>
        internal override void EngineUpdate()
        {
            if (controller == null || stateEnded)
            {
                return;
            }
            stateTime += Engine.FrameTime;
            if (stateTime >= 1.0 - 1e-6)
            {
                stateEnded = true;
                foreach (StateMachineBehaviour behaviour in controller.behaviours.ToArray())
                {
                    if (!IsNull(behaviour))
                    {
                        Engine.Guard(() => behaviour.OnStateExit(this, new AnimatorStateInfo(), 0));
                    }
                }
            }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized] bool playing;
        [NonSerialized] double startTime;

        public bool isPlaying
        {
            get { return playing && !IsNull(clip) && (loop || Engine.time < startTime + clip.length - 1e-6); }
        }

        internal override void EngineEnable()
        {
            if (playOnAwake && !IsNull(clip))
            {
                Play();
            }
        }

        internal override void EngineDisable()
        {
            playing = false;
        }

        public void Play()
        {
            if (IsNull(clip))
            {
                return;
            }
            playing = true;
            startTime = Engine.time;
            Engine.Report("play: " + clip.name);
        }

        public void Stop()
        {
            if (isPlaying)
            {
                Engine.Report("stop: " + clip.name);
            }
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!IsNull(clip))
            {
                Engine.Report("sound: " + clip.name);
            }
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (!IsNull(clip))
            {
                Engine.Report("sound: " + clip.name);
            }
        }
    }

    public sealed class Camera : Behaviour
    {
    }
}
