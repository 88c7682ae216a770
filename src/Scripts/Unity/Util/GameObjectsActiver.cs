/*
 * Holds serialized targets, each paired with a wanted state. Apply puts each target into its
 * state. Revert puts each target into the opposite state, not back to the state it had before.
 * Targets may be GameObjects, MonoBehaviours, Renderers or ParticleSystems; null or destroyed
 * entries are skipped with a warning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameObjectsActiver
{
    [Serializable]
    public class GameObjectStatus
    {
        public enum Status
        {
            Active,
            Deactive
        }
        [SerializeField] private UnityEngine.Object _gameObject;
        [SerializeField] private Status _status;
        public UnityEngine.Object GameObject => _gameObject;

        public Status GetStatus()
        {
            return _status;
        }

        private bool CheckValidity()
        {
            if (!_gameObject)
            {
                Debug.LogWarning("gameObject null or dead");
                return false;
            }
            return true;
        }

        private void SetActive(bool active)
        {
            // A MonoBehaviour target has only its enabled flag changed, never its GameObject.
            if (_gameObject is GameObject gameObject)
            {
                gameObject.SetActive(active);
            }
            else if (_gameObject is MonoBehaviour monoBehaviour)
            {
                monoBehaviour.enabled = active;
                if (monoBehaviour is IGameObjectActivable activable)
                {
                    // Unity does not call OnEnable on a component whose GameObject is inactive.
                    // This callback runs whenever that is the case, for both activation and
                    // deactivation.
                    if (!monoBehaviour.gameObject.activeInHierarchy)
                    {
                        activable.OnActivateByGameObjectsActiverWithGameObjectParentInactive();
                    }
                }
            }
            else if (_gameObject is Renderer renderer)
            {
                renderer.enabled = active;
            }
            else if (_gameObject is ParticleSystem particleSystem)
            {
                if (active)
                    particleSystem.Play();
                else
                    particleSystem.Stop();
            }
            else
            {
                // Any other type, such as a Collider, is logged as an error and left untouched.
                Debug.LogError($"Type not handled by gameobject activer: {_gameObject.GetType()}");
            }
        }

        public bool Apply()
        {
            if (!CheckValidity())
                return false;
            SetActive(_status == Status.Active);
            return true;
        }

        public bool Revert()
        {
            if (!CheckValidity())
                return false;
            SetActive(_status != Status.Active);
            return true;
        }
    }

    [SerializeField] private GameObjectStatus[] _gameObjects = new GameObjectStatus[0];

    public IEnumerable<GameObjectStatus> GameObjects => _gameObjects;

    public void Apply()
    {
        // Each entry's bool result is ignored, so one invalid entry does not stop the rest.
        foreach (var gameObject in _gameObjects)
        {
            gameObject.Apply();
        }
    }

    public void Revert()
    {
        foreach (var gameObject in _gameObjects)
        {
            gameObject.Revert();
        }
    }

    public bool IsEmpty()
    {
        return _gameObjects.Length == 0;
    }
}
