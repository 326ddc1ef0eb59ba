/// <summary>
/// Subscribers belong to this instance, so two Messages with the same type string do not share
/// them.
/// </summary>
public class Message : IMessage
{
    private event MessageHandler MessageEvent;
    private string _type;

    public string type { get { return _type; } }

    public Message(string type)
    {
        _type = type;
    }

    /// <summary>
    /// Subscribe to the message
    /// </summary>
    public void AddSubscriber(MessageHandler callback)
    {
        MessageEvent += callback;
    }

    /// <summary>
    /// Unscribe to the message
    /// </summary>
    public void RemoveSubscriber(MessageHandler callback)
    {
        MessageEvent -= callback;
    }

    /// <summary>
    /// Send the message, share data if there is any
    /// </summary>
    public void Send(object data = null)
    {
        // Sending with no subscribers does nothing, and data may be null.
        if (MessageEvent != null)
            MessageEvent(data);
    }
}
