/*
 * Every frame while playing, ranks the player and eight spawned racers by how far along z each one
 * is. It puts the crown on the leader and stores the player's 1-based place.
 */
using System;
using UnityEngine;

public class PositionManager : MonoSingleton<PositionManager> {

    [SerializeField] private GameObject Player;
    [SerializeField] private GameObject[] racersPos;

    public int PlayerPos;
   
    
    public void RaceStart() {
        int slot = 0;
        // Slot 0 is the player and slots 1 to 8 read SpawnedRacer 0 to 7, so RacersManager must
        // have spawned its racers before this runs.
        int ArrayTotal = 9;
        racersPos = new GameObject[ArrayTotal];
        for (; slot < ArrayTotal; slot++) {
            if (slot == 0) {
                racersPos[slot] = Player;
            } else {
                racersPos[slot] = RacersManager.Instance.SpawnedRacer[slot - 1];
            }
        }

    }

    // Update is called once per frame
    private void Update () {
        if (GameController.Instance._playing == true) {
            Array.Sort(racersPos, ZPositionComparison);
            findPlayer();
        }
    }

    private void findPlayer() {
        racersPos[0].GetComponent<CrownManager>().TurnCrownOn();
        for (int i = 0; i < racersPos.Length; i++) {
            if (i > 0) {
                racersPos[i].GetComponent<CrownManager>().TurnCrownOff();
            }
            if (racersPos[i].name == "Player") {
                // The player is found by object name, so it must be named Player. If it has the
                // third-largest z, PlayerPos is 3.
                PlayerPos = i + 1;
            }
        }
    }

    private int ZPositionComparison(GameObject a, GameObject b) {
        if(a == null) {
            return b == null ? 0 : -1;
        }
        if(b == null) {
            return 1;
        }

        float z1 = a.transform.position.z;
        float z2 = b.transform.position.z;

        // The reversed comparison sorts the largest z first, and null entries sort ahead of all
        // others.
        return z2.CompareTo (z1);
    }
}
