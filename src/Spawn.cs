using UnityEngine;

/// <summary>
/// Where GameManager places a new enemy, and the node it walks to first.
/// </summary>
[System.Serializable]
public class Spawn
{
    public Vector3 position;
    public Node start;
}
