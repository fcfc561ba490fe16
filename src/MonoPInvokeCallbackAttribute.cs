using System;

/// <summary>
/// Marks methods that will be called from native code.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the<see cref="MonoPInvokeCallbackAttribute"/> class.
    /// </summary>
    /// <param name="type">The type of the attributed method's class.</param>
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
