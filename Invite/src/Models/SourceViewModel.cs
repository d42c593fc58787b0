namespace Invite.Models
{
    /// <summary>
    /// Binding context that exposes a page's collection as Items.
    /// </summary>
    public class SourceViewModel<T>
    {
        public T Items { get; }

        public SourceViewModel(T items)
        {
            Items = items;
        }
    }
}
