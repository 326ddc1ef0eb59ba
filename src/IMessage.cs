/// <summary>
/// A message of one type that subscribers receive when it is sent.
/// </summary>
public interface IMessage
{
    string type { get; }

    void AddSubscriber(MessageHandler callback);

    void RemoveSubscriber(MessageHandler callback);

    void Send(object data = null);
}
