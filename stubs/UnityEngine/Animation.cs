// Stand-in for the Unity engine (UnityEngine.Animation, AnimationState, AnimationClip): legacy animations that
// run on the game clock and end after their length; no pose is moved. The engine itself is not rebuilt.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An engine-side object that tests true while it exists.</summary>
    public class TrackedReference
    {
        public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState : TrackedReference
    {
        internal Animation m_Owner;
        private float m_Time;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_Owner = owner;
            this.clip = clip;
            this.name = name;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        public float time
        {
            get { m_Owner.Advance(); return m_Time; }
            set { m_Owner.Advance(); m_Time = value; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal float RawTime { get { return m_Time; } set { m_Time = value; } }

        /// <summary>Whether the state plays on after its end (looping, ping-pong or clamped for ever).</summary>
        internal bool Endless
        {
            get
            {
                WrapMode w = wrapMode != WrapMode.Default ? wrapMode : m_Owner.wrapMode;
                return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> m_States = new List<AnimationState>();
        private readonly List<AnimationState> m_Queue = new List<AnimationState>();
        private float m_LastTick = -1f;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        /// <summary>The state of that name, or null when the animation has no such clip. On a blank stand-in
        /// model (no art written) every clip asked for is there, a blank clip of one second.</summary>
        public AnimationState this[string name]
        {
            get
            {
                foreach (var s in m_States) if (s.name == name) return s;
                if (name == null || gameObject == null || !gameObject.standIn) return null;
                var state = new AnimationState(this, new AnimationClip { name = name, length = 1f }, name);
                m_States.Add(state);
                return state;
            }
        }

        /// <summary>Instantiate's copy of the clips (states) of the original, stopped.</summary>
        internal void CopyStates(Animation original)
        {
            m_States.Clear();
            foreach (var s in original.m_States)
                m_States.Add(new AnimationState(this, s.clip, s.name) { wrapMode = s.wrapMode, speed = s.speed, layer = s.layer });
        }

        public int GetClipCount() { return m_States.Count; }

        public AnimationClip GetClip(string name)
        {
            var s = this[name];
            return s != null ? s.clip : null;
        }

        public void RemoveClip(string clipName)
        {
            m_States.RemoveAll(s => s.name == clipName);
            m_Queue.RemoveAll(s => s.name == clipName);
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                foreach (var s in m_States) if (s.enabled) return true;
                return false;
            }
        }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }

        /// <summary>Starts the state from its beginning; false, with a warning, when there is no clip of that name.</summary>
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            Advance();
            var state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + animation + "' or call this function only for existing animations.");
                return false;
            }
            foreach (var s in m_States)
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) { s.enabled = false; s.RawTime = 0f; }
            m_Queue.Clear();
            state.enabled = true;
            state.weight = 1f;
            state.RawTime = 0f;
            return true;
        }

        /// <summary>No blending is shown, so a cross-fade starts the state as Play does.</summary>
        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
        {
            Play(animation, mode);
        }

        /// <summary>Plays the state after the ones playing now have ended (CompleteOthers) or at once (PlayNow).</summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            Advance();
            var state = this[animation];
            if (state == null) return null;
            if (queue == QueueMode.PlayNow || !isPlaying) Play(animation, mode);
            else m_Queue.Add(state);
            return state;
        }

        public void Stop()
        {
            foreach (var s in m_States) { s.enabled = false; s.RawTime = 0f; }
            m_Queue.Clear();
        }

        public void Stop(string name)
        {
            var s = this[name];
            if (s != null) { s.enabled = false; s.RawTime = 0f; }
        }

        public IEnumerator GetEnumerator() { Advance(); return m_States.ToArray().GetEnumerator(); }

        /// <summary>Moves the playing states on by the game time passed since the last look; a state that is
        /// not endless stops at its end, and then the next queued one starts.</summary>
        internal void Advance()
        {
            float now = Time.time;
            if (m_LastTick < 0f || now < m_LastTick) { m_LastTick = now; return; }
            float dt = now - m_LastTick;
            m_LastTick = now;
            while (dt > 0f)
            {
                float spare = 0f;
                bool any = false;
                foreach (var s in m_States)
                {
                    if (!s.enabled) continue;
                    any = true;
                    float t = s.RawTime + dt * s.speed;
                    if (!s.Endless && s.speed > 0f && t >= s.length)
                    {
                        spare = System.Math.Max(spare, (t - s.length) / s.speed);
                        s.enabled = false;
                        s.RawTime = 0f;
                    }
                    else s.RawTime = t;
                }
                dt = 0f;
                if (any && m_Queue.Count > 0 && !AnyEnabled())
                {
                    var next = m_Queue[0];
                    m_Queue.RemoveAt(0);
                    next.enabled = true;
                    next.weight = 1f;
                    next.RawTime = 0f;
                    dt = spare;
                }
            }
        }

        private bool AnyEnabled()
        {
            foreach (var s in m_States) if (s.enabled) return true;
            return false;
        }
    }
}
