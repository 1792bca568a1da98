/*
 * Extension methods that change a list of keyed groups one element at a time. AddElement finds the
 * group whose key matches, or creates one at the position sorting by key would give it. It then
 * inserts the element at its sorted place in that group. RemoveElement removes the element from
 * every group holding it and drops a group entirely when it was that group's only member.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RenleMex.BuyerApp.Core.Collections
{
    public static class ObservableGroupCollectionExtensions
    {
        public static void RemoveElement<TKey, TElement>(this ObservableCollection<ObservableGroupCollection<TKey, TElement>> collection, TElement element)
            where TKey : IComparable<TKey>
            where TElement : IComparable<TElement>
        {
            // Use ToList here to create a copy of the collection so we don't break the enumeration if removing groups as we go.
            foreach (ObservableGroupCollection<TKey, TElement> group in collection.ToList())
            {
                if (group.Contains(element))
                {
                    // A group holding only this element is removed whole, so no empty groups
                    // remain.
                    if (group.Count == 1)
                    {
                        collection.Remove(group);
                    }
                    else
                    {
                        group.Remove(element);
                    }
                }
            }
        }

        public static void AddElement<TKey, TElement>(this ObservableCollection<ObservableGroupCollection<TKey, TElement>> collection, TElement newElement,
            Predicate<TKey> inGroupPredicate, Func<ObservableGroupCollection<TKey, TElement>> groupFactory)
            where TKey : IComparable<TKey>
            where TElement : IComparable<TElement>
        {
            // The first group whose key satisfies the predicate is used; no match means a new
            // group is needed.
            ObservableGroupCollection<TKey, TElement> targetGroup = collection.FirstOrDefault(group => inGroupPredicate(group.Key));
            if (targetGroup is null)
            {
                targetGroup = groupFactory();

                var temporaryGroups = collection.ToList();
                temporaryGroups.Add(targetGroup);
                temporaryGroups.Sort((left, right) => left.Key.CompareTo(right.Key));
                // The position comes from sorting a copy that includes the new group. For example,
                // keys A and C plus a new B sort to A, B, C, so B is inserted at index 1. This
                // assumes the groups are already sorted by key.
                collection.Insert(temporaryGroups.IndexOf(targetGroup), targetGroup);
            }

            var temporaryCollection = targetGroup.ToList();
            temporaryCollection.Add(newElement);
            temporaryCollection.Sort();
            // Uses the same sort-a-copy step for the element, using TElement's IComparable
            // ordering, so the group stays sorted.
            targetGroup.Insert(temporaryCollection.IndexOf(newElement), newElement);
        }
    }
}
