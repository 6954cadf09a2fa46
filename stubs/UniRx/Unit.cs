// Stand-in for UniRx's Unit (the UniRx library is not in the project): the one value of "nothing",
// passed where an observable has no payload. All Units are equal.
using System;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        static readonly Unit @default = new Unit();

        public static Unit Default { get { return @default; } }

        public static bool operator ==(Unit first, Unit second) { return true; }

        public static bool operator !=(Unit first, Unit second) { return false; }

        public bool Equals(Unit other) { return true; }

        public override bool Equals(object obj) { return obj is Unit; }

        public override int GetHashCode() { return 0; }

        public override string ToString() { return "()"; }
    }
}
