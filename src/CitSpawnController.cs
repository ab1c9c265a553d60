using UnityEngine;

/// <summary>
/// Spawns a worker shell every spawnRate seconds while the controller has fewer than maxCits
/// children.
/// </summary>
public class CitSpawnController : MonoBehaviour {
    public float spawnRate = 10;
    public int maxCits = 50;
    private int citCount = 0;
    private float nextSpawn;
    private Object newCitShell;

    void Start()
    {
        newCitShell = Resources.Load("CitShell");
    }

    private void CitSpawn()
    {
        GameObject[] spawns = GameObject.FindGameObjectsWithTag("CitSpawn");
        if (spawns != null && spawns.Length > 0)
        {
            print("Cit Spawning");
            GameObject spawn = spawns[Random.Range(0, spawns.Length)]; //choose a random spawn spot and spawn
            // The spawn point stays reserved until CitShell frees it after hatching.
            spawn.tag = "CitSpawnUsed";
            GameObject citShell = (GameObject)Instantiate(newCitShell, spawn.transform.position, spawn.transform.rotation);
            CitShell citShellInfo = citShell.GetComponent<CitShell>();
            citShellInfo.spawnPoint = spawn;
            citShell.transform.parent = this.transform; //make it a child of the spawn controller
        }
    }

    void Update()
    {
        if (Time.time > nextSpawn)
        {
            // Children include unhatched shells and newly hatched workers, which are reparented to
            // the controller's parent.
            if (this.transform.childCount < maxCits)
            {
                nextSpawn = Time.time + spawnRate;
                CitSpawn(); //spawn a cit at a time interval as long as the max isn't hit
            }
            else
            {
                // When the cap is reached the next check waits twice as long, e.g. 20 seconds with
                // the default rate.
                nextSpawn = Time.time + spawnRate * 2; //push it back farther if the max has been hit
            }
        }

    }


}
