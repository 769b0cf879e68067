/*
 * Marks the parent PlayerController's landing as perfect when this trigger touches an object
 * tagged Ground while a game is being played.
 */
using UnityEngine;

public class PerfectCheck : MonoBehaviour {
    private void OnTriggerEnter(Collider col) {
        if (col.gameObject.tag == "Ground") {
            perfect();
        }

    }

    public void perfect() {
        if (GameController.Instance._playing) {
            var player = transform.parent.GetComponent<PlayerController>();
            player.Perfect = true;
        }
    }
}
