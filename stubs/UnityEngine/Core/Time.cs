// Stand-in for Unity (engine core): Time, advanced by PlayerLoop.RunFrame.
namespace UnityEngine
{
    public class Time
    {
        internal static float _time;
        internal static float _fixedTime;
        internal static float _deltaTime;
        internal static float _unscaledDeltaTime;
        internal static float _unscaledTime;
        internal static float _levelLoadTime;
        internal static bool _inFixedStep;
        static float _timeScale = 1f;

        public static float time => _inFixedStep ? _fixedTime : _time;
        public static float deltaTime => _inFixedStep ? fixedDeltaTime : _deltaTime;
        /// <summary>
        /// This is the raw frame delta, unlike Unity, which smooths it over frames.
        /// </summary>
        public static float smoothDeltaTime => _deltaTime;
        public static float unscaledDeltaTime => _unscaledDeltaTime;
        public static float unscaledTime => _unscaledTime;
        /// <summary>
        /// This counts frame time fed to RunFrame, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => _unscaledTime;
        public static float timeSinceLevelLoad => _time - _levelLoadTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }

        internal static void ResetAll()
        {
            _time = 0f;
            _fixedTime = 0f;
            _deltaTime = 0f;
            _unscaledDeltaTime = 0f;
            _unscaledTime = 0f;
            _levelLoadTime = 0f;
            _inFixedStep = false;
            _timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
