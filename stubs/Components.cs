// Stand-in for the Unity engine's built-in components (Unity is not on this machine): drawing keeps
// its state and draws nothing, physics is a collider lookup and falling bodies, audio prints what
// plays. Only the members that the game's scripts and player/ call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine {

    /// <summary>A named blank placeholder: the art is not in the repository.</summary>
    public class Sprite : Object {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class SpriteMask : Renderer {
    }

    public class CanvasRenderer : Component {
        [SerializeField] float alpha = 1;

        public void SetAlpha(float value) { alpha = value; }
        public float GetAlpha() { return alpha; }
    }

    public class Canvas : Behaviour {
        public int sortingOrder;
    }

    public class Collider2D : Behaviour {
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);

        public Bounds bounds {
            get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public struct RaycastHit2D {
        public Collider2D collider;

        public Transform transform { get { return collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D {
        /// <summary>With a zero direction: the first active, enabled collider under the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
            // Only BoxCollider2D is tested and the direction is ignored, unlike Unity, whose
            // Physics2D.Raycast tests every 2D collider along the ray.
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>()) {
                Bounds b = box.bounds;
                if (box.enabled && Math.Abs(origin.x - b.center.x) <= b.size.x / 2 && Math.Abs(origin.y - b.center.y) <= b.size.y / 2) {
                    return new RaycastHit2D { collider = box };
                }
            }
            return new RaycastHit2D();
        }
    }

    public enum ForceMode2D { Impulse }

    /// <summary>An impulse changes the velocity by force / mass; each frame gravity pulls the body down.</summary>
    public class Rigidbody2D : Component {
        public float mass = 1, gravityScale = 1;
        Vector2 velocity;

        public void AddForce(Vector2 force, ForceMode2D mode) {
            velocity = velocity + force / mass;
        }

        internal void Simulate() {
            // Gravity is a fixed 9.81 scaled by gravityScale and stepped by Time.deltaTime,
            // whereas Unity takes it from Physics2D.gravity and steps on the fixed timestep.
            velocity.y -= 9.81f * gravityScale * Time.deltaTime;
            transform.position = transform.position + (Vector3)(velocity * Time.deltaTime);
        }
    }

    public static class Screen {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, unlike Unity, which reports the device's current
        /// screen size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    /// <summary>Orthographic: orthographicSize is half the height of the view in world units.</summary>
    public class Camera : Behaviour {
        public float orthographicSize = 5;

        /// <summary>
        /// The first camera found, unlike Unity, which returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(); } }

        public Vector3 ScreenToWorldPoint(Vector3 p) {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * halfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p) {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / halfWidth + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The touches that the host queued for this frame.</summary>
    public static class Input {
        public static int touchCount { get { return Host.touches.Count; } }
        public static Touch GetTouch(int index) { return Host.touches[index]; }
    }

    public class AudioClip : Object {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>No sound device here: prints "[audio] clip" when a sound plays, and mute changes.</summary>
    public class AudioSource : Behaviour {
        public AudioClip clip;
        [SerializeField] bool muted;

        public bool mute {
            get { return muted; }
            set {
                if (muted != value) {
                    Console.WriteLine("[audio] " + clip.name + (value ? " muted" : " unmuted"));
                }
                muted = value;
            }
        }

        public void Play() { PlayOneShot(clip); }

        public void PlayOneShot(AudioClip sound) {
            if (!muted) {
                Console.WriteLine("[audio] " + sound.name);
            }
        }
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke() {
            foreach (UnityAction call in listeners.ToArray()) {
                call();
            }
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text;
    }

    public class Image : Behaviour {
        public Sprite sprite;
    }

    public class Button : Behaviour {
        public UnityEvent onClick = new UnityEvent();

        public Image image { get { return GetComponent<Image>(); } }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
    }

    public interface IPointerDownHandler {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler {
        void OnPointerUp(PointerEventData eventData);
    }
}
