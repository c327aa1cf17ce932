using UnityEngine;

/// <summary>
/// One instance per scene: found once, then cached until it is destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance)
            {
                return _instance;
            }

            _instance = FindObjectOfType<T>();
            return _instance;
        }
    }
}
