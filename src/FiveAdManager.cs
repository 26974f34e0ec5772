/// <summary>
/// Five ad manager. 未使用
/// </summary>
using UnityEngine;

/// <summary>
/// Empty component.
/// </summary>
public class FiveAdManager : MonoBehaviour {
}
