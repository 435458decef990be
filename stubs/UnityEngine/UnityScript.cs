// Stand-in for Unity's old script runtime (UnityScript and Boo), which NuGet does not serve: only
// the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
    /// <summary>UnityScript's growable array of objects.</summary>
    public class Array : IEnumerable
    {
        private readonly List<object> items;

        public Array(params object[] items) { this.items = new List<object>(items); }

        public int length => items.Count;

        public object this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public void Push(object value) => items.Add(value);

        public object Pop()
        {
            object last = items[items.Count - 1];
            items.RemoveAt(items.Count - 1);
            return last;
        }

        public void Clear() => items.Clear();

        public System.Array ToBuiltin(Type type)
        {
            System.Array result = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
            return result;
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static bool ToBool(object value) => value is bool b ? b : value != null && (!(value is IConvertible c) || value is string || c.ToDouble(CultureInfo.InvariantCulture) != 0);
    }
}

public static class UnityBuiltins
{
    public static float parseFloat(string value) => float.Parse(value, CultureInfo.InvariantCulture);
}
