using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on each map box. GameManager.CloseZone removes a closed box from every list, so no path
/// passes through it.
/// </summary>
public class NeighborManager : MonoBehaviour
{
    public List<GameObject> Neighbor = new List<GameObject>();
}
