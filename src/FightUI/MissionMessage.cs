using System;
using UnityEngine;
using UnityEngine.UI;

namespace FightUI
{
    /// <summary>
    /// A message over the battle: title, text and up to three stars. OnShow runs as it opens, OnHide when
    /// the player closes it.
    /// </summary>
    public class MissionMessage : MonoBehaviour
    {
        public static Action OnShow;
        public static Action OnHide;
        public Text Title;
        public Text Text;
        public GameObject[] Stars;

        static MissionMessage _instance;

        void Awake()
        {
            _instance = this;
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            _instance = null;
            OnShow = OnHide = null;
        }

        public static void Show(string title, string text, int stars)
        {
            if (_instance == null)
                return;
            _instance.Title.text = title;
            _instance.Text.text = text;
            for (int i = 0; i < _instance.Stars.Length; i++)
                _instance.Stars[i].SetActive(i < stars);
            _instance.gameObject.SetActive(true);
            if (OnShow != null)
                OnShow();
        }

        // The close button.
        public void Close()
        {
            gameObject.SetActive(false);
            if (OnHide != null)
                OnHide();
        }
    }
}
