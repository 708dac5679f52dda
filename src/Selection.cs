using System.Collections.Generic;

namespace MustEatBrains
{
    /// <summary>
    /// A cursor over a list that starts at the first item. Next and Previous wrap around at the
    /// ends, so a selection can be cycled in either direction.
    /// </summary>
    public class Selection<T>
    {
        private List<T> _items;

        public Selection(List<T> items)
        {
            _items = items;
        }

        public T Current
        {
            get { return _items[CurrentIndex]; }
        }

        public int CurrentIndex { get; private set; }

        public int Count
        {
            get { return _items.Count; }
        }

        public bool HasNext
        {
            get { return CurrentIndex + 1 < Count; }
        }

        public bool HasPrevious
        {
            get { return CurrentIndex > 0; }
        }

        public void Next()
        {
            CurrentIndex = (CurrentIndex + 1) % Count;
        }

        public void Previous()
        {
            CurrentIndex = (CurrentIndex + Count - 1) % Count;
        }
    }
}
