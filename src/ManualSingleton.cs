using UnityEngine;

/// <summary>
/// A behaviour placed in a scene by hand. Awake makes it the Instance, so each scene load replaces
/// the instance with the one of the new scene.
/// </summary>
public class ManualSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = this as T;
    }
}
