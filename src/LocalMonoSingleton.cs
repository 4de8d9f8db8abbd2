using UnityEngine;

/// <summary>
/// Basic singleton pattern.
/// It allows you to make so you can refer to MonoBehaviour as singleton.
/// </summary>
public class LocalMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;
    protected bool isLegal = true;

    /// <summary>
    /// Unlike the global variant, this does not survive scene loads. Each scene gets its own
    /// instance.
    /// </summary>
    protected virtual void Awake()
    {
        if (_instance == null)
        {
            //If I am the first instance, make me the Singleton
            _instance = (T)(object)this;
        }
        else
        {
            //If a Singleton already exists and you find
            //another reference in scene, destroy it!
            if (this != _instance)
            {
                // A duplicate destroys its GameObject and marks itself illegal so overriding Awake
                // methods can bail out.
                Destroy(this.gameObject);

                isLegal = false;
                return;
            }
        }
    }

    /// <summary>
    /// This clears the static slot so the next scene's instance can register in Awake. Overrides
    /// must call base.OnDestroy.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }

            return _instance;
        }
    }
}
