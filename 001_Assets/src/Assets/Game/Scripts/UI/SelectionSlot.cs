/*
 * Shows or hides one selection slot and its arrival timer, given an arrival time in seconds.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Level
{
    public class SelectionSlot : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _text;
        
        [SerializeField]
        private Image _clockImage;

        public void SetArrivalTime(float arrivalTime)
        {
            // A negative value means the slot has no arrival time, so it is hidden.
            if (arrivalTime < 0f)
            {
                gameObject.SetActive(false);
                return;
            }
            
            gameObject.SetActive(true);
            
            // Single.Epsilon is the smallest positive float, so only an exact 0 shows the slot
            // without a timer.
            if (Math.Abs(arrivalTime) < Single.Epsilon)
            {
                _text.gameObject.SetActive(false);
                _clockImage.gameObject.SetActive(false);
            }
            else
            {
                _text.gameObject.SetActive(true);
                _clockImage.gameObject.SetActive(true);
                
                var timeSpan = TimeSpan.FromSeconds(arrivalTime);
                // mm shows only the minutes part: 75 gives 01:15, and 3725 gives 02:05 with the
                // hour dropped.
                _text.text = timeSpan.ToString(@"mm\:ss");
            }
        }
    }
}
