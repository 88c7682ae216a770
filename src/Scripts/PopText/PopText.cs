/*
 * Animates a floating text over a fixed lifetime: it rises for the first _goesUpTime seconds,
 * fades its alpha down toward 0.25 over the last _alphaDownTime seconds, and can scale up at the
 * start and back down at the end. When the lifetime passes, the object is destroyed, disabled or
 * left as it is, according to ActionWhenFinish. Reinitialize resets the timer and scale so a
 * disabled instance can be shown again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopText : MonoBehaviour
{
    [SerializeField]
    private float _speed = 1f;
    [SerializeField]
    private float _maxAliveTime = 1f;
    [SerializeField]
    private float _goesUpTime = 0.25f;
    [SerializeField]
    private float _alphaDownTime = 0.75f;

    [SerializeField]
    private TMP_Text _text;

    public TMP_Text Text => _text;

    [SerializeField]
    private OnFinish _actionWhenFinish = OnFinish.Destroy;
    public OnFinish ActionWhenFinish => _actionWhenFinish;

    [SerializeField, ReadOnlyField]
    private float _aliveTime = 0;

    [System.Serializable]
    private class ScaleInfo
    {
        public float Time = 1;
        public float Pow = 2;
        public float Minimal = 1;
        public float Maximal = 2;
    }

    [Header("Scaling")]
    [SerializeField]
    private bool _changeScale = false;
    [SerializeField]
    private ScaleInfo _scaleUpInfo = new ScaleInfo { Time = 0.25f, Pow = 2, Minimal = 1, Maximal = 2 };
    /// <summary>
    /// Scale read from the transform in Awake; Scale multiplies from it, so repeated calls don't
    /// compound.
    /// </summary>
    private Vector3 _initialScale;
    [SerializeField]
    private ScaleInfo _scaleDownInfo = new ScaleInfo { Time = 0.75f, Pow = 1, Minimal = 1, Maximal = 2 };
    private Vector3 _scale;

    public enum OnFinish { None, Destroy, Disable }

    private void Awake()
    {
        _initialScale = transform.localScale;

        Reinitialize();
    }

    public void Reinitialize()
    {
        gameObject.SetActive(true);

        _aliveTime = 0;
        _scale = _initialScale;
    }

    public void SetColor(Color color)
    {
        _text.color = color;
    }

    public void SetText(string text)
    {
        _text.text = text;
    }

    public void Scale(float scale)
    {
        _scale = _initialScale * scale;
        // When scale animation is on, Update applies _scale each frame, so it is not written here.
        if (!_changeScale)
        {
            transform.localScale = _scale;
        }
    }

    public float Progression
    {
        get
        {
            return _aliveTime / _maxAliveTime;
        }
    }

    void Update()
    {
        _aliveTime += Time.deltaTime;

        // With OnFinish.None the object stays as it is and no further movement, fading or scaling
        // is applied.
        if (_aliveTime > _maxAliveTime)
        {
            switch (_actionWhenFinish)
            {
                case OnFinish.None:
                    break;

                case OnFinish.Destroy:
                    GameObjectFactory.Destroy(gameObject);
                    break;

                case OnFinish.Disable:
                    gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            if (_aliveTime < _goesUpTime)
            {
                transform.position += Vector3.up * Time.deltaTime * _speed;
            }

            if (_aliveTime > _maxAliveTime - _alphaDownTime)
            {
                float t = _maxAliveTime - _aliveTime;
                // t runs from _alphaDownTime down to 0, so alpha goes from 1 to 0.25; with the
                // defaults at 0.5 s alive, t / _alphaDownTime is about 0.67 and alpha is 0.75.
                float a = Mathf.Lerp(0.25f, 1, t / _alphaDownTime);
                _text.color = _text.color.CloneWithAlpha(a);
            }

            if (_changeScale)
            {
                // Scale-up takes priority when the two windows overlap; with the defaults,
                // scale-up covers 0 to 0.25 s and scale-down the rest of the 1 s life.
                if (_scaleUpInfo.Time > 0 && _aliveTime < _scaleUpInfo.Time)
                {
                    float t = _aliveTime / _scaleUpInfo.Time;
                    transform.localScale = _scale * Mathf.Lerp(_scaleUpInfo.Minimal, _scaleUpInfo.Maximal, Mathf.Pow(t, _scaleUpInfo.Pow));
                }
                else if (_scaleDownInfo.Time > 0 && _aliveTime > _maxAliveTime - _scaleDownInfo.Time)
                {
                    // t falls from 1 to 0 as the text expires, so the multiplier shrinks from
                    // Maximal back to Minimal.
                    float t = (_maxAliveTime - _aliveTime) / _scaleDownInfo.Time;
                    float a = Mathf.Lerp(_scaleDownInfo.Minimal, _scaleDownInfo.Maximal, Mathf.Pow(t, _scaleDownInfo.Pow));
                    transform.localScale = _scale * a;
                }
            }
        }
    }
}
