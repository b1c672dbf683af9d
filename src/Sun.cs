/*
 * Spawns walls copies of wallItemPrefab at random points 1000 units up, then spins about the
 * x-axis at rpm × 6 degrees per second, i.e. rpm revolutions per minute.
 */
using UnityEngine;

public class Sun : MonoBehaviour {
    public int walls = 100;
    public float rpm;
    public GameObject wallItemPrefab;
    private void Start()
    {
        for(int i = 0; i < walls; i++)
        {
            GameObject wall = Instantiate(wallItemPrefab);
            wall.transform.position = new Vector3(Random.Range(-400, 400), 1000, Random.Range(-150, 150));
        }
    }
    void Update ()
    {
        transform.Rotate((rpm*6 * Time.deltaTime), 0, 0);
	}
}
