/*
 * Stores a track piece's z length for placement and cleanup.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
    public float groundLength;
}
