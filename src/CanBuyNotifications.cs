/*
 * Updates the upgrade-shop notifications on every frame while GameController reports not playing.
 * It compares saved currency with four upgrade costs from UpgradeManager, then shows or hides each
 * bubble and tints it gold or grey. All four blocks also write CanLoop and direction on the
 * ShineAcross of buyBubbles[3], and they run in order, so the last block decides those values each
 * frame. Both arrays need at least four entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanBuyNotifications : MonoBehaviour
{
    [SerializeField] private GameObject[] notifBubbles;
    [SerializeField] private Image[] buyBubbles;
    public Color gold, grey;

    private void Update()
    {
        // Nothing runs during play, so the bubbles keep the state they had when the race began.
        if (!MonoSingleton<GameController>.Instance._playing)
        {
            //Speed
            if (PersistenceEngine.Instance.Currency >= MonoSingleton<UpgradeManager>.Instance.CurrSpeedCost)
            {
                notifBubbles[0].SetActive(true);
                // These two shine writes are overwritten by the blocks below in the same frame.
                buyBubbles[3].gameObject.GetComponent<ShineAcross>().CanLoop = true;
                buyBubbles[3].gameObject.GetComponent<ShineAcross>()._direction = ShineAcross.Direction.RightToLeft;
                buyBubbles[0].color = gold;
            }
            else
            {
                notifBubbles[0].SetActive(false);
                buyBubbles[3].gameObject.GetComponent<ShineAcross>().CanLoop = false;
                buyBubbles[3].gameObject.GetComponent<ShineAcross>()._direction = ShineAcross.Direction.LeftToRight;
                buyBubbles[0].color = grey;
            }
            //BOOST
            if (PersistenceEngine.Instance.Currency >= MonoSingleton<UpgradeManager>.Instance.CurrBoostCost)
            {
                notifBubbles[1].SetActive(true);
                buyBubbles[3].gameObject.GetComponent<ShineAcross>()._direction = ShineAcross.Direction.RightToLeft;
                buyBubbles[3].gameObject.GetComponent<ShineAcross>().CanLoop = true;
                buyBubbles[1].color = gold;
            }
            else
            {
                notifBubbles[1].SetActive(false);
                buyBubbles[3].gameObject.GetComponent<ShineAcross>().CanLoop = false;
                buyBubbles[3].gameObject.GetComponent<ShineAcross>()._direction = ShineAcross.Direction.LeftToRight;
                buyBubbles[1].color = grey;
            }
            //TRICKS
            if (PersistenceEngine.Instance.Currency >= MonoSingleton<UpgradeManager>.Instance.CurrTricksCost)
            {
                notifBubbles[2].SetActive(true);
                buyBubbles[3].gameObject.GetComponent<ShineAcross>()._direction = ShineAcross.Direction.RightToLeft;
                buyBubbles[3].gameObject.GetComponent<ShineAcross>().CanLoop = true;
                buyBubbles[2].color = gold;
            }
            else
            {
                notifBubbles[2].SetActive(false);
                buyBubbles[3].gameObject.GetComponent<ShineAcross>().CanLoop = false;
                buyBubbles[3].gameObject.GetComponent<ShineAcross>()._direction = ShineAcross.Direction.LeftToRight;
                buyBubbles[2].color = grey;
            }
            //OFFLINE
            if (PersistenceEngine.Instance.Currency >= MonoSingleton<UpgradeManager>.Instance.CurrOfflinesCost)
            {
                notifBubbles[3].SetActive(true);
                buyBubbles[3].gameObject.GetComponent<ShineAcross>().CanLoop = true;
                // Both branches of this last block set LeftToRight. After every frame the shine
                // direction is LeftToRight, and CanLoop depends only on whether the offline cost
                // is affordable.
                buyBubbles[3].gameObject.GetComponent<ShineAcross>()._direction = ShineAcross.Direction.LeftToRight;
                // Index 3 serves both as the offline tint and as the holder of the shared shine
                // component.
                buyBubbles[3].color = gold;
            }
            else
            {
                notifBubbles[3].SetActive(false);
                buyBubbles[3].gameObject.GetComponent<ShineAcross>()._direction = ShineAcross.Direction.LeftToRight;
                buyBubbles[3].gameObject.GetComponent<ShineAcross>().CanLoop = false;
                buyBubbles[3].color = grey;
            }
        }

    }
}
