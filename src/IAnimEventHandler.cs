public interface IAnimEventHandler
{
    /// <summary>
    /// Receives an animation event's string; returns true when it handled the event.
    /// </summary>
    bool eventHandler(string eventString);
}
