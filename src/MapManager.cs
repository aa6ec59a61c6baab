using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map: marks the player's box, the target and the dots of the path. Each map box holds its dot
/// as child 0.
/// </summary>
public class MapManager : MonoBehaviour
{
    public Image ImageTarget;
    public Image ImagePlayer;

    private PathManager pManager;

    void Awake()
    {
        pManager = FindObjectOfType<PathManager>();
    }

    /// <summary>
    /// A name that is no map box, such as "house", leaves the mark where it was. While a target is
    /// set the path is found again from the new box, and cleared once the target's box is reached.
    /// </summary>
    public void RePosMap(string nameLevel)
    {
        GameObject box = pManager.ContainerBox.Find(x => x.name == nameLevel);
        if (box == null)
        {
            return;
        }
        ImagePlayer.transform.position = box.transform.position;

        if (ImageTarget.gameObject.activeSelf)
        {
            pManager.TargetVectorPos(ImageTarget.transform.position);
            if (pManager.CurBox.Count > 0 && pManager.CurBox[pManager.CurBox.Count - 1] == box.transform)
            {
                ClearDotPath();
            }
        }
    }

    public void ShowDotPath()
    {
        foreach (GameObject box in pManager.ContainerBox)
        {
            box.transform.GetChild(0).gameObject.SetActive(pManager.CurBox.Contains(box.transform));
        }
    }

    public void ClearDotPath()
    {
        ImageTarget.gameObject.SetActive(false);
        pManager.CurBox.Clear();
        ShowDotPath();
    }
}
