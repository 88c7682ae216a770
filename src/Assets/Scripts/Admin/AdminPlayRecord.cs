/*
 * Replays the session so far: takes a cloned copy of the recorder's current record, hides the live
 * level, then hands that copy to the record player.
 */
using GameRecorders;
using UnityEngine;
using UnityEngine.UI;

public class AdminPlayRecord : MonoBehaviour
{
    [SerializeField] private Button _button;
    private void Awake()
    {
        _button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        GameRecorders.GameRecord record = Object.FindObjectOfType<GameRecorder>().GetClonedCurrentRecord();
        Globals.Instance.CurrentLevel.gameObject.SetActive(false);
        Object.FindObjectOfType<GameRecordPlayer>().Play(record);
    }
}
