/*
 * Shows the elapsed game time and, when the difficulty sets one, the time limit, both formatted by
 * FloatUtils.FormatSecondsToHHMMSS. The limit is set once on enable, while the elapsed time is
 * redrawn a fixed number of times per second rather than every frame.
 */
using TMPro;
using UnityEngine;

public class InGameTimeText : MonoBehaviour
{
    [SerializeField] private TMP_Text _currentTimeText;
    [SerializeField] private TMP_Text _timeLimitText;
    /// <summary>
    /// Refreshes per second; the default of 2 gives a refresh every 0.5 seconds.
    /// </summary>
    [SerializeField] private float _updateRate = 2;

    private float _updateTime = 0;

    private void OnEnable()
    {
        if (!Globals.Instance)
        {
            Debug.LogError($"InGameTimeText: no global instance ?");
        }

        if (GlobalSettings.GameDifficulty.TimeLimit != null)
        {
            // Display time limit
            _timeLimitText.text = FloatUtils.FormatSecondsToHHMMSS(GlobalSettings.GameDifficulty.TimeLimit.Value);
        }
        else
        {
            _timeLimitText.text = "";
        }

        _currentTimeText.text = FloatUtils.FormatSecondsToHHMMSS(Globals.Instance.GameTime.GetGameElapsedTime());

        // Restarts the refresh timer because the text was just drawn.
        _updateTime = 0;
    }

    private void Update()
    {
        _updateTime += Time.deltaTime;

        // Only update when update time is higher than 1/_updateRate (by default, 2 times per second)
        if (_updateTime >= 1f / _updateRate)
        {
            // Reset to zero rather than reduced, so time past the threshold is not carried into
            // the next interval.
            _updateTime = 0;

            _currentTimeText.text = FloatUtils.FormatSecondsToHHMMSS(Globals.Instance.GameTime.GetGameElapsedTime());
        }
    }
}
