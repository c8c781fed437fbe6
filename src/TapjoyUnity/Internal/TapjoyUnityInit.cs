/*
 * Connects the Tapjoy runtime to Unity on the first Awake of any instance. It installs the Android
 * binding, forwards SceneManager events to UnityDependency, and supplies delegates for scene
 * queries and JSON serialization. Scenes cross that boundary as SceneCompat values built by Wrap.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TapjoyUnity.Internal
{
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        static bool initialized;

        void Awake()
        {
            // The static flag makes later instances skip setup, so the handlers are not subscribed
            // twice.
            if (!initialized)
            {
                initialized = true;

                ApiBindingAndroid.Install();

                // Unity SceneManager callbacks
                SceneManager.activeSceneChanged += (oldScene, newScene) =>
                {
                    UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
                };
                // The load mode is passed on as its integer value.
                SceneManager.sceneLoaded += (scene, mode) => UnityDependency.OnSceneLoaded(Wrap(scene), (int)mode);
                SceneManager.sceneUnloaded += (scene) => UnityDependency.OnSceneUnloaded(Wrap(scene));

                UnityDependency.sceneCount = () => SceneManager.sceneCount;
                UnityDependency.GetActiveScene = () => Wrap(SceneManager.GetActiveScene());
                UnityDependency.GetSceneAt = (index) => Wrap(SceneManager.GetSceneAt(index));


                // Unity JSON serialization
                UnityDependency.ToJson = JsonUtility.ToJson;
            }
        }

        // Helpers

        static UnityCompat.SceneCompat Wrap(Scene scene)
        {
            // Packs the scene with its validity, build index, name and path into a SceneCompat.
            return new UnityCompat.SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
        }
    }
}
