using UnityEngine;

/// <summary>
/// Marks a spike: the player loses health when it runs into one.
/// </summary>
public class Spike : MonoBehaviour
{
}
