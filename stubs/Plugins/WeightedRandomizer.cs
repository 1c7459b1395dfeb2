// Replacement for the Weighted Randomizer library: weighted draws made with UnityEngine.Random.
using System;
using System.Collections.Generic;

namespace Weighted_Randomizer
{
    public interface IWeightedRandomizer<T>
    {
        void Add(T item, int weight);
        T NextWithReplacement();
    }

    public class DynamicWeightedRandomizer<T> : IWeightedRandomizer<T>
    {
        readonly List<T> items = new List<T>();
        readonly List<int> weights = new List<int>();
        int totalWeight;

        public void Add(T item, int weight)
        {
            items.Add(item);
            weights.Add(weight);
            totalWeight += weight;
        }

        /// <summary>Draws an item with chance weight / total weight; the item stays in.</summary>
        public T NextWithReplacement()
        {
            int roll = UnityEngine.Random.Range(0, totalWeight);
            for (int i = 0; i < items.Count; i++)
            {
                roll -= weights[i];
                if (roll < 0)
                    return items[i];
            }
            throw new InvalidOperationException("There is nothing to draw.");
        }
    }
}
