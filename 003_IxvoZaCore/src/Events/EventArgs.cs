namespace IxvoZa.Core.Events
{
    /// <summary>
    /// Event data carrying one value; a value converts to it, so it can be raised with the value alone.
    /// </summary>
    public class EventArgs<T> : System.EventArgs
    {
        public T Value { get; }

        public EventArgs(T value)
        {
            Value = value;
        }

        public static implicit operator EventArgs<T>(T value)
        {
            return new EventArgs<T>(value);
        }
    }
}
