// Stand-in for Unity (scene management): scenes are builders the host registers; loads happen at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int _handle;

        internal Scene(int handle)
        {
            _handle = handle;
        }

        public string name => SceneManager.Info(_handle)?.name;
        public bool isLoaded => SceneManager.Info(_handle)?.loaded ?? false;

        public bool Equals(Scene other)
        {
            return _handle == other._handle;
        }

        public override bool Equals(object obj)
        {
            return obj is Scene s && Equals(s);
        }

        public override int GetHashCode()
        {
            return _handle;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a._handle == b._handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a._handle != b._handle;
        }
    }

    public class SceneManager
    {
        internal sealed class SceneInfo
        {
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        internal const int DontDestroyHandle = -1;
        static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        static readonly List<string> _order = new List<string>();
        static readonly Dictionary<int, SceneInfo> _scenes = new Dictionary<int, SceneInfo>();
        static int _nextHandle = 1;
        static int _active;
        static int _building;
        static (string name, LoadSceneMode mode)? _pending;

        static SceneManager()
        {
            ResetAll();
        }

        internal static int CurrentHandle => _building != 0 ? _building : _active;

        internal static SceneInfo Info(int handle)
        {
            return _scenes.TryGetValue(handle, out SceneInfo info) ? info : null;
        }

        // Host: the builder creates the scene's objects when the scene is loaded (build index = registration order).
        public static void RegisterScene(string name, Action build)
        {
            if (!_builders.ContainsKey(name))
            {
                _order.Add(name);
            }
            _builders[name] = build;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(_active);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null || !_builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            // A second call in the same frame overwrites the pending request, so only the last one
            // is loaded. Unity queues each call, so two additive loads in one frame bring in both
            // scenes.
            _pending = (sceneName, mode);
        }

        internal static void ApplyPending()
        {
            while (_pending.HasValue)
            {
                (string name, LoadSceneMode mode) = _pending.Value;
                _pending = null;
                Load(name, mode);
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (KeyValuePair<int, SceneInfo> kv in _scenes)
                {
                    if (kv.Key != DontDestroyHandle)
                    {
                        kv.Value.loaded = false;
                    }
                }
                foreach (GameObject go in GameObject._all.ToArray())
                {
                    if (!go._destroyed && go.transform.parent is null && go._sceneHandle != DontDestroyHandle)
                    {
                        go.DestroyNow();
                    }
                }
                Time._levelLoadTime = Time._time;
            }
            int handle = _nextHandle++;
            _scenes[handle] = new SceneInfo { name = name, buildIndex = _order.IndexOf(name), loaded = true };
            if (mode == LoadSceneMode.Single)
            {
                _active = handle;
            }
            _building = handle;
            try
            {
                _builders[name]();
            }
            catch (Exception e)
            {
                PlayerLoop.Report(e);
            }
            finally
            {
                _building = 0;
            }
        }

        internal static void ResetAll()
        {
            _scenes.Clear();
            _scenes[DontDestroyHandle] = new SceneInfo { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            _active = _nextHandle++;
            _scenes[_active] = new SceneInfo { name = "", buildIndex = -1, loaded = true };
            _building = 0;
            _pending = null;
        }
    }
}
