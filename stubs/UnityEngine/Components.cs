// A plain stand-in for the Unity engine's built-in components (UnityEngine): 2D physics bodies and
// colliders, the animator and the sprite renderer, with only what the scripts and the start use.
// Not Unity's code; see README.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        Vector2? pendingMove;

        public Vector2 position => transform.position;

        // Applied at the next physics step.
        public void MovePosition(Vector2 position) => pendingMove = position;

        internal void Step()
        {
            Vector3 start = transform.position;
            // Only velocity or a MovePosition target moves the body here, with no gravity and no
            // collision response, unlike Unity's Rigidbody2D, which by default falls under
            // gravity.
            Vector2 end = pendingMove ?? (Vector2)start + velocity * Time.deltaTime;
            transform.position = new Vector3(end.x, end.y, start.z);
            pendingMove = null;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.localScale;
                return new Bounds(transform.position + (Vector3)offset, new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), 0));
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        public override Bounds bounds
        {
            get
            {
                Vector2 min = new Vector2(points.Min(p => p.x), points.Min(p => p.y));
                Vector2 max = new Vector2(points.Max(p => p.x), points.Max(p => p.y));
                return new Bounds(transform.position + (Vector3)(offset + (min + max) * 0.5f), max - min);
            }
        }
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    // Keeps its parameters. A clip bound to a bool or trigger plays when that parameter is set and,
    // after its length, sends its end event to the object's behaviours.
    public class Animator : Behaviour
    {
        sealed class Clip
        {
            public string parameter, endEvent;
            public float length;
        }

        [SerializeField]
        List<Clip> clips = new List<Clip>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        Clip current;
        double currentStart;

        public void BindClip(string parameter, float length, string endEvent = null)
        {
            clips.Add(new Clip { parameter = parameter, length = length, endEvent = endEvent });
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
            if (value)
            {
                Play(name);
            }
        }

        public void SetFloat(string name, float value) => parameters[name] = value;

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            Play(name);
        }

        public bool GetBool(string name) => parameters.TryGetValue(name, out object value) && value is true;

        public float GetFloat(string name) => parameters.TryGetValue(name, out object value) && value is float f ? f : 0;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = current?.length ?? 0 };

        void Play(string parameter)
        {
            Clip clip = clips.FirstOrDefault(c => c.parameter == parameter);
            if (clip != null)
            {
                current = clip;
                currentStart = Engine.time;
            }
        }

        internal void Advance()
        {
            if (current != null && Engine.time >= currentStart + current.length - 1e-6)
            {
                Clip ended = current;
                current = null;
                if (ended.endEvent != null)
                {
                    Engine.SendMessage(gameObject, ended.endEvent);
                }
            }
        }
    }
}
