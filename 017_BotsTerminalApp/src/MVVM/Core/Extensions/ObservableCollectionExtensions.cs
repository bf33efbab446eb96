using System;
using System.Collections.ObjectModel;

namespace Bots.TestBench.MVVM.Core.Extensions
{
    /// <summary>
    /// List.ForEach for the observable collections the view models hold.
    /// </summary>
    public static class ObservableCollectionExtensions
    {
        public static void ForEach<T>(this ObservableCollection<T> collection, Action<T> action)
        {
            foreach (T item in collection)
            {
                action(item);
            }
        }
    }
}
