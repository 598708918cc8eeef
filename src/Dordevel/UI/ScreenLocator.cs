/*
 * Finds UI screens by exact type and keeps the ones already found. A lookup tries the cached list
 * first, then any loaded AbstractScreen object, and then screens loaded from a Resources path.
 * Prefab assets found this way are instantiated, and objects already in a scene are used as they
 * are. Every newly found screen is passed to AddScreenToCreated, which calls its Init once and
 * caches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dordevel.UI
{
    internal class ScreenLocator
    {
        private readonly List<IScreen> _createdScreenList = new List<IScreen>();
        private readonly string _resourcesPath;

        public ScreenLocator(string resourcesPath)
        {
            _resourcesPath = resourcesPath;
        }

        public bool HasScreenInList(IScreen screen)
        {
            return _createdScreenList.Contains(screen);
        }

        public IScreen FindScreenOfType<T>() where T : IScreen
        {
            return FindScreenOfType(typeof(T));
        }

        public IScreen FindScreenOfType(Type type)
        {
            // The sources are tried in order, and the first non-null result wins; if all three
            // fail, an error is logged and null is returned.
            var screenOfType = TryFindScreenInCreated(type) ?? TryFindScreenAtSceneOrPrefab(type)
                               ?? TryFindScreenAtResources(type);
            if (screenOfType == null) Debug.LogError("Unable to find screen " + type);
            return screenOfType;
        }

        public void AddScreenToCreated(IScreen screen)
        {
            // Duplicates are skipped, so Init runs only once for each cached screen.
            if (!_createdScreenList.Contains(screen))
            {
                screen.Init();
                _createdScreenList.Add(screen);
            }
        }

        private IScreen TryFindScreenInCreated(Type type)
        {
            // Null and destroyed entries are dropped before matching.
            _createdScreenList.RemoveAll(item => (item as UnityEngine.Object) == null);
            for (var i = 0; i < _createdScreenList.Count; i++)
                if (_createdScreenList[i].GetType() == type)
                    return _createdScreenList[i];
            return null;
        }

        private IScreen TryFindScreenAtSceneOrPrefab(Type type)
        {
            IScreen screenOfType = null;
            // FindObjectsOfTypeAll also returns inactive scene objects and loaded assets, so
            // prefabs can show up here.
            var list = Resources.FindObjectsOfTypeAll<AbstractScreen>();
            for (var i = 0; i < list.Length; i++)
            {
                var abstractScreen = list[i];

                if (abstractScreen.GetType() != type)
                    continue;


                // An object with no scene name is an asset rather than a scene instance, so a copy
                // is instantiated instead of using the prefab itself.
                if (string.IsNullOrEmpty(abstractScreen.gameObject.scene.name))
                {
                    var go = UnityEngine.Object.Instantiate(abstractScreen.gameObject);
                    screenOfType = go.GetComponent<AbstractScreen>();
                }
                else
                {
                    screenOfType = abstractScreen;
                }
                break;
            }

            if (screenOfType != null)
            {
                AddScreenToCreated(screenOfType);
            }
            return screenOfType;
        }

        private IScreen TryFindScreenAtResources(Type type)
        {
            IScreen screenOfType = null;

            // Loads every AbstractScreen under the path given to the constructor and takes the
            // first one whose type matches exactly.
            var list = Resources.LoadAll<AbstractScreen>(_resourcesPath);
            for (var i = 0; i < list.Length; i++)
            {
                var abstractScreen = list[i];

                if (abstractScreen.GetType() != type)
                    continue;


                if (string.IsNullOrEmpty(abstractScreen.gameObject.scene.name))
                {
                    var go = UnityEngine.Object.Instantiate(abstractScreen.gameObject);
                    screenOfType = go.GetComponent<AbstractScreen>();
                }
                else
                {
                    screenOfType = abstractScreen;
                }
                break;
            }
            
            if (screenOfType != null)
            {
                AddScreenToCreated(screenOfType);
            }
            return screenOfType;
        }

        /// <summary>
        /// Only forgets the cached screens without destroying them; later lookups search the scene
        /// again and call Init on what they find.
        /// </summary>
        public void ResetCreated()
        {
            _createdScreenList.Clear();
        }
    }
}
