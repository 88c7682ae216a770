/*
 * Shows the level and global continue counts as one line of text with sprite icons, kept current
 * through ContinuesManager events. Awake draws the counts and subscribes to the manager. A count
 * change redraws the text and shakes the panel, and a gain spawns a floating pop text on the
 * label. OnDestroy removes the same handlers and kills the shake tween.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InGameContinuePanel : MonoBehaviour
{
    [SerializeField] private TMP_Text _text;
    [SerializeField] private GameObject _popTextPrefab;

    private Tween _tween;

    /// <summary>
    /// Returns null when the Globals singleton is gone, which lets OnDestroy skip unsubscribing;
    /// Awake and UpdateDisplay expect it to be non-null.
    /// </summary>
    private ContinuesManager ContinuesManager
    {
        get
        {
            if (!Globals.Instance)
            {
                return null;
            }

            return Globals.Instance.ContinuesManager;
        }
    }

    private void Awake()
    {
        UpdateDisplay();

        ContinuesManager.OnLevelContinueCountChanged += OnGlobalContinueChanged;
        ContinuesManager.OnGlobalContinueCountChanged += OnLevelContinueChanged;
        ContinuesManager.OnLevelContinuenGained += OnLevelContinuenGained;
        ContinuesManager.OnGlobalContinuenGained += OnGlobalContinuenGained;
    }

    private void OnDestroy()
    {
        if (ContinuesManager)
        {
            ContinuesManager.OnLevelContinueCountChanged -= OnGlobalContinueChanged;
            ContinuesManager.OnGlobalContinueCountChanged -= OnLevelContinueChanged;
            ContinuesManager.OnLevelContinuenGained -= OnLevelContinuenGained;
            ContinuesManager.OnGlobalContinuenGained -= OnGlobalContinuenGained;
        }
        
        _tween?.Kill();
    }

    /// <summary>
    /// Spawns the pop-text prefab at the label's position under the label's parent, tinted with the
    /// label's color; scale sets its size, so global gains (1.5) pop larger than level gains (1).
    /// </summary>
    private void PopPopText(string text, float scale)
    {
        // Displays a "pop text"
        var rect = _text.transform.ToRectTransform();
        var popText = GameObjectFactory.Instantiate(_popTextPrefab, _text.transform.position, Quaternion.identity, _text.transform.parent).GetComponent<PopText>();
        popText.SetText(text);
        popText.SetColor(_text.color);
        popText.Scale(scale);
    }

    private void OnLevelContinuenGained(ContinuesManager manager)
    {
        PopPopText($"+<sprite=6 tint>", 1);
    }
    
    private void OnGlobalContinuenGained(ContinuesManager manager)
    {
        PopPopText($"+<sprite=7 tint>", 1.5f);
    }

    private void OnLevelContinueChanged(ContinuesManager manager)
    {
        UpdateDisplay();
        Shake();
    }

    private void OnGlobalContinueChanged(ContinuesManager manager)
    {
        UpdateDisplay();
        Shake();
    }

    /// <summary>
    /// Each count appears only when above zero: with 2 level and 0 global continues the text is
    /// "2&lt;sprite=6 tint&gt;", and with none of either it is empty. The global part carries a
    /// leading space that separates it from the level part.
    /// </summary>
    private void UpdateDisplay()
    {
        var levelDisplay = "";
        if (ContinuesManager.LevelContinueCount > 0)
        {
            levelDisplay = $"{ContinuesManager.LevelContinueCount}<sprite=6 tint>";
        }

        var globalDisplay = "";
        if (ContinuesManager.GlobalContinueCount > 0)
        {
            globalDisplay = $" {ContinuesManager.GlobalContinueCount}<sprite=7 tint>";
        }

        _text.text = levelDisplay + globalDisplay;
    }

    /// <summary>
    /// Completes and kills any running shake before starting a new one, so only one shake tween
    /// runs at a time.
    /// </summary>
    void Shake()
    {
        _tween?.Complete();
        _tween?.Kill();

        _tween = transform.DOShakePosition(1, 10, 10);
    }
}
