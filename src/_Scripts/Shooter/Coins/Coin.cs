/*
 * Coin pickup that shrinks and removes itself after its alive time. On contact with a Hero it
 * credits the hero's stats and the global wallet, then spawns its effect, sound and a "+1" popup.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;

public class Coin : MonoBehaviour
{
    [SerializeField] private SN<float> _aliveTime = 10;
    [SerializeField] private AudioClip _audioClip;
    [SerializeField] private GameObject _effect;

    private void Awake()
    {
        float effectTime = 0.5f;
        // The scale-down starts effectTime before destruction so the bounce ends as the object
        // goes. With _aliveTime.Value at 10, it begins at 9.5 s.
        if (_aliveTime.HasValue)
        {
            this.StartCoroutineDoAfterXSec(_aliveTime.Value - effectTime, () =>
                transform.DOScale(0.25f, effectTime).SetEase(Ease.OutBounce));
            GameObjectFactory.Destroy(gameObject, _aliveTime.Value);
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        var hero = collider.GetComponent<Hero>();
        if (!hero)
            return;
        hero.StatsContainer.OnTakeCoin();
        // Unity defers Destroy to the end of the frame, so transform can still be read below.
        Destroy(gameObject);
        if (_effect)
            GameObjectFactory.Instantiate(_effect, transform.position, transform.rotation, transform.parent);
        if (_audioClip)
        {
            Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_audioClip, null);
        }
        Globals.Instance.Wallet.AddCoin(1);
        Globals.Instance.DamagePopTextFactory.SpawnPopText("+1<sprite=\"coin\" index=0/>", 0.75f, Color.red, transform.position);
    }
}
