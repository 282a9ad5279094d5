using UnityEngine;

/// <summary>
/// The fade overlay on "BackgroundFade"; nothing is called on it yet.
/// </summary>
public class GuiFader : MonoBehaviour
{
}
