/*
 * Acts as a trigger sensor under an AI bike. Entering a "Death"-tagged trigger, or calling dead
 * directly, calls Dead on the parent's AIBike.
 */
using UnityEngine;

public class AIDeathCheck : MonoBehaviour
{
    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Death")
        {
           dead();
        }
    }

    public void dead()
    {
        AIBike ai = transform.parent.GetComponent<AIBike>();
        ai.Dead();
    }
}
