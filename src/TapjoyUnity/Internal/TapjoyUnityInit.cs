/*
 * Hooks Tapjoy's runtime into Unity once per app domain. The first Awake installs the Android API
 * binding, forwards scene load and unload events, and hands scene count, scene lookup and JSON
 * serialisation to UnityDependency as delegates.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace TapjoyUnity.Internal
{
    // initialize Tapjoy platform-native bindings, if necessary, as early as possible
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        /// <summary>
        /// Every instance runs this, but only the first gets past the static flag; the handlers are
        /// never removed, so they must not be added twice.
        /// </summary>
        void Awake () {
            if (!initialized) {
                initialized = true;
                ApiBindingAndroid.Install();

                // runtime dependency setup
                UnityEngine.Events.UnityAction<Scene, LoadSceneMode> handleSceneLoaded = (scene, mode) =>
                {
                    // The load mode is passed as its int value.
                    UnityDependency.OnSceneLoaded(scene, scene.buildIndex, scene.name, scene.path, (int)mode);
                };
                SceneManager.sceneLoaded += handleSceneLoaded;

                UnityEngine.Events.UnityAction<Scene> handleSceneUnloaded = (scene) =>
                {
                    UnityDependency.OnSceneUnloaded(scene, scene.buildIndex, scene.name, scene.path);
                };
                SceneManager.sceneUnloaded += handleSceneUnloaded;

                TapjoyUnity.TapjoyFunc<int> getSceneCount = () =>
                {
                    return SceneManager.sceneCount;
                };
                UnityDependency.sceneCount = getSceneCount;

                TapjoyUnity.TapjoyFunc<int, object> getSceneAt = (index) =>
                {
                    return SceneManager.GetSceneAt(index);
                };
                UnityDependency.GetSceneAt = getSceneAt;

                UnityDependency.ToJson = UnityEngine.JsonUtility.ToJson;
            }
        }

        /// <summary>
        /// Static, so it is shared by all instances and survives scene loads.
        /// </summary>
        static bool initialized = false;
    }
}
