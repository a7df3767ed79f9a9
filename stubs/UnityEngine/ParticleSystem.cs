// Stand-in for the Unity engine (UnityEngine.ParticleSystem): keeps its settings and runs its play/stop cycle on
// the game clock; no particle is drawn. The engine itself is not rebuilt.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float m_PlayedAt;
        private float m_StoppedAt = float.NegativeInfinity;
        private bool m_Playing;
        private int m_Emitted;

        /// <summary>A new system plays at once (play on awake), as the engine's default does.</summary>
        public ParticleSystem()
        {
            m_PlayedAt = Time.time;
            m_Playing = playOnAwake;
        }

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;

        /// <summary>Playing from Play until Stop, or until its duration has run when it does not loop.</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (!loop && (Time.time - m_PlayedAt) * playbackSpeed >= duration) { m_Playing = false; m_StoppedAt = m_PlayedAt + duration / playbackSpeed; }
                return m_Playing;
            }
        }

        public bool isStopped { get { return !IsAlive(false); } }

        public float time { get { return isPlaying ? ((Time.time - m_PlayedAt) * playbackSpeed) % duration : 0f; } }

        /// <summary>The particles alive now: those emitted by Emit, while they live.</summary>
        public int particleCount { get { return IsAlive(false) ? m_Emitted : 0; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            if (!isPlaying) m_PlayedAt = Time.time;
            m_Playing = true;
            if (withChildren) foreach (var ps in Children()) if (ps != this) ps.Play(false);
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            if (isPlaying) m_StoppedAt = Time.time;
            m_Playing = false;
            if (withChildren) foreach (var ps in Children()) if (ps != this) ps.Stop(false);
        }

        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            m_Emitted = 0;
            m_StoppedAt = float.NegativeInfinity;
            if (withChildren) foreach (var ps in Children()) if (ps != this) ps.Clear(false);
        }

        /// <summary>Emits count particles at once; they live startLifetime.</summary>
        public void Emit(int count)
        {
            m_Emitted = (IsAlive(false) ? m_Emitted : 0) + count;
            if (!m_Playing) m_StoppedAt = Time.time;
        }

        /// <summary>Alive while playing, and after a stop until the last particle's lifetime has run.</summary>
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            bool alive = isPlaying || Time.time - m_StoppedAt < startLifetime;
            if (!alive && withChildren)
                foreach (var ps in Children()) if (ps != this && ps.IsAlive(false)) return true;
            return alive;
        }

        private ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(); }
    }
}
