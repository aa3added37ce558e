using UnityEngine;

/// <summary>
/// The main camera's screen transition: the camera effect covers the screen up to Cutoff, from 0
/// (nothing covered) to 1 (all covered).
/// </summary>
[RequireComponent(typeof(Camera))]
public class SimpleTransition : MonoBehaviour
{
    [Range(0, 1)]
    public float Cutoff = 0;
}
