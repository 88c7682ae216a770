/*
 * At start, fills the text with four sprite-prefixed lines that show the current bindings for
 * shoot, reload, dash and power. It then lays the text flat and turns it according to the object's
 * yaw.
 */
using TMPro;
using UnityEngine;

public class SpawnRoomControlsText : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _text;

    void Start()
    {
        _text.text = "<sprite=\"icons\" index=7 tint> <color=white>" + Globals.Instance.GetControlString(PlayerInputHandler.InputActionType.Shoot) + "</color>\r\n" +
            "<sprite=\"icons\" index=6 tint> <color=white>" + Globals.Instance.GetControlString(PlayerInputHandler.InputActionType.Reload) + "</color>\r\n" +
            "<sprite=\"heroIcons\" index=4 tint> <color=white>" + Globals.Instance.GetControlString(PlayerInputHandler.InputActionType.Dash) + "</color>\r\n" +
            "<sprite=\"heroIcons\" index=5 tint> <color=white>" + Globals.Instance.GetControlString(PlayerInputHandler.InputActionType.Power) + "</color>";

        // Rounds the world yaw and wraps it into 0 to 359, so -90 becomes 270. Only 180 and 270
        // after rounding give a local y rotation of 180; every other yaw keeps 0.
        int angle = MathUtils.mod(Mathf.RoundToInt(transform.rotation.eulerAngles.y), 360);
        if (angle == 180 || angle == 270)
        {
            transform.localRotation = Quaternion.Euler(90, 180, 0);
        }
        else
        {
            transform.localRotation = Quaternion.Euler(90, 0, 0);
        }
    }
}
