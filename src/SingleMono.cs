using UnityEngine;

/// <summary>
/// One live object of a type, reached through Instance. Set in Awake, so it also reaches an object
/// that hides itself later; a later object of the same type takes Instance over.
/// </summary>
public class SingleMono<T> : MonoBehaviour where T : SingleMono<T>
{
    public static T Instance;

    protected virtual void Awake()
    {
        Instance = (T)this;
    }
}
