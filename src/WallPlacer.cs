/*
 * Moves a wall-placement preview to follow node each frame, snapping its rotation to right angles
 * and its position to a 3-unit grid near the player's height. The preview shows only while the
 * player's invSlot is 1, and clicks act only then: left click builds a wall at the preview's pose
 * if walls stock remains and none is recorded there, and right click removes the recorded wall and
 * returns it to stock.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallPlacer : MonoBehaviour {
    public int walls = 10;
    public GameObject node;
    public GameObject player;
    public GameObject wallPrefab;
    /// <summary>
    /// Parallel to wallsPlaced: index i holds the position where wallsPlaced[i] was built.
    /// </summary>
    List<Vector3> wallPlacements = new List<Vector3>();
    List<GameObject> wallsPlaced = new List<GameObject>();
    // Update is called once per frame
    void Update ()
    {
        if (player.GetComponent<Player>().invSlot == 1)
            GetComponent<MeshRenderer>().enabled = true;
        else 
            GetComponent<MeshRenderer>().enabled = false;
        transform.position = node.transform.position;
        // Pitch and roll follow node but yaw follows the player, each rounded to the nearest
        // multiple of 90 degrees.
        transform.rotation = Quaternion.Euler(new Vector3(Mathf.Round(node.transform.rotation.eulerAngles.x / 90) * 90, Mathf.Round(player.transform.rotation.eulerAngles.y / 90) * 90, Mathf.Round(node.transform.rotation.eulerAngles.z / 90) * 90));

        if (transform.position.y < player.transform.position.y - 1)
            transform.position = new Vector3(transform.position.x, player.transform.position.y - 1, transform.position.z);
        if (transform.position.y > player.transform.position.y + 1)
            transform.position = new Vector3(transform.position.x, player.transform.position.y + 1, transform.position.z);
        // Height is clamped before rounding, so it can land outside the clamp range: player at
        // y=10 and node at y=14 give 11, then 12.
        transform.position = new Vector3(Mathf.Round(transform.position.x / 3) * 3, Mathf.Round(transform.position.y / 3) * 3, Mathf.Round(transform.position.z / 3) * 3);
        // Sideways walls, with yaw near 90 or 270, shift half a 3-unit cell along local x and z.
        if ((transform.rotation.eulerAngles.y > 265 && transform.rotation.eulerAngles.y < 275) || (transform.rotation.eulerAngles.y > 85 && transform.rotation.eulerAngles.y < 95))
            transform.Translate(1.5f, 0, 1.5f);
        if (!(transform.rotation.eulerAngles.x > 360 - 5 || transform.rotation.eulerAngles.x < 5))
            transform.Translate(0, 1.5f, 1.5f);
        if (transform.rotation.eulerAngles == new Vector3(90, 270, 0) || transform.rotation.eulerAngles == new Vector3(90, 90, 0))
            transform.Translate(0, -1.5f, -1.5f);

        if (Input.GetMouseButtonDown(0) && walls > 0 && GetComponent<MeshRenderer>().enabled)
        {
            int exists = -1;
            // Only position is compared, so a wall recorded at this spot blocks building whatever
            // its rotation.
            for (int i = 0; i < wallsPlaced.Count; i++)
                if (transform.position == wallPlacements[i])
                {
                    exists = i;
                    break;
                }
            if(exists == -1)
            {
                walls--;
                GameObject wall = Instantiate(wallPrefab);
                wall.transform.position = transform.position;
                wall.transform.rotation = transform.rotation;
                wallPlacements.Add(transform.position);
                wallsPlaced.Add(wall);
            }
        }
        if (Input.GetMouseButtonDown(1) && GetComponent<MeshRenderer>().enabled)
        {
            int exists = -1;
            for (int i = 0; i < wallsPlaced.Count; i++)
                if (transform.position == wallPlacements[i])
                {
                    exists = i;
                    break;
                }
            if (exists != -1)
            {
                walls++;
                Destroy(wallsPlaced[exists]);
                wallsPlaced.Remove(wallsPlaced[exists]);
                wallPlacements.Remove(wallPlacements[exists]);
            }
        }
    }
}
