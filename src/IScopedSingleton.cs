/// <summary>
/// A ScopedSingleton, torn down with the others by ScopedSingletonManager.DestroyScopedSingletons.
/// </summary>
public interface IScopedSingleton
{
    void OnDestroy();
}
