/*
 * Serializable non-generic UnityEvent types carrying a bool or a float.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityEventBool : UnityEvent<bool>
{
}

[Serializable]
public class UnityEventFloat : UnityEvent<float>
{
}
