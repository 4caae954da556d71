namespace NBVxxK60MNIXCDk0ArJ
{
    /// <summary>
    /// A channel of image values handed to the annotations.
    /// </summary>
    internal class Channel<T>
    {
    }
}
