using UnityEngine;

/// <summary>
/// Icon configuration on "GameIconMgr"; nothing is called on it yet.
/// </summary>
public class IconConfigMgr : MonoBehaviour
{
}
