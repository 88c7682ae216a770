/*
 * Sums timed shake requests into a single noise amplitude for a Cinemachine virtual camera. Shake
 * either queues a request or lengthens an existing request that has the same key. Each frame,
 * Update drops expired requests, ramps each remaining one in and out over its transition times,
 * adds them up, and writes the capped total to the Perlin noise component that Awake fetched.
 * Because Update writes to that component, the virtual camera needs one.
 */
using Cinemachine;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CameraShaker : MonoBehaviour
{
    [SerializeField] CinemachineVirtualCamera _vcam = null;
    /// <summary>
    /// When this list has entries, a keyed shake is kept only if its key is listed. Unkeyed shakes
    /// skip both key lists.
    /// </summary>
    [SerializeField][Tooltip("To avoid shaking you don't want on particular camera. If empty: won't do anything.")] List<string> _acceptedKeys = null;
    /// <summary>
    /// Checked before the accepted list, so a key listed in both places is refused.
    /// </summary>
    [SerializeField][Tooltip("To avoid shaking you don't want on particular camera. If empty: won't do anything.")] List<string> _refusedKeys = null;
    /// <summary>
    /// Caps the summed amplitude of all live requests, not each request on its own.
    /// </summary>
    [SerializeField] float _shakeAmplitudeLimit = 2f;
    CinemachineBasicMultiChannelPerlin _noiser = null;
    private List<ShakeInfo> _shakeInfos = new List<ShakeInfo>();

    #region MonoBehaviour Functions
    void Awake()
    {
        _noiser = _vcam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        if (!_noiser)
            Debug.LogError($"{gameObject.GetFullPath()}.CameraShaker: No noiser, no shaker.");
    }

    #endregion

    /// <summary>
    /// If an entry with the same key exists and the new request would end later, that entry's
    /// Duration is stretched to end at now + duration, keeping its own amplitude and transitions.
    /// Example: an entry queued at 10 with duration 2 ends at 12; a call at 11 with duration 3
    /// would end at 14, so Duration becomes 4. Otherwise a new entry is added, even when its key is
    /// already present.
    /// </summary>
    public void Shake(float amplitude,float duration,float transitionInTime = 0f,float transitionOutTime = 0f,string key = null)
    {
        // Search info with same key
        if(key != null)
        {
            if (_refusedKeys.Contains(key))
                return;

            if (_acceptedKeys.Any() && !_acceptedKeys.Contains(key))
                return;

            ShakeInfo info = _shakeInfos.FirstOrDefault(s=>s.Key ==key);
            if (info!=null)
            {
                float currentEndTime = info.QueuedTime + info.Duration;
                float suggestedEndTime = Time.time + duration;
                if (suggestedEndTime > currentEndTime)
                {
                    info.Duration = suggestedEndTime - info.QueuedTime;
                    return;
                }
            }
        }

        _shakeInfos.Add(new ShakeInfo()
        {
            Key = key,
            QueuedTime = Time.time,
            WantedAmplitude = amplitude,
            TransitionInTime = transitionInTime,
            TransitionOutTime = transitionOutTime,
            Duration = duration
        });
    }

    public void ShakeSmallTransition(float amplitude, float duration,string key = null)
    {
        Shake(amplitude, duration, 0.1f, 0.1f, key);
    }

    public void ShakeNoTransition(float amplitude, float duration, string key = null)
    {
        Shake(amplitude, duration, 0f, 0f, key);
    }

    void Update()
    {
        // An entry stays alive while Time.time <= QueuedTime + Duration, so it is removed before
        // it can add to the total.
        _shakeInfos.RemoveAll(s => Time.time > s.QueuedTime + s.Duration);

        float finalAmplitude = 0f;

        foreach(var info in _shakeInfos)
        {
            float amp;

            float ellapsedTime = Time.time - info.QueuedTime;

            // All four bounds are relative to QueuedTime. Example: Duration 1, in 0.2, out 0.3. At
            // 0.1 s elapsed it ramps in to half amplitude. At 0.85 s it ramps out, (0.85-0.7)/0.3
            // = 0.5, so also half. Between 0.2 and 0.7 it runs at full amplitude.
            float startStartTime = 0f;
            float endStartTime = info.TransitionInTime;
            float startEndTime = info.Duration - info.TransitionOutTime;
            float endEndTime = info.Duration;

            // The comparisons are strict, so a zero transition time never enters its ramp and the
            // entry starts at full amplitude. Where the in and out windows overlap, the ramp-in
            // wins because it is tested first.
            if (ellapsedTime > startStartTime && ellapsedTime < endStartTime)
            {
                float percentage = ellapsedTime / (endStartTime - startStartTime);
                amp = Mathf.Lerp(0f, info.WantedAmplitude,percentage);
            }
            else if (ellapsedTime > startEndTime && ellapsedTime < endEndTime)
            {
                float percentage = (ellapsedTime - startEndTime)
                    / (endEndTime - startEndTime);

                amp = Mathf.Lerp(info.WantedAmplitude,0f,percentage);
            }
            else
            {
                amp = info.WantedAmplitude;
            }
            
            finalAmplitude += amp;
        }

        // With shaking disabled the gain is forced to 0, but requests still run and expire as
        // usual.
        if(GlobalSettings.ShakeCamera)
            _noiser.m_AmplitudeGain = Mathf.Min(finalAmplitude,_shakeAmplitudeLimit);
        else
            _noiser.m_AmplitudeGain = 0f;
    }

    /// <summary>
    /// A class rather than a struct, so the entry found in Shake can have its Duration changed in
    /// place inside the list.
    /// </summary>
    private class ShakeInfo
    {      
        public string Key;

        public float QueuedTime;

        public float TransitionInTime;

        public float TransitionOutTime;

        public float Duration;

        public float WantedAmplitude;
    }
}
