using UnityEngine;

/// <summary>
/// One live instance of a MonoBehaviour per type. Instance finds the component in the scene, or
/// makes a GameObject named after the type that holds it; a destroyed instance is looked up again.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Object.FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
