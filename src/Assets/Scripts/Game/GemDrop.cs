/*
 * A pickup gem that reacts to the first Hero that touches it. It recolors itself in that hero's
 * colors, credits points through the hero's stats, then plays a sound and a pop text. It grows
 * briefly, then spawns particles and destroys itself. The _isDead flag keeps the pickup from
 * running twice even if more triggers arrive during the short despawn delay. Pop texts are cached
 * by point value in a static dictionary that every gem shares.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EPOOutline;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using Random = UnityEngine.Random;

public class GemDrop : MonoBehaviour
{
    [SerializeField]
    float _points = 10;

    [SerializeField]
    Vector2 _pitchRange = new Vector2(1, 1);
    
    [SerializeField]
    Outlinable _outlinable;
    
    [Header("audio")]
    [SerializeField]
    AudioClip[] _audioClips;
    
    [SerializeField]
    GameObject _particlePrefab;
    
    bool _isDead = false;
    
    void OnTriggerEnter(Collider other)
    {
        // This is set before any effect runs, so the 0.1 s animation window cannot award points
        // twice.
        if (_isDead)
            return;
        if (other.TryGetComponent(out Hero hero))
        {
            _isDead = true;
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var r in renderers)
            {                
                // Every material slot is replaced by the hero's transparent material, and the
                // renderer keeps its slot count.
                r.sharedMaterials = EnumerableUtils.YieldCount(r.sharedMaterials.Count(), hero.GetColorInfo().TransparentMaterial).ToArray();
            }

            _outlinable.OutlineParameters.Color = hero.GetColorInfo().MainColor; ;
            
            // The hero stats return the amount actually credited, which can differ from _points,
            // and everything below uses that amount.
            var realPoints = hero.HeroStats.OnGemPoints(_points);
            Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_audioClips.TakeOneRandom(), pitch: Random.Range(_pitchRange.x, _pitchRange.y));

            // déclenchera pop text, particles, & deletions
            if (!_localizedStrings.ContainsKey(realPoints))
            {
                var locale = new LocalizedString("Default", "POINTS_DISPLAY");
                locale.AddOrSetParameters(new Dictionary<string, object>
                {
                    ["count"] = realPoints,
                    ["size"] = 1,
                });

                _localizedStrings[realPoints] = "+" + locale.GetLocalizedString();
            }
            var txt = _localizedStrings[realPoints];
            
            // Mathf.Log is the natural log: 10 points gives about 1.15, while 3 points gives about
            // 0.55 and is raised to the 0.75 floor.
            float scaleScore = Mathf.Log(realPoints) * 0.5f;
            scaleScore = Mathf.Max(scaleScore, 0.75f);
            
            Globals.Instance.DamagePopTextFactory.SpawnPopText(txt, scaleScore, hero.GetColorInfoData().MainColor, other.transform.position);
            
            const float animationDuration = 0.1f;
            
            // fait grossir puis despwan
            transform.DOScale(Vector3.one * 1.33f, animationDuration).SetEase(Ease.OutBounce);

            // Particles and destruction wait until the scale tween has had time to finish.
            CoroutineUtils.StartCoroutineDoAfterXSec(this, animationDuration,() =>
                {
                    
                    var particles = Globals.Instance.ReusableParticles.PlayEffect(_particlePrefab, other.transform.position, Quaternion.identity);
                    if (particles)
                    {
                        // Five particles per point, capped at 50: 3 points gives 15, and 12 points
                        // gives 50.
                        int wantedCount = Mathf.CeilToInt(Mathf.Min(realPoints * 5, 50));
                        var ps = particles.GetComponent<ParticleSystem>();
                        ps.emission.SetBurst(0, new ParticleSystem.Burst(0, wantedCount));
                        ps.SetStartColor(hero.GetColorInfo().MainColor);
                    }

                    GameObjectFactory.Destroy(gameObject, 0);
                }
                );
        }
    }

    // on ne stocke pas 1000 fois la même string pour que LocStr soit plus chill à récupérer
    static Dictionary<float, string> _localizedStrings = new Dictionary<float, string>();
}
