using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.AnimalChecker
{
    public class FoodSpawner : PropSpawner
    {
        public int FoodCount = 60;

        /// <summary>
        /// The kinds of food in turn; a food's Number is its kind.
        /// </summary>
        public void Spawn(List<GameObject> prefabs)
        {
            for (int i = 0; i < FoodCount; i++)
                Add(prefabs[i % prefabs.Count], PropType.Food, i % prefabs.Count);
        }
    }
}
