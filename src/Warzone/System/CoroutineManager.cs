/*
 * Lets code without its own MonoBehaviour start coroutines through a static handle to the last
 * instance that woke.
 */
using UnityEngine;
using System.Collections;

namespace Warzone.System
{
    public class CoroutineManager : MonoBehaviour
    {
        private static CoroutineManager _instance;

        public static CoroutineManager Instance { get { return _instance; } }

        private void Awake()
        {
            _instance = this;
        }

        public Coroutine RunCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }
    }
}
