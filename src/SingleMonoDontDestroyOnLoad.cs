using UnityEngine;

/// <summary>
/// The first one is kept across scene loads. A later one, which each theme scene brings along,
/// destroys its own object before it starts and leaves Instance on the first.
/// </summary>
public class SingleMonoDontDestroyOnLoad<T> : SingleMono<T> where T : SingleMonoDontDestroyOnLoad<T>
{
    protected override void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }
}
