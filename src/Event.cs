/*
 * Concrete UnityEvent subclasses, so generic events can be created with new.
 */
using UnityEngine.Events;

public class Event<T> : UnityEvent<T>
{
}

public class Event<T, K> : UnityEvent<T, K>
{
}
