using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.AnimalChecker
{
    public class CardSpawner : PropSpawner
    {
        /// <summary>
        /// One or two cards of each animal; a card's Number is the animal it turns its eater into.
        /// </summary>
        public void Spawn(Dictionary<int, GameObject> prefabs)
        {
            foreach (KeyValuePair<int, GameObject> pair in prefabs)
                for (int i = UnityEngine.Random.Range(1, 3); i > 0; i--)
                    Add(pair.Value, PropType.Card, pair.Key);
        }
    }
}
