// Replacement of the maker's framework XXEngine, which no registry serves: the singleton base,
// resource loading, logging and the extensions the game's scripts call, each doing the real work.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace XXEngine
{
    public class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance => _instance ?? new GameObject(typeof(T).Name).AddComponent<T>();

        protected virtual void Awake()
        {
            _instance = this as T;
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
                _instance = null;
        }
    }

    public static class SResources
    {
        public static T Load<T>(string path) where T : UnityEngine.Object => Resources.Load<T>(path);
    }

    public static class Log
    {
        public static void Warning(string text) => Console.WriteLine(text);
    }

    public static class UnityExtend
    {
        public static GameObject GetChildByName(this GameObject obj, string name) => GetChildByName(obj.transform, name)?.gameObject;

        public static Transform GetChildByName(this Transform tr, string name)
        {
            for (int i = 0; i < tr.childCount; i++)
            {
                Transform child = tr.GetChild(i);
                Transform found = child.gameObject.name == name ? child : GetChildByName(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static Text GetTextByName(this GameObject obj, string name) => GetChildByName(obj, name).GetComponent<Text>();

        public static Image GetImageByName(this GameObject obj, string name) => GetChildByName(obj, name).GetComponent<Image>();

        public static GameObject CreateLocalEmptyChild(this GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        public static GameObject CreateLocalChildByPrefab(this GameObject parent, GameObject prefab)
        {
            GameObject child = UnityEngine.Object.Instantiate(prefab, parent.transform);
            child.transform.localPosition = Vector3.zero;
            return child;
        }

        public static void Invoke(this GameObject obj, float delay, Action action) => Timers(obj).Add(delay, 0, action);

        public static void InvokeRepeating(this GameObject obj, float delay, float rate, Action action) => Timers(obj).Add(delay, rate, action);

        private static Timers Timers(GameObject obj) => obj.GetComponent<Timers>() ?? obj.AddComponent<Timers>();

        /// <summary>The heading of (x, z) in degrees, 0 to 360 clockwise from +z.</summary>
        public static float Angle360(this Vector3 v, float x, float z)
        {
            float angle = (float)(Math.Atan2(x, z) * 180 / Math.PI);
            return angle < 0 ? angle + 360 : angle;
        }

        public static Transform GetNearest(this Transform tr, List<Transform> list, float maxDistance)
        {
            Transform nearest = null;
            foreach (Transform other in list)
            {
                float distance = Vector3.Distance(tr.position, other.position);
                if (distance <= maxDistance)
                {
                    maxDistance = distance;
                    nearest = other;
                }
            }
            return nearest;
        }
    }

    /// <summary>Timers on one object's frames: paused while it is inactive, gone with it.</summary>
    internal class Timers : MonoBehaviour
    {
        private List<(float Left, float Rate, Action Action)> _timers = new List<(float, float, Action)>();

        public void Add(float delay, float rate, Action action) => _timers.Add((delay, rate, action));

        private void Update()
        {
            var running = _timers;
            _timers = new List<(float, float, Action)>();
            foreach ((float left, float rate, Action action) in running)
            {
                if (left > Time.deltaTime)
                {
                    _timers.Add((left - Time.deltaTime, rate, action));
                    continue;
                }
                if (rate > 0)
                    _timers.Add((left - Time.deltaTime + rate, rate, action));
                action();
            }
        }
    }
}
