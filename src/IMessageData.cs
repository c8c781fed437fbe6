/// <summary>
/// Data that travels with a server message to its callbacks.
/// </summary>
public interface IMessageData
{
}
