/// <summary>
/// Lazily creates one shared T the first time Instance is read; the setter can replace or clear it.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T _instance; 
    public static T Instance
    {
        get
        {
          if (_instance == null)      
              _instance = new T();
          return _instance;
        }
        set
        {
            _instance = value;
        }
    }

}
