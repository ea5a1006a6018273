/*
 * Shows text messages one at a time in a single Text field, queued in arrival order. Show adds a
 * message to the queue and starts playback only when the field is hidden. Next takes the oldest
 * message and fades it in over 0.2s, holds it for 1.4s and fades it out over 0.3s, then chains to
 * the next message or hides the field. Clear stops playback and empties the queue.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace FightUI
{
    public class FightMessages : MonoBehaviour
    {
        private static FightMessages _instance = null;

        public Text TextField;

        private Sequence _messageSequence;
        private List<string> _messages;
        private bool _initialized;
        private Color _showTextColor;
        private Color _hideTextColor;

        public void Init()
        {
            if(_initialized)
                return;
            _messages = new List<string>();
            _instance = this;

            TextField.gameObject.SetActive(false);
            // The original color is used as the shown color, and the hidden color is a copy with
            // alpha 0; Color is a struct, so changing the copy leaves _showTextColor untouched.
            _showTextColor = TextField.color;
            _hideTextColor = TextField.color;
            _hideTextColor.a = 0;

            _initialized = true;
        }

        void Awake()
        {
            Init();
        }

        public static void Show(string message)
        {
            if (_instance == null || !_instance._initialized)
                return;

            _instance._messages.Add(message);
            // An active field means a message is already playing, and its completion callback will
            // pick up this new one.
            if(!_instance.TextField.gameObject.activeSelf)
                _instance.Next();
        }

        private void Next()
        {
            TextField.text = _messages[0];
            _messages.RemoveAt(0);
            TextField.color = _hideTextColor;
            TextField.gameObject.SetActive(true);

            if (_messageSequence != null)
                _messageSequence.Kill(false);

            _messageSequence = DOTween.Sequence();
            _messageSequence.
                Append(TextField.DOColor(_showTextColor, 0.2f)).
                AppendInterval(1.4f).
                Append(TextField.DOColor(_hideTextColor, 0.3f)).
                OnComplete(() =>
                {
                    if (_messages.Count > 0)
                    {
                        Next();
                    }
                    else
                    {
                        TextField.gameObject.SetActive(false);
                    }
                });
        }

        public static void Clear()
        {
            if (_instance == null || !_instance._initialized)
                return;

            // Killing the sequence without completing it skips the callback, so no further message
            // starts.
            if(_instance._messageSequence != null)
                _instance._messageSequence.Kill(false);

            _instance._messages.Clear();

            _instance.TextField.gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            _initialized = false;
            _instance = null;
        }
    }
}
