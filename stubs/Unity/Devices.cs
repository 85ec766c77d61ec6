// Stand-in for the Unity engine's sound, light, particles, renderers and text (UnityEngine). Not
// Unity's code, and nothing is drawn or heard: a sound prints "sound: <clip name>", a particle system
// counts what it emits, and the rest keep the values that the game sets.
using System;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + clip?.name); }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class ParticleSystem : Component
    {
        public int particleCount;
        public bool isPlaying = true;
        public void Emit(int count) { particleCount += count; isPlaying = true; }
        public void Clear() { particleCount = 0; }
        public void Stop() { isPlaying = false; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material own;

        // As in Unity, material hands out the renderer's own copy of its shared material.
        public Material material
        {
            get => own ??= new Material { name = sharedMaterial?.name + " (Instance)", color = sharedMaterial?.color ?? Color.white };
            set => own = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Font : Object
    {
        public Material material;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextMesh : Component
    {
        public string text;
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color = Color.white;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            Action listeners;
            public void AddListener(Action call) { listeners += call; }
            public void Invoke() { listeners?.Invoke(); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        void Awake() { current = this; }
        // The pointer never rests on UI here: the host reaches buttons through its press command.
        public bool IsPointerOverGameObject() => false;
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, Top, Center, Left, Right }

    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text;
        public float fontSize = 36f;
        public TextAlignmentOptions alignment;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
