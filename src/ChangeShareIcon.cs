using UnityEngine;

/// <summary>
/// Set iOS share icon sprite (usually a jpeg --- ideally resolution* sprite size + padding)
/// </summary>
public class ChangeShareIcon : MonoBehaviour
{
    public Sprite IosSprite;
}
