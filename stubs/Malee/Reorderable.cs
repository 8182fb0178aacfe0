// Plain stand-in for Malee's ReorderableList package (ReorderableArray<T>, [Reorderable]): not the
// real product. Only the runtime list; there is no inspector drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Malee
{
    [Serializable]
    public class ReorderableArray<T> : IEnumerable<T>
    {
        [SerializeField] protected List<T> array = new List<T>();

        public T this[int index] { get { return array[index]; } }
        public int Length { get { return array.Count; } }

        // For the host, which fills the array as the inspector would.
        public void Add(T item) { array.Add(item); }

        public IEnumerator<T> GetEnumerator() { return array.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : Attribute { }
}
