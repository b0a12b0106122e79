using System;
using UnityEngine;

namespace Warzone.Helper
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Checks each component on the object in order and returns the first that casts to
        /// interface T, or null if none does; a T that is not an interface throws before any
        /// search.
        /// </summary>
        public static T GetComponentWithInterface<T>(this GameObject gameObject) where T : class
        {
            if (!typeof(T).IsInterface)
            {
                throw new Exception("GameObjectExtensions-GetComponentWithInterface: Given type-paramter: " + typeof(T).ToString() + " is not an interface!");
            }

            Component[] components = gameObject.GetComponents<Component>();
            T found = null;

            foreach (Component component in components)
            {
                found = component as T;
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
