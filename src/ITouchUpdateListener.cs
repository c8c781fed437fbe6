public interface ITouchUpdateListener
{
    /// <summary>
    /// Called by InputFriend once no finger or mouse button is down any more.
    /// </summary>
    void FingerLifted();
}
