/*
 * Asset holding footstep sound settings: the clip set, a volume and a rate, plus optional screen
 * and controller shake strengths that stay null unless set.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FootstepData", menuName = "ScriptableObjects/FootstepData")]
public class FootstepData : ScriptableObject
{
    [SerializeField] private AudioClip[] _clips;

    public AudioClip[] Clips => _clips;

    [SerializeField] private float _volume = 0.05f;
    
    public float Volume => _volume;

    [SerializeField] [Tooltip("Put something negative if played with animation key.")] private float _rate = 1.25f;

    public float Rate => _rate;
    
    /// <summary>
    /// Starts null until a value is entered in the asset.
    /// </summary>
    [SerializeField] private SN<float> _shakeScreen = (SN<float>)default(float?);

    public float? ShakeScreen => _shakeScreen;
    
    [SerializeField] private SN<float> _shakeController = (SN<float>)default(float?);

    public float? ShakeController => _shakeController;
}
