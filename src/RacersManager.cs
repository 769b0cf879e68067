/*
 * Destroys the previous race's racers, then spawns eight new ones, each from a random prefab at
 * its own spawn point under the level transform. It then hands them to PositionManager for
 * ranking.
 */
using UnityEngine;

public class RacersManager : MonoSingleton<RacersManager> {

    [SerializeField]
    public int RacerTotal;
    [SerializeField]
    private GameObject[] RacerPrefab;
    [SerializeField]
    private GameObject[] SpawnPos;
    [SerializeField]
    private Transform LevelTransform;
    public GameObject[] SpawnedRacer;



    public void RaceSetup() {
        RaceEnd();
        int arrayTotal = 8;
        SpawnedRacer = new GameObject[arrayTotal];
        int racerIndex = 0;
        int spawnIndex = 0;
        for (; racerIndex < arrayTotal;) {
            Vector3 spawnPos = SpawnPos[spawnIndex].transform.position;
            var newRacer = RacerPrefab[Random.Range(0,RacerPrefab.Length)];
            SpawnedRacer[racerIndex] = Instantiate(newRacer, spawnPos, Quaternion.identity,LevelTransform);
            racerIndex++;
            // With eight racers the index runs 0 to 7, so SpawnPos needs at least eight entries
            // and the wrap back to 1 is never reached.
            if(spawnIndex < 8) {
                spawnIndex++;
            } else {
                spawnIndex = 1;
            }
        }
        PositionManager.Instance.RaceStart();
    }

    public void RaceEnd() {
        if(SpawnedRacer.Length > 0) {
            foreach (GameObject obj in SpawnedRacer) {
                Destroy(obj);
            }
        }

    }
       
}
