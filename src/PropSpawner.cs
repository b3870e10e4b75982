/*
 * Subclasses call Add to create a prop from a prefab under this spawner, set its type and number,
 * and drop it at a random spot. Roles and props coming back also use RandomPosition.
 */
using System.Collections.Generic;
using UnityEngine;
using XXEngine;

namespace MiniGames.AnimalChecker
{
    /// <summary>
    /// Places props at random places in the field; FoodSpawner and CardSpawner choose which.
    /// </summary>
    public class PropSpawner : MonoBehaviour
    {
        public List<Prop> Props = new List<Prop>();

        public static Vector3 RandomPosition(float margin)
        {
            // The margin keeps an object's edge inside the field: with LimitDistance 20 and margin
            // 1, x and z fall between -19 and 19.
            float limit = PlayScene.LimitDistance - margin;
            return new Vector3(UnityEngine.Random.Range(-limit, limit), 0, UnityEngine.Random.Range(-limit, limit));
        }

        protected void Add(GameObject prefab, PropType type, int number)
        {
            Prop prop = UnityExtend.CreateLocalChildByPrefab(gameObject, prefab).AddComponent<Prop>();
            prop.Type = type;
            prop.Number = number;
            prop.transform.localPosition = RandomPosition(0);
            Props.Add(prop);
        }
    }
}
