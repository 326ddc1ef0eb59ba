using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// T is a class of public static fields, and each field's value becomes one message type string.
/// </summary>
public abstract class AbstractMessageConfig<T>
{
    /// <summary>
    /// Returns all messages in the T's class by using reflection
    /// </summary>
    public static List<IMessage> GetMessages()
    {
        var type = typeof(T); // e.g. MyMessageConfig
        var fields = type.GetFields( BindingFlags.Public // match public
                       | BindingFlags.Static); // match static

        var result = new List<IMessage>();
        foreach (var fieldInfo in fields)
        {
            // Each call builds new Message objects, so subscribers added to one returned list are
            // not shared with another call.
            result.Add(new Message(fieldInfo.GetValue(null).ToString())); // fieldInfo.GetValue(null) = returns a message            
        }
        
        return result;
    }
}
