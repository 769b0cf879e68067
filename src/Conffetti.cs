using DG.Tweening;
using UnityEngine;

/// <summary>
/// Spawns a confetti burst at this object's place (a win, a new prize) and clears it later.
/// </summary>
public class Conffetti : MonoSingleton<Conffetti>
{
    [SerializeField] private GameObject _conffettiPrefab;
    [SerializeField] private float _lifetime = 3f;

    public void spawnConffetti()
    {
        GameObject conffetti = Instantiate(_conffettiPrefab, transform.position, transform.rotation, transform);
        DOVirtual.DelayedCall(_lifetime, () => Destroy(conffetti));
    }
}
