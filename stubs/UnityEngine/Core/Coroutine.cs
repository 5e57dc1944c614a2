// Stand-in for Unity (engine core): coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    /// <summary>
    /// Derives straight from YieldInstruction here; Unity's WaitForSecondsRealtime is a
    /// CustomYieldInstruction.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            Frame,
            Seconds,
            Realtime,
            EndOfFrame,
            Fixed,
            Other
        }

        internal readonly MonoBehaviour _owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal Wait _wait;
        internal float _until;
        internal int _frame;
        internal int _fixedStep;
        internal Coroutine _other;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            _done = true;
            _stack.Clear();
        }

        // Whether the wait is over in the given phase of the loop.
        internal bool Ready(Wait phase)
        {
            if (_done)
            {
                return false;
            }
            switch (_wait)
            {
                case Wait.Frame:
                    return phase == Wait.Frame && Time.frameCount > _frame;
                case Wait.Seconds:
                    return phase == Wait.Frame && Time.frameCount > _frame && Time.time >= _until;
                case Wait.Realtime:
                    return phase == Wait.Frame && Time.frameCount > _frame && Time.unscaledTime >= _until;
                case Wait.EndOfFrame:
                    return phase == Wait.EndOfFrame;
                case Wait.Fixed:
                    return phase == Wait.Fixed && PlayerLoop.fixedStepCount > _fixedStep;
                case Wait.Other:
                    return phase == Wait.Frame && (_other == null || _other._done);
            }
            return false;
        }

        internal void Step()
        {
            while (!_done)
            {
                if (_owner._destroyed)
                {
                    Stop();
                    return;
                }
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    PlayerLoop.Report(e);
                    Finish();
                    return;
                }
                if (_done)
                {
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                _frame = Time.frameCount;
                switch (y)
                {
                    case null:
                        _wait = Wait.Frame;
                        return;
                    case WaitForSeconds w:
                        _wait = Wait.Seconds;
                        _until = Time.time + w._seconds;
                        return;
                    case WaitForSecondsRealtime r:
                        _wait = Wait.Realtime;
                        _until = Time.unscaledTime + r.waitTime;
                        return;
                    case WaitForEndOfFrame _:
                        _wait = Wait.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        _wait = Wait.Fixed;
                        _fixedStep = PlayerLoop.fixedStepCount;
                        return;
                    case Coroutine other:
                        if (other._done)
                        {
                            continue;
                        }
                        _wait = Wait.Other;
                        _other = other;
                        return;
                    case IEnumerator nested:
                        _stack.Push(nested);
                        continue;
                    default:
                        // Any other yielded value resumes after one frame; Unity waits on an
                        // AsyncOperation until it completes.
                        _wait = Wait.Frame;
                        return;
                }
            }
        }

        void Finish()
        {
            _done = true;
            _stack.Clear();
            _owner._coroutines.Remove(this);
        }
    }
}
