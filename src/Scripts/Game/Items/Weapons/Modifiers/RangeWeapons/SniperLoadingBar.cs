/*
 * Shows a progress bar, tinted with the parent's main color, while the sniper charges, and fills
 * it with its progression. During a reload the bar is left as it was.
 */
using UnityEngine;

public class SniperLoadingBar : MonoBehaviour
{
    [SerializeField] private ProgressBar _progressBar;
    [SerializeField] private Sniper _sniper;

    private void Start()
    {
        _progressBar.SetColor(GetComponentInParent<IHaveColorInfo>().GetColorInfo().MainColor);
    }


    private void Update()
    {
        if(_sniper.IsReloading) return;

        _progressBar.gameObject.SetActive(_sniper.IsShooting);
        if (_progressBar.gameObject.activeSelf)
        {
            _progressBar.SetValue(_sniper.GetProgression(), false);
        }
    }
}
