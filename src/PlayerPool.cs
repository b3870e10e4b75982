/*
 * Keeps every spawned role in one static list. LoadPlayer creates a role from a prefab with a
 * Robot or Player script and appends it. PlayerSortLevel reorders the list by level, and Clear
 * destroys every role's object and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.AnimalChecker
{
    /// <summary>
    /// Every role on the field, the player and the robots, kept in ranking order.
    /// </summary>
    public static class PlayerPool
    {
        public static List<BaseRole> PlayerBuffer = new List<BaseRole>();

        public static BaseRole LoadPlayer(Transform parent, GameObject prefab, bool isRobot)
        {
            GameObject obj = GameObject.Instantiate(prefab, parent);
            BaseRole role = isRobot ? obj.AddComponent<Robot>() : (BaseRole)obj.AddComponent<Player>();
            PlayerBuffer.Add(role);
            return role;
        }

        public static void PlayerSortLevel()
        {
            // List.Sort is not stable, so roles of equal level may swap places between sorts.
            PlayerBuffer.Sort((a, b) => b.Info.Level.CompareTo(a.Info.Level));
        }

        public static void Clear()
        {
            foreach (BaseRole role in PlayerBuffer)
                GameObject.Destroy(role.gameObject);
            PlayerBuffer.Clear();
        }
    }
}
