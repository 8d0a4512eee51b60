// Stand-in for Unity's camera, audio, sprites, materials and particles as plain state: nothing is
// drawn or heard, but each keeps what the game sets and reads.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Unity's Camera.main returns the first enabled camera tagged MainCamera; this stub checks
        /// that the object is active and has a Camera, but not that the component is enabled.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>()) return go.GetComponent<Camera>();
                return null;
            }
        }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        float HalfWidth { get { return orthographicSize * pixelWidth / pixelHeight; } }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // This treats the camera as orthographic and unrotated, so x and y come only from
            // offset and size, and z is the plain z offset; Unity also applies the camera's
            // rotation and projection.
            return new Vector3((p.x - c.x) / (2f * HalfWidth) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2f * HalfWidth, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z)); }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every source started, in order, for the host's sounds command.</summary>
        public static List<AudioSource> Started = new List<AudioSource>();
        public bool mute;
        public float volume = 1f;
        public float pitch = 1f;
        public AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing plays here, so isPlaying stays true until Stop is called, whereas Unity clears
        /// it when a clip ends.
        /// </summary>
        public void Play() { isPlaying = true; Started.Add(this); }
        public void Stop() { isPlaying = false; }
    }

    public class Texture2D : Object { }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class Material : Object
    {
        Dictionary<string, Object> textures = new Dictionary<string, Object>();
        public void SetTexture(string name, Texture2D value) { textures[name] = value; }
        public Object GetTexture(string name) { return textures.TryGetValue(name, out Object t) ? t : null; }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public bool isPlaying { get; private set; }
        public float time;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public AudioMixerSnapshot CurrentSnapshot;
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;
        /// <summary>
        /// The snapshot switches at once and timeToReach is ignored; Unity blends towards the
        /// snapshot over that time.
        /// </summary>
        public void TransitionTo(float timeToReach) { audioMixer.CurrentSnapshot = this; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.PendingScene = sceneBuildIndex; }
    }
}
