// Stands in for the UI library's BlazorComponent collection extension ForEach.
using System;
using System.Collections.Generic;

namespace BlazorComponent
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
