/*
 * Each time this component is enabled, plays the chosen hero sound on the player returned by
 * GetOldestsPlayedSoundPlayer; it does nothing if none is returned.
 */
using UnityEngine;

public class PlayHeroSoundAtAwake : MonoBehaviour
{
    [SerializeField]
    private HeroSoundType _heroSoundType;

    private void OnEnable()
    {
        HeroSoundsPlayer heroSoundsPlayer = Globals.Instance.GetOldestsPlayedSoundPlayer();
        if (!heroSoundsPlayer)
        {
            return;
        }

        Debug.Log(string.Format("Playing sound {0}", _heroSoundType));
        heroSoundsPlayer.Play(_heroSoundType);
    }
}
