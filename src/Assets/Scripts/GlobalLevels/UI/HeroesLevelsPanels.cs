/*
 * Fills four HeroLevelPanel slots with the current heroes in order, wiring each to its player's
 * input and marking the rest empty. It raises OnAllClosed once the number of closed panels reaches
 * the hero count. A save lock is held while this component is enabled.
 */
using System.Linq;
using UnityEngine;

namespace HeroGlobalLevels
{
    public class HeroesLevelsPanels : MonoBehaviour
    {
        [SerializeField] private HeroLevelPanel[] _panels = null;

        private int _closedPanelCount = 0;

        public event System.Action OnAllClosed;

        private SavedInfo.SaveLock _saveLock;

        private void Awake()
        {
            var heroes = Globals.Instance.GetAllHeroes().ToArray();

            // The loop is fixed at four slots, so _panels needs at least four entries.
            for (int i = 0; i < 4; i++)
            {
                var panel = _panels[i];

                if (i < heroes.Length)
                {
                    panel.SetHero(heroes[i]);
                    panel.GetComponent<HeroLevelsValidateAction>().SetDevices(heroes[i].PlayerInputHandler);
                    panel.OnClose += OnClosePanel;
                }
                else
                {
                    panel.EnableEmpty();
                }
            }
        }

        private void OnDestroy()
        {
            _saveLock?.Dispose();
        }

        private void OnEnable()
        {
            // Acquired on enable and released on disable or destroy.
            _saveLock = SavedInfo.Instance.GetSaveLock();
        }

        private void OnDisable()
        {
            _saveLock?.Dispose();
            _saveLock = null;
        }

        private void OnClosePanel(HeroLevelPanel panel)
        {
            _closedPanelCount++;

            // Closes are counted, not distinct panels, and the check is >=, so a further close
            // after the last one raises OnAllClosed again.
            if (_closedPanelCount >= Globals.Instance.GetAllHeroes().Count())
            {
                OnAllClosed?.Invoke();
            }
        }
    }
}
