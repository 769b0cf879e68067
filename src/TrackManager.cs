/*
 * Builds the race track from segment prefabs as the camera advances. New clears the old segments,
 * picks a segment set from a pool that grows with total wins, and lays the first pieces. Update
 * then destroys segments left far behind the camera and tops the list back up to eight, each
 * joined to the end of the last. The running segment count, compared with the level length,
 * decides when ending pieces replace random ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackManager : MonoSingleton<TrackManager> {

    [SerializeField] GameObject[] Level1_Segs,
        Level2_Segs,
        Level3_Segs,
        Level4_Segs,
        Level5_Segs,
        Level6_Segs,
        Curr_segs;

    [SerializeField]
    private int levelChoice;
    [SerializeField]
    private int SegOverallCount;
    private int EndPos;
    /// <summary>
    /// Live segments in track order; the last entry is where the next segment is attached.
    /// </summary>
    List<GameObject> currentSegments = new List<GameObject>();

    int seg_num = 8;

    public bool canSpawn = false;

    public void New() {
        SegOverallCount = 0;
        canSpawn = true;

        //destory current children
        for (int i = 0; i < currentSegments.Count; i++) {
            Destroy(currentSegments[i]);
        }
        currentSegments.Clear();

        // Under 100 wins the pool cycles sets 1 to 3, from 100 to 249 sets 1 to 4, from 250 to 499
        // sets 1 to 5, and from 500 on all six sets. levelChoice persists between calls, so with
        // 120 wins and levelChoice 2, Level3_Segs is used and the next race gets Level4_Segs.
        if (PersistenceEngine.Instance.OverallWins < 100) {
            if (levelChoice == 0) {
                Curr_segs = Level1_Segs;
            }
            if (levelChoice == 1) {
                Curr_segs = Level2_Segs;
            }
            if (levelChoice == 2) {
                Curr_segs = Level3_Segs;
            }

            levelChoice += 1;
            if (levelChoice > 2) {
                levelChoice = 0;
            }
        } else if (PersistenceEngine.Instance.OverallWins >= 100 && PersistenceEngine.Instance.OverallWins < 250) {
            if (levelChoice == 0) {
                Curr_segs = Level1_Segs;
            }
            if (levelChoice == 1) {
                Curr_segs = Level2_Segs;
            }
            if (levelChoice == 2) {
                Curr_segs = Level3_Segs;
            }
            if (levelChoice == 3) {
                Curr_segs = Level4_Segs;
            }

            levelChoice += 1;
            if (levelChoice > 3) {
                levelChoice = 0;
            }
        } else if (PersistenceEngine.Instance.OverallWins >= 250 && PersistenceEngine.Instance.OverallWins < 500) {
            if (levelChoice == 0) {
                Curr_segs = Level1_Segs;
            }
            if (levelChoice == 1) {
                Curr_segs = Level2_Segs;
            }
            if (levelChoice == 2) {
                Curr_segs = Level3_Segs;
            }
            if (levelChoice == 3) {
                Curr_segs = Level4_Segs;
            }
            if (levelChoice == 4) {
                Curr_segs = Level5_Segs;
            }

            levelChoice += 1;
            if (levelChoice > 4) {
                levelChoice = 0;
            }
        } else if (PersistenceEngine.Instance.OverallWins >= 500) {
            if (levelChoice == 0) {
                Curr_segs = Level1_Segs;
            }
            if (levelChoice == 1) {
                Curr_segs = Level2_Segs;
            }
            if (levelChoice == 2) {
                Curr_segs = Level3_Segs;
            }
            if (levelChoice == 3) {
                Curr_segs = Level4_Segs;
            }
            if (levelChoice == 4) {
                Curr_segs = Level5_Segs;
            }
            if (levelChoice == 5) {
                Curr_segs = Level6_Segs;
            }

            levelChoice += 1;
            if (levelChoice > 5) {
                levelChoice = 0;
            }
        }
        // EndPos is a segment count, not a distance; SegOverallCount is compared against it each
        // time a segment is placed.
        EndPos = LevelController.Instance.LevelLength;
        Spawn(true);
    }

    void Spawn(bool first = false) {
        // The bound is re-read after every spawn, so from an empty list one call adds four
        // segments (it stops when i and Count both reach 4). Update calls Spawn again on later
        // frames until eight are live.
        for (int i = 0; i < seg_num - currentSegments.Count; i++) {
            if (currentSegments.Count == 0) {
                if (first) {
                    // Curr_segs[0] is the start piece, placed at z = -5 only on the first spawn of
                    // a track.
                    GameObject g = Instantiate(Curr_segs[0], new Vector3(0, 0, -5), Quaternion.identity);
                    g.transform.SetParent(transform);
                    currentSegments.Add(g);
                    SegOverallCount++;
                } else {
                    SpawnNormalSeg();
                }

            } else {
                SpawnNormalSeg(true);
            }
        }
    }

    void SpawnNormalSeg(bool posAtEnd = false) {
        GameObject g;

        if (posAtEnd) {
            // The last segment's first child marks its exit, and that child's world position
            // becomes the new segment's origin.
            Transform pos = currentSegments[currentSegments.Count - 1].transform.GetChild(0);
            Vector3 p = currentSegments[currentSegments.Count - 1].transform.TransformPoint(pos.localPosition);
            // Indices 3 and up are regular pieces; Random.Range excludes its upper bound, so it
            // picks 3 to Length-1. Index 1 is placed once, when the count equals EndPos, and index
            // 2 for every segment after that. For example, with EndPos 20, counts 1 to 19 get
            // random pieces, count 20 gets Curr_segs[1] and count 21 onward gets Curr_segs[2].
            if (SegOverallCount < EndPos) {
                g = Instantiate(Curr_segs[Random.Range(3, Curr_segs.Length)], p, Quaternion.identity);
                g.transform.SetParent(transform);
                currentSegments.Add(g);
            }
            if (SegOverallCount == EndPos) {
                g = Instantiate(Curr_segs[1], p, Quaternion.identity);
                g.transform.SetParent(transform);
                currentSegments.Add(g);
            }

            if (SegOverallCount > EndPos) {
                g = Instantiate(Curr_segs[2], p, Quaternion.identity);
                g.transform.SetParent(transform);
                currentSegments.Add(g);
            }
        } else {
            // With no segment to attach to, a regular piece is placed at the origin.
            g = Instantiate(Curr_segs[Random.Range(3, Curr_segs.Length)], Vector3.zero, Quaternion.identity);
            g.transform.SetParent(transform);
            currentSegments.Add(g);
        }
        SegOverallCount++;
    }

    void Update() {
        if (canSpawn) {
            for (int i = 0; i < currentSegments.Count; i++) {
                Transform pos = currentSegments[i].transform.GetChild(0);
                // A segment is dropped once its exit point is more than 100 units behind the main
                // camera along z.
                if (currentSegments[i].transform.TransformPoint(pos.localPosition).z < Camera.main.transform.position.z - 100) {                    
                    GameObject g = currentSegments[i];
                    currentSegments.RemoveAt(i);
                    Destroy(g);
                }
            }

            if (currentSegments.Count < seg_num) {
                Spawn();
            }
        }

    }
}
