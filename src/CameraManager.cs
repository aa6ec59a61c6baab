/*
 * Moves the camera rig along x each frame, easing toward a target picked from the player's
 * distance to two border transforms and the way the player faces. Near a border the view stops at
 * that border; elsewhere it keeps the player 3 units off center. The y and z positions never
 * change.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public Transform[] borders=new Transform[2];
    private GameObject player;
    private Camera mainCam;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        mainCam = transform.GetChild(0).GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        Manager();
    }

    private void Manager()
    {
        // Without both borders the camera stays where it is.
        if (borders[0] == null || borders[1] == null)
            return;

        // These are full 2D distances, so height differences count too.
        float leftDist= Vector2.Distance(borders[0].position, player.transform.position);
        float rightDist = Vector2.Distance(borders[1].position, player.transform.position);
        float camPosX = 0;

        if (leftDist>6 &&rightDist>6)
        {
            if (leftDist <= 11.85f && player.transform.localScale.x == 1)
            {
                // aspect times orthographicSize is half the visible width, so this target puts the
                // view's left edge on the left border. Example: aspect 1.78 and size 5 give 8.9
                // units. Lerp with deltaTime*5 eases toward the target.
                camPosX = Mathf.Lerp(transform.position.x,borders[0].position.x+ mainCam.aspect * mainCam.orthographicSize, Time.deltaTime * 5);
            }
            else
            if (rightDist<=11.85f && player.transform.localScale.x==-1)
                {
                camPosX = Mathf.Lerp(transform.position.x, borders[1].position.x - mainCam.aspect * mainCam.orthographicSize, Time.deltaTime * 5);
            }
            else
                {
                // A scale x of exactly 1 puts the camera 3 units left of the player; any other
                // value puts it 3 units right.
                camPosX = Mathf.Lerp(transform.position.x, player.transform.localScale.x==1 ? player.transform.position.x-3 : player.transform.position.x+3, Time.deltaTime * 5);
            }
        }
        else
        if (leftDist<=6)
        {
            camPosX = Mathf.Lerp(transform.position.x, borders[0].position.x+mainCam.aspect * mainCam.orthographicSize, Time.deltaTime * 5);
        }
        else
        if (rightDist<=6)
        {
            camPosX = Mathf.Lerp(transform.position.x, borders[1].position.x - mainCam.aspect * mainCam.orthographicSize, Time.deltaTime * 5);
        }
        // camPosX is always set before this point: if the first test fails, one distance is at
        // most 6, so one of the last two branches runs.
        transform.position = new Vector3(camPosX,transform.position.y,transform.position.z);
        
        
    }
}
