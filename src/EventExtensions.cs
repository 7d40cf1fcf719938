namespace EventExtensions {
    public delegate void EventDelegate();

    public static class EventDelegateExtensions {
        /// <summary>
        /// Raises the event; an event with no subscribers is null and is left alone.
        /// </summary>
        public static void Fire(this EventDelegate eventDelegate) {
            if (eventDelegate != null)
                eventDelegate();
        }
    }
}
