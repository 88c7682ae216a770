/*
 * A singleton that survives scene loads and holds one GamepadShaker per player index. It ticks
 * every shaker each frame and broadcasts shakes to them. It hooks the TimeScaler of the current
 * Globals, so a time scale of 0 pauses every shaker and any other value resumes them. It hooks
 * again whenever Globals changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class GamepadShakersManager : MonoBehaviour
{
    public static GamepadShakersManager Instance;

    Dictionary<int, GamepadShaker> _gamepadShakers;
    
    void Awake()
    {
        // A second manager removes its own component and stops, leaving the first one as Instance.
        if (FindObjectsOfType<GamepadShakersManager>().Length > 1)
        {
            DestroyImmediate(this);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);
        _gamepadShakers = new Dictionary<int, GamepadShaker>();

        if (Globals.Instance)
            SetGlobalInstance(Globals.Instance);
        // The subscription is made even when no Globals exists yet, so the hook happens once one
        // appears.
        Globals.OnInstanceChanged += OnGlobalInstanceChanged;
        
    }
    void OnDestroy()
    {
        // OnDestroy est envoyé lorsqu'on quitte le jeu aussi
        // impossible de savoir exactement si c'est un changement de scène ou de fermeture
        // d'où lêa vérification nulle

        if (Globals.Instance && Globals.Instance.TimeScaler)
            Globals.Instance.TimeScaler.OnTimeScaleChange -= OnTimeScaleChange;
            
        // On a duplicate, Awake never creates the dictionary, so there is nothing to clear.
        if (_gamepadShakers == null)
            return;
        RemoveAll();
    }

    private void OnGlobalInstanceChanged ()
    {
        SetGlobalInstance(Globals.Instance);
    }

    void SetGlobalInstance(Globals globals)
    {
        if (!globals)
            return;

        if (!globals.TimeScaler)
        {
            Debug.LogError("No time scaler ?");
            return;
        }
        
        globals.TimeScaler.OnTimeScaleChange += OnTimeScaleChange;
    }

    void OnTimeScaleChange (float value)
    {
        foreach (var shaker in _gamepadShakers.Values)
        {
            // The comparison with 0 is exact: only a full stop pauses, and slow motion keeps the
            // rumble going.
            if (value == 0)
            {
                shaker.PauseShake();
            }
            else
            {
                shaker.ResumeShake();
            }
        }
    }

    public IEnumerable<GamepadShaker> All() => _gamepadShakers.Values;
    /// <summary>
    /// Throws KeyNotFoundException for an index that was never added; GetAndAddIfNecessary creates
    /// the shaker instead.
    /// </summary>
    public GamepadShaker Get(int playerIndex) => _gamepadShakers[playerIndex];
    
    public GamepadShaker GetAndAddIfNecessary(int playerIndex)
    {
        if (!_gamepadShakers.ContainsKey(playerIndex))
        {
            _gamepadShakers.Add(playerIndex, new GamepadShaker());
        }
        return _gamepadShakers[playerIndex];
    }

    public void Remove(int playerIndex, bool clear = true)
    {
        if (_gamepadShakers.ContainsKey(playerIndex))
        {
            // Clearing first sets the motors to zero before the shaker is dropped.
            _gamepadShakers[playerIndex].Clear();
            _gamepadShakers.Remove(playerIndex);
        }
    }

    public void SetDevice(int playerIndex, IEnumerable<InputDevice> devices)
    {
        // This creates the shaker on first use, so calling it is how a player gets registered.
        GetAndAddIfNecessary(playerIndex).SetDevice(devices);
    }

    void Update()
    {
        foreach (var gs in _gamepadShakers.Values)
        {
            gs.Update();
        }
    }

    public void ShakeAll(float low, float high, float duration, bool evenIfDisabled = false)
    {
        foreach (var gs in _gamepadShakers.Values)
        {
            gs.Shake(low, high, duration, evenIfDisabled);
        }
    }

    public void RemoveAll()
    {
        foreach (var gs in _gamepadShakers.Values)
        {
            gs.Clear();
        }
        _gamepadShakers.Clear();
    }
    
}
