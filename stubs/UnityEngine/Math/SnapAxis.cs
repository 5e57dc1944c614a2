// Stand-in for Unity's UnityEngine (SnapAxis): axis flags, used by the game to name a rotation axis.
using System;

namespace UnityEngine
{
    [Flags]
    public enum SnapAxis : byte
    {
        None = 0,
        X = 1,
        Y = 2,
        Z = 4,
        All = X | Y | Z
    }
}
