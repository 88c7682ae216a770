/*
 * Queues localized pop-up messages and shows them one at a time. Publish localizes and enqueues a
 * message; Update shows the head of the queue once the previous message's time has run out, then
 * waits that message's Time before the next.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;

public class GlobalNotification : MonoBehaviour
{
    [SerializeField]
    private GameObject PopTextPrefab;

    private struct MessageInfo
    {
        public string Text;
        public Color Color;
        public float Time;
    }

    private Queue<MessageInfo> _messages = new Queue<MessageInfo>();

    /// <summary>
    /// Starts well below zero so the first published message appears at once.
    /// </summary>
    private float _timeBeforeDisplayNext = -999f;

    private void AddPopText(string text, Color color)
    {
        var obj = GameObjectFactory.Instantiate(this.PopTextPrefab, Vector3.zero, Quaternion.identity, this.transform);
        obj.transform.ToRectTransform().anchoredPosition = new Vector2(0f, 0f);
        var popText = obj.GetComponent<PopText>();
        popText.SetText(text);
        popText.SetColor(color);
    }

    public void Publish(LocalizedString text, Color color, float time = 2f)
    {
        // Messages are dropped once more than 10 are waiting, so at most 11 are held.
        if(this._messages.Count() > 10)
        {
            return;
        }
        this._messages.Enqueue(new MessageInfo()
        {
            Text = text.GetLocalizedString(),
            Color = color,
            Time = time,
        });
    }

    private void Update()
    {
        this._timeBeforeDisplayNext -= Time.deltaTime;
        // The timer keeps falling while the queue is empty, so after a quiet gap the next message
        // shows immediately.
        if (this._timeBeforeDisplayNext <= 0f)
        {
            if(this._messages.TryPeek(out var messageInfo))
            {
                this._timeBeforeDisplayNext = messageInfo.Time;
                this.AddPopText(messageInfo.Text, messageInfo.Color);
                this._messages.Dequeue();
            }
        }
    }
}
