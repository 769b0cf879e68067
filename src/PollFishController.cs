/*
 * Singleton component that adds no members, so all its behaviour is inherited from MonoSingleton.
 */
using UnityEngine;

public class PollFishController : MonoSingleton<PollFishController>
{

}
