/// <summary>
/// Receives the data sent with a message, or null.
/// </summary>
public delegate void MessageHandler(object data);
