// Stand-ins for Unity's smaller namespaces: UnityEngine.UI (texts, images, input fields),
// UnityEngine.SceneManagement (the build's scene list and LoadScene, as the host gives them),
// UnityEngine.Audio (mixer values by name), UnityEngine.Video (clip and play state),
// UnityEngine.Events (UnityEvent), UnityEngine.EventSystems (pointer handlers),
// UnityEngine.Rendering (shadow modes) and the rest of UnityEngine.PostProcessing (profile
// settings). Plain: they keep the values set on them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material = new Material();
        public RectTransform rectTransform => transform as RectTransform;
    }
    public class Text : Graphic
    {
        string value = "";
        /// <summary>As in Unity, null is kept as an empty text.</summary>
        public string text { get => value; set => this.value = value ?? ""; }
        public int fontSize = 14;
    }
    public class Image : Graphic { public Sprite sprite; }
    public class RawImage : Graphic { public Texture texture; }
    public class InputField : Behaviour
    {
        string value = "";
        /// <summary>As in Unity, null is kept as an empty text.</summary>
        public string text { get => value; set => this.value = value ?? ""; }
        public bool isFocused;
        public void ActivateInputField() => isFocused = true;
        public void DeactivateInputField() => isFocused = false;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name => Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(buildIndex));
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static int active;
        public static Scene GetActiveScene() => new Scene { buildIndex = active };
        public static int sceneCountInBuildSettings => Host.scenes.Count;
        /// <summary>Loads at the end of this frame: every object not kept is destroyed, then the host builds the scene.</summary>
        public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The mode argument is never read, so Additive loads like Single here. Unity keeps the
            // open scenes when it loads additively.
            if (index < 0 || index >= Host.scenes.Count) throw new ArgumentException("Scene index " + index + " is not in the build");
            Host.pendingScene = index;
        }
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int index = Host.scenes.FindIndex(p => p == name || Path.GetFileNameWithoutExtension(p) == name);
            if (index < 0) throw new ArgumentException("Scene '" + name + "' is not in the build");
            LoadScene(index, mode);
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int index) => index >= 0 && index < Host.scenes.Count ? Host.scenes[index] : "";
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is stored and reported as set. Unity returns false for a name that is not an
        /// exposed parameter of the mixer, and GetFloat here only knows names set earlier.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }
    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool isPlaying { get; private set; }
        public bool isPrepared { get; private set; }
        public Texture texture { get; private set; }
        /// <summary>
        /// Preparing finishes at once and ignores the clip. Unity prepares asynchronously and sets
        /// isPrepared only when the clip is ready.
        /// </summary>
        public void Prepare() { isPrepared = true; texture = new Texture(); }
        public void Play() => isPlaying = true;
        public void Stop() { isPlaying = false; isPrepared = false; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
        /// <summary>The listeners set up in the scene: here, the host's.</summary>
        public int GetPersistentEventCount() => calls.Count;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public class PointerEventData { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingModel { public bool enabled; }
    public class BloomModel : PostProcessingModel { }
    public class ScreenSpaceReflectionModel : PostProcessingModel { }
    public class DepthOfFieldModel : PostProcessingModel
    {
        public struct Settings { public float focusDistance, aperture, focalLength; }
        public Settings settings;
    }
    public class PostProcessingProfile : Object
    {
        public BloomModel bloom = new BloomModel();
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
        public ScreenSpaceReflectionModel screenSpaceReflection = new ScreenSpaceReflectionModel();
    }
    public class PostProcessingBehaviour : Behaviour { public PostProcessingProfile profile; }
}
