using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Caches GetComponent lookups made every time a component is used.
/// </summary>
public static class ComponentFastAccess
{
    private static readonly Dictionary<Component, Animator> _animators = new Dictionary<Component, Animator>();

    public static Animator GetAnimator(Component component)
    {
        Animator animator;
        if (!_animators.TryGetValue(component, out animator) || !animator)
        {
            animator = component.GetComponent<Animator>();
            _animators[component] = animator;
        }
        return animator;
    }
}
