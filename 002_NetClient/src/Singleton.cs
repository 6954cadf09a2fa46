/*
 * Gives each class type T one shared instance, created with new T() the first time Instance is
 * read.
 */
using System.Security.Policy;


public class Singleton<T> where T : class,new()
{
    private static T _instance = null;
    public static T Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new T();
            }

            return _instance;
        }
    }
}
