/*
 * Extends the framework ObservableCollection with bulk add, remove and replace. These change the
 * protected Items list directly and raise one collection event per batch instead of one per
 * element, along with PropertyChanged for Count and Item[].
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace RenlaLor.Helpers
{
  public class ObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
  {
    public ObservableCollection() : base() { }
    public ObservableCollection(IEnumerable<T> collection) : base(collection) { }

    public void AddRange(IEnumerable<T> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add) {
      if (collection == null)
        throw new ArgumentNullException("collection");

      // Throws, as the base class does for single changes, when called during a CollectionChanged
      // handler that has more than one subscriber.
      CheckReentrancy();

      if (notificationMode == NotifyCollectionChangedAction.Reset)
      {
        foreach (var i in collection)
          Items.Add(i);

        OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

        return;
      }

      // Example: with 3 existing items, adding 2 raises one Add event listing both at start index
      // 3. Input that is not already a List is copied into one, so it is enumerated only once.
      int startIndex = this.Count;
      var changedItems = collection is List<T> ? (List<T>)collection : new List<T>(collection);

      foreach (var i in changedItems)
        Items.Add(i);

      OnPropertyChanged(new PropertyChangedEventArgs("Count"));
      OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, changedItems, startIndex));
    }

    public void RemoveRange(IEnumerable<T> collection) {
      if (collection == null)
        throw new ArgumentNullException("collection");

      CheckReentrancy();

      foreach (T i in collection)
        Items.Remove(i);

      OnPropertyChanged(new PropertyChangedEventArgs("Count"));
      OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
      // Removed items may sit at scattered indexes, so one Reset is raised; each pass removes only
      // the first equal element.
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public void Replace(T item) {
      ReplaceRange(new T[] { item });
    }

    /// <summary>
    /// Clears without raising an event, then adds in Reset mode, so listeners see a single Reset
    /// for the whole replacement.
    /// </summary>
    public void ReplaceRange(IEnumerable<T> collection)
    {
      if (collection == null)
        throw new ArgumentNullException("collection");

      Items.Clear();
      AddRange(collection, NotifyCollectionChangedAction.Reset);
    }
  }
}
