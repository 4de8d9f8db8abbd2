using UnityEngine;

/// <summary>
/// The scene singleton LocalMonoSingleton under the name most scripts use, read through Instance.
/// </summary>
public class MonoBehaviourSingleton<T> : LocalMonoSingleton<T> where T : MonoBehaviour
{
    public static T Instance
    {
        get
        {
            return instance;
        }
    }
}
