using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the shortest chain of map boxes, through the NeighborManager lists, from the box of the
/// current level to a target. CurBox holds that chain, current box first.
/// </summary>
public class PathManager : MonoBehaviour
{
    public List<GameObject> ContainerBox = new List<GameObject>();
    public List<Transform> CurBox = new List<Transform>();

    private MapManager mManager;
    private GameManager gManager;

    void Awake()
    {
        mManager = FindObjectOfType<MapManager>();
        gManager = FindObjectOfType<GameManager>();
    }

    /// <summary>
    /// The target is the box nearest pos; the map shows it at pos with the dots of the path.
    /// </summary>
    public void TargetVectorPos(Vector2 pos)
    {
        GameObject target = ContainerBox[0];
        for (int i = 0; i < ContainerBox.Count; i++)
        {
            if (Vector2.Distance(ContainerBox[i].transform.position, pos) < Vector2.Distance(target.transform.position, pos))
            {
                target = ContainerBox[i];
            }
        }

        CurBox = FindPath(ContainerBox.Find(x => x.name == gManager.currentNameLevel), target);

        mManager.ImageTarget.gameObject.SetActive(true);
        mManager.ImageTarget.transform.position = pos;
        mManager.ShowDotPath();
    }

    /// <summary>
    /// Breadth-first through the Neighbor lists, so the first chain that reaches the target is a
    /// shortest one. Empty when the start is not a map box or the target cannot be reached.
    /// </summary>
    List<Transform> FindPath(GameObject start, GameObject target)
    {
        List<Transform> path = new List<Transform>();
        if (start == null)
        {
            return path;
        }
        Dictionary<GameObject, GameObject> cameFrom = new Dictionary<GameObject, GameObject>();
        Queue<GameObject> queue = new Queue<GameObject>();
        cameFrom[start] = null;
        queue.Enqueue(start);
        while (queue.Count > 0)
        {
            GameObject box = queue.Dequeue();
            if (box == target)
            {
                for (GameObject step = target; step != null; step = cameFrom[step])
                {
                    path.Insert(0, step.transform);
                }
                break;
            }
            foreach (GameObject next in box.GetComponent<NeighborManager>().Neighbor)
            {
                if (!cameFrom.ContainsKey(next))
                {
                    cameFrom[next] = box;
                    queue.Enqueue(next);
                }
            }
        }
        return path;
    }
}
