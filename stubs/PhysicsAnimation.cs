// Stand-in for the Unity engine (UnityEngine): box colliders, the Animator with host-made states, and legacy Animation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    // Box = position + center +- size / 2; rotation and scale are left out.
    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        internal bool Overlaps(BoxCollider o)
        {
            Vector3 d = transform.position + center - o.transform.position - o.center, s = (size + o.size) / 2;
            return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
        }
    }

    public class ScriptableObject : Object { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime;
        /// <summary>
        /// Only the bare state name matches here. Unity's IsName also accepts the full path with
        /// the layer name in front.
        /// </summary>
        public bool IsName(string name) => name == this.name;
    }

    // A state the host adds: its events call methods of the object's scripts at a normalized time, as a clip's AnimationEvents do.
    public class AnimatorState
    {
        public string name, next;
        public float length, forwardSpeed;
        public StateMachineBehaviour[] behaviours;
        internal List<(float time, string method)> events = new List<(float, string)>();

        public AnimatorState Event(float normalizedTime, string method)
        {
            events.Add((normalizedTime, method));
            return this;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        List<AnimatorState> states = new List<AnimatorState>();
        List<(string from, string to, Func<Animator, bool> when)> links = new List<(string, string, Func<Animator, bool>)>();
        AnimatorState cur;
        float nt;

        /// <summary>
        /// A parameter that was never set gives false here, or 0 in GetInteger, without any
        /// message. Unity logs a warning for a parameter the controller doesn't have.
        /// </summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        /// <summary>
        /// Setting an unknown name adds it here. Unity only warns and adds no parameter.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetInteger(string name, int value) => ints[name] = value;

        public AnimatorState AddState(string name, float length = 1f, string next = null, float forwardSpeed = 0f, params StateMachineBehaviour[] behaviours)
        {
            var s = new AnimatorState { name = name, length = length, next = next, forwardSpeed = forwardSpeed, behaviours = behaviours };
            states.Add(s);
            return s;
        }

        // from null = from any state.
        public void AddTransition(string from, string to, Func<Animator, bool> condition) => links.Add((from, to, condition));

        /// <summary>
        /// The layer index is ignored, because this stub has a single layer. Unity returns the
        /// state of the layer asked for.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { name = cur?.name, normalizedTime = nt };

        public void Play(string stateName) => Go(stateName);

        void Go(string name)
        {
            var s = states.Find(x => x.name == name);
            if (s == null) Debug.LogError("Animator of " + gameObject.name + " has no state " + name);
            else Go(s);
        }

        void Go(AnimatorState s)
        {
            if (cur != null) foreach (var b in cur.behaviours) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
            cur = s;
            nt = 0;
            foreach (var b in s.behaviours) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }

        internal override void Fresh() => cur = null;

        internal override void Tick()
        {
            if (states.Count == 0) return;
            if (cur == null) Go(states[0]);
            foreach (var l in links)
                if ((l.from == null || l.from == cur.name) && l.to != cur.name && l.when(this)) { Go(l.to); break; }
            var s = cur;
            float dt = Time.deltaTime * speed, prev = nt;
            nt += dt / s.length;
            if (s.forwardSpeed != 0) transform.position += transform.forward * (s.forwardSpeed * dt);
            bool end = s.next != null && nt >= 1;
            for (int k = (int)prev; k <= (end ? 0 : (int)nt); k++)
                foreach (var e in s.events)
                {
                    float x = k + e.time;
                    if (x >= prev && (x < nt || end && x <= 1) && !Host.Send(gameObject, e.method))
                        Debug.LogError("AnimationEvent " + e.method + " has no receiver on " + gameObject.name);
                }
            foreach (var b in s.behaviours) b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
            if (end) Go(s.next);
        }
    }

    public enum QueueMode { CompleteOthers, PlayNow }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    // Legacy Animation: plays one clip at a time for its length (game time), then the next queued one.
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        List<string> queue = new List<string>();
        string cur;
        float t;

        public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;
        public bool isPlaying => cur != null;
        public bool IsPlaying(string name) => cur == name;

        public bool Play(string animation)
        {
            queue.Clear();
            cur = null;
            return Begin(animation);
        }

        /// <summary>
        /// Unity's PlayQueued returns the queued AnimationState; this one returns nothing.
        /// </summary>
        public void PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers)
        {
            if (queue == QueueMode.PlayNow) Play(animation);
            else if (cur == null) Begin(animation);
            else this.queue.Add(animation);
        }

        bool Begin(string name)
        {
            if (!clips.ContainsKey(name)) { Debug.LogError("Animation of " + gameObject.name + " has no clip " + name); return false; }
            cur = name;
            t = 0;
            return true;
        }

        internal override void Fresh() => cur = null;

        internal override void Tick()
        {
            t += Time.deltaTime;
            while (cur != null && t >= clips[cur].length)
            {
                t -= clips[cur].length;
                cur = null;
                if (queue.Count > 0) { Begin(queue[0]); queue.RemoveAt(0); }
            }
        }
    }
}
